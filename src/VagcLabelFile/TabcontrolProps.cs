/*
 * Holds the enable and visibility flags for the label file's tabs and raises change events for WPF
 * bindings. Each Has* setter except HasCode derives the matching *Enabled flag from a
 * SymeTia.Registration flag, and the HasUndoc* setters other than HasUndocCode can only add to it
 * by OR-ing in the UC flag, so the Has* value must be set before its HasUndoc* value or it is
 * overwritten. The static visibility flags raise StaticPropertyChanged and are set together from
 * one bit mask by SetTabs.
 */
using System.ComponentModel;
using CommonFunctions;
using DordeVio;

// ReSharper disable ArrangeThisQualifier
// ReSharper disable ArrangeAccessorOwnerBody

namespace VagcLabelFile
{
    public class TabcontrolProps : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain property with no change notification.
        /// </summary>
        public bool HasCode { get; set; }

        private bool _hasundoccode;
        public bool HasUndocCode
        {
            get { return _hasundoccode; }
            set { _hasundoccode = value; NotifyPropertyChanged(); }
        }

        private bool _hasadaptation;
        public bool HasAdaptation
        {
            get { return _hasadaptation; }
            // Overwrites AdaptationEnabled, discarding anything HasUndocAdaptation added earlier;
            // e.g. HasUndocAdaptation true then HasAdaptation false leaves it false.
            set
            {
                _hasadaptation = value;
                NotifyPropertyChanged();
                AdaptationEnabled = value && SymeTia.Registration.Registered;
            }
        }

        private bool _hasundocadaptation;
        public bool HasUndocAdaptation
        {
            get { return _hasundocadaptation; }
            // The OR only ever turns AdaptationEnabled on; e.g. HasAdaptation false then
            // HasUndocAdaptation true with UC set gives true, while false here keeps the earlier
            // value.
            set { _hasundocadaptation = value; NotifyPropertyChanged(); AdaptationEnabled |= (value && SymeTia.Registration.UC); }
        }

        private bool _adaptationenabled;
        public bool AdaptationEnabled
        {
            get { return _adaptationenabled; }
            set { _adaptationenabled = value; NotifyPropertyChanged(); }
        }

        private static bool _adaptationvisible;
        public static bool AdaptationVisible
        {
            get { return _adaptationvisible; }
            set { _adaptationvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _hasuds;
        public static bool HasUds
        {
            get { return _hasuds; }
            // Static, unlike the other Has* flags, and has no HasUndoc counterpart; UdsEnabled
            // needs both this value and the UDS registration flag.
            set { _hasuds = value; NotifyStaticPropertyChanged(); UdsEnabled = value && SymeTia.Registration.UDS; }
        }

        private static bool _udsenabled;
        public static bool UdsEnabled
        {
            get { return _udsenabled; }
            set { _udsenabled = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _udsvisible;
        public static bool UdsVisible
        {
            get { return _udsvisible; }
            set { _udsvisible = value; NotifyStaticPropertyChanged(); }
        }
        
        private bool _hascoding2;
        public bool HasCoding2
        {
            get { return _hascoding2; }
            // Same pattern as HasAdaptation: Registered gates Coding2Enabled, and HasUndocCoding2
            // must be set after this.
            set { _hascoding2 = value; NotifyPropertyChanged(); Coding2Enabled = value && SymeTia.Registration.Registered; }
        }

        private bool _hasundoccoding2;
        public bool HasUndocCoding2
        {
            get { return _hasundoccoding2; }
            set { _hasundoccoding2 = value; NotifyPropertyChanged(); Coding2Enabled |= (value && SymeTia.Registration.UC); }
        }

        private bool _coding2enabled;
        public bool Coding2Enabled
        {
            get { return _coding2enabled; }
            set { _coding2enabled = value; NotifyPropertyChanged(); }
        }

        private bool _hassecacces;
        public bool HasSecAcces
        {
            get { return _hassecacces; }
            // Registered gates SecAccesEnabled; set HasUndocSecAcces afterwards so its OR is not
            // lost.
            set { _hassecacces = value; NotifyPropertyChanged(); SecAccesEnabled = value && SymeTia.Registration.Registered; }
        }

        private bool _hasundocsecacces;
        public bool HasUndocSecAcces
        {
            get { return _hasundocsecacces; }
            set { _hasundocsecacces = value; NotifyPropertyChanged(); SecAccesEnabled |= (value && SymeTia.Registration.UC); }
        }

        private bool _secaccesenabled;
        public bool SecAccesEnabled
        {
            get { return _secaccesenabled; }
            set { _secaccesenabled = value; NotifyPropertyChanged(); }
        }

        private bool _hasmeasuring;
        public bool HasMeasuring
        {
            get { return _hasmeasuring; }
            // Measuring and output are gated by the MB flag rather than by Registered.
            set { _hasmeasuring = value; NotifyPropertyChanged(); MeasuringEnabled = value && SymeTia.Registration.MB; }
        }

        private bool _hasundocmeasurin;
        public bool HasUndocMeasuring
        {
            get { return _hasundocmeasurin; }
            set { _hasundocmeasurin = value; NotifyPropertyChanged(); MeasuringEnabled |= (value && SymeTia.Registration.UC); }
        }

        private bool _measuringenabled;
        public bool MeasuringEnabled
        {
            get { return _measuringenabled; }
            set { _measuringenabled = value; NotifyPropertyChanged(); }
        }

        private bool _hasoutput;
        public bool HasOutput
        {
            get { return _hasoutput;}
            // Overwrites OutputEnabled, so HasUndocOutput must be set after this.
            set { _hasoutput = value; NotifyPropertyChanged(); OutputEnabled = value && SymeTia.Registration.MB; }
        }

        private bool _hasundocoutput;
        public bool HasUndocOutput
        {
            get { return _hasundocoutput; }
            set { _hasundocoutput = value; NotifyPropertyChanged(); OutputEnabled |= (value && SymeTia.Registration.UC); }
        }

        private bool _outputenabled;
        public bool OutputEnabled
        {
            get { return _outputenabled; }
            set { _outputenabled = value; NotifyPropertyChanged(); }
        }

        public bool ChangelogEnabled
        {
            // Computed from the registration flag on each read and raises no change event of its
            // own.
            get { return SymeTia.Registration.Registered; }
        }

        private static bool _secaccesvisible;
        public static bool SecAccesVisible
        {
            get { return _secaccesvisible; }
            set { _secaccesvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _coding2visible;
        public static bool Coding2Visible
        {
            get { return _coding2visible; }
            set { _coding2visible = value; NotifyStaticPropertyChanged(); }
        }

        /// <summary>
        /// Always true; unlike the other visibility flags it is a read-only instance property.
        /// </summary>
        public bool CodingVisible { get; } = true;
        private static bool _measuringvisible;
        public static bool MeasuringVisible
        {
            get { return _measuringvisible; }
            set { _measuringvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _outputvisible;
        public static bool OutputVisible
        {
            get { return _outputvisible; }
            set { _outputvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _logsvisible;
        public static bool LogsVisible
        {
            get { return _logsvisible; }
            set { _logsvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _absvisible;
        public static bool ABSVisible
        {
            get { return _absvisible; }
            set { _absvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _enginevisible;
        public static bool EngineVisible
        {
            get { return _enginevisible; }
            set { _enginevisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _prvisible;
        public static bool PRVisible
        {
            get { return _prvisible; }
            set { _prvisible = value; NotifyStaticPropertyChanged(); }
        }

        private static bool _changelogvisible;
        public static bool ChangelogVisible
        {
            get { return _changelogvisible; }
            // Stores true only when the UDS registration flag is also set, so SetTabs can ask for
            // the changelog tab and still get false.
            set { _changelogvisible = value && SymeTia.Registration.UDS; NotifyStaticPropertyChanged(); }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises an event
        /// naming itself.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static counterpart for the static UDS and visibility properties; WPF binds to static
        /// properties through an event with this name.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Stores the raw mask in the settings first, then sets each tab's visibility from
        /// Common.And of the mask with that tab's own bit, from 0x01 for adaptation to 0x400 for
        /// changelog.
        /// </summary>
        public static void SetTabs(int value)
        {
            DordeVio.Settings.TabVisible = value;

            AdaptationVisible = Common.And(value, 0x01);
            UdsVisible = Common.And(value, 0x02);
            SecAccesVisible = Common.And(value, 0x04);
            Coding2Visible = Common.And(value, 0x08);
            LogsVisible = Common.And(value, 0x10);
            ABSVisible = Common.And(value, 0x20);
            EngineVisible = Common.And(value, 0x40);
            MeasuringVisible = Common.And(value, 0x80);
            OutputVisible = Common.And(value, 0x100);
            PRVisible = Common.And(value, 0x200);
            // Goes through the ChangelogVisible setter, which also requires the UDS flag.
            ChangelogVisible = Common.And(value, 0x400);
        }
    }
}
