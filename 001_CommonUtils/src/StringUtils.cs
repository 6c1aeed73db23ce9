using System.Text.RegularExpressions;

namespace CommonUtils
{
    public static class StringUtils
    {
        public static string WildCardToRegex(string str)
        {
            // Escape first so other regex characters match literally; "a?" becomes "a.".
            return Regex.Escape(str).Replace("\\?", ".").Replace("\\*", ".*");
        }
    }
}
