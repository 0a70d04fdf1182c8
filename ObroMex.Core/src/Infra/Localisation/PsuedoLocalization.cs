/*
 * Produces pseudo-translated text. Each line is trimmed, its letters swapped for accented
 * look-alikes, padded with filler text whose length is a percentage of the line, and wrapped in
 * square brackets. PsuedoTranslate does the line splitting, PsuedoLine the padding and brackets,
 * and PseudoWord the per-character mapping.
 */
using System;

namespace ObroMex.Core.Infra.Localisation
{
    public class PsuedoLocalization
    {
        /// <summary>
        /// Extra length as a percentage of each trimmed line's length, so 30 means thirty percent
        /// more characters.
        /// </summary>
        private double _inflatePrecentage;

        public PsuedoLocalization(double precntage)
        {
            _inflatePrecentage = precntage;
        }

        public string PsuedoTranslate(string text)
        {
            // Splitting on '\n' and appending "\n" after every line means the result always ends
            // with a newline, even if the input did not; "A\nB" becomes two bracketed lines, each
            // followed by a newline.
            var textLines = text.Split('\n');
            var strOut = string.Empty;

            foreach (var textLinetiem in textLines)
            {
                // Trim also strips a trailing '\r' from CRLF input, and the padding length is
                // computed from the trimmed line.
                var textLine = textLinetiem.Trim();
                strOut += PsuedoLine(textLine) + "\n";
            }

            return strOut;
        }

        private string PsuedoLine(string before)
        {
            var ossified = PseudoWord(before);
            // Math.Round uses banker's rounding by default: a 5-character line at 50 percent gives
            // 2.5, rounded to 2, while at 30 percent 1.5 rounds to 2.
            var lengthToAdd = (int)Math.Round(before.Length * _inflatePrecentage / 100);
            // Filler for the padding; only its first lengthToAdd characters are used, starting
            // with the leading space so the padding reads as a separate word. The verbatim string
            // also holds the line break and indentation that follow "accumsan".
            var secundelyTranslation = @" lorem ipsum dolor sit amet, consectetur adipiscing elit. Nunc eget urna laoreet, accumsan 
            felis at, dapibus elit. In ut tempus mauris. Sed eget sagittis arcu, in condimentum purus. Curabitur vitae congue elit.";
            // The padding goes through the same mapping. At 50 percent, "Save" gives lengthToAdd
            // 2, filler " l" becomes " ℓ", and the line becomes "[§áƲè ℓ]".
            ossified += PseudoWord(secundelyTranslation.Substring(0, lengthToAdd));

            return "[" + ossified + "]";
        }

        /// <summary>
        /// Maps each character to exactly one output character, so the result has the same length
        /// as the input.
        /// </summary>
        private string PseudoWord(string before)
        {
            var result = string.Empty;
            var charArray = before.ToCharArray();

            for (var index = 0; index < before.Length; index++)
            {
                var before1 = charArray[index];
                string charAsString;

                // Only ASCII letters are mapped; digits, punctuation, whitespace and other
                // characters fall through to the default.
                switch (before1)
                {
                    // Every lowercase letter changes to a different character; 'q' becomes the
                    // digit 9 and 'j' the uppercase J.
                    case 'a':
                        charAsString = "á";
                        break;
                    case 'b':
                        charAsString = "β";
                        break;
                    case 'c':
                        charAsString = "ç";
                        break;
                    case 'd':
                        charAsString = "δ";
                        break;
                    case 'e':
                        charAsString = "è";
                        break;
                    case 'f':
                        charAsString = "ƒ";
                        break;
                    case 'g':
                        charAsString = "ϱ";
                        break;
                    case 'h':
                        charAsString = "λ";
                        break;
                    case 'i':
                        charAsString = "ï";
                        break;
                    case 'j':
                        charAsString = "J";
                        break;
                    case 'k':
                        charAsString = "ƙ";
                        break;
                    case 'l':
                        charAsString = "ℓ";
                        break;
                    case 'm':
                        charAsString = "₥";
                        break;
                    case 'n':
                        charAsString = "ñ";
                        break;
                    case 'o':
                        charAsString = "ô";
                        break;
                    case 'p':
                        charAsString = "ƥ";
                        break;
                    case 'q':
                        charAsString = "9";
                        break;
                    case 'r':
                        charAsString = "ř";
                        break;
                    case 's':
                        charAsString = "ƨ";
                        break;
                    case 't':
                        charAsString = "ƭ";
                        break;
                    case 'u':
                        charAsString = "ú";
                        break;
                    case 'v':
                        charAsString = "Ʋ";
                        break;
                    case 'w':
                        charAsString = "ω";
                        break;
                    case 'x':
                        charAsString = "ж";
                        break;
                    case 'y':
                        charAsString = "¥";
                        break;
                    case 'z':
                        charAsString = "ƺ";
                        break;

                    // F, G, H, J, K, M, N, Q, R, T, V, W, X and Z map to themselves, so text in
                    // capitals keeps many original letters.
                    case 'A':
                        charAsString = "Â";
                        break;
                    case 'B':
                        charAsString = "ß";
                        break;
                    case 'C':
                        charAsString = "Ç";
                        break;
                    case 'D':
                        charAsString = "Ð";
                        break;
                    case 'E':
                        charAsString = "É";
                        break;
                    case 'F':
                        charAsString = "F";
                        break;
                    case 'G':
                        charAsString = "G";
                        break;
                    case 'H':
                        charAsString = "H";
                        break;
                    case 'I':
                        charAsString = "Ì";
                        break;
                    case 'J':
                        charAsString = "J";
                        break;
                    case 'K':
                        charAsString = "K";
                        break;
                    case 'L':
                        charAsString = "£";
                        break;
                    case 'M':
                        charAsString = "M";
                        break;
                    case 'N':
                        charAsString = "N";
                        break;
                    case 'O':
                        charAsString = "Ó";
                        break;
                    case 'P':
                        charAsString = "Þ";
                        break;
                    case 'Q':
                        charAsString = "Q";
                        break;
                    case 'R':
                        charAsString = "R";
                        break;
                    case 'S':
                        charAsString = "§";
                        break;
                    case 'T':
                        charAsString = "T";
                        break;
                    case 'U':
                        charAsString = "Û";
                        break;
                    case 'V':
                        charAsString = "V";
                        break;
                    case 'W':
                        charAsString = "W";
                        break;
                    case 'X':
                        charAsString = "X";
                        break;
                    case 'Y':
                        charAsString = "Ý";
                        break;
                    case 'Z':
                        charAsString = "Z";
                        break;

                    // Anything not matched, including characters that are already accented, is
                    // copied unchanged.
                    default:
                        charAsString = before1.ToString();
                        break;
                }

                result += charAsString;
            }

            return result;
        }
    }
}
