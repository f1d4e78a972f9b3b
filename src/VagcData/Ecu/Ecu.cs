/*
 * Loads the ECU list file into the static Eculist dictionary and records its version and entry
 * count in Versions. The text is unzipped, Base64-decoded and split on '$$' into a version line
 * and a block of 'key - value' lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VagcVersions;
using VZip;

namespace VagcData.Ecu
{
    public class Ecu
    {
        public static Dictionary<string, string> Eculist { get; set; } = new Dictionary<string, string>();

        public Ecu(string filepath)
        {
            ReadEcuFile(filepath);

            // Replaces the static dictionary with a new instance that holds the same entries.
            Eculist = new Dictionary<string, string>(Eculist);
        }

        private static void ReadEcuFile(string filename)
        {
            try
            {
                var ecu = new Ver();
                string ed = VagcZip.Unzip(filename);

                Eculist.Clear();

                string[] ecudoc = VagcZip.Decode(ed).Split(new[] {"$$"}, System.StringSplitOptions.RemoveEmptyEntries);

                var lines = ecudoc.ToList();

                ecu.Longversion = lines[0];
                Versions.Ecu = lines[0];

                var templines = lines[1].Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in templines)
                {
                    string[] linesplit = line.Split(new []{" - "}, StringSplitOptions.RemoveEmptyEntries);
                    Eculist.Add(linesplit[0], linesplit[1]);
                }
                ecu.Lines = Eculist.Count;
                Versions.Eculines = Eculist.Count.ToString();
                Versions.ecu = ecu;
            }
            catch
            {
                MessageBox.Show("Ecufile not loaded...", "VAGC error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Any failure, such as a missing file, a missing section or a duplicate key, ends
                // the process with exit code 1 after the message box.
                Environment.Exit(1);
            }
        }
    }
}
