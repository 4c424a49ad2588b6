using System.Globalization;

public static class LanguageManager
{
    // "Korean" on a Korean system, "English" otherwise.
    public static string CurrentLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? "Korean" : "English";
}
