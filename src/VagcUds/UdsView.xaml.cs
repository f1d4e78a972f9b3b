/*
 * Loads one adaptation map file, parses the second blank-line-separated block of its text into
 * address-keyed items, and exposes those items and the file details through static properties that
 * WPF binds to via StaticPropertyChanged. ReadUdsmapfile reads and cleans the text. ReadUdsLines
 * turns each line into a seven-field list, and ReadUds groups those lists by their first field
 * into UdsItem objects with UdsSubItem children, then selects the first item. ShowUdsLine composes
 * the display string, and the selection handlers call it when the user picks an item or a detail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VagcAdaptation;
using CommonFunctions;
using SymeTia;
using VagcLabelFile;
using DordeVio;

namespace VagcUds
{
    public partial class UdsView : UserControl
    {
        public static bool _multifile = false;
        public static string _sw = null;
        public static string _hw = null;
        private static bool _tmplogchangevisible = true;
        /// <summary>
        /// Static initializers run in textual order, so _tmplogchangevisible is already true when
        /// this reads TmpLogChangeVisible; the result is true only if Settings.UseChangelog is.
        /// </summary>
        private static bool _logchangevisible = Settings.UseChangelog & TmpLogChangeVisible;
        public static string _coding = null;


        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// Every setter calls this without a name, so the event carries a null property name, which
        /// WPF treats as all properties changed.
        /// </summary>
        private static void OnStaticPropertyChanged(string propertyName = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        private static UdsItem _currentudsitem;
        public static UdsItem CurrentUdsItem
        {
            get
            {
                return _currentudsitem;
            }
            set
            {
                _currentudsitem = value;
                OnStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Working collections filled by ReadUdsLines and read by ReadUds, which sets both to null
        /// when done, so ReadUds must follow ReadUdsLines each time.
        /// </summary>
        private static List<List<string>> Udslines { get; set; }
        public static HashSet<string> UdsItemsAdresses { get; set; }
        public static List<UdsItem> Udsitems { get; set; }
        public static string _filename = null;
        public static string _filepath = null;
        public static string _filedate = null;

        public static bool Multifile
        {
            get
            {
                return _multifile;
            }
            set
            {
                _multifile = value;
                OnStaticPropertyChanged();
            }
        }

        public static string SW
        {
            get
            {
                return _sw;
            }
            set
            {
                _sw = value;
                OnStaticPropertyChanged();
            }
        }

        public static string HW
        {
            get
            {
                return _hw;
            }
            set
            {
                _hw = value;
                OnStaticPropertyChanged();
            }
        }

        public static string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                _filename = value;
                OnStaticPropertyChanged();
            }
        }

        public static string Filepath
        {
            get
            {
                return _filepath;
            }
            set
            {
                _filepath = value;
                OnStaticPropertyChanged();
            }
        }

        public static string Filedate
        {
            get
            {
                return _filedate;
            }
            set
            {
                _filedate = value;
                OnStaticPropertyChanged();
            }
        }

        public static bool TmpLogChangeVisible
        {
            get
            {
                return _tmplogchangevisible;
            }
            set
            {
                _tmplogchangevisible = value;
                // Changing the temporary flag recomputes LogChangeVisible, which stays false while
                // Settings.UseChangelog is false.
                LogChangeVisible = Settings.UseChangelog & value;
                OnStaticPropertyChanged();
            }
        }

        public static bool LogChangeVisible
        {
            get
            {
                return _logchangevisible;
            }
            set
            {
                // ANDed with TmpLogChangeVisible, so this can never become true while the
                // temporary flag is false.
                _logchangevisible = value & TmpLogChangeVisible;
                OnStaticPropertyChanged();
            }
        }

        public static string Coding
        {
            get
            {
                return _coding;
            }
            set
            {
                _coding = value;
                OnStaticPropertyChanged();
            }
        }

        public UdsView()
        {
            InitializeComponent();
            DataContext = this;
            UdsCombo.SelectedIndex = 0;
        }

        void UdsCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int index = UdsCombo.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected; it is clamped to the first item, and
            // writing it back puts the combo on that item.
            index = index < 0 ? 0 : index;
            CurrentUdsItem = Udsitems[index];
            UdsCombo.SelectedIndex = index;
            // Passing null shows the item's own line rather than a sub item's line.
            ShowUdsLine(null);
            e.Handled = true;
        }

        void UdsDetails_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (UdsDetails.SelectedItem != null)
            {
                ShowUdsLine((UdsSubItem)UdsDetails.SelectedItem);
            }
        }
        public static void ShowUdsLine(UdsSubItem item)
        {
            // With no sub item, one is built from the current item's own fields so that the same
            // formatting serves both cases.
            if (item == null)
            {
                item = new UdsSubItem();
                item.Parameter = CurrentUdsItem.Parameter;
                item.Value = CurrentUdsItem.Value;
                item.Caption = CurrentUdsItem.Caption;
                item.Adrespart2 = CurrentUdsItem.Adrespart2;
            }
            // Null entries join as empty text. Example: Adrespart1 A, Adrespart2 empty, Caption B,
            // Value 7 and Supp empty give "A-B,7"; with Adrespart2 X the result is "A-X-B,7".
            List<string> textlist = new List<string>
            {
                CurrentUdsItem.Adrespart1 + "-",
                String.IsNullOrEmpty(item.Adrespart2) ? null : item.Adrespart2 + "-",
                item.Caption,
                String.IsNullOrEmpty(item.Value) ? null : "," + item.Value,
                String.IsNullOrEmpty(CurrentUdsItem.Supp) ? null : "," + CurrentUdsItem.Supp
            };
            // The current item is changed in place and then assigned back to itself so that the
            // setter raises the change event.
            UdsItem udsitem = CurrentUdsItem;
            udsitem.UdsLine = string.Join("", textlist);
            udsitem.DisplayParameter = item.Parameter;
            udsitem.DisplayValue = item.Value;
            CurrentUdsItem = udsitem;
        }

        public static void ReadUdsmapfile(AdpmapFile mapfile)
        {
            if (mapfile == null || mapfile.Filename == null) return;
            // Filename, Filepath and Filedate are set before the content check. A file with fewer
            // than three blocks still updates them but leaves SW, HW, Coding and the items
            // unchanged.
            string dtopath = mapfile.Filepath + "\\" + mapfile.Filename;
            Filename = mapfile.Filename;
            Filepath = mapfile.Filepath;
            Filedate = mapfile.Date;
            List<string> Expressions = Common.TextSplit(Common.ReadText(dtopath), "\r\n\r\n", true);
            if (Expressions.Count() < 3) return;
            SW = mapfile.Software;
            HW = mapfile.Hardware;
            Coding = mapfile.Coding;
            // Only the second block is parsed, and hyphens in known words are removed first
            // because ReadUdsLines uses '-' as its address separator.
            Expressions = Common.TextSplit(Cleantext(Expressions[1]), "\r\n", true);
            ReadUdsLines(Expressions);
            ReadUds();
        }

        private static void ReadUdsLines(List<string> lines)
        {
            UdsItemsAdresses = new HashSet<string>();
            Udslines = new List<List<string>>();
            foreach (string line in lines)
            {
                string status = "";
                // Each line holds comma fields: an address, a value and an optional supplement;
                // the address is split on '-'.
                List<string> udsline = line.Split(',').ToList();
                List<string> Adreslist = udsline[0].Split(new[] { "-" }, StringSplitOptions.None).ToList();
                int count = Adreslist.Count;
                // With more than two address parts, the last part becomes the status. The switch
                // pads the list to four parts, and the status, value and supplement follow, giving
                // part1, part2, caption, sub caption, status, value and supplement. For example,
                // "A-B,v" gives A, empty, B, empty, empty, v, empty; "A-B-C-D,v,s" gives A, B, C,
                // D, D, v, s.
                if (count > 2)
                {
                    count -= 1;
                    status = Adreslist[count];
                    Adreslist.RemoveAt(count);
                }
                switch (Adreslist.Count())
                {
                    case 2:
                        Adreslist.Insert(1, "");
                        Adreslist.Add("");
                        break;
                    case 3:
                        Adreslist.Add(status);
                        break;
                    case 4:
                        // With five address parts, the fifth is rejoined to the fourth, so
                        // "A-B-C-D-E" gives sub caption "D-E" and status E.
                        Adreslist[3] += "-" + status;
                        break;
                    default:
                        break;
                }
                Adreslist.Add(status);
                Adreslist.Add(udsline[1]);
                // The supplement is kept only when the line has exactly three comma fields; two
                // fields, or more than three, leave it empty.
                Adreslist.Add(udsline.Count() == 3 ? udsline[2] : "");
                // The HashSet keeps each first address part once, so lines that share it end up in
                // one UdsItem.
                UdsItemsAdresses.Add(Adreslist[0]);
                Udslines.Add(Adreslist);
            }
        }

        private static void ReadUds()
        {
            // This single list is shared by reference: every UdsItem's Comboitems points to it, so
            // after the loop each item sees every caption.
            List<string> udscomitems = new List<string>();
            Udsitems = new List<UdsItem>();
            int udscounter = 0;
            foreach (string address in UdsItemsAdresses)
            {
                // Line numbers count items and sub items together. A first address with two lines
                // gets 1 for the item and 2 and 3 for its sub items, and the next item gets 4.
                udscounter = udscounter + 1;
                List<List<string>> data = Udslines.Where(o => o[0] == address).ToList();
                // The group's first line supplies the item's own fields, and the loop below also
                // adds that line as the first sub item.
                List<string> thisline = data[0];
                udscomitems.Add(thisline[2]);
                UdsItem udsitem = new UdsItem()
                {
                    Line = udscounter,
                    Adrespart1 = thisline[0],
                    Adrespart2 = thisline[1],
                    Caption = thisline[2],
                    Parameter = thisline[4],
                    DisplayParameter = thisline[4],
                    Value = thisline[5],
                    DisplayValue = thisline[5],
                    Supp = thisline[6],
                    Comboitems = udscomitems
                };
                for (int i = 0; i < data.Count; i++)
                {
                    udscounter += 1;
                    thisline = data[i];
                    UdsSubItem item = new UdsSubItem()
                    {
                        Line = udscounter,
                        Caption = thisline[3],
                        Adrespart2 = thisline[1],
                        Parameter = thisline[4],
                        Value = thisline[5]
                    };
                    udsitem.Items.Add(item);
                }
                udsitem.IsEnabled = udsitem.Items.Count > 1;
                Udsitems.Add(udsitem);
            }
            // The working collections are dropped; the first item becomes current and its line is
            // composed.
            Udslines = null;
            UdsItemsAdresses = null;
            CurrentUdsItem = Udsitems[0];
            ShowUdsLine(null);
        }
        private static string Cleantext(string ftext)
        {
            // Hyphens in these words become spaces so that the '-' split in ReadUdsLines does not
            // break the words apart.
            ftext = ftext.Replace("After-run", "After run").Replace("Fee-based", "Fee based");
            ftext = ftext.Replace("Anti-theft", "Anti theft");
            ftext = ftext.Replace("Switch-off", "Switch off");
            ftext = ftext.Replace("Switch-on", "Switch on");
            ftext = ftext.Replace("Start-stop", "Start stop");
            return ftext;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ADPSelect.SelectNew();
            AdaptationView avw = new AdaptationView();//Lege viewer ectiveren
            if (avw.AdaptationCombo.Items.Count > 0)
            {
                // Setting the index to -1 and back raises SelectionChanged even though the final
                // index is unchanged.
                int index = avw.AdaptationCombo.SelectedIndex;
                avw.AdaptationCombo.SelectedIndex = -1;
                avw.AdaptationCombo.SelectedIndex = index;
            }
        }
    }
    public class UdsItem
    {
        public int Line { get; set; }
        public string Adrespart1 { get; set; }
        public string Adrespart2 { get; set; }
        public string Adres { get; set; }
        public string Caption { get; set; }
        public string Parameter { get; set; }
        public string DisplayParameter { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public string Supp { get; set; }
        public bool Nodata { get; set; }
        public List<UdsSubItem> Items { get; set; } = new List<UdsSubItem>();
        public string Channel { get; set; }
        public bool User { get; set; }
        public int Index { get; set; }
        public List<string> Comboitems { get; set; }
        /// <summary>
        /// ReadUds sets this to false when an item has only one sub item.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public string UdsLine { get; set; }
    }

    public class UdsSubItem
    {

        public int Line { get; set; }
        public string Adrespart2 { get; set; }
        public string Caption { get; set; }
        public string Parameter { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return Caption;
        }
    }

    public class Udsfile
{
    public string Software { get; set; }
    public string Filename { get; set; }
    public DateTime Date { get; set; }
}
}
