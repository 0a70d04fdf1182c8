/*
 * Builds and applies regular expressions for parsing "OK(...)" replies, prefix matching and input
 * validation. The Get...Expression methods return pattern strings for callers to apply, or an
 * empty string when their arguments are out of range. The other methods run their match directly;
 * none keeps state.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObroMex.Core.Helpers
{
    public static class RegexHelper
    {
        /// <summary>
        /// Case-insensitively extracts the text inside "OK(...)", allowing letters, digits, commas
        /// and hyphens; for example, "ok(12,A-3)" yields "12,A-3". Returns null when there is no
        /// match, including for empty parentheses.
        /// </summary>
        public static string GetInsideWandResponseOk(string input)
        {
            var regex = new Regex("OK\\(([A-Za-z0-9,\\-]+)\\)", RegexOptions.IgnoreCase);

            var match = regex.Match(input);

            return !match.Success ?
                    (string)null :
                    match.Groups[1].ToString();
         }

        /// <summary>
        /// The starters are joined into an alternation, so they act as regex fragments, not
        /// literals: "A.B" also matches "AxB". An empty list gives "^()", which matches any
        /// non-empty value.
        /// </summary>
        public static bool StartWith(string value ,List<string> starters)
        {
            if(starters == null || string.IsNullOrEmpty(value))
            {
                return false;
            }

            var regexExp = $"^({GenerateRegexOrExpression(starters)})";

            return Regex.Match(value, @regexExp, RegexOptions.IgnoreCase).Success;
        }

        public static string GenerateRegexOrExpression(List<string> list)
        {
            if(list == null || list.Count == 0)
            {
                return string.Empty;
            } 

            return string.Join("|",list);
        }

        /// <summary>
        /// Example: maxLength 6 with 2 decimals gives ^[1-9][\d]{0,3}[\.]?[\d]{0,2}$, which accepts
        /// "1234.56". The leading [1-9] rejects "0.5". The result is empty when maxLength is 0 or
        /// less, when decimals are negative, or when decimals + 1 is at least maxLength.
        /// </summary>
        public static string GetDecimalRegexExpression(int maxLength, int numbersAfterThePoint)
        {
            return maxLength > 0 && numbersAfterThePoint >= 0 && (numbersAfterThePoint + 1) < maxLength 
                ? $@"^[1-9][\d]{{0,{maxLength - 1 - numbersAfterThePoint}}}[\.]?[\d]{{0,{numbersAfterThePoint}}}$"
                : string.Empty;
        }

        /// <summary>
        /// For example, 10 gives ^.{0,10}$. The dot does not match a newline, so multi-line text
        /// fails.
        /// </summary>
        public static string GetLengthRestrictionRegexExpression(int maxLength)
        {
            return maxLength > 0 ? $@"^.{{0,{maxLength}}}$" : string.Empty;
        }

        /// <summary>
        /// Returns only the first run of digits, so "A12B34" gives "12". Text without digits gives
        /// an empty string.
        /// </summary>
        public static string GetDigitsOnlyFromString(string text)
        {
            return Regex.Match(@text, @"\d+").Value;
        }
    }
}
