/*
 * Loads the main data file into static collections. The unzipped, Base64-decoded text splits into
 * three sections: a header whose tab-separated fields are copied into Versions, records keyed by
 * their first line, and semicolon-separated redirection pairs. Record keys are also hyphenated
 * into LabelList for display.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonFunctions;
using VagcVersions;
using VZip;

namespace VagcData
{
    public class Data
    {
        public static List<string> Datalist { get; set; } = new List<string>();
        public static Dictionary<string, string> Newdatalist { get; set; } = new Dictionary<string, string>();
        public static Dictionary<string, string> Redirections { get; set; } = new Dictionary<string, string>();
        public static ObservableCollection<string> LabelList { get; set; }

        public Data(string datapath)
        {
            ReadDataFile(datapath);
        }

        private static void ReadDataFile(string filename)
        {
            LabelList = new ObservableCollection<string>();
            var baseStrings = Common.TextSplit(VagcZip.Unzip(filename, true), "$$\r\n", true);
            // The header needs at least nine tab fields. The assignments below do not follow field
            // order: field 8 is Datalines and field 2 is Codelines.
            string[] eculine = baseStrings[0].Replace("\r\n", "").Split('\t');

            Versions.Data = eculine[0];
            Versions.Eculines = eculine[1];
            Versions.Datalines = eculine[8];
            Versions.UndocdataLines = eculine[3];
            Versions.Redirlines = eculine[4];
            Versions.AdaptedIndexLines = eculine[5];
            Versions.UndocRedirLines = eculine[6];
            Versions.UndocEcuLines = eculine[7];
            Versions.Codelines = eculine[2];

            Datalist = Common.TextSplit(baseStrings[1], "\r\n", true);

            foreach (string x in Datalist)
            {
                string[] stemp = x.Split('\n');
                // The key is the text before the first '\n' and the value is the whole record;
                // Dictionary.Add throws on a repeated key.
                Newdatalist.Add(stemp[0], x);
                AddtoLabellist(stemp[0]);
            }

            foreach (string line in Common.TextSplit(baseStrings[2], "\r\n", true))
            {
                // Each line needs at least two non-empty ';' fields, and any later fields are
                // ignored.
                string[] linesplit = line.Split(new[] {";"}, System.StringSplitOptions.RemoveEmptyEntries);

                Redirections.Add(linesplit[0], linesplit[1]);
            }
        }

        /// <summary>
        /// Inserts from the right so that earlier positions stay valid. For example, 'ABCDEFGHIJK'
        /// becomes 'ABCDEFGHI-JK', then 'ABC-DEF-GHI-JK'. A key shorter than six characters makes
        /// Insert throw.
        /// </summary>
        static void AddtoLabellist(string key)
        {
            if (key.Length > 9)
            {
                key = key.Insert(9, @"-");
            }

            key = key.Insert(6, @"-").Insert(3, @"-");
            LabelList.Add(key);
        }
    }

    public class Datas
    {
        public long Index { get; set; }
        public string Dataitem { get; set; }
    }
    public class Pairs
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
