/*
 * Builds the display rows for an engine software number and holds the ExtData tables that the
 * extra-data views look up. ExtData reads one packed file and splits it into a version section and
 * four data sections. Each data section is parsed into a dictionary keyed by the first
 * semicolon-separated field of its lines. ReadExtraData takes a log header, clears the shared
 * engine base values and reads the engine before the ABS data, because the engine read stores the
 * base values that the ABS total uses. EngineView, like AbsView, publishes a main list and a
 * reference list through static properties that raise StaticPropertyChanged for WPF bindings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VagcData.ExtraData
{
    public partial class EngineView : UserControl
    {
        private static ObservableCollection<Prdata> _itemlist;
        public static ObservableCollection<Prdata> ItemList
        {
            set
            {
                _itemlist = value;
                NotifyStaticPropertyChanged();
            }
            get { return _itemlist; }
        }
        private static ObservableCollection<Prdata> _refitemlist;
        public static ObservableCollection<Prdata> RefItemList
        {
            set
            {
                _refitemlist = value;
                NotifyStaticPropertyChanged();
            }
            get { return _refitemlist; }
        }
        private static bool _refvisible;
        public static bool Refvisible
        {
            set
            {
                _refvisible = value;
                NotifyStaticPropertyChanged();
            }
            get { return _refvisible; }
        }
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        /// <summary>
        /// The sender is null because these properties are static; CallerMemberName supplies the
        /// name of the calling setter.
        /// </summary>
        static void NotifyStaticPropertyChanged([CallerMemberName] string name = null)
        {
            if (StaticPropertyChanged != null)
                StaticPropertyChanged(null, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// True when the last ReadEnginedata call found the software, whichever list it filled.
        /// </summary>
        public static bool HasEngineData { get; set; }
        public EngineView()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// A mainlog of false fills RefItemList and true fills ItemList, as ExtData.ReadExtraData
        /// passes it.
        /// </summary>
        public static void ReadEngine(string softw,  bool mainlog)
        {
            if (!mainlog)
            {
                RefItemList = new ObservableCollection<Prdata>();
                RefItemList = ReadEnginedata(softw);
            }
            else
            {
                ItemList = new ObservableCollection<Prdata>();
                // Assigning an empty list first and then the result raises two notifications in a
                // row.
                ItemList = ReadEnginedata(softw);
            }
        }        
        /// <summary>
        /// Rows come out in this order: software, type code, the optional date and VIN ranges, PR
        /// codes, then the engine specifications when the type code is known. An unknown software
        /// number gives an empty collection.
        /// </summary>
        public static ObservableCollection<Prdata> ReadEnginedata(string softw)
        {
            var itemlist = new ObservableCollection<Prdata>();
            // Spaces are removed only for the lookup key, so the Software row still shows the text
            // as it was passed.
            string swnr = softw.Replace(" ", "");
            Prdata pr = new Prdata();
            if (ExtData.EngineSWlist.ContainsKey(swnr))
            {
                EngineSoftware es = ExtData.EngineSWlist[swnr];
                pr.Caption = "Software";
                pr.Value = softw;
                itemlist.Add(pr);
                pr = new Prdata();
                pr.Caption = "Type";
                pr.Value = es.code;
                itemlist.Add(pr);
                // The range rows appear only when the field holds more than commas; such a field
                // needs a comma so that index 1 exists. The VIN range below follows the same rule.
                if (es.dateused.Replace(",", "") != "")
                {
                    pr = new Prdata();
                    pr.Caption = "Used from date";
                    pr.Value = es.dateused.Split(',')[0];
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Used till date";
                    pr.Value = es.dateused.Split(',')[1];
                    itemlist.Add(pr);
                }
                if (es.vinused.Replace(",", "") != "")
                {
                    pr = new Prdata();
                    pr.Caption = "Used from VIN";
                    pr.Value = es.vinused.Split(',')[0];
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Used till VIN";
                    pr.Value = es.vinused.Split(',')[1];
                    itemlist.Add(pr);
                }
                // Split returns at least one element, so the Length check always passes; an empty
                // prcodes field gives one empty code, which the loop skips.
                var prcodes = es.prcodes.Split(',');

                if (prcodes.Length > 0)
                {
                    var cap = "Prcodes";
                    for (int i = 0; i < prcodes.Length; i++)
                    {
                        // A new row is made unless the previous one was skipped for an empty code,
                        // in which case that unused row is reused. On entering the loop, pr is the
                        // last added type or range row, whose Code is null, so the first code
                        // always gets a fresh row.
                        if (pr.Code != "")
                        {
                            pr = new Prdata();
                        }
                        pr.IsVisible = true;
                        pr.Caption = cap;
                        pr.Code = prcodes[i];
                        if (pr.Code != "")
                        {
                            // A PR code missing from prcodelist is shown without text.
                            pr.Value = ExtData.prcodelist.TryGetValue(pr.Code, out string prtext) ? prtext : null;
                            itemlist.Add(pr);
                            // The caption stays until the first non-empty code is added; for
                            // "A,,B" the A row is labelled and the B row is blank.
                            cap = "";
                        }
                    }
                }

                // The software's type code is looked up in engineCodelist; without an entry only
                // the software rows are shown.
                if (ExtData.engineCodelist.ContainsKey(es.code))
                {
                    EngineCode ecd = ExtData.engineCodelist[es.code];
                    // Stores the engine's base value table for the ABS calculation, so an engine
                    // read must come before AbsView.ReadABSdata to give it current values.
                    // ReadExtraData clears it for each log, so an unknown engine code leaves none.
                    ExtData.enginebasevalues = ecd.basevalues;
                    pr = new Prdata();
                    pr.Caption = "";
                    pr.Value = "";
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Type";
                    pr.Value = ecd.type;
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Power";
                    // Power takes two rows, horsepower under the caption and kilowatts under a
                    // blank caption.
                    pr.Value = ecd.pk + "HP";
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "";
                    pr.Value = ecd.kw + "KW";
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Displacement";
                    pr.Value = ecd.cc + " L";
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Cylinders";
                    pr.Value = ecd.cyl;
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Fuel";
                    pr.Value = ecd.fuel;
                    itemlist.Add(pr);
                }
            }
            HasEngineData = itemlist.Count > 0;
            return itemlist;
        }
    }

    public class ExtData
    {
        public static bool dsg;
        /// <summary>
        /// Each table is keyed by field 0 of its lines. EngineSWlist is keyed by software number,
        /// engineCodelist by engine type code and abslist by ABS software number, and prcodelist
        /// maps a PR code to its text.
        /// </summary>
        public static Dictionary<string, EngineSoftware> EngineSWlist = new Dictionary<string, EngineSoftware>();
        public static Dictionary<string, EngineCode> engineCodelist = new Dictionary<string, EngineCode>();
        public static Dictionary<string, ABS> abslist = new Dictionary<string, ABS>();
        public static Dictionary<string, string> prcodelist = new Dictionary<string, string>();

        /// <summary>
        /// ReadEnginedata sets this and ReadABSdata reads it; it holds the comma-separated base
        /// values of the current log's engine, or null.
        /// </summary>
        public static string[] enginebasevalues;
        public ExtData(string filepath)
        {
            ReadExtDataFiles(filepath);
        }
        /// <summary>
        /// Returns the sections split at "$$" lines, where section 0 is the version text and
        /// sections 1 to 4 are the data that ReadExtDataFiles parses; a missing file gives null.
        /// </summary>
        public static List<string> ReadExtradataVersion(string filepath)
        {
            if (File.Exists(filepath))
            {
                var data = VZip.VagcZip.Decode(VZip.VagcZip.Unzip(filepath, false, false));
                var list = CommonFunctions.Common.TextSplit(data, "$$\r\n", true);              //Extradata modified / version  
                VagcVersions.Versions.Extdata = list[0];
                // The line count of sections 1 to 4 is formatted with dots as thousands
                // separators, for example 12345 becomes "12.345".
                VagcVersions.Versions.ExtdataLines = list.Skip(1).Take(4).Sum(s => CommonFunctions.Common.TextSplit(s, "\r\n", true).Count).ToString("N0").Replace(",", ".");
                return list;
            }
            return null;
        }
        public static void ClearExtradatafiles()
        {
            // After this the tables are null, and the Build methods clear the existing tables in
            // place rather than creating new ones.
            EngineSWlist = null;
            engineCodelist = null;
            abslist = null;
            prcodelist = null;
        }
        public static void ReadExtDataFiles(string datapath)
        {
            try
            {
                // A missing file returns null, so list[1] throws and the catch shows the general
                // message. Each Build method catches its own errors and returns false, and these
                // results are not checked, so the later sections are still read.
                List<string> list = ReadExtradataVersion(datapath);

                BuildEngineSWList(list[1]);
                BuildEngineCodelist(list[2]);
                BuildPRcodelist(list[3]);
                BuildAbsList(list[4]);
            }
            catch
            {
                MessageBox.Show("Error reading ExtraData file", "VAGC Error...", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        public static bool BuildEngineSWList(string text)
        {
            try
            {
                // A duplicate key makes Add throw ArgumentException, which ends the parse at that
                // line; the entries read before it stay in the table.
                EngineSWlist.Clear();
                foreach (string l in CommonFunctions.Common.TextSplit(text, "\r\n", true))
                {
                    // Field 0 is the software number, 1 the engine type code, 2 the
                    // comma-separated PR codes, 3 the date range and 4 the VIN range, each range
                    // written as two comma-separated parts.
                    string[] lline = l.Split(';');
                    string k = lline[0];
                    var es = new EngineSoftware()
                    {
                        code = lline[1],
                        prcodes = lline[2],
                        dateused = lline[3],
                        vinused = lline[4]
                    };
                    EngineSWlist.Add(k, es);
                }
                return true;
            }
            catch
            {
                MessageBox.Show("Error reading Engine data", "VAGC Error...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }       
        public static bool BuildEngineCodelist(string text)
        {
            engineCodelist.Clear();
            try
            {
                foreach (var l in CommonFunctions.Common.TextSplit(text, "\r\n", true))
                {
                    string[] engine = l.Split(';');
                    string k = engine[0];
                    var ec = new EngineCode()
                    {
                        kw = engine[1],
                        pk = engine[2],
                        cc = engine[3],
                        cyl = engine[4],
                    };
                    // Fuel codes 0, 1 and 3 are named; any other code leaves fuel null, which
                    // shows as an empty Fuel row.
                    switch (engine[5])
                    {
                        case "0":
                            ec.fuel = "petrol";
                            break;
                        case "1":
                            ec.fuel = "diesel";
                            break;
                        case "3":
                            ec.fuel = "hybrid";
                            break;
                    }
                    ec.type = engine[6];
                    // ReadABSdata indexes these base values by the ABS type number minus one.
                    ec.basevalues = engine[7].Split(',');
                    engineCodelist.Add(k, ec);
                }
                return true;
            }
            catch
            {
                MessageBox.Show("Error reading Engine Specifications", "VAGC Error...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        public static bool BuildPRcodelist(string text)
        {
            prcodelist.Clear();
            try
            {
                foreach (var l in CommonFunctions.Common.TextSplit(text, "\r\n", true))
                {
                    string[] prc = l.Split(';');
                    string k = prc[0];
                    string d = prc[1];
                    // A line needs at least two fields, or prc[1] throws and the catch shows its
                    // message; a duplicate code ends the parse the same way.
                    prcodelist.Add(k, d);
                }
                return true;
            }
            catch
            {
                MessageBox.Show("Error reading ExtraData PR-data", "VAGC Error...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        public static bool BuildAbsList(string text)
        {
            abslist.Clear();
            try
            {
                foreach (var l in CommonFunctions.Common.TextSplit(text, "\r\n", true))
                {
                    // Field 0 is the software number, 1 the PR codes, 2 the date range, 3 the type
                    // number for the engine base value and 4 the deviation; ReadABSdata needs the
                    // last two to be integer text.
                    string[] lline = l.Split(';');
                    string k = lline[0];
                    var abs = new ABS()
                    {
                        prcodes = lline[1],
                        dateused = lline[2],
                        type = lline[3],
                        deviation = lline[4]
                    };
                    abslist.Add(k, abs);
                }
                return true;
            }
            catch
            {
                MessageBox.Show("Error reading ABS data", "VAGC Error...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        /// <summary>
        /// mainlog is passed on, so true fills each view's main list.
        /// </summary>
        public static void ReadExtraData(VagcLogFile.LogHeader lh, bool mainlog)
        {
            // dsg tells AbsView whether to add the DSG amount of 3 to the total.
            var eng = lh.Engine;
            var abs = lh.ABS;
            var dsg = lh.DSG;
            // Each log starts without engine base values, so its ABS total never uses another
            // log's engine.
            ExtData.enginebasevalues = null;
            // A null engine field skips the engine read, so the engine lists keep their previous
            // rows, the base values stay null and the ABS total shows as not calculable.
            if (lh.Engine != null)
            {
                ExtraData.EngineView.ReadEngine(eng, mainlog);
            }

            if (lh.ABS != null)
            {
                ExtraData.AbsView.ReadABS(abs, dsg, mainlog);
            }
        }
    }

    /// <summary>
    /// One display row: Caption is the label, Value the shown text and Code the PR code of PR rows,
    /// and only the PR rows set IsVisible.
    /// </summary>
    public class Prdata
    {
        public string Caption { get; set; }
        public bool IsVisible { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public Prdata()
        {
        }
    }
}
