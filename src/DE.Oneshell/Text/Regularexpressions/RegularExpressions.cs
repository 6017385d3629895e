using System.Text.RegularExpressions;

namespace DE.Oneshell.Text.Regularexpressions
{
    public static class RegularExpressions
    {
        /// <summary>
        /// The value of the named group in the first match of pattern in input, or "" when
        /// nothing matches.
        /// </summary>
        public static string GetRegexResult(string input, string pattern, string group)
        {
            Match match = Regex.Match(input, pattern);
            return match.Success ? match.Groups[group].Value : string.Empty;
        }
    }
}
