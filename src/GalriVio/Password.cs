/*
 * Generates random passwords from character sets built once per process, drawing each character
 * with CryptoRandom and reshuffling the whole result with ShuffleTextSecure. Each constructor call
 * overwrites the static Cryptostring, which callers read after construction.
 */
using System.Linq;

namespace GalriVio
{
    public class Password
    {
        public static Password generator;

        public static string AllLowerCaseChars { get; private set; }
        public static string AllUpperCaseChars { get; private set; }
        public static string AllNumericChars { get; private set; }
        public static string AllPunctuationChars { get; private set; }
        public static string AllSymbolChars { get; private set; }

        /// <summary>
        /// string voor de random wachtwoorden
        /// </summary>
        public static string Cryptostring { get; private set; }

        private static readonly CryptoRandom _cryptoSecure = new CryptoRandom();

        /// <summary>
        /// This flag is static, so only the first instance builds the character sets.
        /// </summary>
        private static bool stringsgenerated = false;

        public Password(int length)
        {
            if (!stringsgenerated) GenerateStrings();
            Cryptostring = Generate(length);
        }

        public void GenerateStrings()
        {
            AllLowerCaseChars = GetCharRange('a', 'z');
            AllUpperCaseChars = GetCharRange('A', 'Z');
            AllNumericChars = GetCharRange('0', '9');
            AllPunctuationChars = @"!""#%&'()*,-./:;?@[]_{}";
            AllSymbolChars = @"$+<=>^`|~€";
            stringsgenerated = true;
        }

        /// <summary>
        /// hier worden de random wachtwoorden gemaakt, de lengte wordt meegegeven
        /// </summary>
        /// <returns>een random wachtwoord</returns>
        public string Generate(int length)
        {
            // For length 10 this makes 2 lowercase, 2 uppercase, 3 punctuation, 3 digits, 3
            // symbols and 3 more digits, 16 characters in all; below 6, length / 2 - 3 is negative
            // and those parts are empty.
            string passwordPart1 = GetRandomString(AllLowerCaseChars, length / 2 - 3);
            passwordPart1 += GetRandomString(AllUpperCaseChars, length / 2 - 3);
            passwordPart1 += GetRandomString(AllPunctuationChars, 3);
            passwordPart1 += GetRandomString(AllNumericChars, 3);
            passwordPart1 += GetRandomString(AllSymbolChars, 3);
            passwordPart1 += GetRandomString(AllNumericChars, 3);
            // Adds as many letters again, so the password is twice the length of part one, 32
            // characters for length 10.
            string passwordPart2 = GetRandomString((AllLowerCaseChars + AllUpperCaseChars), passwordPart1.Length);

            return (passwordPart1 + passwordPart2).ShuffleTextSecure();
        }

        #region constructor routines

        /// <summary>
        /// Return a random string based on passed string of possible characters
        /// </summary>
        private string GetRandomString(string possibleChars, int lenght)
        {
            if (!string.IsNullOrEmpty(possibleChars))
            {
                string returnString = string.Empty;
                for (int i = 0; i < lenght; i++)
                {
                    // Next(n) returns 0 to n - 1, so every index is valid.
                    int cryptoIndex = _cryptoSecure.Next(possibleChars.Length);
                    returnString = returnString + possibleChars[cryptoIndex];
                }
                return returnString;
            }
            // Returns null for an empty set, and the concatenation in Generate treats that as
            // empty.
            return null;
        }

        /// <summary>
        /// get een tekencode van x tot y
        /// </summary>
        private static string GetCharRange(char minimum, char maximum, string exclusiveChars = "")
        {
            string allPossibleRange = string.Empty;
            for (char c = minimum; c <= maximum; c++)
            {
                allPossibleRange = allPossibleRange + c;
            }
            //  excludes the passed characters 
            if (!string.IsNullOrEmpty(exclusiveChars))
            {
                // Except also removes duplicate characters, though the generated range has none.
                allPossibleRange = new string(allPossibleRange.Except(exclusiveChars).ToArray());
            }
            return allPossibleRange;
        }

        #endregion
    }

}
