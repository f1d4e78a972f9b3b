using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace CommonFunctions
{
    public class Common
    {
        public static string chars { get; set; } = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static Dictionary<string, int> charvals { get; set; }
        public static Dictionary<int, string> valchars { get; set; }

        private static System.Text.Encoding encoding = Encoding.GetEncoding(1252);

        public Common()
        {
            charvals = new Dictionary<string, int>();
            valchars = new Dictionary<int, string>();
            for (int x = 0; x < chars.Length; x++)
            {
                charvals.Add(chars.Substring(x, 1), x);
                valchars.Add(x, chars.Substring(x, 1));
            }
        }

        public static string ExePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string ProgramDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public static string ProgramGuid()
        {
            return Marshal.GetTypeLibGuidForAssembly(Assembly.GetExecutingAssembly()).ToString();
        }

        public static void WriteText(string filename, string text)
        {
            File.WriteAllText(filename, text, encoding);
        }

        public static void WriteLines(string filename, List<string> lines)
        {
            File.WriteAllLines(filename, lines, encoding);
        }

        public static int Asc(string c)
        {
            if (!string.IsNullOrEmpty(c))
                return Convert.ToInt32(c.ToCharArray()[0]);
            else
                return -1;
        }

        public static string Chr(int value)
        {
            return value >= 0 && value <= 255 ? ((char)value).ToString() : null;
        }

        public static string IntToHex(int value, bool ucase = false)
        {
            if (ucase)
                return string.Format("{0:x2}", value).ToUpper();
            else
                return string.Format("{0:x2}", value);
        }

        public static int HexToInt(string value)
        {
            return Convert.ToInt32(value, 16);

        }

        public static byte HexToByte(string value)
        {
            return Convert.ToByte(value, 16);
        }

        public static int CheckForMultipleChars(string text, string c)
        {
            if (Regex.Matches(text, c).Count > 1)
            {
                return Regex.Matches(text, c).Count;
            }
            return 0;
        }

        public static string ReadText(string filename)
        {
            if (File.Exists(filename))
            {
                return File.ReadAllText(filename, encoding);
            }
            return null;
        }

        /// <summary>
        /// lees een bestand en deel het in in lijnen,lege lijnen worden verwijderd tenzij empty waar is
        /// </summary>
        /// <param name="filename">bestandsnam</param>
        /// <param name="empty">lege lijnen behouden, optioneel</param>
        /// <returns>List<string> van lijnen in het bestand</returns>
        public static List<string> ReadLines(string filename, bool empty = false)
        {
            if (File.Exists(filename))
            {
                if (empty)
                {
                    return Common.ReadText(filename).Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
                }
                else
                {
                    return Common.ReadText(filename).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// lees een og meer lijnen
        /// </summary>
        /// <param name="filename">bestandsnam</param>
        /// <param name="firstline">start lijn</param>
        /// <param name="linescount">hoeveel lijnen om in te lezen</param>
        /// <returns>List<string> n lijnen</returns>
        public static List<string> Readlines(string filename, int firstline, int linescount)
        {
            if (File.Exists(filename))
            {
                return File.ReadLines(filename, encoding).Skip(firstline).Take(linescount).ToList();
            }
            return null;
        }

        /// <summary>
        /// Lees eerste lijn
        /// </summary>
        /// <param name="filename">bestandsnaam</param>
        /// <returns>eerste lijn</returns>
        public static string ReadFirstline(string filename)
        {
            if (File.Exists(filename))
            {
                return File.ReadLines(filename, encoding).First();
            }
            return null;
        }

        /// <summary>
        /// split tekst op in een List<string>
        /// </summary>
        /// <param name="text">tekst om te splitsen</param>
        /// <param name="splitter">splitsingstoken</param>
        /// <param name="removeempty">lege lijnen verwijderen</param>
        /// <returns></returns>
        public static List<string> TextSplit(string text, string splitter = "\r\n", bool removeempty = true)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (removeempty)
            {
                return text.Split(new string[] { splitter }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else
            {
                return text.Split(new string[] { splitter }, StringSplitOptions.None).ToList();
            }
        }

        /// <summary>
        /// Splits een tekst op in blokken van x lengte
        /// </summary>
        /// <param name="texttosplit">een tekst</param>
        /// <param name="chunklength">lengte van een chunk</param>
        /// <returns></returns>
        public static List<string> SplitToChunks(string texttosplit, int chunklength)
        {
            if (string.IsNullOrEmpty(texttosplit)) return null;

            var itemlist = texttosplit.SplitByLength(chunklength);
            List<string> newchunks = new List<string>();
            foreach (var item in itemlist)
                newchunks.Add(item);

            return newchunks;
        }

        /// <summary>
        /// zet een hex waarde om in een binaire List<bool>
        /// </summary>
        /// <param name="hexvalue">hex waarde</param>
        /// <returns>List<bool></returns>
        public static List<bool> HexToBoolList(string hexvalue)
        {
            return IntToBoolList(HexToInt(hexvalue));
        }

        /// <summary>
        /// zet een int om in een binaire List<bool>
        /// </summary>
        /// <param name="value">int value</param>
        /// <returns>List<bool></returns>
        public static List<bool> IntToBoolList(int value)
        {
            List<bool> bits = new List<bool>();
            for (int x = 1; x < 256; x = x * 2) bits.Add((value & x) == x);
            return bits;
        }

        /// <summary>
        /// zet een int om in een kleine lettertekencode 'aa'-'az','ba'-'bz' tm 'zz'. totaal 650
        /// </summary>
        /// <param name="value">.</param>
        /// <returns>teken code</returns>
        public static string ValueToLower(int value)
        {
            if (value > 649)
            {
                return null;
            }
            string lower = null;
            int sc = 97;
            int td = value / 26;
            if (td > 0)
            {
                int ones = value % 26;
                lower = Chr(sc + td) + Chr(sc + ones);
            }
            else
            {
                lower = Chr(sc + value);
            }
            return lower;
        }

        /// <summary>
        /// zet een kleine lettertekencode om in een int waarde
        /// </summary>
        /// <param name="lower">teken code 'aa'-'az','ba'-'bz' tm 'zz'</param>
        /// <returns>waarde</returns>
        public static int LowerToValue(string lower)
        {
            if (lower.Length > 2)
            {
                return -1;
            }
            string lowpatern = "^[a-z]+$";//Alphabetische Zeichen(kleiner),mindestens eins
            if (!Regex.Match(lower, lowpatern).Success)
            {
                return -1;
            }
            int start = 97;
            int value = -1;
            if (lower.Length > 1)
            {
                string char1 = lower.Substring(0, 1);
                string char2 = lower.Substring(1);
                value = ((Asc(char1) - start) * 26) + Asc(char2) - start;
            }
            else
            {
                value = Asc(lower) - start;
            }
            return value;
        }

        /// <summary>
        /// zet een int om in een hoofdlettertekencode 'AA'-'AZ','BA'-'BZ' tm 'ZZ'. totaal 650
        /// </summary>
        /// <param name="value">.</param>
        /// <returns>teken code</returns>
        public static string ValueToUpper(int value)
        {
            int start = 65;
            if (value > 649)
            {
                return null;
            }
            int td = value / 26;
            if (td > 0)
            {
                int ones = value % 26;
                return Chr(start + td) + Chr(start + ones);
            }
            else
            {
                return Chr(start + value);
            }
        }

        /// <summary>
        /// zet een hoofdlettertekencode om in een int waarde
        /// </summary>
        /// <param name="upper">teken code 'AA'-'AZ','BA'-'BZ' tm 'ZZ'</param>
        /// <returns>waarde</returns>
        public static int UpperToValue(string upper)
        {
            if (upper.Length > 2)
            {
                return -1;
            }
            string highpatern = "^[A-Z]+$"; //Alphabetische Zeichen(Hoofdletters),mindestens eins
            if (!Regex.Match(upper, highpatern).Success)
            {
                return -1;
            }
            int start = 65;
            int value = -1;
            if (upper.Length > 1)
            {
                string char1 = upper.Substring(0, 1);
                string char2 = upper.Substring(1);
                value = ((Asc(char1) - start) * 26) + Asc(char2) - start;
            }
            else
            {
                value = Asc(upper) - start;
            }
            return value;
        }

        /// <summary>
        /// zet een hoofdletter om in een getal, 'A' = 1, 'B' = 2 (UpperToValue + 1)
        /// </summary>
        /// <param name="upper">hoofdlettertekencode</param>
        /// <returns>getal</returns>
        public static int UcaseToInt(string upper)
        {
            return UpperToValue(upper) + 1;
        }

        /// <summary>
        /// waar als alle bits van mask in value staan
        /// </summary>
        public static bool And(long value, long mask)
        {
            return (value & mask) == mask;
        }

        /// <summary>
        /// vervang meerdere spaties door een spatie
        /// </summary>
        public static string MultiSpacesToOne(string text)
        {
            return Regex.Replace(text, " {2,}", " ");
        }

        /// <summary>
        /// maakt een datum-tijd tekst "yyyy-MM-dd HH:mm:ss" die in tijdsvolgorde sorteert
        /// </summary>
        /// <param name="year">jaar</param>
        /// <param name="month">maand als getal of naam</param>
        /// <param name="day">dag</param>
        /// <param name="time">tijd "hh:mm:ss:..."</param>
        /// <returns>datum tekst</returns>
        public static string ConcatDate(string year, string month, string day, string time)
        {
            month = month.Trim();
            if (!int.TryParse(month, out int m))
                m = Array.FindIndex(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames,
                    n => n != "" && month.StartsWith(n, StringComparison.OrdinalIgnoreCase)) + 1;
            var t = time.Trim().Split(':');
            return $"{year.Trim()}-{m:00}-{int.Parse(day):00} {int.Parse(t[0]):00}:{int.Parse(t[1]):00}:{int.Parse(t[2]):00}";
        }

        /// <summary>
        /// zet een Text in de tabel om naar een int waarde
        /// </summary>
        /// <param name="Text">"0"-"9","a"-"z","A"-"Z","aa"-"az","Ba"-"Bz","aA"-"zZ","AA"-"ZZ"</param>
        /// <returns>int waarde</returns>
        public static int String09azAZToValue(string Text)
        {
            int length = Text.Length;
            if (length == 0 || length > 2) return -1;

            if (length > 1)
            {
                string char1 = Text.Substring(0, 1);
                string char2 = Text.Substring(1);
                return (charvals[char1] * charvals.Count()) + charvals[char2];
            }
            else
            {
                return charvals[Text];
            }
        }

        public static string ValueTo09azAZstring(int value)
        {
            int max = valchars.Count();
            if (value >= max * max) return null;

            int td = value / max;
            if (td > 0)
            {
                int ones = value % max;
                return valchars[td] + valchars[ones];
            }
            else
            {
                return valchars[value];
            }

        }

    }
}
