/*
 * Keeps the application's settings as static properties with defaults, and makes a `Settings`
 * instance the object that the views bind to. The constructor stores itself in `settings`, builds
 * the settings file name and hands the type and instance to `SettingsIO.Read`. `Save` delegates
 * all writing to `SettingsIO`. The path properties and `UpdateInterval` raise
 * `StaticPropertyChanged` with an empty name, which WPF treats as "all properties changed", so
 * every bound static value refreshes.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DordeVio
{
    public class Settings
    {
        #region statics
        public static string AppVersion { get; set; }
        /// <summary>
        /// The most recently constructed instance, assigned before the file is read; the paths and
        /// update views use it as their DataContext, so it is null until the constructor has run.
        /// </summary>
        public static Settings settings;
        public static string Settingspath { get; set; }
        public static string Applicationpath { get; set; }
        /// <summary>
        /// These setters notify bound views but, unlike `Settings2`, never set
        /// `SettingsIO.changed`.
        /// </summary>
        public static string Logpath { get => _logpath; 
                                set { _logpath = value; NotifyStaticPropertyChanged("");} }
        public static string Udspath { get => _udspath; 
                                set {_udspath = value; NotifyStaticPropertyChanged("");} }
        public static string Adaptationpath { get => _adaptationpath; 
                                set {_adaptationpath = value; NotifyStaticPropertyChanged("");} }
        public static string Debugpath { get => _debugpath; 
                                set {_debugpath = value; NotifyStaticPropertyChanged("");} }
        public static bool UseUndocumented {get; set;}
        public static bool UseLastlog { get;  set; }
        public static bool ShowExit {get;  set;}
        public static bool NotEqualVisible {get; set;}
        public static bool ChangelogVisible {get; set;}
        /// <summary>
        /// The setter does not clamp; only the update view's buttons keep this between 0 and 100.
        /// </summary>
        public static int UpdateInterval { get => _updateinterval; set 
                                                            { _updateinterval = value; NotifyStaticPropertyChanged(""); } }
        public static DateTime LastUpdate { get;  set; }
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        private static void NotifyStaticPropertyChanged(string propertyName = "")
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// The initial value of the log, UDS and adaptation path fields. Static initializers run in
        /// textual order, so this must stay above `_logpath` or those fields would start as null.
        /// </summary>
        public static readonly string defaultpath = @"C:\Ross-Tech\VCDS\Logs";
        public static string Datapath { get; set; } = Getdatapath();
        public static string Window { get; set; } = "Normal,800,1200,20,100";
        public static int Recentlogs { get; set; } = 15;
        public static bool EqualVisible { get; set; } = true;
        public static int LogAndUds { get; set; } = 0;
        /// <summary>
        /// 255 sets the tab bits 0x1 through 0x80 and leaves 0x100, 0x200 and 0x400 clear, so those
        /// three tabs start hidden.
        /// </summary>
        public static int TabVisible { get; set; } = 255;
        public static bool UseChangelog { get; set; } = false;
        private static string _logpath = defaultpath;
        private static string _udspath = defaultpath;
        private static string _adaptationpath = defaultpath;
        private static string _debugpath = @"C:\Ross-Tech\VCDS\Debug";
        private static int _updateinterval = 7;
        public static string Latestversion { get; set; } = "0.0.0.0";
        public static bool ShowReleasenotes { get; set; } = false;
        public static bool HidelogB {get; set; } = false;
        public static string RunUpdate { get;  set; }
        public static bool Doupdate { get;  set; } = true;

        /// <summary>
        /// A null appname gives "settings.xml" and "App" gives "App.settings.xml". The name is
        /// appended to settingspath with no separator, so the path must already end in one.
        /// </summary>
        public Settings(string settingspath, string appname = null)
        {
            settings = this;
            var settingfile = appname == null ? "settings.xml" : appname + ".settings.xml";
            SettingsIO.SettingsFile = settingspath + settingfile;
            SettingsIO.Read(SettingsIO.SettingsFile, typeof(Settings), this);
        }
        /// <summary>
        /// Get Data folder
        /// </summary>
        private static string Getdatapath()
        {
            // Yields CommonApplicationData, the executable's name without extension and a trailing
            // backslash, e.g. "Tool.exe" becomes "...\Tool\".
            string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + "\\";
            return datapath;
        }
        public static string ProgramGuid()
        {
            // Returns the executing assembly's type-library GUID as a string.
            return Marshal.GetTypeLibGuidForAssembly(Assembly.GetExecutingAssembly()).ToString();
        }

        /// <summary>
        /// Save static data
        /// </summary>
        public static void Save()
        {
            // Which values are written, and where, is decided by `SettingsIO` using the file names
            // set by the constructors.
            SettingsIO.Save();
        }
    }
}
