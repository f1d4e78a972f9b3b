/*
 * Stores user-related values (user name, email, `Dclmr` and the settings path) as static
 * properties. Each setter raises `StaticPropertyChanged` with its own name and, once `Init` is
 * false, sets `SettingsIO.changed`. The constructor sets the path, registers the instance, reads
 * the file through `SettingsIO.Read` and only then clears `Init`, so values loaded at start-up do
 * not count as changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DordeVio
{
    public class Settings2
    {
        #region Statics
        private static string _username;
        private static string _email;
        private static string _settingspath;
        public static Settings2 settings2;
  
        public static string UserName {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                NotifyStaticPropertyChanged("UserName");
            }
        }
        public static string Email{
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                NotifyStaticPropertyChanged("Email");
            }
        }
        /// <summary>
        /// Backed by `_disclaimer`, which starts as "00".
        /// </summary>
        public static string Dclmr{ 
            get
            {
                return _disclaimer;
            }
            set
            {
                _disclaimer = value;
                NotifyStaticPropertyChanged("Dclmr");
            }
        }
        public static string SettingsPath
        {   
            get
            {
                return _settingspath;
            }
            set
            {
                _settingspath = value;
                NotifyStaticPropertyChanged("SettingsPath");
            }
        }
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// `CallerMemberName` would fill in the name, but each setter passes it explicitly.
        /// </summary>
        private static void NotifyStaticPropertyChanged([CallerMemberName]string propertyName = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
            // While `Init` is true (before and during construction) listeners are still notified,
            // but the change flag is left untouched.
            if (Init) return;
            SettingsIO.changed = true;
        }
        #endregion
        /// <summary>
        /// `SettingsPath` is assigned while `Init` is still true, so it does not mark the settings
        /// as changed. A null appname gives "settings2.xml".
        /// </summary>
        public Settings2(string settingspath, string appname)
        {
            SettingsPath = settingspath;
            settings2 = this;
            var settingfile = appname == null ? "settings2.xml" : appname + ".settings2.xml";
            SettingsIO.Settings2File = settingspath + settingfile;
            SettingsIO.Read(SettingsIO.Settings2File, typeof(Settings2), this);
            Init = false;
        }
        /// <summary>
        /// Starts true and is set false only by the constructor, after the file has been read.
        /// </summary>
        public static bool Init = true;
        private static string _disclaimer = "00";
    }
}
