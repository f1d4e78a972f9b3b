/*
 * Lets the user set the log, adaptation, UDS and debug folders, plus the undocumented-options
 * flag. The constructor forces `UseUndocumented` off and disables its checkbox when
 * `Registration.UC` is false, then binds to `Settings.settings`. Folders come either from a folder
 * dialog or from the current log header's path. They are written to the static `Settings` path
 * properties, whose setters notify bound controls. The adaptation and UDS pickers first walk the
 * chosen folder recursively and reject it if that walk throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VagcLogFile;

namespace VagcPathsView
{
    /// <summary>
    /// Interaction logic for VagcPathsView.xaml
    /// </summary>
    public partial class Viewpaths : UserControl
    {
        /// <summary>
        /// Static and raised with a null sender, so subscribers must read the state from
        /// `Settings`.
        /// </summary>
        public static event EventHandler UseUndocChanged;

        public Viewpaths()
        {
			// Runs before `InitializeComponent`, so bindings created there already see the
			// adjusted value; this property raises no change notification.
			DordeVio.Settings.UseUndocumented = SymeTia.Registration.UC ? DordeVio.Settings.UseUndocumented : false;
            InitializeComponent();
            // The instance is null if `Settings` has not been constructed yet.
            DataContext = DordeVio.Settings.settings;
			CbUndoc.IsEnabled = SymeTia.Registration.UC;
        }

        private void SelectLogpath_Click(object sender, RoutedEventArgs e)
        {

            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The dialog result is ignored; a cancelled new dialog leaves `SelectedPath`
                // empty, so the check below keeps the old path.
                fbd.ShowDialog();
                if (!string.IsNullOrEmpty(fbd.SelectedPath))
                {
                    DordeVio.Settings.Logpath = fbd.SelectedPath;
                }
            }   
        }

        private void SelectCurrentLogpath_Click(object sender, RoutedEventArgs e)
        {
            // With no log loaded, the path is left unchanged.
            if (Log.CurrentLogheader != null)
            {
                DordeVio.Settings.Logpath = Log.CurrentLogheader.Path;
            }
        }

        private void SelectCurrentAdaptationpath_Click(object sender, RoutedEventArgs e)
        {
            if (Log.CurrentLogheader != null)
            {
                DordeVio.Settings.Adaptationpath = Log.CurrentLogheader.Path;
            }
        }

        private void SelectCurrentUdspath_Click(object sender, RoutedEventArgs e)
        {
            if (Log.CurrentLogheader != null)
            {
                DordeVio.Settings.Udspath = Log.CurrentLogheader.Path;
            }
        }

        private void SelectDebugpath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowDialog();
                if (!string.IsNullOrEmpty(fbd.SelectedPath))
                {
                    DordeVio.Settings.Debugpath = fbd.SelectedPath;
                }
            }
        }

        private void SelectAdaptationpath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
				fbd.ShowDialog();
                if (!string.IsNullOrEmpty(fbd.SelectedPath))
                {
                    var folder = fbd.SelectedPath;
                    try
                    {
                        // `ToList` forces the whole recursive walk, so access or path errors
                        // surface here. The file list itself is discarded.
                        var breakitem = Directory.EnumerateFiles(folder, "*.csv,*.pla", SearchOption.AllDirectories).ToList();
                    }
                    catch
                    {
                        // Any exception shows the message and returns, keeping the previous path.
                        System.Windows.MessageBox.Show("Folder Error");
                        return;
                    }

                    DordeVio.Settings.Adaptationpath = fbd.SelectedPath;
                }
            }
        }

        private void SelectUDSpath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowDialog();
                if (!string.IsNullOrEmpty(fbd.SelectedPath))
                {
                    var folder = fbd.SelectedPath;
                    try
                    {
                        var breakitem = Directory.EnumerateFiles(folder, "*.csv", SearchOption.AllDirectories).ToList();
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("Folder Error");
                        return;
                    }

                    DordeVio.Settings.Udspath = fbd.SelectedPath;
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is "None", 1 "Logfiles" (the log's folder) and 2 "Logfiles and UDS" (Logpath
            // and Udspath), in the order of the ComboBox items.
            DordeVio.Settings.LogAndUds = ((ComboBox)sender).SelectedIndex;
        }

        /// <summary>
        /// Raised on every click, whether the box was checked or cleared.
        /// </summary>
        private void CbUndoc_Click(object sender, RoutedEventArgs e)
        {
            UseUndocChanged?.Invoke(null, new EventArgs());
        }
    }
}
