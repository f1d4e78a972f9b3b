/*
 * Reads a diagnostic log file, works out which tool wrote it, and rewrites that tool's
 * language-specific field names into shared markers (SW#, HW#, PART#, COMP#, COD#, LAB#,
 * "Address", "Fault"). OpenLogFile drives the flow: ReadLogFile fills the header and returns the
 * translated text, and ReadLogparts splits that text into one LogItem per module and subsystem.
 * The result becomes either the main Logdata or the address-keyed Referencelogdata. All state is
 * static and shared: the main log's address word serves Selectfromlog, and the recent-logs list is
 * reordered on each open and saved by SaveRecentLogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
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
        /// <summary>
        /// Address word of the last opened main log, taken from its header; null until a main log
        /// is opened. Selectfromlog searches the raw text for it.
        /// </summary>
        private static string straddress = null;

        /// <summary>
        /// The main log's data; a reference log leaves it as it is.
        /// </summary>
        public static LogData Logdata { get; set; } = new LogData();

        // Reference log items with the address as key
        public static Dictionary<string, LogItem> Referencelogdata = new Dictionary<string, LogItem>();

        /// <summary>
        /// Modules of the most recently parsed log, main or reference; each OpenLogFile call
        /// replaces it.
        /// </summary>
        public static List<LogItem> Ecus = new List<LogItem>();
        /// <summary>
        /// Language code set as a side effect by whichever Translate method last recognised a
        /// language; it stays unchanged when no language keyword matches.
        /// </summary>
        public static string Language { get; set; }
        /// <summary>
        /// Raised once a log is opened and the shared state is updated, with the LogHeader as
        /// sender.
        /// </summary>
        public static event EventHandler LogChanged;
        public static string Logdate { get; set; }
        private static LogHeader _currentLogheader;

        public static LogHeader CurrentLogheader
        {
            get => _currentLogheader;
            // Setting the header raises StaticPropertyChanged for "CurrentLogheader" so static
            // bindings refresh; CurrentReflogheader raises nothing.
            set
            {
                _currentLogheader = value;
                NotifyStaticPropertyChanged();
            }
        }

        public static LogHeader CurrentReflogheader { get; set; }

        static readonly Encoding encoding = Encoding.UTF8;

        #region OpenLog
        /// <summary>
        /// Open a logfile and add it to the logdata variable
        /// </summary>
        /// <param name="filename">Logfilename path</param>
        /// <param name="main">Main logfile</param>
        public static void OpenLogFile(string filename, bool main, bool addtorecent = true)
        {
            LogHeader header = new LogHeader();
            // File.Exists already returns false for a null or empty name, so a missing name
            // returns before any state is touched.
            if (!File.Exists(filename) || string.IsNullOrEmpty(filename))
            {
                return;
            }
            // ReadLogFile must run first: it sets header.Path, the format and the address word,
            // and ReadLogparts then adds Engine, ABS and DSG to the same header. An unrecognised
            // format yields "" and so an empty module list.
            Ecus = ReadLogparts(ReadLogFile(filename, ref header, main, addtorecent), ref header);
            LogData gegevens = new LogData() { Header = header, Ecu = Ecus };
            if (main)
            {
                // A main log replaces Logdata and redraws the module tree. Its address word is
                // also stored so that caret lookups in Selectfromlog use this log.
                Logdata = gegevens;
                LogView.LogTree(gegevens);
                straddress = header.Addressword;
                CurrentLogheader = header;
            }
            else
            {
                // A reference log only rebuilds the reference dictionary; Logdata and straddress
                // stay as they are.
                ReadREFlogdata(gegevens);
                CurrentReflogheader = header;
            }
            LogChanged?.Invoke(header, new EventArgs());
            if (Registration.ABS)
            {
                ExtData.ReadExtraData(header, main);
            }
        }

        public static string ReadLogFile(string fname, ref LogHeader header, bool main, bool addtorecent)
        {
            // The folder keeps a trailing backslash, e.g. "C:\logs\a.txt" gives "C:\logs\"; the
            // header overload of AddLineToRecentlogs strips it again.
            var path = System.IO.Path.GetDirectoryName(fname) + "\\";
            var filename = System.IO.Path.GetFileName(fname);
            header.Path = path;
            header.Logname = filename;
            string Text = File.ReadAllText(fname, encoding); // Read file
            // Settings to class
            if (main)
            {
                // The untranslated text is kept for the text view, so caret positions there refer
                // to the raw log, not the translated one.
                LogtextView.Mainlog = new Logtextitem() { Filename = fname, Text = Text };
            }
            else
            {
                LogtextView.Reflog = new Logtextitem() { Filename = fname, Text = Text };
            }
            // The first tool name found in the text decides the format; case is ignored in this
            // search but not in the switch below.
            var formatmatch = Regex.Match(Text, "OBDeleven|VCDS|VCP|Offboard Diagnostic Information System", RegexOptions.IgnoreCase);
            if (formatmatch.Success)
            {
                int displ = Text.RegexIndexOf("\r\n(?i)add*ress*|\r\ndirecci");
                // The address word runs from the start of the first line beginning with an address
                // or dirección word up to the module number. It is null when no such line exists.
                // Translators swap it for "Address".
                header.Addressword = displ > -1 ? Text.Substring(displ + 2, Text.RegexIndexOf(displ, "\\d+") - 2) : null;
                header.Format = formatmatch.Value;
                // Only an exact "VCDS", "VCP" or "OBDeleven" has a case; any other match, such as
                // the ODIS name or a differently cased tool name, is marked "N/A", reported in a
                // message box, and yields "".
                switch (formatmatch.Value)
                {
                    case "VCDS":
                        string translatedtext = TranslateVCDS(Text, header.Addressword);
                        // The date is read from the raw lines, not from the translated text.
                        GetVcdslogDate(Common.TextSplit(Text, "\r\n"), fname, header);
                        if (addtorecent)
                        {
                            AddLineToRecentlogs(header, main);
                        }
                        return translatedtext;
                    case "VCP":
                        string Text2 = TranslateVCP(Text, header.Addressword);
                        GetVCPlogDate(Common.TextSplit(Text, "\r\n"), fname, header);
                        if (addtorecent)
                        {
                            AddLineToRecentlogs(header, main);
                        }
                        return Text2;
                    case "OBDeleven":
                        if (addtorecent)
                        {
                            // OBD-Eleven logs get no header date here, so this overload stamps the
                            // entry with the file's creation time and a fixed image name.
                            AddLineToRecentlogs(fname, "OBD-Eleven", main);
                        }
                        return TranslateOBD11(Text, header.Addressword);
                    default:
                        header.Format = "N/A";
                        MessageBox.Show($"This is an unknown log format,\r\nor an incomplete logfile!", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;
                }
            }
            return "";
        }

        /// <summary>
        /// Adds an entry at the top only when no entry with the same file name and folder exists;
        /// unlike the header overload, an existing entry keeps its place.
        /// </summary>
        static void AddLineToRecentlogs(string fname, string image, bool main)
        {
            var addline = true;
            Recentlogitem newlog = new Recentlogitem();
            newlog.Filename = Path.GetFileName(fname);
            newlog.Path = Path.GetDirectoryName(fname);
            newlog.Date = File.GetCreationTime(fname).ToString();
            newlog.Main = main;
            newlog.Image = image;
            foreach (Recentlogitem log in RecentlogsView.Recentlogs)
            {
                // Both file name and folder must match for the log to count as already listed.
                if (log.Filename == newlog.Filename & log.Path == newlog.Path)
                {
                    addline = false;
                    break;
                }
            }
            if (addline)
            {
                RecentlogsView.Recentlogs.Add(newlog);
                RecentlogsView.Recentlogs.Move(RecentlogsView.Recentlogs.IndexOf(newlog), 0);
            }
        }

        static void AddLineToRecentlogs(LogHeader header, bool main)
        {
            // Removes the trailing backslash so the folder compares equal to what
            // Path.GetDirectoryName stores in the other overload.
            var formattedpath = header.Path.Remove(header.Path.Length - 1);
            foreach (Recentlogitem log in RecentlogsView.Recentlogs)
            {
                if (log.Filename == header.Logname & log.Path == formattedpath)
                {
                    // An already listed log is moved to the top instead of being added twice.
                    RecentlogsView.Recentlogs.Move(RecentlogsView.Recentlogs.IndexOf(log), 0);
                    return;
                }
            }
            Recentlogitem newlog = new Recentlogitem();
            newlog.Filename = header.Logname;
            newlog.Path = formattedpath;
            newlog.Date = header.Date;
            newlog.Main = main;
            newlog.Image = header.Format;
            RecentlogsView.Recentlogs.Add(newlog);
            // The new entry is appended and then moved from the last index to the top.
            RecentlogsView.Recentlogs.Move(RecentlogsView.Recentlogs.Count - 1, 0);
        }

        // Read the logtext and makes it ready for usage
        public static List<LogItem> ReadLogparts(string logtext, ref LogHeader header)
        {
            List<LogItem> Ecus = new List<LogItem>();
            int count = -1;
            // Splitting on "Addre" leaves every module block starting with "ss" (from "Address").
            // The text before the first module and any other "Addre..." fragments are skipped.
            foreach (string str in logtext.Split(new string[] { "Addre" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (str.StartsWith("ss"))
                {
                    List<string> subsystems = new List<string>();
                    ++count;
                    // Only the leading "ss" is removed. The first two characters left are taken as
                    // the module address, as in "01".
                    string ecu = str.Substring(2).Trim();
                    // The first two characters after the "ss" and its whitespace are the module
                    // address; Substring throws if fewer remain.
                    string add = ecu.Substring(0, 2);
                    if (ecu.Contains("Subsystem"))
                    {
                        // Element 0 is the main module's text before the first "Subsystem", so the
                        // loop below starts at 1.
                        subsystems = ecu.Split(new string[] { "Subsystem" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    }
                    LogItem ecuitem = new LogItem();
                    ecuitem.Address = add;
                    ecuitem.Name = add + " " + VagcData.Ecu.Ecu.Eculist[add];
                    ecuitem.Logpath = header.Path;
                    // Special properties
                    switch (add)
                    {
                        // Module 01 supplies the engine software number and 03 the ABS one; any 02
                        // block sets the DSG flag.
                        case "01":
                            header.Engine = ReadLogLine(ecu, "SW#").Trim();
                            break;
                        case "02":
                            header.DSG = true;
                            break;
                        case "03":
                            header.ABS = ReadLogLine(ecu, "SW#").Trim();
                            break;
                    }
                    // The whole block, subsystem text included, is read for the main item;
                    // ReadLogLine takes the first occurrence of each marker, which is the main
                    // module's own.
                    ReadLogLines(ecu, ref ecuitem);
                    Ecus.Add(ecuitem);
                    for (int i = 1; i < subsystems.Count(); i++)
                    {
                        LogItem subitem = new LogItem();
                        // Default name when the subsystem has no COMP# marker, e.g. "-1 SubSystem
                        // 1".
                        string subdesc = $"-{i} SubSystem {i}";
                        count++;
                        // "COMP#" is five characters, so +5 starts right after it; a missing
                        // marker gives -1 + 5 = 4, which the check below rejects.
                        int typeindex = subsystems[i].IndexOf("COMP") + 5;
                        if (typeindex > 4)
                        {
                            int valueindex = subsystems[i].IndexOf("\r\n", typeindex + 5) - typeindex;
                            // For example, subsystem 1 of address "01" with "COMP# Sensor X\r\n"
                            // gets Name "01-1 Sensor X" and Address "01-1". The longer address is
                            // how Selectfromlog tells subsystems apart.
                            subdesc = $"-{i} " + subsystems[i].Substring(typeindex, valueindex).Trim();
                        }
                        subitem.Address = add + "-" + i;
                        subitem.Name = add + subdesc;
                        subitem.Logpath = header.Path;
                        ReadLogLines(subsystems[i], ref subitem);
                        subitem.IsSub = true;
                        Ecus.Add(subitem);
                    }
                }
            }
            return Ecus;
        }

        /// <summary>
        /// Fills one LogItem from its block of translated text; the marker fields come from
        /// ReadLogLine, where "" means the marker is absent.
        /// </summary>
        private static void ReadLogLines(string line, ref LogItem logitem)
        {
            // A J-code such as "(J104)" found in the log wins over the one in the module name from
            // the ECU list: a different one is replaced and a missing one is appended.
            Match jc = Regex.Match(line, @"\(J[0-9]{3}\)");
            if (jc.Success)
            {
                // Found in Log
                logitem.Jcode = jc.Value;
                // Found in label text
                jc = Regex.Match(logitem.Name, @"\(J[0-9]{3}\)");
                if (jc.Success)
                {
                    if (jc.Value != logitem.Jcode)
                    {
                        // Replace item
                        logitem.Name = Regex.Replace(logitem.Name, @"\(J[0-9]{3}\)", logitem.Jcode);
                    }
                }
                else
                {
                    // Add to lable file text
                    logitem.Name += $" {logitem.Jcode}";
                }
            }
            logitem.PartNo = ReadLogLine(line, "PART#");
            logitem.SW = ReadLogLine(line, "SW#");
            logitem.HW = ReadLogLine(line, "HW#");
            // Only the file name of the label path is kept.
            logitem.Loglabel = Path.GetFileName(ReadLogLine(line, "LAB#"));
            logitem.Component = ReadLogLine(line, "COMP#");
            logitem.Coding = ReadLogLine(line, "COD#");
            // A communication error skips fault detection, so HasError stays false and ErrorList
            // stays null.
            logitem.ConnectionError = line.Contains("Communication error");
            if (!logitem.ConnectionError)
            {
                // Any "Fault" in the block counts, and FindVCDSFaults starts its search at the
                // first one.
                logitem.HasError = line.Contains("Fault");
                if (logitem.HasError)
                {
                    logitem.ErrorList = new List<string>();
                    logitem.ErrorList.AddRange(FindVCDSFaults(line));
                }
            }
        }

        /// <summary>
        /// Returns the trimmed text between the first occurrence of Item and the end of that line,
        /// or "" when Item is absent. The appended line break ends the last line, e.g.
        /// ReadLogLine("SW# 0001", "SW#") gives "0001".
        /// </summary>
        static string ReadLogLine(string Text, string Item)
        {
            string newstring = "";
            var stringtext = Text + "\r\n";
            int stringindex = stringtext.IndexOf(Item);
            if (stringindex > -1)
            {
                var newindex = stringtext.IndexOf("\r\n", stringindex) - stringindex - Item.Length;
                newstring = stringtext.Substring(stringindex + Item.Length, newindex).Trim();
            }
            return newstring;
        }

        /// <summary>
        /// Rebuilds the dictionary from scratch and looks up a label file for each module.
        /// Dictionary.Add throws on a repeated address, so every module and subsystem address must
        /// be unique.
        /// </summary>
        public static void ReadREFlogdata(LogData gegevens)
        {
            Referencelogdata = new Dictionary<string, LogItem>();
            for (int i = 0; i < gegevens.Ecu.Count; i++)
            {
                LogItem ecu = gegevens.Ecu[i];
                ecu.Labelfile = LabelFile.FindLabelfile(ecu).FileName;
                Referencelogdata.Add(ecu.Address, ecu);
            }
        }

        /// <summary>
        /// Open a logfile
        /// </summary>
        public static void OpenLog(bool main)
        {
            string maintext = main ? "Main " : "Reference ";
            var d = new OpenFileDialog
            {
                InitialDirectory = Settings.Logpath,
                Title = $@"Select {maintext}logfile to open",
                CheckFileExists = true,
                CheckPathExists = true,
                DefaultExt = "txt",
                Filter = @"Logfiles  (*.txt)|*.txt|(*.htm;*.html)|*.htm;*.html",
                FilterIndex = 1,
                RestoreDirectory = true
            };
            // ShowDialog returns true only when the user confirms a file, and the dialog has
            // already checked that the file exists.
            if ((bool)d.ShowDialog())
            {
                OpenLogFile(d.FileName, main, true);
            }
        }
        #endregion

        #region RecentLogs
        /// <summary>
        /// Writes at most Settings.Recentlogs lines to recentlogs.txt, but always at least one,
        /// because the limit is checked after each add. An empty list writes nothing and leaves the
        /// existing file as it is.
        /// </summary>
        public static void SaveRecentLogs()
        {
            if (RecentlogsView.Recentlogs.Count() > 0)
            {
                List<string> stringlist = new List<string>();
                foreach (Recentlogitem logitem in RecentlogsView.Recentlogs)
                {
                    // Each line is folder\file, image name without extension, and main or ref,
                    // separated by ';', e.g. "C:\logs\a.txt;VCDS;main".
                    var line = $"{logitem.Path}\\{logitem.Filename}" + ";" + $"{Path.GetFileNameWithoutExtension(logitem.Image)}" + ";" + $"{(logitem.Main ? "main" : "ref")}";
                    stringlist.Add(line);
                    if (stringlist.Count >= Settings.Recentlogs)
                    {
                        break;
                    }
                }
                File.WriteAllLines(Settings2.SettingsPath + "recentlogs.txt", stringlist);
            }
        }
        #endregion

        #region Position in Code file
        /// <summary>
        /// Search in the log which ecu is at text position
        /// </summary>
        public static int Selectfromlog(string Text, int CaretIndex)
        {
            int logindex = -1;

            string ecuText = Text.Substring(0, CaretIndex);
            // Without an address word (OBDeleven, or no log open) the fallback below is used.
            if (straddress != null && ecuText.Contains(straddress))
            {
                // Drops the text before the first address word; the last address word before the
                // caret, found next, marks the block that holds the caret.
                ecuText = ecuText.Substring(ecuText.IndexOf(straddress)); // Ecu block at this position

                if (ecuText != "")
                {
                    var espos = ecuText.LastIndexOf(straddress, ecuText.Length) + straddress.Length;
                    ecuText = ecuText.Substring(espos).Trim(); // Ecu block at this position
                    // For example, "Address 17: Instruments" leaves "17: Instruments" after the
                    // address word, and its first two characters give "17".
                    string ecu = ecuText.Substring(0, 2);
                    // Counting starts at -1. Each top-level item before the match adds one, and
                    // subsystems (addresses longer than two characters) add nothing. So for "01",
                    // "01-1", "02", "03" the address "03" returns 2.
                    for (int i = 0; i < Logdata.Ecu.Count; i++)
                    {
                        if (Logdata.Ecu[i].Address == ecu)
                        {
                            logindex++;
                            break;
                        }
                        logindex++;
                        if (Logdata.Ecu[i].Address.Length > 2)
                        {
                            logindex--;
                        }
                    }
                }
            }
            else
            {
                try
                {
                    // The fallback reads the first two characters of the last line before the
                    // caret as an address. Any out-of-range substring, as with a caret on the
                    // first line, is caught and returns -1.
                    ecuText = ecuText.Substring(ecuText.IndexOf("\r\n"));
                    if (ecuText != "")
                    {
                        var espos = ecuText.LastIndexOf("\r\n", ecuText.Length);
                        ecuText = ecuText.Substring(espos).Trim(); // Ecu block at this position
                        string ecu = ecuText.Substring(0, 2);
                        // A line that does not start with a module address selects nothing.
                        if (!Logdata.Ecu.Exists(o => o.Address == ecu)) return logindex;
                        for (int i = 0; i < Logdata.Ecu.Count; i++)
                        {
                            if (Logdata.Ecu[i].Address == ecu)
                            {
                                logindex++;
                                break;
                            }
                            logindex++;
                            if (Logdata.Ecu[i].Address.Length > 2)
                            {
                                logindex--;
                            }
                        }
                    }
                }
                catch { }
            }
            return logindex;
        }
        #endregion

        #region Translation
        /// <summary>
        /// Probes for language keywords in a fixed order, so only the first matching branch runs;
        /// text that matches none is returned unchanged. Each branch turns local field names into
        /// markers, replaces the address word with "Address" and fault words with "Fault", and
        /// drops no-fault messages. Colons are removed last, after the markers are in place.
        /// </summary>
        public static string TranslateVCDS(string Text, string Addressstring)
        {
            // English needs both "Coding" and "Address"; its address word is already "Address", so
            // Addressstring is not used here.
            if (Text.Contains("Coding") & Text.Contains("Address"))
            {
                Language = "en";
                // The older module format names its fields in full; they become markers before
                // "Component" and the colons below change them.
                if (Text.Contains("\"Control Module Part Number: "))
                {
                    Text = Text.Replace("Control Module Part Number: ", "\r\nSW#").Replace("Component and/or Version: ", "\r\nCOMP#").Replace("Software Coding: ", "\r\nCOD#");
                }
                Text = Regex.Replace(Text, "Labels | Labels: | Labels:.", "\r\nLAB#").Replace("Part No", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Component", "\r\nCOMP#").Replace("Coding:", "\r\nCOD#").Replace("No fault code found.", "").Replace("Cannot be reached", "Communication error").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Labeldatei") + 1))
            {
                Language = "de";
                // The non-English branches pass Addressstring to String.Replace, which throws on a
                // null or empty search string, so they need a header with an address word.
                Text = Regex.Replace(Text, "Labeldatei | Labeldatei: | Labeldatei:.", "\r\nLAB#").Replace("Teilenummer", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Bauteil", "\r\nCOMP#").Replace("Codierung", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Kein(e) Fehlercode(s) gefunden.", "").Replace("Fehler", "Fault").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Codage") + 1))
            {
                Language = "fr";
                Text = Regex.Replace(Text, "Labels | Labels: | Labels:.", "\r\nLAB#").Replace("No. pièce", "\r\nPART#").Replace("Log", "\r\nSW#").Replace("Mat", "\r\nHW#").Replace("Pièce", "\r\nCOMP#").Replace("Codage", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Aucun code défaut trouvé.", "").Replace("défaut", "Fault").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Labely") + 1))
            {
                Language = "cz";
                Text = Regex.Replace(Text, "Labely | Labely: | Labely:.", "\r\nLAB#").Replace("Rídící jednotka", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Díl", "\r\nCOMP#").Replace("Kódování", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Nenalezena žádná chyba.", "").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Plik etykiet") + 1))
            {
                Language = "pl";
                Text = Regex.Replace(Text, "Plik etykiet | Plik etykiet: | Plik etykiet:.", "\r\nLAB#").Replace("Oznaczenie elementu", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Komponent", "\r\nCOMP#").Replace("Kodowanie", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Podsystem", "Subsystem").Replace("Nie znaleziono błędów.", "").Replace("znalezionych", "Fault").Replace("Znaleziono", "Fault").Replace("Nie może być osiągnięty", "Communication error").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Codering") + 1))
            {
                Language = "nl";
                Text = Regex.Replace(Text, "Labels | Labels: | Labels:.", "\r\nLAB#").Replace("Onderdeel No", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Component", "\r\nCOMP#").Replace("Codering", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Subsysteem", "Subsystem").Replace("Geen foutcodes gevonden.", "").Replace("Fout", "Fault").Replace("Hardware No", "").Replace(":", "").Replace("--", "-");
            }
            else if (Convert.ToBoolean(Text.IndexOf("Dirección") + 1))
            {
                Language = "es";
                // The last replace restores a phrase that the address-word replacement turned into
                // "Addressasist.".
                Text = Regex.Replace(Text, "Etiquetas | Etiquetas: | Etiquetas:.", "\r\nLAB#").Replace("N°. de Parte", "\r\nPART#").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("Componente", "\r\nCOMP#").Replace("Codificación", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Subsistema", "Subsystem").Replace("Ninguna avería detectada.", "").Replace("Avería", "Fault").Replace(":", "").Replace("--", "-").Replace("Addressasist.", "Dirección asist");
            }
            return Text;
        }

        /// <summary>
        /// Collapses repeated spaces and marks the second line of each SLAVE block as COMP#, then
        /// swaps labels for markers. "SLAVE" becomes "Subsystem" so that ReadLogparts splits these
        /// blocks into subsystems.
        /// </summary>
        public static string TranslateVCP(string Text, string Addressstring)
        {
            string Text2 = Common.MultiSpacesToOne(Text);
            // Matches come from the original text but are replaced in the space-collapsed copy, so
            // a match takes effect only if it holds no repeated spaces.
            foreach (Match line in Regex.Matches(Text, @"SLAVE.+\s*.+"))
            {
                string str1 = line.ToString();
                string str2 = line.ToString().Replace("\r\n", "\r\nCOMP# ").Replace("SW", "\r\nSWversion");
                Text2 = Text2.Replace(str1, str2);
            }
            // "Coding" is checked in the converted text and "Error" in the original; the German
            // branch is a separate if, so both branches can run on the same text.
            if (Text2.Contains("Coding") & Text.Contains("Error"))
            {
                Language = "en";
                Text2 = Text2.Replace("SW version", "SWversion").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("} - ", "\r\nCOMP#").Replace("Part number:", "\r\nPART#").Replace("Coding", "\r\nCOD#").Replace(Addressstring, "Address").Replace("No faults found", "").Replace("Error", "Fault").Replace("SLAVE", "Subsystem").Replace("(", "").Replace(":", "").Replace("Adressword  ", "Address");
                Text2 = Common.MultiSpacesToOne(Text2);
            }
            if (Text2.Contains("Codierung"))
            {
                Language = "de";
                Text2 = Text2.Replace("SW version", "SWversion").Replace("SW:", "\r\nSW#").Replace("HW", "\r\nHW#").Replace("} - ", "\r\nCOMP#").Replace("Part number:", "\r\nPART#").Replace("Codierung", "\r\nCOD#").Replace(Addressstring, "Address").Replace("Keine Fehler gefunden", "").Replace("Fehler gefunden", "Fault").Replace("SLAVE", "Subsystem").Replace("(", "").Replace(":", "").Replace("Keine Kommunikation", "Communication error").Replace("Adressword  ", "Address");
            }
            // Each HW# value is cut to its first space-separated word, e.g. "HW# ABC 123" keeps
            // "ABC", and the replace applies to every occurrence of that value. A value without a
            // space makes Substring throw and stays as it is.
            foreach (Match line in Regex.Matches(Text2, @"HW#.+"))
            {
                try
                {
                    string str1 = line.ToString().Replace("HW#", "").Trim();
                    string str2 = str1.Substring(0, str1.IndexOf(" "));
                    Text2 = Text2.Replace(str1, str2);
                }
                catch { }
            }
            return Text2;
        }

        /// <summary>
        /// Turns each "-----" separator line into a line starting "Address " so ReadLogparts can
        /// split modules. Polish labels are turned into English first and English labels into
        /// markers afterwards, so the order of these replaces matters.
        /// </summary>
        public static string TranslateOBD11(string Text, string Addressstring)
        {
            Text = Regex.Replace(Text, "-----\r\n", "\r\nAddress ");
            if (Text.Contains("Coding") && Text.Contains("Brakes"))
            {
                Language = "en";
            }
            else if (Convert.ToBoolean(Text.IndexOf("remsysteem") + 1))
            {
                Language = "nl";
            }
            else if (Convert.ToBoolean(Text.IndexOf("kodowanie") + 1))
            {
                Language = "pl";
            }
            Text = Text.Replace("Numer oprogramowania:", "Software number:");
            Text = Text.Replace("Numer sterownika:", "Hardware number:");
            Text = Text.Replace("Długie kodowanie:", "Coding:").Replace("Kodowanie:", "Coding:");
            Text = Text.Replace("Opis sytemu:", "System description:");
            Text = Text.Replace("Kody błędów:", "Trouble codes:");
            Text = Text.Replace("Long coding", "Coding");
            Text = Text.Replace("Software number:", "\r\nSW#").Replace("Hardware number:", "\r\nHW#").Replace("System description:", "\r\nCOMP#").Replace("Coding:", "\r\nCOD#");
            // Removing the empty fault section keeps "Fault" out of modules without trouble codes,
            // so HasError stays false for them.
            Text = Regex.Replace(Text, "Trouble codes:\\s+No trouble codes found", "");
            Text = Text.Replace("Trouble codes:", "Fault");
            return Text;
        }
        #endregion

        #region Functions
        //Finds all the VCDS description of the faults and outputs them to a list
        private static List<string> FindVCDSFaults(string text)
        {
            List<string> FaultList = new List<string>();
            string faults = text.Substring(text.IndexOf("Fault"));
            foreach (Match item in Regex.Matches(faults, @"\r\n\d+\s\-\s"))
            {
                string line = faults.Substring(item.Index + 2);
                int endline = line.IndexOf("\r\n", line.IndexOf("\r\n") + 2);
                line = line.Substring(0, endline);
                if (line != "")
                {
                    FaultList.Add(line);
                }
            }
            return FaultList;
        }

        /// <summary>
        /// Reads datetime from the log
        /// </summary>
        public static void GetVcdslogDate(List<string> lines, string filename, LogHeader header)
        {
            foreach (string line in lines.Take(8).ToList())
            {
                try
                {
                    if (line.CountChars(',') == 4 && line.CountChars(':') == 3)
                    {
                        var index = line.GetNthIndex(',', 1);
                        var first = index + 1;
                        var length = line.GetNthIndex(':', 3) - first;
                        header.Date = Convert.ToDateTime(line.Substring(first, length)).ToString();
                        index = line.GetNthIndex(':', 3);
                        header.Id = line.Substring(index + 1);
                        return;
                    }
                }
                catch { }
            }
            FileInfo fileinfo = new FileInfo(filename);
            // Without a readable date the file's creation time is used, prefixed with "!" to mark
            // that it does not come from the log.
            header.Date = "!" + fileinfo.CreationTime.ToString();
        }

        public static void GetVCPlogDate(List<string> lines, string filename, LogHeader header)
        {
            foreach (string line in lines.Take(8).ToList())
            {
                try
                {
                    var index = line.IndexOf("protocol");
                    if (index > 0)
                    {
                        // Skips the word and one more character: "protocol" has 8 characters, so
                        // +9, and "Protokoll" has 9, so +10.
                        index += 9;
                    }
                    else
                    {
                        index = line.IndexOf("Protokoll");
                        if (index > 0)
                        {
                            index += 10;
                        }
                    }
                    // With neither word found the index is -1 and Substring throws, so the catch
                    // moves on to the next line.
                    string datetime = line.Substring(index).Trim();
                    if (datetime.CountChars('-') == 2 && datetime.CountChars(':') == 2)
                    {
                        // The time text must hold two '-' and two ':'. It is cut at the first '.',
                        // which drops fractional seconds; without a '.' Substring throws and the
                        // line is skipped.
                        var poin = datetime.IndexOf('.');
                        header.Date = Convert.ToDateTime(datetime.Substring(0, poin)).ToString();
                        return;
                    }
                }
                catch { }
            }
            FileInfo fileinfo = new FileInfo(filename);
            header.Date = "!" + fileinfo.CreationTime.ToString();
        }
        #endregion
    }
}
