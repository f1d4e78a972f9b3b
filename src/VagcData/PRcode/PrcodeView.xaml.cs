/*
 * Looks up three-character PR codes in a table loaded from a compressed data file and lists each
 * code with its description. The table, the result list, the typed input and the file name are
 * static, so all view instances share them. Their setters raise StaticPropertyChanged so that
 * static bindings refresh. ReadPrcodeFiles must run before any lookup finds a code. Codes come
 * from the input box, a text file or an XML file, and the list can be saved as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using VagcVersions;
using CommonFunctions;
using VZip;

namespace VagcData.PRcode
{
    public partial class PrcodeView
    {
        public static Dictionary<string, string> Prlist = new Dictionary<string, string>();
        private static string _prcodefilename;
        private static ObservableCollection<Prdata> _itemlist = new ObservableCollection<Prdata>();
        private static string _pcodes;

        public static ObservableCollection<Prdata> ItemList
        {
            get => _itemlist;
            set
            {
                _itemlist = value;
                NotifyStaticPropertyChanged();
            }
        }

        public static string Prcodefilename
        {
            get => _prcodefilename;
            set
            {
                _prcodefilename = value;
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// WPF listens for a static event with this name to refresh bindings to the class's static
        /// properties.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        public static string Pcodes
        {
            get => _pcodes;
            set
            {
                _pcodes = value;
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter reports itself.
        /// </summary>
        private static void NotifyStaticPropertyChanged([CallerMemberName] string name = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));
        }

        public PrcodeView()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Expects '$$'-separated text whose first section is the version string and whose second
        /// holds one line per code; the first line of that section is dropped. Commas in the
        /// grouped count become dots, so 12345 shows as '12.345' in a culture that groups with
        /// commas. Returns null when the file does not exist.
        /// </summary>
        public static List<string> SetPrCodesVersion(string filepath)
        {
            if (File.Exists(filepath))
            {
                string[] prtext = VagcZip.Decode(VagcZip.Unzip(filepath)).Split(new[] {"$$"}, System.StringSplitOptions.RemoveEmptyEntries);
                var prlines = Common.TextSplit(prtext[1], "\r\n", true);

                prlines.RemoveAt(0);

                Versions.Optdata = prtext[0];
                Versions.OptdataLines = prlines.Count.ToString("N0").Replace(",", ".");

                return prlines;
            }

            return null;
        }

        public static void ReadPrcodeFiles(string filepath)
        {
            try
            {
                // A null list from a missing file fails inside BuildPrcodelist, so that case also
                // ends in this message.
                BuildPrcodelist(SetPrCodesVersion(filepath));
            }
            catch
            {
                MessageBox.Show(@"Error reading PR-code file", "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        public static void ClearPrcodefiles()
        {
            // Both are set to null rather than emptied, and the ItemList setter notifies bindings
            // of the change.
            Prlist = null;
            ItemList = null;
        }

        /// <summary>
        /// Each line needs at least three ';' fields: field 0 is the code and field 2 is its
        /// description. A repeated code throws, and the lines before it stay in Prlist.
        /// </summary>
        private static void BuildPrcodelist(List<string> lines)
        {
            foreach (string line in lines)
            {
                string[] linesplit = line.Split(';');
                Prlist.Add(linesplit[0], linesplit[2]);
            }
        }

        private void Getprcode_Click(object sender, RoutedEventArgs e)
        {
            GetPrCodes();
        }

        private void PrCode_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                GetPrCodes();
            }
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Clear();
        }

        private void Readfile_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Readfile();
        }
        private void Savetofile_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Savetofile();
        }

        public void Readfile()
        {
            var openFileDialog = new OpenFileDialog
            {
                InitialDirectory = @"C:\",
                Filter = @"Textfiles (*.txt)|*.txt|Htmlfiles (*.xml)|*.xml|All files (*.*)|*.*",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            openFileDialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, which skips all reading.
            if (!string.IsNullOrEmpty(openFileDialog.FileName))
            {
                string extension = Path.GetExtension(openFileDialog.FileName).Replace(".", "").ToLower();

                if (extension == "txt")
                {
                    Clear();
                    Prcodefilename = Path.GetFileName(openFileDialog.FileName);
                    // Text files are upper-cased before parsing, so a code written in lower case
                    // is looked up in upper case.
                    GetPrCodes(File.ReadAllText(openFileDialog.FileName).ToUpper());
                }
                else if (extension == "xml")
                {
                    Clear();
                    Prcodefilename = Path.GetFileName(openFileDialog.FileName);

                    string prcode = File.ReadAllText(openFileDialog.FileName);

                    // Keeps the text from the first <PR> onward, turns each <PR> into a '-'
                    // separator, and cuts everything from the first remaining closing tag to the
                    // end of its line. A file without <PR> holds no codes.
                    if (!prcode.Contains("<PR>"))
                    {
                        return;
                    }
                    prcode = prcode.Substring(prcode.IndexOf("<PR>"));
                    prcode = prcode.Replace("</PR>", "");
                    prcode = Regex.Replace(prcode, "</.*", "");

                    GetPrCodes(prcode.Replace("<PR>", "-"));
                }
            }
        }

        public static void Savetofile()
        {
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = @"C:\",
                Title = @"Save as",
                FileName = Prcodefilename,
                CheckPathExists = true,
                DefaultExt = @"txt",
                Filter = @"Textfile (*.txt)|*.txt",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            bool? userclickedok = saveFileDialog.ShowDialog();

            // ShowDialog returns false or null on cancel; only an explicit true writes the file.
            if (userclickedok == true)
            {
                var list = new List<string>();

                foreach (Prdata line in ItemList)
                {
                    // Writes one line per listed item, with the code and description separated by
                    // a tab, in display order.
                    list.Add(line.Code + "\t" + line.Value);
                }

                Common.WriteLines(saveFileDialog.FileName, list);
            }
        }

        /// <summary>
        /// Without an argument, the typed Pcodes are used and the file name is cleared; if there is
        /// neither, nothing happens.
        /// </summary>
        public void GetPrCodes(string s = null)
        {
            if (s == null)
            {
                s = Pcodes;
                Prcodefilename = null;
            }
            if (s == null)
            {
                return;
            }

            // Any run of letters and digits is a token, so spaces, commas, hyphens and line breaks
            // all separate codes. Only tokens of exactly three characters are looked up.
            var prcodes = Regex.Matches(s, @"[A-Za-z0-9]+").Cast<Match>().Select(x => x.Value).ToArray();

            // Walking backwards and inserting at position 0 keeps the input order. For 'ABC, XY1
            // ZZZZ', ZZZZ is skipped, XY1 goes to the top, then ABC above it, giving ABC, XY1.
            // Earlier results end up below them.
            for (int i = prcodes.Count() - 1; i >= 0; i--)
            {
                string pr = prcodes[i];
                if (pr.Length == 3)
                {
                    var temp = new Prdata
                    {
                        Code = pr
                    };

                    temp.Value = Prlist.ContainsKey(pr) ? Prlist[pr] : "PR-code not found";

                    // Contains and IndexOf use Prdata.Equals, so an entry already listed with the
                    // same code and description moves to the top instead of being added twice.
                    if (ItemList.Contains(temp))
                    {
                        ItemList.Move(ItemList.IndexOf(temp), 0);
                    }
                    else
                    {
                        ItemList.Insert(0, temp);
                    }
                }
            }
        }


        public static void Clear()
        {
            Pcodes = null;
            Prcodefilename = null;
            ItemList.Clear();
        }
    }

    public class Prdata : IEquatable<Prdata>
    {
        public string Code { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Two entries are equal when both Code and Value match; GetPrCodes relies on this to find
        /// a repeated lookup in ItemList.
        /// </summary>
        public bool Equals(Prdata other)
        {
            return Code == other.Code && Value == other.Value;
        }
    }
}
