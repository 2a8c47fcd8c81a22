// Stand-in for Easy Save 2 (ES2, save-data library): where and how a value is stored.
public class ES2Settings
{
    public enum SaveLocation { File, PlayerPrefs }

    public SaveLocation saveLocation = SaveLocation.File;
    public bool encrypt;
    public string encryptionPassword = "";
}
