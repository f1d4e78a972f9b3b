/*
 * Loads a saved adaptation map, either a CSV export or a line-based file converted to the same
 * comma layout, and writes each channel's four current values into the items
 * AdaptationView.ReadAdaptation built. ReadAdpmapfile resets the view flags, picks a reader by
 * file extension, publishes the file details, then hands the rows to ReadAdpLines. Rows are
 * matched to items by a three-digit channel key, so the channel list must be read first; a row
 * whose lookup or conversion throws is dropped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CommonFunctions;

namespace VagcAdaptation
{
    public class Adaptionmaps 
    {
        public static void ReadAdpmapfile(AdpmapFile mapfile)
        {
            // Reset first, so any early return leaves the view showing no map file.
            AdaptationView.Hasadaptationvalues = false;
            AdaptationView.Filename = null;
            if (mapfile == null || mapfile.Filename == null)
            {
                return;
            }
            var filename = mapfile.Filepath + "\\" + mapfile.Filename;
            List<string> lines;
            if (Path.GetExtension(filename).ToLower() == ".csv")
            {
                // Only the text after the column header row is kept; a CSV without that header is
                // ignored.
                var csv = Common.ReadText(filename);
                if (!csv.Contains("Channel,,Field 1,Field 2,Field 3,Field 4,"))
                {
                    return;
                }
                var p = csv.IndexOf("Channel,,Field 1,Field 2,Field 3,Field 4,");
                // Skips the 41-character header plus two further characters, then splits the rest
                // into rows, dropping blank ones.
                csv = csv.Substring(p + 43);
                lines = csv.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else
            {
                lines = PLAtoCSV(filename);
            }
            if (lines.Count == 0)
            {
                return;
            }
            // Set only once at least one row was found.
            AdaptationView.Hasadaptationvalues = true;
            AdaptationView.SW = mapfile.Software;
            AdaptationView.HW = mapfile.Hardware;
            AdaptationView.Coding = mapfile.Coding;
            AdaptationView.Filename = mapfile.Filename;
            AdaptationView.Filepath = mapfile.Filepath;
            AdaptationView.Filedate = mapfile.Date.ToString();
            ReadAdpLines(lines);
        }

        /// <summary>
        /// Each row is expected as channel, an unused column, then fields 1 to 4; "N/A" is blanked
        /// before splitting.
        /// </summary>
        private static void ReadAdpLines(List<string> lines)
        {
            foreach (var line in lines)
            {
                var pars = line.Replace("N/A", "").Split(',');
                // Rows whose field 3 is "Not" or whose field 4 is "Available" are skipped.
                if (pars[4] != "Not" && pars[5] != "Available")
                {
                    try
                    {
                        // The channel number is normalised to three digits, e.g. "7" or "007"
                        // becomes "007"; a non-number, an unknown channel or a dictionary not yet
                        // built throws, and the empty catch drops just that row.
                        var aid = AdaptationView.AdaptationItemsAdresses[Convert.ToInt32(pars[0]).ToString("000")];
                        var adpitem = AdaptationView.Adaptationitems[aid];
                        adpitem.CurrentValues[0] = pars[2];
                        adpitem.CurrentValues[1] = pars[3];
                        adpitem.CurrentValues[2] = pars[4];
                        adpitem.CurrentValues[3] = pars[5];
                        AdaptationView.Adaptationitems[aid] = adpitem;
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Builds one comma-separated row per channel from a line-based file. Lines starting with
        /// "A" come in groups of five, and the first line of each group marks a channel; the text
        /// from one marker to the next is that channel's block.
        /// </summary>
        private static List<string> PLAtoCSV(string filename)
        {
            var plainfo = Common.ReadText(filename);
            var lines = Common.ReadLines(filename, false).Where(o => o.StartsWith("A")).ToList();
            var channels = new List<string>();
            for (var f = 0; f < lines.Count; f += 5)
            {
                channels.Add(lines[f]);
            }

            for (var f = 0; f < channels.Count(); f++)
            {
                lines = new List<string>();
                // Uses the first occurrence of the marker line in the whole text, so each marker
                // needs to appear only once.
                var start = plainfo.IndexOf(channels[f]);
                string block;
                if (f + 1 < channels.Count)
                {
                    var einde = plainfo.IndexOf(channels[f + 1]) - start;
                    block = plainfo.Substring(start, einde);
                }
                else
                {
                    block = plainfo.Substring(start);
                }
                lines = Common.TextSplit(block, "\r\n", true);
                var csvline = lines[0].Substring(1, lines[0].IndexOf(",") - 1) + lines[1];

                csvline += lines[3];

                csvline += lines[5];

                csvline += lines[7];

                csvline += lines[9] + ";";

                //For use in ReadAdpLines()
                channels[f] = csvline.Replace(";", ",");
            }
            // Semicolons in each joined row, including the one appended, have become commas, the
            // layout ReadAdpLines splits on.
            return channels;
        }
    }

    /// <summary>
    /// Describes one map file; ReadAdpmapfile uses its path, name, date and the software, hardware
    /// and coding strings.
    /// </summary>
    public class AdpmapFile
    {
        public string Software { get; set; }
        public string Hardware { get; set; }
        public string Coding { get; set; }
        public bool Uds { get; set; }
        public bool Adpuds { get; set; }
        public string Filename { get; set; }
        public string Filepath { get; set; }
        public string Date { get; set; }
    }
}
