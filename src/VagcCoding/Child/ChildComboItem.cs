/*
 * Holds one option of a child selection (caption, numeric value, position, undocumented flag);
 * IsEnabled defaults to true.
 */
using System;
using System.ComponentModel;

namespace VagcCoding.Child
{
    public class ChildComboItem : INotifyPropertyChanged
    {
        public string Caption { get; set; }
        public long Value { get; set; }
        public int Index { get; set; }
        public bool IsUndoc { get; set; }

        bool _ischecked;
        /// <summary>
        /// Only IsChecked raises PropertyChanged, so changes to the other properties after binding
        /// are not seen by the UI.
        /// </summary>
        public bool IsChecked { get { return _ischecked; } set { _ischecked = value; NotifyPropertyChanged("IsChecked"); } }

        public bool IsEnabled { get; set; } = true;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
