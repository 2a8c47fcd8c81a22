/// <summary>
/// Names used both as localization terms and as item names (a weapon's name is its term). Each
/// value is its own name, so they can be compared with weapon names and used in a switch.
/// </summary>
public static class LocalizationKey
{
    public const string showInternetDefualt = "showInternetDefualt";

    public const string P26 = "P26";
    public const string MK18 = "MK18";
    public const string AKM = "AKM";
    public const string SpecialTwinBarrel = "SpecialTwinBarrel";
    public const string SpecialTsKIBS00SVU = "SpecialTsKIBS00SVU";

    public const string FragGrenade = "FragGrenade";
    public const string RemoteC4 = "RemoteC4";
    public const string PulsePistol = "PulsePistol";

    // The names logged when the grenade and the remote C4 are used in a match.
    public const string Grenade = "Grenade";
    public const string Remoter = "Remoter";
}
