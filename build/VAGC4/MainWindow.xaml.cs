using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using DordeVio;
using DordeVioView;
using SymeTia;
using VagcAdaptation;
using VagcAdaptation.Changelog;
using VagcAppVersions;
using VagcAutoUpdater;
using VagcCoding.Changelog;
using VagcCoding.Child;
using VagcData;
using VagcData.Changelog;
using VagcData.Ecu;
using VagcData.ExtraData;
using VagcData.PRcode;
using VagcGetLicenseView;
using VagcLabelFile;
using VagcLogFile;
using VagcLogFileView;
using VagcLogtextView;
using VagcLogView;
using VagcMasterlistView;
using VagcPathsView;
using VagcSCChildlistView;
using VagcUpdateView;
using VagcVersions;

namespace WPFApp
{
    /// <summary>
    /// Hoofdvenster: laadt instellingen, licentie en datafiles, maakt de views en koppelt hun events
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// registersleutel waar GalriVio de licentie schrijft
        /// </summary>
        private const string Regkey = @"HKEY_CURRENT_USER\System\C721353B-DC3F-4010-8CA3-CFD0982A9B6C";

        public MainWindow()
        {
            // eerste start: de meegeleverde bestanden naar de datamap
            Directory.CreateDirectory(Settings.Datapath);
            // Copied only when absent, so the user's recent list is never overwritten; the file
            // must exist in the program folder or Copy throws.
            if (!File.Exists(Settings.Datapath + "recentLogs.txt"))
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + "recentLogs.txt", Settings.Datapath + "recentLogs.txt");
            // Settingspath points at the data folder before the settings objects are created.
            Settings.Settingspath = Settings.Datapath;
            new Settings(Settings.Datapath);
            new Settings2(Settings.Datapath, null);
            // na het laden: settings.xml bewaart ook de oude programmamap
            Settings.Applicationpath = AppDomain.CurrentDomain.BaseDirectory;

            // licentie; zonder leesbare licentie blijven alle opties uit
            Registration.AssemblyId = Settings.ProgramGuid();
            try
            {
                RegistrationRead.ReadSetupString(Regkey);
                RegistrationRead.ReadRegistration();
            }
            catch { }

            Versions.Application = GetType().Assembly.GetName().Version.ToString();
            Versions.AppText = "VAGC4 " + Versions.Application;
            new Ecu(Settings.Applicationpath + "Ecu.dat");
            new Data(Settings.Applicationpath + "Data.dat");
            new ExtData(Settings.Applicationpath + "ExtData.dat");
            PrcodeView.ReadPrcodeFiles(Settings.Applicationpath + "PRcodes.dat");
            Versions.Extdataview = Versions.ConvertVersion(Versions.Extdata);
            Versions.Optdataview = Versions.ConvertVersion(Versions.Optdata);

            AutoUpdater.Check(Versions.Application);
            TabcontrolProps.SetTabs(Settings.TabVisible);
            // Undocumented options stay on only when the license allows them (UC) and the user
            // enabled them; LabelFile gets the clamped value.
            Settings.UseUndocumented = Registration.UC && Settings.UseUndocumented;
            LabelFile.UseUndoc = Settings.UseUndocumented;
            // The changelogs are read only when the tab is visible, because && skips the call
            // otherwise.
            Settings.UseChangelog = TabcontrolProps.ChangelogVisible && Changelog.ReadChangeLogs(Settings.Debugpath);
            if (Settings.UseChangelog)
                Changelog.GetChangeAdresses();

            // The named views exist only from here, so every event hookup below must follow
            // InitializeComponent.
            InitializeComponent();
            DataContext = this;

            LogView.SelectionChanged += LogView_SelectionChanged;
            SCMasterListView.SelectionChanged += LabelFile.SCMasterListView_SelectionChanged;
            LCMasterListView.SelectionChanged += LabelFile.LCMasterListView_SelectionChanged;
            ChildItem.CurrentValueChanged += SCChildview.ChildItem_CurrentValueChanged;
            MasterItem.CurrentValueChanged += MasterlistView.MasterItem_CurrentValueChanged;
            Log.LogChanged += Log_LogChanged;
            RecentlogsView.SelectionChanged += RecentlogsView_SelectionChanged;
            Viewpaths.UseUndocChanged += Viewpaths_UseUndocChanged;

            // vensterpositie "state,height,width,top,left"
            string[] w = Settings.Window.Split(',');
            // Settings.Window must hold five fields; a missing field, an unknown state name or a
            // bad number throws during construction. Invariant culture matches the format written
            // in Window_Closing.
            WindowState = (WindowState)Enum.Parse(typeof(WindowState), w[0]);
            Height = double.Parse(w[1], CultureInfo.InvariantCulture);
            Width = double.Parse(w[2], CultureInfo.InvariantCulture);
            Top = double.Parse(w[3], CultureInfo.InvariantCulture);
            Left = double.Parse(w[4], CultureInfo.InvariantCulture);

            Recentlogitem last = RecentlogsView.Recentlogs.FirstOrDefault(r => r.Main);
            // Only the log marked Main is reopened at start.
            if (Settings.UseLastlog && last != null)
                Log.OpenLogFile(last.Path + "\\" + last.Filename, true);
        }

        /// <summary>
        /// een module gekozen: labeldata zoeken, codering tonen, header, adaptatie, wijzigingslogs en vergelijken
        /// </summary>
        private void LogView_SelectionChanged(object sender, EventArgs e)
        {
            // The sender must be a LogViewItem; the method is also called directly with the
            // current item to refresh.
            LogItem ecu = ((LogViewItem)sender).Ecu;
            MasterlistView.New();
            ecu.LabelData = LabelFile.FindLabelfile(ecu);
            ecu.Labelfile = ecu.LabelData.FileName;
            // An empty coding mode puts the master list in its error state; the file name becomes
            // the error text only when the module had no connection error.
            if (string.IsNullOrEmpty(ecu.LabelData.CodingMode))
            {
                if (!ecu.ConnectionError)
                    LabelFile.ErrorText = ecu.LabelData.FileName;
                MasterlistView.SetError();
            }
            else
            {
                MasterlistView.SetCodemode(ecu.LabelData.CodingMode);
            }
            // Compare mode is redone for the newly chosen module.
            if (MasterlistView.IsCompare)
            {
                MasterlistView.Compare_Changed(true, EventArgs.Empty);
                LabelFile.DoCompare();
            }
            MasterlistView.Selectfirst();

            Header.LogA.Header = Log.CurrentLogheader.Format + " " + Log.CurrentLogheader.Date;
            Header.Address.Text = ecu.Name;
            Header.LabelNameFromLog.Text = ecu.Loglabel;
            Header.LabelNameUsed.Text = ecu.Labelfile;
            Header.Partnummer.Text = ecu.PartNo;
            Header.Logfile.Text = Log.CurrentLogheader.Logname;
            Header.SW.Text = ecu.SW;
            Header.HW.Text = ecu.HW;
            Header.Component.Text = ecu.Component;
            Header.CalcCode.Text = LabelFile.CalculatedCoding;
            // Hidden only when null; an empty string still shows the row.
            Header.stkCalcCode.Visibility = LabelFile.CalculatedCoding == null ? Visibility.Collapsed : Visibility.Visible;
            Header.TxtLogfile.Text = Log.CurrentLogheader.Path + Log.CurrentLogheader.Logname;

            ADPSelect.SelectAdpmapfiles(ecu);
            ADPSelect.ReadAdpfile();
            ChangeLogView.FindChangeLogs(Log.CurrentLogheader, ecu.SW);
            ChangeAdpLogView.FindChangeLogs(Log.CurrentLogheader, ecu.SW);
        }

        /// <summary>
        /// nieuwe log: tekst opnieuw tonen; een referentielog heeft de labeldata van de gekozen module overschreven
        /// </summary>
        private void Log_LogChanged(object sender, EventArgs e)
        {
            // Clearing first forces the bindings to refresh, since the same object is set again.
            Logtext.DataContext = null;
            Logtext.DataContext = Logtext;
            if (sender == Log.CurrentReflogheader && LogView.CurrentlogViewItem != null)
                LogView_SelectionChanged(LogView.CurrentlogViewItem, EventArgs.Empty);
        }

        private void RecentlogsView_SelectionChanged(object sender, EventArgs e)
        {
            // The sender carries the selected index, not a control; a negative index means nothing
            // is selected.
            int index = (int)sender;
            if (index < 0) return;
            Recentlogitem log = RecentlogsView.Recentlogs[index];
            // A reference log (not Main) opens only with the Twolog license.
            if (log.Main || Registration.Twolog)
                Log.OpenLogFile(log.Path + "\\" + log.Filename, log.Main);
        }

        private void Viewpaths_UseUndocChanged(object sender, EventArgs e)
        {
            LabelFile.UseUndoc = Settings.UseUndocumented;
            if (LogView.CurrentlogViewItem != null)
                LogView_SelectionChanged(LogView.CurrentlogViewItem, EventArgs.Empty);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Rect r = RestoreBounds;
            // RestoreBounds keeps the normal size even when maximized; values are truncated, e.g.
            // 612.8 is stored as 612.
            Settings.Window = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", WindowState, (int)r.Height, (int)r.Width, (int)r.Top, (int)r.Left);
            Log.SaveRecentLogs();
            Settings.Save();
        }

        /// <summary>
        /// toont een view in een eigen venster
        /// </summary>
        private void ShowView(string title, UIElement view)
        {
            // Modal; returns only after the view window closes.
            new Window() { Title = title, Content = view, Owner = this, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        private void OpenMainlog_Click(object sender, RoutedEventArgs e) => Log.OpenLog(true);
        private void OpenReflog_Click(object sender, RoutedEventArgs e) => Log.OpenLog(false);
        private void Exit_Click(object sender, RoutedEventArgs e) => Close();

        private void Compare_Click(object sender, RoutedEventArgs e)
        {
            bool compare = CompareItem.IsChecked;
            MasterlistView.Compare_Changed(compare, EventArgs.Empty);
            LogtextView.ReflogVisible = compare;
            if (compare && LogView.CurrentlogViewItem != null)
                LabelFile.DoCompare();
        }

        private void Copy_Click(object sender, RoutedEventArgs e) => MasterlistView.Copy();
        private void Paste_Click(object sender, RoutedEventArgs e) => MasterlistView.Paste();
        private void Clear_Click(object sender, RoutedEventArgs e) => MasterlistView.Clear();
        private void Revert_Click(object sender, RoutedEventArgs e) => MasterlistView.Revert();
        private void Settings_Click(object sender, RoutedEventArgs e) => ShowView("Settings", new SettingsView());
        private void Paths_Click(object sender, RoutedEventArgs e) => ShowView("Paths", new Viewpaths());
        private void Update_Click(object sender, RoutedEventArgs e) => ShowView("Update", new UpdateView());
        private void Versions_Click(object sender, RoutedEventArgs e) => ShowView("Data versions", new VersionsView());
        private void AppVersions_Click(object sender, RoutedEventArgs e) => ShowView("Program versions", new AppversionsView());

        // de constructor zet de view al in view mode
        private void ViewLicense_Click(object sender, RoutedEventArgs e) => ShowView("License", new LicenseView());

        private void GetLicense_Click(object sender, RoutedEventArgs e)
        {
            LicenseView view = new LicenseView();
            // Called after construction so it overrides the view mode the constructor sets.
            LicenseView.SetGetLicense();
            ShowView("Request license", view);
        }

        private void ChangeLicense_Click(object sender, RoutedEventArgs e)
        {
            LicenseView view = new LicenseView();
            LicenseView.SetChangeLicense();
            ShowView("Change license", view);
        }

        private void InsertLicense_Click(object sender, RoutedEventArgs e) => LicenseView.InsertLicense();
    }
}
