/*
 * Holds the adaptation channel list and the map file details shown by the adaptation view, in
 * static properties that other classes fill and that WPF bindings follow through the static
 * StaticPropertyChanged event. ReadAdaptation parses the first line of channel data into
 * AdaptationItem objects, a channel-to-index dictionary and the combo box texts, meant to sit at
 * matching positions. Choosing a combo entry copies the item at the same index into
 * CurrentAdpItem, which the view binds to. Adaptionmaps later finds items through
 * AdaptationItemsAdresses to fill their current values, so ReadAdaptation has to run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DordeVio;

// ReSharper disable ArrangeAccessorOwnerBody

namespace VagcAdaptation
{
    /// <summary>
    /// One adaptation channel: its channel text, the four values read for it, the four current
    /// values from a map file and its list of option entries.
    /// </summary>
    public class AdaptationItem
    {
        public bool Hasvalues { get; set; }
        public string Channel { get; set; }
        /// <summary>
        /// Starts with four single-space entries so the parser can write positions 0 to 3 directly;
        /// a value that is never parsed stays " ".
        /// </summary>
        public List<string> ReadValues { get; set; }= new List<string>{" ", " ", " ", " "};
        public List<string> CurrentValues { get; set; } = new List<string> { " ", " ", " ", " " };
        public List<AdpItem> Items { get; set; } = new List<AdpItem>();
        public bool User { get; set; }

        /// <summary>
        /// Position of this item in Adaptationitems, set just before ReadAdaptation adds it.
        /// </summary>
        public int Index { get; set; }

    }

    /// <summary>
    /// One option entry of a channel; User is true when its source part had more than two
    /// semicolon-separated fields.
    /// </summary>
    public class AdpItem
    {
        public string Text { get; set; }
        public bool User { get; set; }
    }

    public partial class AdaptationView : INotifyPropertyChanged
    {
        private static AdaptationItem _currentAdpItem = new AdaptationItem();
        public static AdaptationItem CurrentAdpItem
        {
            get { return _currentAdpItem; }
            set { _currentAdpItem = value; OnStaticPropertyChanged(); }
        }

        private static ObservableCollection<string> _comboitems = new ObservableCollection<string>();

        public static ObservableCollection<string> Comboitems
        {
            get { return _comboitems; }
            set { _comboitems = value; OnStaticPropertyChanged(); }}
        
        private static List<AdaptationItem> _adaptationitems;

        public static List<AdaptationItem> Adaptationitems
        {
            get { return _adaptationitems; }
            set { _adaptationitems = value; OnStaticPropertyChanged(); }
        }

        /// <summary>
        /// Maps a channel string such as "007" to its index in Adaptationitems; Adaptionmaps builds
        /// the same three-digit key to find the item for each map row.
        /// </summary>
        public static Dictionary<string, int> AdaptationItemsAdresses { get; set; }

        private static bool _hasadaptationvalues;

        public static bool Hasadaptationvalues
        {
            get { return _hasadaptationvalues; }
            set { _hasadaptationvalues = value; OnStaticPropertyChanged(); }
        }

        private static bool _multifile;
        public static bool Multifile
        {
            get { return _multifile; }
            set { _multifile = value; OnStaticPropertyChanged(); }
        }

        public static string _filename;

        public static string Filename
        {
            get { return _filename; }
            set { _filename = value; OnStaticPropertyChanged(); }
        }

        public static string _filepath;

        public static string Filepath
        {
            get { return _filepath; }
            set { _filepath = value; OnStaticPropertyChanged(); }
        }

        public static string _filedate;

        public static string Filedate
        {
            get { return _filedate; }
            set { _filedate = value; OnStaticPropertyChanged(); }
        }

        public static string _sw = null;

        public static string SW
        {
            get { return _sw; }
            // The value is also passed on to ADPSelect.SW, so both hold the same software string.
            set { _sw = value; ADPSelect.SW = value; OnStaticPropertyChanged(); }
        }

        public static string _hw = null;

        public static string HW
        {
            get { return _hw; }
            set { _hw = value; OnStaticPropertyChanged(); }
        }

        public static string _coding = null;

        public static string Coding
        {
            get { return _coding; }
            set { _coding = value; OnStaticPropertyChanged(); }
        }

        private static bool _logchangevisible = DordeVio.Settings.UseChangelog && TmpLogChangeVisible;

        public static bool LogChangeVisible
        {
            get
            {
                return _logchangevisible;
            }

            // The assigned value is ANDed with TmpLogChangeVisible, so this stays false while that
            // flag is false, whatever is assigned.
            set
            {
                _logchangevisible = value && TmpLogChangeVisible;
                OnStaticPropertyChanged();
            }
        }

        private static bool _tmplogchangevisible = true;
        public static bool TmpLogChangeVisible
        {
            get
            {
                return _tmplogchangevisible;
            }

            // LogChangeVisible is recomputed from the changelog setting and the new value, so both
            // must be true; e.g. UseChangelog false with value true gives false.
            set
            {
                _tmplogchangevisible = value;
                LogChangeVisible = DordeVio.Settings.UseChangelog && value;
                OnStaticPropertyChanged();
            }
        }

        public static event PropertyChangedEventHandler StaticPropertyChanged;
        /// <summary>
        /// Called without a name, so the event carries a null property name, which WPF treats as
        /// every property having changed.
        /// </summary>
        private static void OnStaticPropertyChanged(string propertyName = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public AdaptationView()
        {
            InitializeComponent();
            // Bindings in the view's markup resolve against this instance, and through it against
            // its static properties.
            DataContext = this;
        }

        /// <summary>
        /// Keeps a selection whenever the combo has entries and publishes the matching item; combo
        /// position and Adaptationitems position must line up for this to pick the right channel.
        /// </summary>
        private void AdaptationCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var o = (ComboBox)sender;
            if (o.SelectedIndex < 0 && o.Items.Count > 0)
            {
                // Setting the index here raises SelectionChanged again, and that nested call is
                // what sets CurrentAdpItem.
                o.SelectedIndex = 0;
            }
            if (o.Items.Count > 0 && o.SelectedIndex >= 0)
            {
                CurrentAdpItem = Adaptationitems[o.SelectedIndex];
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //Select and (re)read values
            ADPSelect.SelectNew();
            if (AdaptationCombo.Items.Count > 0)
            {
                var o = AdaptationCombo.SelectedIndex;
                // Going to -1 and back makes the handler run even when the index is unchanged;
                // with entries present, the -1 step is itself turned into index 0 by the handler
                // before o is restored, so CurrentAdpItem is taken afresh from the list.
                AdaptationCombo.SelectedIndex = -1;
                AdaptationCombo.SelectedIndex = o;
            }
        }

        /// <summary>
        /// Rebuilds the dictionary, the item list and the combo texts from scratch; an empty list
        /// returns early and leaves the previous data in place.
        /// </summary>
        public static void ReadAdaptation(List<string> Adaptationlines)
        {
            if (Adaptationlines.Count == 0) return;
            AdaptationItemsAdresses = new Dictionary<string, int>();
            Adaptationitems = new List<AdaptationItem>();
            var list = new List<string>();

            // Channel records are separated by form feeds, and only the first line is read; the
            // text before the first form feed is discarded.
            List<string> Channels = Adaptationlines[0].Split('\f').ToList();
            Channels.RemoveAt(0);
            foreach (var chanpars in Channels)
            {
                // Each record starts with its channel text up to the first semicolon, e.g.
                // "001;0;Name" gives channel "001" and the remainder "0;Name".
                var channel = chanpars.Substring(0, chanpars.IndexOf(';'));
                // The remainder is split on vertical tabs into parts of the form code;text,
                // optionally followed by more fields.
                List<string> parts = chanpars.Substring(chanpars.IndexOf(';') + 1).Split('\v').ToList();
                var adpitem = new AdaptationItem();
                adpitem.Channel = channel;
                foreach (var part in parts)
                {
                    var subparts = part.Split(';');
                    switch (subparts[0])
                    {
                        case "0":
                            // Code "0" registers the channel under the next free index and adds
                            // its combo text, e.g. "0;Name" in channel "001" gives key "001" and
                            // entry "001  Name"; a repeated channel makes Dictionary.Add throw,
                            // and each record needs exactly one "0" part for dictionary index,
                            // combo position and list position to agree.
                            AdaptationItemsAdresses.Add(channel, AdaptationItemsAdresses.Count);
                            list.Add(channel + "  " + subparts[1]);
                            break;
                        case "1":
                            // Codes 1 to 4 fill ReadValues positions 0 to 3 in that order.
                            adpitem.ReadValues[0] = subparts[1];
                            break;
                        case "2":
                            adpitem.ReadValues[1] = subparts[1];
                            break;
                        case "3":
                            adpitem.ReadValues[2] = subparts[1];
                            break;
                        case "4":
                            adpitem.ReadValues[3] = subparts[1];
                            break;
                        default:
                            // Any other code adds an option entry; e.g. "X;opt;u" gives Text "opt"
                            // with User true, while "X;opt" gives User false.
                            var adpI = new AdpItem();
                            adpI.Text = subparts[1];
                            adpI.User = subparts.Length > 2;
                            adpitem.Items.Add(adpI);
                            break;
                    }
                }
                adpitem.Index = Adaptationitems.Count;
                Adaptationitems.Add(adpitem);
            }
            // Replacing the collection rather than clearing it raises StaticPropertyChanged, so
            // the combo rebinds to the new list.
            Comboitems = new ObservableCollection<string>(list);
        }
    }
}
