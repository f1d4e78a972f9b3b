/*
 * Manages the long-coding master items, each a segment of the full coding string, and keeps
 * LabelFile's long and, for duo coding, short coding strings in step with them. Selecting a master
 * empties the LC child list, marks the master selected and raises SelectionChanged so listeners
 * can load its children. CountMaster sums the child values into one master, rebuilds the long
 * coding from every master's Valuestring and, when MasterlistView.Duocoding is set, converts that
 * hex string into the short coding and spreads it over the SC masters. Copy, Clear and Paste move
 * the whole code between a string and the masters; all state is static.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using VcdsChangelog;
using VagcLabelFile;
using VagcData;
using VagcLogFile;
using VagcCoding.Child;
using VagcCoding.Changelog;
using VagcLCChildlistView;
using VagcSCChildlistView;

namespace VagcMasterlistView
{
    public partial class LCMasterListView : UserControl
    {
        static ObservableCollection<MasterItem> _masters = new ObservableCollection<MasterItem>();
        /// <summary>
        /// Assigning a new collection immediately selects its first enabled item, so the
        /// constructor's empty collection leaves Currentselected at -1.
        /// </summary>
        public static ObservableCollection<MasterItem> Masters { get { return _masters; } set { _masters = value; SelectFirst(); NotifyStaticPropertyChanged("Masters"); } }
        /// <summary>
        /// Index of the selected master, -1 when none is selected.
        /// </summary>
        public static int Currentselected = -1;
        static string _compareerrortext;
        public static string Compareerrortext { get { return _compareerrortext; } set { _compareerrortext = value; NotifyStaticPropertyChanged("Compareerrortext"); } }
        static bool _isactive = false;
        public static bool IsActive { get { return _isactive; } set { _isactive = value; NotifyStaticPropertyChanged("IsActive"); } }

        public static event EventHandler SelectionChanged;

        public static event System.ComponentModel.PropertyChangedEventHandler StaticPropertyChanged;
        private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = null)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public LCMasterListView()
        {
            Masters = new ObservableCollection<MasterItem>();
            InitializeComponent();
            this.DataContext = this;
        }

        private void ListMasters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The child list is replaced before the index check, so clearing the selection also
            // leaves an empty child list.
            LCChildListView.Childs = new ObservableCollection<VagcCoding.Child.ChildItem>();
            UnselectAll();

            if (ListMasters.SelectedIndex == -1)
            {
                return;
            }

            MasterItem master = Masters[ListMasters.SelectedIndex];
            Selectionchanged(master);

            if (SelectionChanged != null)
            {
                SelectionChanged(master, new EventArgs());
            }
            e.Handled = true;
        }

        private static void Selectionchanged(MasterItem mi)
        {
            mi.IsSelected = true;
            Currentselected = mi.Index;
        }

        private static void UnselectAll()
        {
            foreach (MasterItem mi in Masters)
            {
                mi.IsSelected = false;
            }
            Currentselected = -1;
        }
        /// <summary>
        /// Disabled masters are skipped, and SelectionChanged fires at most once, for the first
        /// enabled item only.
        /// </summary>
        public static void SelectFirst()
        {
            UnselectAll();

            // select first enabled
            foreach (MasterItem mi in Masters)
            {
                if (mi.IsEnabled)
                {
                    Selectionchanged(mi);
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(mi, new EventArgs());
                    }
                    return;
                }
            }
        }



        /// <summary>
        /// Example: children with current values 4 and 16 give the master at Index the value 20,
        /// whose Valuestring follows that master's ValueFormat.
        /// </summary>
        public static void CountMaster(int Index)
        {
            long value = 0;
            foreach (ChildItem ci in LCChildListView.Childs)
            {
                value += ci.CurrentValue;
            }
            Masters[Index].CurrentValue = value;

            // set new LongCoding full value
            LabelFile.CurrentLongCoding = null;
            // Starting from null works because string concatenation treats null as empty, so the
            // result is just the joined segment strings.
            for (int i = 0; i < Masters.Count; i++)
            {
                LabelFile.CurrentLongCoding += Masters[i].Valuestring;
            }
            // update LC 
            MasterItem.CurrentValueChanged?.Invoke(Masters[Index], new EventArgs());

            if (MasterlistView.Duocoding)
            {
                // set new ShortCoding full value
                LabelFile.CurrentShortCoding = Convert.ToInt64(LabelFile.CurrentLongCoding, 16).ToString(LabelFile.Label.Smask);
                for (int i = 0; i < SCMasterListView.Masters.Count; i++)
                {
                    MasterItem mi = SCMasterListView.Masters[i];
                    mi.CurrentValue = Convert.ToInt64(LabelFile.CurrentShortCoding.Substring(mi.Offset, mi.Length));
                }

                // Children are reread for the currently selected SC master, and reference values
                // are reread as well while compare mode is on.
                SCChildListView.Childs.Clear();
                LabelFile.ReadShortCodingChildren(SCMasterListView.Masters[SCMasterListView.Currentselected]);
                if (MasterlistView.IsCompare)
                {
                    LabelFile.ReadShortREFcoding(LabelFile.RefShortCoding);
                }
            }
        }

        /// <summary>
        /// Returns null when Masters is empty.
        /// </summary>
        public static string Copy()
        {
            string code = null;

            foreach (MasterItem m in Masters)
            {
                code += m.Valuestring;
            }

            return code;
        }
        public static void Clear()
        {
            foreach (MasterItem mi in Masters)
            {
                mi.CurrentValue = 0;
            }
            LCChildListView.Clear();
            // Keeps the string's length but zeroes every digit; it reads the current length, so
            // CurrentLongCoding must already be set.
            LabelFile.CurrentLongCoding = new string('0', LabelFile.CurrentLongCoding.Length);
        }

        /// <summary>
        /// Substring throws if code is shorter than any master's Offset plus digit count. Example:
        /// an "M" master with Offset 4 and Length 1 reads the two digits at positions 4 and 5, so
        /// "FF" gives 255.
        /// </summary>
        public static void Paste(string code)
        {
            LabelFile.CurrentLongCoding = code;
            foreach (MasterItem mi in Masters)
            {
                // Length holds bytes for "M" masters, so their hex digits are twice as many.
                string s = code.Substring(mi.Offset, mi.Codemode == "M" ? mi.Length * 2 : mi.Length);
                mi.CurrentValue = Convert.ToInt64(s, 16);
            }
        }




    }
}
