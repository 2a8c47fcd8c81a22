// Stand-in for I2 Localization (I2.Loc).
namespace I2.Loc
{
    /// Supplies the value of a {[PARAM]} placeholder in a translation, or null if it has none.
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
