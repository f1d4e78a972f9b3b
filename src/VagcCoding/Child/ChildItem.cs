/*
 * Holds the state of one row in a coding detail list: flags for the kind of row, its position
 * fields, and the current, reference and plain values plus display flags. Most value and display
 * properties raise PropertyChanged through NotifyPropertyChanged, while the kind flags and layout
 * fields are plain auto-properties. Row height comes from LineHeight, scaled by the write-only
 * Lines setter. LCcommentwidth is the one static bindable value and is announced through
 * StaticPropertyChanged with a null sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VagcMasterlistView;

namespace VagcCoding.Child
{
    public class ChildItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Row height in pixels; Lines scales it, e.g. 3 lines give 60.
        /// </summary>
        static readonly int LineHeight = 20;

        /// <summary>
        /// These are public static delegate fields, not events, so any code can replace or invoke
        /// the shared handler as well as add to it; nothing in this class raises them.
        /// </summary>
        public static EventHandler CurrentValueChanged;
        public static EventHandler RefValueChanged;

        /// <summary>
        /// These kind flags and the other plain auto-properties raise no change notification, so
        /// values set after the view binds are not shown.
        /// </summary>
        public bool IsComment { get; set; }
        public bool IsSubtitle { get; set; }
        public bool IsTitle { get; set; }
        public bool IsRadiobutton { get; set; }
        public string Radiogroupname { get; set; }
        public bool IsCheckbox { get; set; }
        public bool IsGroupbox { get; set; }
        public int Resolution { get; set; }
        public int GroupboxMaxValue { get; set; }

        bool _maxerror;
        public bool Maxerror { get { return _maxerror; } set { _maxerror = value; NotifyPropertyChanged("Maxerror"); } }

        public string Unit { get; set; }
        public bool IsCombobox { get; set; }
        /// <summary>
        /// Starts as an empty list, so rows that are not comboboxes can be enumerated without a
        /// null check.
        /// </summary>
        public List<ChildComboItem> ItemList { get; set; } = new List<ChildComboItem>();

        int _selectedindex;
        public int Selectedindex { get { return _selectedindex; } set { _selectedindex = value; NotifyPropertyChanged("Selectedindex"); } }

        public string CmbTitel { get; set; }
        public string Caption { get; set; }

        bool _isundoc;
        public bool IsUndoc { get { return _isundoc; } set { _isundoc = value; NotifyPropertyChanged("IsUndoc"); } }

        public int Codemode { get; set; }
        public string Number { get; set; }

        long _value;
        public long Value { get { return _value; } set { _value = value; NotifyPropertyChanged("Value"); } }

        long _currentvalue;
        public long CurrentValue { get { return _currentvalue; } set { _currentvalue = value; NotifyPropertyChanged("CurrentValue"); } }

        bool _ischecked;
        public bool IsChecked { get { return _ischecked; } set { _ischecked = value; NotifyPropertyChanged("IsChecked"); } }

        public int Index { get; set; }
        public int Firstpos { get; set; }
        public int Lastpos { get; set; }
        /// <summary>
        /// Rows are enabled unless a caller turns this off, and the change is not announced.
        /// </summary>
        public bool Enabled { get; set; } = true;

        int _height = LineHeight;
        /// <summary>
        /// Setting Height raises no change notification, so it only works before binding.
        /// </summary>
        public int Height { get { return _height; } set { _height = value; } }
        /// <summary>
        /// Write-only, and it bypasses the Height setter. For example, Lines = 2 stores 40, which
        /// Height then returns, with no notification.
        /// </summary>
        public int Lines { set { _height = LineHeight * value; } }

        bool _isvisible = true;
        public bool IsVisible { get { return _isvisible; } set { _isvisible = value; NotifyPropertyChanged("IsVisible"); } }

        bool _isequal;
        /// <summary>
        /// Keeps IsNotEqual as the exact inverse, so the view can bind each state without a
        /// converter.
        /// </summary>
        public bool IsEqual { get { return _isequal; } set { _isequal = value; IsNotEqual = !value; NotifyPropertyChanged("IsEqual"); } }

        bool _isnotequal;
        /// <summary>
        /// Setting IsNotEqual directly leaves IsEqual unchanged, so only the IsEqual setter keeps
        /// the pair inverse. Before IsEqual is first set, both read false.
        /// </summary>
        public bool IsNotEqual { get { return _isnotequal; } set { _isnotequal = value; NotifyPropertyChanged("IsNotEqual"); } }

        /// <summary>
        /// Visibility defaults are read from settings when each item is built; later settings
        /// changes don't reach existing items.
        /// </summary>
        bool _equalvisible = DordeVio.Settings.EqualVisible;
        public bool IsEqualVisible { get { return _equalvisible; } set { _equalvisible = value; NotifyPropertyChanged("IsEqualVisible"); } }

        bool _notequalvisible = DordeVio.Settings.NotEqualVisible;
        public bool IsNotEqualVisible { get { return _notequalvisible; } set { _notequalvisible = value; NotifyPropertyChanged("IsNotEqualVisible"); } }

        /// <summary>
        /// Captured from the global compare flag when the item is built, so items made before a
        /// compare toggle keep the old value until IsCompare is set again.
        /// </summary>
        bool _iscompare = MasterlistView.IsCompare;
        /// <summary>
        /// The setter ignores its argument and copies the global compare flag.
        /// </summary>
        public bool IsCompare { get { return _iscompare; } set { _iscompare = MasterlistView.IsCompare; NotifyPropertyChanged("IsCompare"); } }

        bool _isrefchecked;
        public bool IsRefChecked { get { return _isrefchecked; } set { _isrefchecked = value; NotifyPropertyChanged("IsRefChecked"); } }

        long _refvalue;
        /// <summary>
        /// RefValue and RefValuestring are stored separately, and setting one does not update the
        /// other.
        /// </summary>
        public long RefValue { get { return _refvalue; } set { _refvalue = value; NotifyPropertyChanged("RefValue"); } }

        string _refvaluestring;
        public string RefValuestring { get { return _refvaluestring; } set { _refvaluestring = value; NotifyPropertyChanged("RefValuestring"); } }

        static string _lccommentwidth = "500";
        /// <summary>
        /// Static and shared by all children, so changing it resizes every long-coding comment at
        /// once.
        /// </summary>
        public static string LCcommentwidth { get { return _lccommentwidth; } set { _lccommentwidth = value; NotifyStaticPropertyChanged("LCcommentwidth"); } }

        public static event PropertyChangedEventHandler StaticPropertyChanged;
        /// <summary>
        /// The sender is null because a static property has no instance to report.
        /// </summary>
        private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = null)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter passes its name as a literal string, which overrides CallerMemberName, so
        /// renaming a property means updating that string too, or bindings stop refreshing.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
