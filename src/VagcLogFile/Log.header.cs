/*
 * Adds Log's static property-change notification and defines LogHeader, which holds what describes
 * an opened log: folder and name, detected format, address word, date and Id, plus values taken
 * from modules 01, 02 and 03.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using CommonFunctions;
using Microsoft.Win32;
using VagcAdaptation;
using VagcData;
using VagcData.ExtraData;
using VagcLabelFile;
using VagcLogFileView;
using VagcLogtextView;
using VagcLogView;
using SymeTia;
using DordeVio;

namespace VagcLogFile
{
    public partial class Log
    {
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, and the sender is null because
        /// the property is static.
        /// </summary>
        private static void NotifyStaticPropertyChanged([CallerMemberName] string propertyName = "")
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LogHeader
    {
        /// <summary>
        /// Ends with a backslash, as ReadLogFile sets it.
        /// </summary>
        public string Path { get; set; }
        public string Logname { get; set; }
        public string ABS { get; set; }
        public string Engine { get; set; }
        public bool DSG { get; set; }
        public string Format { get; set; }
        public string Language { get; set; }
        public string Addressword { get; set; }
        public string Date { get; set; }
        public string Id { get; set; }
    }
}
