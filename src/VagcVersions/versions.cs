/*
 * Holds version and line-count details for the loaded data files as static members of Versions,
 * which loaders fill and views read. Also turns version strings from their stored 'prefix/code'
 * form into display forms.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using CommonFunctions;
using VagcData;
using VagcData.Ecu;
using VZip;

namespace VagcVersions
{
    /// <summary>
    /// Version details of one data file; Ecu.ReadEcuFile fills Longversion and Lines.
    /// </summary>
    public class Ver
    {
        public string Shortversion { get; set; }
        public string Longversion { get; set; }
        public string Appversion { get; set; }
        public string Tooltip { get; set; }
        public int Lines { get; set; }
    }

    public class Versions
    {
        /// <summary>
        /// Version record for the ECU file, replaced by Ecu.ReadEcuFile on each load.
        /// </summary>
        public static Ver ecu = new Ver();
        private static string _data;
        private static string _data2;
        private static string _ecu;
        private static string _extdata;
        private static string _optdata;

        public static string Data
        {
            get => _data;
            set => _data = value;
        }

        public static string Data2
        {
            get => _data2;
            set => _data2 = value;
        }
        public static string Ecu
        {
            get => _ecu;
            set => _ecu = value;
        }

        public static string Extdata
        {
            get => _extdata;
            set => _extdata = value;
        }
        public static string Optdata
        {
            get => _optdata;
            set => _optdata = value;
        }
        public static string AppText { get; set; }
        public static string Application { get; set; }
        public static string Ecuversion { get; set; }
        public static string Ecuprogversion { get; set; }
        public static string Ecutooltip { get; set; }
        public static string Ecuaddresses { get; set; }
        public static string Dataversion { get; set; }
        public static string Dataprogversion { get; set; }
        public static string Datatooltip { get; set; }
        public static string Datalines { get; set; }
        public static string Codelines { get; set; }
        public static string Eculines { get; set; }
        public static string Redirlines { get; set; }
        public static string UndocdataLines { get; set; }
        public static string UndocEcuLines { get; set; }
        public static string AdaptedIndexLines { get; set; }
        public static string MeaserLines { get; set; }
        public static string OutputLines { get; set; }
        public static string IndexLines { get; set; }
        public static string UndocRedirLines { get; set; }
        public static string Data2Lines { get; set; }
        public static string ExtdataLines { get; set; }
        public static string OptdataLines { get; set; }
        public static string Data2view { get; set; }
        public static string Extdataview { get; set; }
        public static string Optdataview { get; set; }

        /// <summary>
        /// Takes the part after the first '/', or the whole string if there is none. For
        /// 'A/12345678': '12345678' is kept, characters 2-3 give 34 - 20 = 14, and being eight
        /// characters long it is cut to '5678'. With no lower-case letter, 5678 / 100 = 56.78, so
        /// the result is '14.56.78'. A lower-case letter is removed before parsing and appended at
        /// the end.
        /// </summary>
        public static string ConvertVersion(string version)
        {
            if (version == null)
            {
                return null;
            }

            version = version.Substring(version.IndexOf("/") + 1);
            string abc = "";
            string year = (Convert.ToInt32(version.Substring(2, 2)) - 20).ToString();

            if (version.Length >= 8)
                version = version.Substring(4);

            Match isthereletter = Regex.Match(version, "[a-z]");
            if (isthereletter.Success)
            {
                abc = isthereletter.Value;
                version = version.Replace(abc, "");
            }

            decimal month = (decimal.Parse(version) / 100);
            // decimal.Parse and ToString follow the current culture; replacing ',' keeps a dot as
            // the separator where the culture uses a decimal comma.
            version = year + "." + month.ToString("00.00").Replace(",", ".") + abc;

            return version;
        }

        /// <summary>
        /// Reads only the version header. The decoded text must be at least 30 characters long and
        /// contain '$$' within them, or Substring throws. A missing file gives an empty string.
        /// </summary>
        public static string GetVersion(string filename)
        {
            if (!File.Exists(filename))
                return "";
            string text = VagcZip.Decode(VagcZip.Unzip(filename)).Substring(0, 30);
            int a = text.IndexOf(@"$$");
            return text.Substring(0, a);
        }

        /// <summary>
        /// Returns the text after the first '/', or the whole string when there is none; for 'A/B'
        /// it returns 'B'.
        /// </summary>
        public static string GetShortversion(string longversion)
        {
            int endindex = longversion.IndexOf("/") + 1;
            return longversion.Substring(endindex);
        }
    }
}
