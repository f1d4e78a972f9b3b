/*
 * Keeps the short-coding master list in static state shared by every instance and turns child
 * edits into the short code. Selecting a master empties SCChildListView.Childs, records
 * Currentselected and raises SelectionChanged. CountMaster sums the selected master's children
 * into its value, rebuilds LabelFile.CurrentShortCoding from each master's Valuestring and, in
 * double coding, converts it to hex to update every long-coding master. Paste and Clear write a
 * coding back into the masters by offset and length.
 */
using System;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Runtime.CompilerServices;
using VagcCoding.Child;
using VagcLabelFile;
using VagcSCChildlistView;
using VagcMasterlistView.Properties;
using VagcLCChildlistView;

namespace VagcMasterlistView
{
    /// <summary>
    /// Interaction logic for SCMasterListView.xaml
    /// </summary>
    public partial class SCMasterListView : UserControl
    {
        public SCMasterListView()
        {
            // Runs before InitializeComponent, so bindings start on a fresh empty list; every new
            // instance replaces the shared collection.
            Masters = new ObservableCollection<MasterItem>();
            InitializeComponent();

            DataContext = this;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event raised when a static property has a new value.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// Raises the StaticPropertyChanged event.
        /// </summary>
        /// <param name="name">The property that has a new value.</param>
        private static void NotifyStaticPropertyChanged([CallerMemberName] string name = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));
        }

        #endregion INotifyPropertyChanged Members


        public static event EventHandler SelectionChanged;

        #region [INotifyPropertyChanged]

        private static ObservableCollection<MasterItem> _masters = new ObservableCollection<MasterItem>();

        public static ObservableCollection<MasterItem> Masters
        {
            get => _masters;

            set
            {
                _masters = value;
                NotifyStaticPropertyChanged("Masters");
            }
        }

        private static bool _isactive = false;

        public static bool IsActive
        {
            get => _isactive;

            set
            {
                _isactive = value;
                NotifyStaticPropertyChanged("IsActive");
            }
        }

        private static string _title;

        public static string Title
        {
            get => _title;

            set
            {
                _title = value;
                NotifyStaticPropertyChanged("Title");
            }
        }

        private static string _compareerrortext;

        public static string Compareerrortext
        {
            get => _compareerrortext;

            set
            {
                _compareerrortext = value;
                NotifyStaticPropertyChanged("Compareerrortext");
            }
        }
        #endregion

        /// <summary>
        /// Index of the selected master, -1 when none; CountMaster indexes Masters with it, so a
        /// master must be selected first.
        /// </summary>
        public static int Currentselected = -1;

        #region [GUI Events]

        private void ListMasters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UnselectAll();
            if(ListMasters.SelectedIndex == -1)
            {
                return;
            }
            // The list's index is used directly in Masters, which relies on the list showing
            // Masters in the same order.
            Selectionchanged(Masters[ListMasters.SelectedIndex]);

            e.Handled = true;
        }
        #endregion

        private static void New()
        {
            Masters = new ObservableCollection<MasterItem>();
        }

        private static void Selectionchanged(MasterItem mi)
        {
            // The child list is emptied before SelectionChanged is raised, so handlers start from
            // an empty Childs.
            SCChildListView.Childs.Clear();
            mi.IsSelected = true;
            Currentselected = mi.Index;

            SelectionChanged?.Invoke(mi, EventArgs.Empty);
        }

        private static void UnselectAll()
        {
            foreach(MasterItem mi in Masters)
            {
                mi.IsSelected = false;
            }
            Currentselected = -1;
        }

        public static void SelectFirst()
        {
            UnselectAll();
            foreach(MasterItem mi in Masters)
            {
                if(mi.IsEnabled)
                {
                    Selectionchanged(mi);
                    break;
                }
            }
        }

        public static void CountMaster(int Index)
        {
            long val = 0;

            foreach(ChildItem ci in SCChildListView.Childs) { val += ci.CurrentValue; }
            // Example: children at 4 and 16 with BaseValue 1 give the master a value of 21.
            val += Masters[Currentselected].BaseValue;

            Masters[Currentselected].CurrentValue = val;

            LabelFile.CurrentShortCoding = null;
            // Appending a string to null yields that string, so the code is the Valuestrings
            // joined in list order.
            foreach(MasterItem mi in Masters)
            {
                LabelFile.CurrentShortCoding += mi.Valuestring;
            }
            // The event is raised for the item at Index, while the value was written to the item
            // at Currentselected.
            MasterItem.CurrentValueChanged?.Invoke(Masters[Index], EventArgs.Empty);

            if(MasterlistView.Duocoding)
            {
                long value = Convert.ToInt64(LabelFile.CurrentShortCoding);
                // The short code read as a decimal number becomes hex padded to LongLength, and
                // each long master reads its digits at its Offset.
                LabelFile.CurrentLongCoding = value.ToString("X" + LabelFile.Label.LongLength);

                foreach(MasterItem mi in LCMasterListView.Masters)
                {
                    // Length holds bytes for "M" masters, so their hex digits are twice as many.
                    mi.CurrentValue = Convert.ToInt64(LabelFile.CurrentLongCoding.Substring(mi.Offset, mi.Codemode == "M" ? mi.Length * 2 : mi.Length), 16);
                }
                // Needs a selected long master; with LCMasterListView.Currentselected at -1 the
                // indexer throws.
                LabelFile.ReadLongCodingChildren(LCMasterListView.Masters[LCMasterListView.Currentselected]);
                MasterItem.CurrentValueChanged?.Invoke(LCMasterListView.Masters[Index], EventArgs.Empty);

                if(MasterlistView.IsCompare)
                {
                    // In compare mode the reference long coding is read again after the update.
                    LabelFile.ReadLongREFcoding(LabelFile.RefLongCoding);
                }
            }
        }

        public static string Copy()
        {
            string text = null;
            foreach(MasterItem mi in Masters)
            {
                text += mi.Valuestring;
            }

            // Null when Masters is empty.
            return text;
        }

        public static void Clear()
        {
            foreach(MasterItem mi in Masters)
            {
                mi.CurrentValue = 0;
            }

            SCChildListView.Clear();

            // Keeps the code's length with every digit zero; CurrentShortCoding must already be
            // set.
            LabelFile.CurrentShortCoding = new string('0', LabelFile.CurrentShortCoding.Length);
        }

        public static void Paste(string code)
        {
            LabelFile.CurrentShortCoding = code;
            foreach(MasterItem mi in Masters)
            {
                // Each master takes Length decimal digits at its Offset; the code must cover every
                // slice and hold digits only, or Substring or Convert.ToInt64 throws.
                string value = code.Substring(mi.Offset, mi.Length);
                mi.CurrentValue = Convert.ToInt64(value);
            }
        }
    }
}
