/*
 * Holds the long-coding child list as static state shared by every instance of this view: the
 * Childs collection, two error texts and a compare flag, each raising StaticPropertyChanged so WPF
 * bindings on static properties refresh. Other code fills Childs and calls the static helpers to
 * mirror the compare mode onto each child, set or clear the error text, or reset every child to an
 * unchecked zero state.
 */
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Runtime.CompilerServices;
using VagcCoding.Child;
using VagcLabelFile;
using VagcMasterlistView;

namespace VagcLCChildlistView
{
    /// <summary>
    /// Interaction logic for LCChildListView.xaml
    /// </summary>
    public partial class LCChildListView : UserControl
    {
        public LCChildListView()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this control, and through it against the static
            // properties below.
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
            // WPF listens for a static event with exactly this name to refresh bindings to static
            // properties; the sender is null because no instance owns them.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));
        }

        #endregion INotifyPropertyChanged Members



        #region [INotifyPropertyChanged]

        private static string _errortext;

        public static string Errortext
        {
            get => _errortext;

            set
            {
                _errortext = value;
                NotifyStaticPropertyChanged("Errortext");
            }
        }

        private static string _logerrortext;

        public static string Logerrortext
        {
            get => _logerrortext;

            set
            {
                _logerrortext = value;
                NotifyStaticPropertyChanged("Logerrortext");
            }
        }

        private static bool _iscompare = false;

        public static bool IsCompare
        {
            // The getter reads MasterlistView.IsCompare, so this value always follows the master
            // view's flag; assigning only raises the notification so bindings read it again.
            get => MasterlistView.IsCompare;

            set
            {
                _iscompare = MasterlistView.IsCompare;
                NotifyStaticPropertyChanged("IsCompare");
            }
        }

        private static ObservableCollection<ChildItem> _childs = new ObservableCollection<ChildItem>();

        public static ObservableCollection<ChildItem> Childs
        {
            get => _childs;

            set
            {
                // Replacing the collection raises Childs; adds and removes inside one collection
                // are reported by ObservableCollection itself.
                _childs = value;
                NotifyStaticPropertyChanged("Childs");
            }
        }

        #endregion [INotifyPropertyChanged]



        #region [Functions]

        public static void CompareChanged(bool value)
        {
            foreach(ChildItem ci in Childs)
            {
                ci.IsCompare = value;
            }
        }

        public static void SetError(string text)
        {
            Errortext = text;
        }

        public static void ClearError()
        {
            Errortext = null;
        }

        public static void Clear()
        {
            foreach(ChildItem ci in Childs)
            {
                ci.CurrentValue = 0;
                ci.IsChecked = false;
                ci.Selectedindex = 0;
            }
        }
        #endregion
    }
}
