/*
 * Stores the short-coding child items of the selected SC master, along with title and error texts,
 * in static members shared by every instance and announced through StaticPropertyChanged.
 * CompareChanged pushes a compare flag to each child, and Clear zeroes and unchecks them.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using VagcCoding.Child;
using VagcMasterlistView;

namespace VagcSCChildlistView
{
    public partial class SCChildListView : UserControl
    {
        static ObservableCollection<ChildItem> _childs = new ObservableCollection<ChildItem>();
        public static ObservableCollection<ChildItem> Childs { get { return _childs; } set { _childs = value; NotifyStaticPropertyChanged("Childs"); } }

        public static bool init = true;

        static string _errortext;
        public static string Errortext { get { return _errortext; } set { _errortext = value; NotifyStaticPropertyChanged("Errortext"); } }

        static string _logerrortext = null;
        public static string Logerrortext { get { return _logerrortext; } set { _logerrortext = value; NotifyStaticPropertyChanged("Logerrortext"); } }

        static bool _iscompare = false;
        /// <summary>
        /// The getter always returns MasterlistView.IsCompare; the setter ignores the assigned
        /// value and only raises the notification so bindings reread it.
        /// </summary>
        public static bool IsCompare { get { return MasterlistView.IsCompare; } set { _iscompare = MasterlistView.IsCompare; NotifyStaticPropertyChanged("IsCompare"); } }

        static string _title;
        public static string Title { get { return _title; } set { _title = value; NotifyStaticPropertyChanged("Title"); } }

        public static event System.ComponentModel.PropertyChangedEventHandler StaticPropertyChanged;
        private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = null)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public SCChildListView()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Applies the same flag to every child currently in the list.
        /// </summary>
        public static void CompareChanged(bool value)
        {
            foreach (ChildItem ci in Childs)
            {
                ci.IsCompare = value;
            }
        }

        /// <summary>
        /// Only the child items are touched; nothing in this method recounts the master or rebuilds
        /// the coding strings.
        /// </summary>
        public static void Clear()
        {
            foreach (ChildItem ci in Childs)
            {
                ci.CurrentValue = 0;
                ci.IsChecked = false;
            }
        }
    }
}
