/*
 * Reads the coding and adaptation change logs, which sit as CSV files in one debug folder, turns
 * each line into a ChangelogItem and keeps the items in the static Changelogs list, newest first.
 * ReadChangeLogs resets the list, fills it from the coding file and then from the adaptation file,
 * and sorts it. GetChangeAdresses must run after that to collect the distinct addresses of those
 * items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using CommonFunctions;
using VcdsChangelog;

namespace VagcData.Changelog
{
    public class Changelog
    {
        /// <summary>
        /// Both file names begin with a backslash, so debugpath must be passed without a trailing
        /// separator; a folder path Debug gives Debug\Codinglog.csv.
        /// </summary>
        private static readonly string FilenameCoding = "\\Codinglog.csv";
        private static readonly string FilenameAdaptation = "\\Adplog.csv";
        /// <summary>
        /// Each ReadChangeLogs call starts this list anew, so it holds the items of one debug folder.
        /// </summary>
        public static List<ChangelogItem> Changelogs { get; set; } = new List<ChangelogItem>();  //< parsed sorted changelog items
        public static SortedSet<string> Addresses { get; set; }

        /// <summary>
        /// Returns true only when at least one line was read from either file; a null or empty path
        /// returns false and leaves the list empty.
        /// </summary>
        public static bool ReadChangeLogs(string debugpath)
        {
            Changelogs = new List<ChangelogItem>();
            if (!String.IsNullOrEmpty(debugpath))
            {
                ReadCodinglog(debugpath);
                ReadAdaptationlog(debugpath);
                if (Changelogs.Count > 0)
                {
                    // OrderByDescending is a stable sort, so items with equal dates keep the
                    // coding entries ahead of the adaptation entries.
                    Changelogs = Changelogs.OrderByDescending(o => o.Date).ToList();
                    return true;
                }
            }
            return false;
        }

        private static void ReadCodinglog(string debugpath)
        {
            if (File.Exists(debugpath + FilenameCoding))
            {
                foreach (string l in Common.ReadLines(debugpath + FilenameCoding, false))
                {
                    List<string> values = Common.TextSplit(l, ",", false);
                    var item = new ChangelogItem();
                    item.Logtype = "Coding";
                    // Keeps the text after the first space of field 0; with no space IndexOf gives
                    // -1, so the whole field is kept.
                    item.Address = values[0].Substring(values[0].IndexOf(" ") + 1);
                    item.Software = values[1];
                    item.Channel = values[2].Contains("(Installation") ? " (Installation List)" : null; //0,1,2,3,4
                    item.From = values[4];
                    item.To = values[6];                        // 5,6,7,8,9,10,11
                    item.Date = Common.ConcatDate(values[11], values[10], values[9], values[12]);
                    // The id is the text after the last colon of field 12, or the whole field when
                    // it has no colon.
                    item.Id = values[12].Substring(values[12].LastIndexOf(":") + 1);
                    item.Chtext = null;
                    Changelogs.Add(item);
                }
            }
        }

        private static void ReadAdaptationlog(string debugpath)
        {
            if (File.Exists(debugpath + FilenameAdaptation))
            {
                foreach (string l in Common.ReadLines(debugpath + FilenameAdaptation, false))
                {
                    List<string> values = Common.TextSplit(l, ",", false);
                    var item = new ChangelogItem();
                    item.Address = values[0].Substring(values[0].IndexOf(" ") + 1);
                    item.Logtype = "Adaptation";
                    item.Software = values[1];
                    item.From = values[4];   //0,1,2,3,4
                    item.To = values[6];     
                    item.Date = Common.ConcatDate(values[10], values[9], values[8], values[11]);   //5,6,7,8,9,10
                    item.Id = values[11].Substring(values[11].LastIndexOf(":") + 1);
                    item.Chtext = "Channel:";
                    // Replace is case-sensitive, so a field "channel 5" becomes "5", while
                    // "Channel 5" keeps its word.
                    item.Channel = values[2].Replace("channel", "").Trim();
                    Changelogs.Add(item);
                }
            }
        }

        public static void GetChangeAdresses()
        {
            // With no items, Addresses is left as it was, which is null until a call finds items.
            if (Changelogs.Count == 0)
                return;

            Addresses = new SortedSet<string>();

            foreach (var c in Changelogs)
            {
                // The SortedSet drops duplicates, so each address appears once, in the default
                // string order.
                Addresses.Add(c.Address);
            }
        }

    }
}
