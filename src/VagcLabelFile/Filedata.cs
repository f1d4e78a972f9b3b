/*
 * Describes one label file and its coding layout; only FileName raises PropertyChanged, so
 * bindings see changes to FileName but not to the other properties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VagcLabelFile
{
    public class Filedata : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the FileName setter reports
        /// "FileName".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _filename;

        public bool Found { get; set; }
        public string FileName
        {
            get
            {
                return _filename;
            }

            set
            {
                _filename = value;
                NotifyPropertyChanged();
            }
        }
        public string CodingMode { get; set; }
        public string Smask { get; set; }
        public int ShortLength { get; set; }
        public string Lmask { get; set; }
        public int LongLength { get; set; }
        public bool DoubleCoding { get; set; }
    }

}
