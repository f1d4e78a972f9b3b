/*
 * A WPF user control that shows the current registration and lets the user build a license
 * request. The user picks free or full registration plus paid add-on options, sees the running
 * total, and then sends the request by e-mail or saves it as a desktop file. Most state lives in
 * static properties that raise StaticPropertyChanged, while CanPay and Totalprice belong to the
 * instance. Buildlists rebuilds both item collections from the Registration flags and the chosen
 * ProgramTag, and the click handlers recompute prices and option bits from those lists. MakeLicQue
 * stores the name and e-mail, then passes the output of BuildRegString to the mail client or to a
 * file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using SymeTia;
using DordeVio;
using VagcVersions;
using static System.IO.File;
using static System.IO.Path;
using static System.Environment;
using static System.Reflection.Assembly;
using static System.Windows.MessageBox;

namespace VagcGetLicenseView
{
    /// <summary>
    /// Interaction logic for LicenseView.xaml
    /// </summary>
    public partial class LicenseView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Binds the XAML to this instance and sets the ready flag silently, so no message box
        /// appears while loading. It starts in view mode and lets the user type a name only when
        /// none is stored yet.
        /// </summary>
        public LicenseView ()
        {
            InitializeComponent();
            DataContext = this;
            CheckIsReady(true);
            SetViewLicense();
            UsernameEnabled = string.IsNullOrEmpty(Settings2.UserName);
        }
        #region Private event handling code

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// WPF binds to static properties by listening to a public static event with this name, so
        /// each static setter below raises it to refresh the view.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        private static void NotifyStaticPropertyChanged([CallerMemberName] string propertyName = "")
            => StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        #endregion

        #region  Static properties and Fields

        private static ObservableCollection<LicenseViewitem> _applicationlist
            = new ObservableCollection<LicenseViewitem>();
        public static ObservableCollection<LicenseViewitem> Applicationlist
        {
            get => _applicationlist;
            set
            {
                _applicationlist = value;
                NotifyStaticPropertyChanged();
            }
        }
        private static ObservableCollection<LicenseViewitem> _optionslist
            = new ObservableCollection<LicenseViewitem>();
        public static ObservableCollection<LicenseViewitem> Optionslist
        {
            get => _optionslist;
            set
            {
                _optionslist = value;
                NotifyStaticPropertyChanged();
            }
        }

        private static string _expirestring = Registration.DemoText;
        public static string Expirestring
        {
            get => _expirestring;
            set
            {
                _expirestring = value;
                NotifyStaticPropertyChanged();
            }
        }
        private static string _totalpricestring;
        public static string TotalPriceString
        {
            get => _totalpricestring;
            set
            {
                _totalpricestring = value;
                NotifyStaticPropertyChanged();
            }
        }
        private static bool _isview;
        public static bool IsView
        {
            get => _isview;
            set
            {
                _isview = value;
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Sum of the Option bit values of all checked options, computed in CheckBox_Click and sent
        /// as options= in the request.
        /// </summary>
        private static int Optionstag { get; set; }
        /// <summary>
        /// Prices in euro; as bytes they cannot exceed 255.
        /// </summary>
        public static byte AppPrice { get; set; } = 20;
        public static byte OptionPrice { get; set; } = 5;
        private int Optionsprice { get; set; }
        private static int Programprice { get; set; }
        /// <summary>
        /// 1024 means free registration and 2048 full registration; it stays 0 until a button sets
        /// it or Buildlists reads it from Registration.
        /// </summary>
        private static int _programtag;
        private static int ProgramTag
        {
            get => _programtag;
            set
            {
                _programtag = value;
                NotifyStaticPropertyChanged();
            }
        }

        #region Visibility control
        private static bool _visible = false;
        public static bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                NotifyStaticPropertyChanged();
            }
        }

        private bool _canpay;
        public bool CanPay
        {
            get => _canpay;
            set
            {
                _canpay = value;
                NotifyPropertyChanged();
            }
        }

        private static bool _isready = false;
        /// <summary>
        /// Setting this also sets CanSave, which raises the change notification; Isready itself
        /// raises none.
        /// </summary>
        public static bool Isready
        {
            get => _isready;
            set
            {
                _isready = value;
                CanSave = value;
            }
        }

        private int _totalprice;
        /// <summary>
        /// Setting the total re-evaluates CanPay, which is true only for a positive total on a
        /// ready form: 25 with Isready true gives true, and 0 gives false.
        /// </summary>
        public int Totalprice
        {
            get => _totalprice;
            set
            {
                _totalprice = value;
                CanPay = value > 0 & Isready;
            }
        }
        private static bool _cansave = false;
        public static bool CanSave
        {
            get => _cansave;
            set
            {
                _cansave = value;
                NotifyStaticPropertyChanged();
            }
        }

        private static bool _ischange;
        public static bool IsChange
        {
            get => _ischange;
            set
            {
                _ischange = value;
                NotifyStaticPropertyChanged();
            }
        }
        #endregion

        private static string _username = Settings2.UserName;
        public static string Username
        {
            get => _username;
            set
            {
                _username = value;
                NotifyStaticPropertyChanged();
            }
        }

        private static bool _usernameenabled;
        public static bool UsernameEnabled
        {
            get => _usernameenabled;
            set
            {
                _usernameenabled = value;
                NotifyStaticPropertyChanged();
            }
        }

        private static string _email = Settings2.Email;
        public static string Email
        {
            get => _email;
            set
            {
                _email = value;
                NotifyStaticPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Sent as paypal= inside the encrypted request block.
        /// </summary>
        public string paypal { get; set; }

        public string AssemblyId
            => Registration.AssemblyId;
        public string Serial
            => Registration.Serial;
        public string ProductId
            => Registration.Pid;
        public string SetupId
            => Registration.Setup.ToUpper();
        public string RegKey
            => Registration.Key;
        public string Version
            => Versions.AppText;

        /// <summary>
        /// In view mode every list item is disabled and captions carry no prices; IsChange keeps
        /// its previous value.
        /// </summary>
        public static void SetViewLicense()
        {
            IsView = true;
            Visible = true;
            Buildlists();
        }

        /// <summary>
        /// Request mode for a new license; IsChange false is the only difference from
        /// SetChangeLicense.
        /// </summary>
        public static void SetGetLicense()
        {
            IsView = false;
            IsChange = false;
            Visible = true;
            Buildlists();
        }

        public static void SetChangeLicense()
        {
            IsView = false;
            IsChange = true;
            Visible = true;
            Buildlists();
        }

        /// <summary>
        /// Installs the key held in RegistrationRead.RegKey for the stored user name, then returns
        /// to view mode so the lists are rebuilt from the updated registration.
        /// </summary>
        public static void InsertLicense()
        {
            RegistrationRead.InsertLicenseKey(RegistrationRead.RegKey, Settings2.UserName);
            SetViewLicense();
        }

        #region Lists
        /// <summary>
        /// Replaces both collections, which raises change notifications, and fills them from
        /// Registration and ProgramTag. Each option's Tag equals its index in Optionslist, which
        /// CheckBox_Click relies on to find the item. Option holds a distinct bit value from 4 to
        /// 256, and these bits are summed into Optionstag.
        /// </summary>
        private static void Buildlists()
        {
            Applicationlist = new ObservableCollection<LicenseViewitem>();
            Optionslist = new ObservableCollection<LicenseViewitem>();
            var a = new LicenseViewitem{Caption = "Free registration", Tag = 1024,
                Enabled = !IsView & !Registration.Registered, Groupname = "App",
                Checked = Registration.FreeRegistered | ProgramTag == 1024, Price = 0};

            Applicationlist.Add(a);
            // An existing free registration forces ProgramTag to 1024, which disables every option
            // built below.
            ProgramTag = Registration.FreeRegistered ? 1024 : ProgramTag;

            a = new LicenseViewitem{
                Caption = "Full registration" + (Registration.Registered || IsView ? "" : $" ({AppPrice}€)"),
                Tag = 2048, Enabled = !IsView && !Registration.Registered, Groupname = "App",
                Checked = Registration.Registered || ProgramTag == 2048, Price = 20};
            Applicationlist.Add(a);
            // Assigned after the free check, so a full registration overrides it with 2048.
            ProgramTag = Registration.Registered ? 2048 : ProgramTag;

            // For two-log and coded data, a demo counts as not owned: the option stays enabled and
            // priced, and it shows as checked only in view mode.
            a = new LicenseViewitem{
                Caption = "Open two logs (for compare)" + (Registration.Twolog && !Registration.Demo || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 0, Enabled = !IsView && ProgramTag != 1024 && (!Registration.Twolog || Registration.Demo),
                Checked = IsView & Registration.Demo ? Registration.Demo : Registration.Twolog & !Registration.Demo,
                Price = Registration.Twolog && !Registration.Demo ? 0 : OptionPrice, Option = 4};
            Optionslist.Add(a);

            a = new LicenseViewitem{
                Caption = "Read coded data" + (Registration.V4 && !Registration.Demo || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 1, Enabled = !IsView && ProgramTag != 1024 && (!Registration.V4 || Registration.Demo),
                Checked = IsView & Registration.Demo ? Registration.Demo : Registration.V4 & !Registration.Demo,
                Price = Registration.V4 && !Registration.Demo ? 0 : OptionPrice, Option = 8};
            Optionslist.Add(a);

            // Owned options are checked, disabled and priced 0, so they add their bit to
            // Optionstag but nothing to the price.
            a = new LicenseViewitem{
                Caption = "Read engine & ABS data" + (Registration.ABS || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 2, Enabled = !IsView && ProgramTag != 1024 && !Registration.ABS,
                Checked = Registration.ABS, Price = Registration.ABS ? 0 : OptionPrice, Option = 16};
            Optionslist.Add(a);

            a = new LicenseViewitem{
                Caption = "Read undocumented data" + (Registration.UC || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 3, Enabled = !IsView && ProgramTag != 1024 && !Registration.UC,
                Checked = Registration.UC, Price = Registration.UC ? 0 : OptionPrice, Option = 32};
            Optionslist.Add(a);

            a = new LicenseViewitem{
                Caption = "Read VAG PR-codes" + (Registration.PR || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 4, Enabled = !IsView && ProgramTag != 1024 && !Registration.PR,
                Checked = Registration.PR, Price = Registration.PR ? 0 : OptionPrice, Option = 64};
            Optionslist.Add(a);

            a = new LicenseViewitem{
                Caption = "Read Adaptation & UDS maps" + (Registration.UDS || IsView ? "" : $" ({OptionPrice}€)"),
                Tag = 5, Enabled = !IsView && ProgramTag != 1024 && !Registration.UDS,
                Checked = Registration.UDS, Price = Registration.UDS ? 0 : OptionPrice, Option = 128};
            Optionslist.Add(a);

            // Never enabled, so the user can't toggle it; when Registration.MB is set it is
            // checked and contributes bit 256 at price 0.
            a = new LicenseViewitem{Caption = "Read measering blocks (ToDo)", Tag = 6, Enabled = false,
                Checked = Registration.MB, Price = Registration.MB ? 0 : OptionPrice};
            a.Option = 256;
            a.Checked = Registration.MB;
            Optionslist.Add(a);
        }
        #endregion
        #region Email

        /// <summary>
        /// The local part and each domain label must start and end with a letter or digit, and the
        /// last label must be 2 to 9 letters. A value ending in ".c" therefore fails while one
        /// ending in ".com" passes.
        /// </summary>
        private static bool IsValidEmailFormat(string s)
            => Regex.IsMatch(s, @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$");

        /// <summary>
        /// Clears Isready first, so an empty name or e-mail leaves the form not ready. With silent
        /// true the format check is skipped and any non-empty pair counts as ready. Otherwise an
        /// invalid address shows an error and leaves the form not ready.
        /// </summary>
        private static void CheckIsReady(bool silent = false)
        {
            Isready = false;
            if (string.IsNullOrEmpty(Email) | string.IsNullOrEmpty(Username)) return;

            if ( !silent & !IsValidEmailFormat(Email))
            {
                Show("The E-mail string is not a valid email address!", "VAGC Error!",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Isready = true;
        }

        /// <summary>
        /// Opens the payment page through the shell with Totalprice appended to the URL.
        /// </summary>
        private void Paypal_Click(object sender, RoutedEventArgs e)
            => Process.Start(@"https://paypal.me/CalveTro/" + Totalprice);

        private void Email_Click(object sender, RoutedEventArgs e)
            => MakeLicQue();

        private void File_Click(object sender, RoutedEventArgs e)
            => MakeLicQue(false);

        private void SendMail(string text)
        {
            // The recipient address is stored encrypted and is decrypted here at the moment of
            // sending.
            var _vagc = Encryption.Decrypt(@"9zwt8J+9Leb+Oq4jXOzcXL9/tREmbFvo5VX5tp3e1SA=",
                                               Encryption.DeCodeRandom(@"|G" + (char)0x1D + @"" + (char)0x1D + @"s{qDovmukGir"));

            var subject = "VAGC4 Registration";
            var body = $"{text}";

            // The notice is modal, so the mail client opens only after the user dismisses it.
            Show("Verify your email address, this is the address where your license is send to.", "VAGC email",
                 MessageBoxButton.OK, MessageBoxImage.Asterisk);
            // BuildRegString(false) has already turned each & into %26, so the body is not cut
            // short at an ampersand inside the mailto URI.
            Process.Start($"mailto:{_vagc}?subject={subject}&body={body}");
        }

        private void WriteFile(string text)
        {
            var s = GetExecutingAssembly().GetName().Name;
            // The file name is the assembly name, an underscore, the user name and .Que;
            // WriteAllText overwrites any existing file with that name.
            var f = $"{s}_{Username}.Que";
            var p = Combine(GetFolderPath(SpecialFolder.Desktop), f);
            WriteAllText(p, text);
            Show("A file " + p + " is created on your desktop!", "VAGC", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private string BuildRegString(bool file)
        {
            // Plain wrapper elements hold the application name and version, the encrypted
            // key=value block, a checksum and the user name. The block is encrypted with the
            // lower-cased user name as key, so Username must not be null. Settings2.Dclmr needs at
            // least two characters, or Substring throws.
            var s = @"<application>" + GetExecutingAssembly().GetName().Name + @"  Version " + Versions.Application + @"</application>" + "\v" +
                    @"<code>" +
            Encryption.Encrypt(
            "assemblyid=" + Registration.AssemblyId + "\r\n" + "serial=" + Registration.Serial + "\r\n" +
            "pid=" + Registration.Pid + "\r\n" + "id=" + Registration.IntPid + "\r\n" +
            "user=" + Username + "\r\n" + "email=" + Email + "\r\n" +
            "paypal=" + paypal + "\r\n" + "prijs=" + Totalprice + "\r\n" +
            "options=" + Optionstag + "\r\n" + "program=" + ProgramTag + "\r\n" +
            "date=" + DateTime.Now.ToFileTime() + "\r\n" + "disclaimer=" + Settings2.Dclmr.Substring(2) + "\r\n" +
            "current=" + Registration.Key + "\r\n" + "version=" + Versions.Application + "\r\n" +
            "setupid=" + Registration.Setup + "\r\n" + "wmi=" + WMI.WMIstring, Username.ToLower()) + @"</code>" +
    @"<checksum>" + RegistrationRead.ReglicToDaldelorLic(RegistrationRead.Daldelor) + @"</checksum><user>" + Username + @"</user>";

            // For mail, & becomes %26 so the mailto body keeps the whole string; the file version
            // is left unchanged.
            return file ? s : s.Replace(@"&", @"%26");
        }

        private void MakeLicQue(bool mail = true)
        {
            // The name and e-mail are stored and saved before the request is built and sent.
            Settings2.UserName = Username;
            Settings2.Email = Email;
            Settings.Save();
            if (mail)
                SendMail("Please do not change anything on yhis text " + BuildRegString(false) +
                         "\r\n\r\nAny comment or questions can you ad from here...");
            else WriteFile(BuildRegString(true));
        }

        #endregion

        /// <summary>
        /// Takes the chosen program from the button's Tag, where 1024 is free and 2048 is full.
        /// Choosing free zeroes both price parts, and Buildlists then disables all options. For
        /// example, full registration with options worth 10 gives 20 + 10 = "Total 30 Euro";
        /// switching to free gives "Total 0 Euro".
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // A failed readiness check is repeated, this time with error messages, on each click
            // until it passes.
            if (!Isready)
                CheckIsReady();
            ProgramTag = (int)((RadioButton)sender).Tag;
            Programprice = ProgramTag > 1024 ? AppPrice : 0;
            Totalprice = Optionsprice + Programprice;
            if (ProgramTag == 1024) { Programprice = 0; Optionsprice = 0; }
            else Programprice = AppPrice;

            Buildlists();
            Totalprice = Optionsprice + Programprice;
            TotalPriceString = "Total " + Totalprice + " Euro";
        }

        /// <summary>
        /// Copies the box's state into Optionslist at index Tag, then sums Price and Option over
        /// every checked item. For example, unowned coded data (5, bit 8) plus PR-codes (5, bit 64)
        /// under full registration give Optionsprice 10, Optionstag 72 and a total of 30.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!Isready)
                CheckIsReady();
            var a = (CheckBox)sender;
            var t = (int)a.Tag;
            Optionslist[t].Checked = (bool)a.IsChecked;
            Optionsprice = 0;
            Optionstag = 0;
            foreach (var b in Optionslist)
                if (b.Checked)
                {
                    Optionsprice += b.Price;
                    Optionstag += b.Option;
                }
            Totalprice = Optionsprice + Programprice;
            TotalPriceString = "Total " + Totalprice + " Euro";
        }

        /// <summary>
        /// An expiry counts only once a user name is stored; without one this is false even when
        /// Registration.Expired is true.
        /// </summary>
        public bool IsExpired => Registration.Expired
                                 && !string.IsNullOrEmpty(Settings2.UserName);
    }
}
