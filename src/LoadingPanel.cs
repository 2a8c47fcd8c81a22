using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen. It shows one of the loading sets (background and tip), numbered from 1;
/// the set chosen on the first screen is kept in PlayerPrefs so later loads show the same one.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public int loadingSetNo;
    public Image background;
    public Text tipText;

    void OnEnable()
    {
        if (loadingSetNo <= 0)
            loadingSetNo = PlayerPrefs.GetInt("loadingIndexOnFirstScreen", 1);
        background.sprite = Resources.Load<Sprite>("LoadingScreens/Loading" + loadingSetNo);
        tipText.text = I2.Loc.LocalizationManager.GetTranslation("LoadingTip" + loadingSetNo);
    }
}
