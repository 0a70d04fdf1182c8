using ObroMex.Core.Converters;
using System;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class IntExtensions
    {
        /// <summary>
        /// For a number representing a total numbers of minutes
        /// return the custom time text using tranlation
        /// for a 75 minutes values the function return: 1h 15m
        /// </summary>
        /// <param name="minuets"></param>
        /// <returns></returns>
        public static string MinuetsToText(this int minuets)
        {
            var text = string.Empty;

            // Zero or negative input gives an empty string.
            if (minuets <= 0)
            {
                return text;
            }

            // Only Hours and Minutes are read, so whole days are dropped: 1500 minutes (1 day 1
            // hour) prints as "1h".
            var timeSpan = TimeSpan.FromMinutes(minuets);

            // The hour part keeps a trailing space, so exactly 120 minutes gives "2h " with that
            // space.
            if (timeSpan.Hours > 0)
            {
                text = $"{timeSpan.Hours}{TextSourceValueConverter.Instance.GetTranslation("Hours_Short")} ";
            }

            if (timeSpan.Minutes > 0)
            {
                text += $"{timeSpan.Minutes}{TextSourceValueConverter.Instance.GetTranslation("Minutes_Short")}";
            }

            return text;
        }
    }
}
