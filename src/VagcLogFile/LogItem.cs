using System.Collections.Generic;
using System.Windows;
using VagcAdaptation;
using VagcCoding;
using VagcData.Ecu;
using VagcLabelFile;

namespace VagcLogFile
{
    /// <summary>
    /// Every Module in the logfile
    /// </summary>
    public class LogItem
    {
        public LogItem()
        {
        }

        #region Tabefields
        /// <summary>
        /// Basic address
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Ex. 01-01
        /// </summary>
        public string Fulladdress { get; set; }
        public string Name { get; set; }            // ex. '01 - Engine/ME SFI [1.8l R4/5VT MPI]'
        public string Jcode { get; set; }           // ex. (J104)
        public string Labelfile { get; set; }       // Labelfile to be used for this module
        public string Loglabel { get; set; }        // Labelfile found in logfile
        public string PartNo { get; set; }          // ex. '037 906 016 CK'
        public string HW { get; set; }              // ex. '037 906 016 AG 7403'
        public string SW { get; set; }              // ex. '0001'
        public string Component { get; set; }       // ex. 'ME Motronic SFI H4/2 0001'
        public string Coding { get; set; }          // Group coding Ex. '0000111'
        public string CalculatedCode { get; set; }  // Settings / Coding check
        public bool HasError { get; set; }          // Stored faults present
        public List<string> ErrorList { get; set; } // Stored fault list
        public bool ConnectionError { get; set; }   // Connecting error
        /// <summary>
        /// Defaults to true; a module taken from a log always exists.
        /// </summary>
        public bool Exist { get; set; } = true;     // Address is filled
        public bool IsSub { get; set; } = false;
        /// <summary>
        /// Static, so all modules share one value.
        /// </summary>
        public static bool Doublecoding { get; set; } = false; // Coding 2 bytes
        /// <summary>
        /// Static, shared across all modules; decimal coding between 0 and 127.
        /// </summary>
        public static string Calculatedcoding { get; set; } // Calculated coding in decimals between 0 - 127
        public Filedata LabelData { get; set; } = new Filedata(); // LabelData for Reader page
        /// <summary>
        /// Column name in dgSignals when logs are compared.
        /// </summary>
        public string Ref { get; set; } = "Reference"; // For columname in dgSignals table, when comparing several logs

        #endregion

        #region Uds properties
        public AdpmapFile UdsFile { get; set; }
        public List<AdpmapFile> UdsFiles { get; set; }
        public bool MultiUdsfiles { get; set; }
        #endregion

        public string Logpath { get; set; }             // Path to logfile ex. "E:\\Shared\\Log58uds_2019-02-26.txt"

        #region Check redundancy
        public bool Changelogs { get; set; } = false;
        #endregion
    }
}
