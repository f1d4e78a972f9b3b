/*
 * Represents one master segment of a coding, with its current and reference values, their
 * formatted strings and display layout. Setting CurrentValue or Refvalue formats the number with
 * whatever ValueFormat holds at that moment into the matching string. Each string setter then runs
 * CheckValue, which recomputes width, margin and IsEqual. Layout and state properties raise
 * PropertyChanged for bindings, while the static CurrentValueChanged and RefValueChanged are
 * shared hooks raised by other classes.
 */
using System;
using System.ComponentModel;

namespace VagcMasterlistView
{
    public class MasterItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so one handler list serves all instances; LC CountMaster invokes
        /// CurrentValueChanged with the changed master as sender.
        /// </summary>
        public static EventHandler CurrentValueChanged;
        public static EventHandler RefValueChanged;

        public bool IsShortCoding { get; set; }
        public bool IsLongCoding { get; set; }
        public bool IsDoubleCoding { get; set; }
        public int Position { get; set; }
        public string Caption { get; set; }
        public string Codemode { get; set; }

        string _valueformat;
        /// <summary>
        /// IsHex is true whenever the format contains an uppercase X, e.g. "X2" is hex and "D3" is
        /// not.
        /// </summary>
        public string ValueFormat { get { return _valueformat; } set { _valueformat = value; IsHex = value.Contains("X"); } }

        public int Length { get; set; }
        public bool IsEnabled { get; set; }

        bool _isempty;
        public bool IsEmpty { get { return _isempty; } set { _isempty = value; NotifyPropertyChanged("IsEmpty"); } }

        public long InitialValue { get; set; } = -1;

        long _currentvalue = -1;
        /// <summary>
        /// The backing field is updated before Valuestring is set, so CheckValue compares the new
        /// value against Refvalue.
        /// </summary>
        public long CurrentValue { get { return _currentvalue; } set { _currentvalue = value; Valuestring = value.ToString(ValueFormat); NotifyPropertyChanged("CurrentValue"); } }

        public string Title { get; set; }

        string _valuestring;
        public string Valuestring { get { return _valuestring; } set { _valuestring = value; CheckValue(); NotifyPropertyChanged("Valuestring"); } }

        long _refvalue;
        /// <summary>
        /// Same order as CurrentValue: field first, then the string setter that reruns CheckValue.
        /// </summary>
        public long Refvalue { get { return _refvalue; } set { _refvalue = value; RefValuestring = value.ToString(ValueFormat); NotifyPropertyChanged("Refvalue"); } }

        string _refvaluestring;
        public string RefValuestring { get { return _refvaluestring; } set { _refvaluestring = value; CheckValue(); NotifyPropertyChanged("RefValuestring"); } }

        public bool IsRead { get; set; }
        public int Index { get; set; }

        string _width;
        public string Width { get { return _width; } set { _width = value; NotifyPropertyChanged("Width"); } }

        public string MinWidth { get; set; }
        public string Margin { get; set; } = "0";

        bool _iscompare;
        public bool IsCompare { get { return _iscompare; } set { _iscompare = value; NotifyPropertyChanged("IsCompare"); } }

        public bool IsHex { get; set; }

        bool _isequal = true;
        public bool IsEqual { get { return _isequal; } set { _isequal = value; NotifyPropertyChanged("IsEqual"); } }

        bool _isselected;
        public bool IsSelected { get { return _isselected; } set { _isselected = value; NotifyPropertyChanged("IsSelected"); } }

        public int Offset { get; set; }
        public int BaseValue { get; set; }
        public int CurrentIndex { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Width follows the digit count: 1 character gives "18", 2 give "25", longer gives "Auto"
        /// plus a margin of "5,0,5,0". Example: 255 with "X2" is "FF", width "25". Margin is never
        /// reset to "0" here, and MinWidth and Margin raise no notification.
        /// </summary>
        private void CheckValue()
        {
            MinWidth = IsHex ? "25" : "22";
            switch (Valuestring.Length)
            {
                case 1:
                    Width = "18";
                    break;
                case 2:
                    Width = "25";
                    break;
                default:
                    Width = "Auto";
                    Margin = "5,0,5,0";
                    break;
            }
            // Compares the numeric values, not the formatted strings.
            IsEqual = CurrentValue == Refvalue;
        }
    }
}
