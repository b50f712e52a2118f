using System.Globalization;

namespace Languages
{
    /// <summary>
    /// The screens' texts, keyed by their English text: T gives the text for the set Culture,
    /// which is the English key itself while no translation is shipped.
    /// </summary>
    public static class Translate
    {
        public static CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("en");

        public static string T(this string text)
        {
            return text;
        }
    }
}
