/*
 * Shows the coding changelog entries that match the current log header's Id and a given software
 * string, one entry at a time with previous and next paging. All state is static and shared by
 * every instance of the view. FindChangeLogs filters the global changelog list, resets the index
 * to zero and sets More and the masterlist's visibility flag. SelectCurrent then builds the chosen
 * entry's title. The click handlers move the index within bounds and reselect, and setting
 * CurrentChangelog or More raises StaticPropertyChanged so bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VcdsChangelog;
using VagcLogFile;
using VagcMasterlistView;

namespace VagcCoding.Changelog
{
    public partial class ChangeLogView : UserControl
    {
        /// <summary>
        /// Filled by FindChangeLogs; the paging handlers and SelectCurrent read it.
        /// </summary>
        static List<ChangelogItem> Changelogs { get; set; }
        /// <summary>
        /// Each new search starts at the first entry.
        /// </summary>
        public static int Currentlog { get; set; }

        static ChangelogItem _currentChangelog;
        public static ChangelogItem CurrentChangelog { get { return _currentChangelog; } set { _currentChangelog = value; NotifyStaticPropertyChanged("CurrentChangelog"); } }

        static bool _more;
        public static bool More { get { return _more; } set { _more = value; NotifyStaticPropertyChanged("More"); } }

        public static bool Iscompare;
        static string Installationlist;

        public static event System.ComponentModel.PropertyChangedEventHandler StaticPropertyChanged;
        private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = null)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public ChangeLogView()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// With no match, CurrentChangelog becomes a blank item rather than null. With three
        /// matches, More is true and the first entry is titled "( 1/3 )".
        /// </summary>
        public static void FindChangeLogs(LogHeader lh, string software)
        {
            Changelogs = VagcData.Changelog.Changelog.Changelogs.Where(o => o.Logtype == "Coding" && o.Id == lh.Id && o.Software == software).ToList();
            Currentlog = 0;
            MasterlistView.LogChangeVisible = Changelogs.Count > 0;
            More = Changelogs.Count > 1;
            CurrentChangelog = Changelogs.Count > 0 ? SelectCurrent() : new ChangelogItem();
        }

        /// <summary>
        /// Stores the entry's Channel in Installationlist and rewrites Titel on the shared item
        /// itself, so the title reflects the last paging, e.g. index 1 of 3 gives "( 2/3 )".
        /// </summary>
        private static ChangelogItem SelectCurrent()
        {
            ChangelogItem changelog = Changelogs[Currentlog];
            Installationlist = changelog.Channel;
            changelog.Titel = string.Format("Coding changes{0} ( {1}/{2} )", Installationlist, Currentlog + 1, Changelogs.Count);
            return changelog;
        }

        /// <summary>
        /// Iscompare is only toggled while Installationlist is null, which holds before any entry
        /// has been selected or when the selected entry's Channel is null.
        /// </summary>
        private void GroupBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Installationlist != null)
            {
                return;
            }
            Iscompare = !Iscompare;
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void MovePrevious_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (Currentlog > 0)
            {
                Currentlog--;
                CurrentChangelog = SelectCurrent();
            }
        }

        private void MoveNext_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The upper bound Count - 1 keeps the index valid; with a single entry, 0 < 0 is false
            // and nothing changes.
            if (Currentlog < Changelogs.Count - 1)
            {
                Currentlog++;
                CurrentChangelog = SelectCurrent();
            }
        }
    }
}
