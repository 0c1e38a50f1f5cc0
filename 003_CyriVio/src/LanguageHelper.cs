using I2.Loc;

/// <summary>
/// The player's locale as the game's servers and flags want it.
/// </summary>
public static class LanguageHelper
{
    /// <summary>
    /// The two-letter code of the language chosen in the settings, e.g. "en".
    /// </summary>
    public static string GetLocaleCode()
    {
        return LocalizationManager.CurrentLanguageCode;
    }
}
