/*
 * Coordinates the short-coding and long-coding master lists as one editor, keeping its state in
 * static properties bound from XAML. SetCodemode chooses which lists are shown, through their
 * width strings, and whether Duocoding is on. In double coding, pasting or reverting one code
 * derives the other, decimal short code to hex long code and back, and pastes both into
 * SCMasterListView and LCMasterListView. Copy and Paste exchange the current coding with the
 * clipboard, asking which code when both lists are shown, and the compare state is pushed onto
 * every master and child item of both lists.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Runtime.CompilerServices;
using WPFApp;
using VagcCoding.Child;
using VagcLabelFile;
using VagcSCChildlistView;
using VagcLCChildlistView;
using DordeVio;

namespace VagcMasterlistView
{
    /// <summary>
    /// Interaction logic for MasterlistView.xaml
    /// </summary>
    public partial class MasterlistView : UserControl
    {
        public MasterlistView()
        {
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

        #region [INotifyPropertyChanged]

        /// <summary>
        /// The width strings use WPF grid-length notation: "*" takes a share of the free space, "0"
        /// gives none.
        /// </summary>
        private static bool _sc = false;
        private static string _scwidth = "0";
        private static bool _lc = false;
        private static string _lcwidth = "0";
        private static bool _duocoding = false;
        private static bool _iscompare = false;

        private static string _ecucomment = null;
        private static bool _ecucommentvisible = true;
        private static bool _tmpecucommentvisible = true;
        private static bool _tmplogchangevisible = true;
        /// <summary>
        /// Static initializers run in text order, so TmpLogChangeVisible already reads true here.
        /// </summary>
        private static bool _logchangevisible = Settings.UseChangelog & TmpLogChangeVisible;

        public static bool SC
        {
            get => _sc;

            set
            {
                _sc = value;
                NotifyStaticPropertyChanged("SC");
                SCwidth = SC ? "*" : "0";
                // When SetCodemode sets SC this still sees the previous LC; the LC setter and
                // SetCodemode set Duocoding again afterwards.
                Duocoding = value & LC;
            }
        }

        public static string SCwidth
        {
            get => _scwidth;

            set
            {
                _scwidth = value;
                NotifyStaticPropertyChanged("SCwidth");
            }
        }

        public static bool LC
        {
            get => _lc;

            set
            {
                _lc = value;
                NotifyStaticPropertyChanged("LC");
                LCwidth = LC ? "*" : "0";
                Duocoding = value & SC;
            }
        }

        public static string LCwidth
        {
            get => _lcwidth;

            set
            {
                _lcwidth = value;
                NotifyStaticPropertyChanged("LCwidth");
            }
        }

        public static bool Duocoding
        {
            get => _duocoding;

            set
            {
                _duocoding = value;
                NotifyStaticPropertyChanged("Duocoding");
            }
        }

        public static bool IsCompare
        {
            get => _iscompare;

            set
            {
                _iscompare = value;
                NotifyStaticPropertyChanged("IsCompare");
            }
        }

        public static string Compareerrortext
        {
            set
            {
                // Write-only: the same text goes to both master lists.
                SCMasterListView.Compareerrortext = value;
                LCMasterListView.Compareerrortext = value;
            }
        }

        public static string EcuComment
        {
            get => _ecucomment;

            set
            {
                _ecucomment = value;
                // A null or empty comment makes EcucommentVisible false; otherwise it takes the
                // value of TmpEcucommentVisible.
                EcucommentVisible = !string.IsNullOrEmpty(value);
                NotifyStaticPropertyChanged("EcuComment");
            }
        }

        public static bool EcucommentVisible
        {
            get => _ecucommentvisible;

            set
            {
                // Whatever is assigned, the result is true only while TmpEcucommentVisible is also
                // true.
                _ecucommentvisible = value & TmpEcucommentVisible;
                NotifyStaticPropertyChanged("EcucommentVisible");
            }
        }

        public static bool TmpEcucommentVisible
        {
            get => _tmpecucommentvisible;

            set
            {
                _tmpecucommentvisible = value;
                // Switching on makes EcucommentVisible true only if EcuComment has text; switching
                // off makes it false.
                EcucommentVisible = value ? !string.IsNullOrEmpty(EcuComment) : value;
                NotifyStaticPropertyChanged("TmpEcucommentVisible");
            }
        }

        public static bool TmpLogChangeVisible
        {
            get => _tmplogchangevisible;

            set
            {
                _tmplogchangevisible = value;
                LogChangeVisible = Settings.UseChangelog & value;
                NotifyStaticPropertyChanged("TmpLogChangeVisible");
            }
        }

        public static bool LogChangeVisible
        {
            get => _logchangevisible;

            set
            {
                // True only while TmpLogChangeVisible is also true, whatever is assigned.
                _logchangevisible = value & TmpLogChangeVisible;
                NotifyStaticPropertyChanged("LogChangeVisible");
            }
        }

        #endregion [INotifyPropertyChanged]

        #region [Set GUI mode]

        public static void SetCodemode(string mode)
        {
            // "S" turns on only SC, "L" only LC, "D" both plus Duocoding; any other string turns
            // all three off.
            SC = mode == "S" | mode == "D";
            LC = mode == "L" | mode == "D";
            Duocoding = mode == "D";
        }

        #endregion

        public static void SetError()
        {
            // Falls back to "S" mode with an empty short child list showing LabelFile.ErrorText;
            // clearing EcuComment also makes EcucommentVisible false.
            SCMasterListView.Title = "Coding";
            SCChildListView.Title = "Coding Info";
            SCChildListView.Childs = new ObservableCollection<ChildItem>();
            SCChildListView.Errortext = LabelFile.ErrorText;
            EcuComment = null;

            SetCodemode("S");
        }

        public static void New()
        {
            // Replacing the collections raises Masters on each list so bound views show the new,
            // empty lists.
            SCMasterListView.Masters = new ObservableCollection<MasterItem>();
            LCMasterListView.Masters = new ObservableCollection<MasterItem>();
        }

        public static void Selectfirst()
        {
            // Each list is tried on its own, so an exception in the short list still lets the long
            // list select its first entry.
            try
            {
                if(SC)
                {
                    SCMasterListView.SelectFirst();
                }
            }
            catch { }

            try
            {
                if(LC)
                {
                    LCMasterListView.SelectFirst();
                }
            }
            catch { }
        }

        public static void Compare_Changed(object sender, EventArgs e)
        {
            // The sender carries the new compare state as a boxed bool.
            IsCompare = (bool)sender;
            foreach(MasterItem mi in SCMasterListView.Masters)
            {
                mi.IsCompare = IsCompare;
            }
            SCChildListView.CompareChanged(IsCompare);

            foreach(MasterItem mi in LCMasterListView.Masters)
            {
                mi.IsCompare = IsCompare;
            }
            LCChildListView.CompareChanged(IsCompare);

            // Leaving compare mode clears the compare error text on both lists.
            if(!IsCompare)
            {
                Compareerrortext = null;
            }
        }

        public static void MasterItem_CurrentValueChanged(object sender, EventArgs e)
        {
            MasterItem mi = (MasterItem)sender;
            // An item counts as equal when its current value matches its reference value.
            mi.IsEqual = mi.CurrentValue == mi.Refvalue;
        }

        public static void Clear()
        {
            if(SC)
            {
                SCMasterListView.Clear();
            }
            if(LC)
            {
                LCMasterListView.Clear();
            }
        }

        public static void Copy()
        {
            string text = null;
            // In double coding the dialog's two extra buttons come back as Button1 for the short
            // code and Button2 for the long code; any other result leaves text null, so nothing is
            // copied.
            if(Duocoding)
            {
                CustomMessageBox.CustomMessageBoxResult result = CustomMessageBox.Show("Copy ShortCoding or LongCoding?", "Copy coding", CustomMessageBox.CustomMessageBoxButtons.AbortRetryIgnore,
                    CustomMessageBox.CustomMessageBoxIcon.Question, "ShortCode", "LongCode");

                switch(result.ToString())
                {
                    case "Button1":
                        text = LabelFile.CurrentShortCoding;
                        break;

                    case "Button2":
                        text = LabelFile.CurrentLongCoding;
                        break;
                }
            }
            else
            {
                // With one list shown, that list decides which coding is copied.
                text = SC ? LabelFile.CurrentShortCoding : LabelFile.CurrentLongCoding;
            }

            if(!string.IsNullOrEmpty(text))
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(text);
            }
        }

        public static void Paste()
        {
            string code = System.Windows.Clipboard.GetText();
            if(!string.IsNullOrEmpty(code))
            {
                // In double coding the user chooses which code to paste; otherwise the length is
                // checked against InitialCoding, with the short list taking decimal digits only
                // and the long list hex digits only.
                if(Duocoding)
                {
                    CustomMessageBox.CustomMessageBoxResult result = CustomMessageBox.Show("Paste ShortCoding or LongCoding?", "Paste coding", CustomMessageBox.CustomMessageBoxButtons.AbortRetryIgnore,
                        CustomMessageBox.CustomMessageBoxIcon.Question, "ShortCode", "LongCode");

                    switch(result.ToString())
                    {
                        case "Button1":
                            // After a valid short code is pasted, the long code is derived from it
                            // as hex padded to LongLength, so both codes stay in step. Text that is
                            // not decimal changes neither list.
                            if(CheckPasteLenght(LabelFile.CurrentShortCoding, code) && long.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                            {
                                SCMasterListView.Paste(code);
                                long value = Convert.ToInt64(code);
                                // Example: with LongLength 4 a short code 1234 becomes 04D2.
                                string s = value.ToString("X" + LabelFile.Label.LongLength);
                                LabelFile.CurrentLongCoding = s;
                                LCMasterListView.Paste(s);
                            }
                            break;

                        case "Button2":
                            // Text that is not hex changes neither list.
                            if(CheckPasteLenght(LabelFile.CurrentLongCoding, code) && long.TryParse(code, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
                            {
                                LCMasterListView.Paste(code);
                                long value = Convert.ToInt64(code, 16);
                                // Example: long code 04D2 with ShortLength 6 gives 1234, padded to
                                // 001234.
                                string s = value.ToString(new string('0', LabelFile.Label.ShortLength));
                                LabelFile.CurrentShortCoding = s;
                                SCMasterListView.Paste(s);
                            }
                            break;

                        default:
                            // Any other choice leaves both lists as they are and skips
                            // Selectfirst.
                            return;
                    }
                }
                else if(SC && CheckPasteLenght(LabelFile.InitialCoding, code) && long.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                {
                    SCMasterListView.Paste(code);
                }
                else if(LC && CheckPasteLenght(LabelFile.InitialCoding, code) && code.All(Uri.IsHexDigit))
                {
                    LCMasterListView.Paste(code);
                }
                // Runs after every paste outside the dialog's default case, even when the length
                // or format check failed.
                Selectfirst();
            }
        }

        private static bool CheckPasteLenght(string coding, string paste)
        {
            // Each caller checks length first, so a mismatch shows this message even when the text
            // is not a valid number either.
            bool check = coding.Length == paste.Length;
            if(!check)
            {
                System.Windows.MessageBox.Show("Paste error: Code length is not equal", "Paste error");
            }
            return check;
        }

        /// <summary>
        /// Both lists are restored from InitialCoding, then the first enabled entries are selected
        /// again. In double coding InitialCoding is the coding as the log holds it: the short
        /// decimal code when it has ShortLength digits, else the long hex code. The other code is
        /// derived from it as Paste does.
        /// </summary>
        public static void Revert()
        {
            string shortcode = LabelFile.InitialCoding;
            string longcode = LabelFile.InitialCoding;
            if(Duocoding)
            {
                // Example: InitialCoding 001234 with ShortLength 6 and LongLength 4 gives the long
                // code 04D2.
                if(shortcode.Length == LabelFile.Label.ShortLength)
                {
                    longcode = Convert.ToInt64(shortcode).ToString("X" + LabelFile.Label.LongLength);
                }
                else
                {
                    shortcode = Convert.ToInt64(longcode, 16).ToString(new string('0', LabelFile.Label.ShortLength));
                }
            }
            // Outside double coding both lists receive InitialCoding unchanged.
            SCMasterListView.Paste(shortcode);
            LCMasterListView.Paste(longcode);
            Selectfirst();
        }
    }
}
