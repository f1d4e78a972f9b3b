/*
 * Builds the display rows for an ABS software number from the lookup tables in ExtData and
 * publishes them through static properties. These properties raise StaticPropertyChanged, the
 * event WPF listens to for bindings to static properties. ReadABS chooses the target, either the
 * main list or the reference list. ReadABSdata looks up the software number with its spaces
 * removed, lists its dates and PR codes, and then sums the deviation, the engine base value and a
 * DSG amount into a total. The engine base value comes from ExtData.enginebasevalues, which the
 * engine read fills, so the engine must be read before the ABS data of the same log.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VagcData.ExtraData
{
    public partial class AbsView : UserControl
    {
        public static bool dsg;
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
        /// CallerMemberName supplies the setter's property name, so each setter reports its own
        /// property; the sender is null because the properties are static.
        /// </summary>
        static void NotifyStaticPropertyChanged([CallerMemberName] string name = null)
        {
            if (StaticPropertyChanged != null)
                StaticPropertyChanged(null, new PropertyChangedEventArgs(name));
        }
        public static bool HasAbsData { get; set; }
        public AbsView()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Each list is assigned twice, first empty and then filled, so bindings see two change
        /// notifications in a row.
        /// </summary>
        public static void ReadABS(string softw, bool isdsg, bool mainlog)
        {
            if (!mainlog)
            {
                RefItemList = new ObservableCollection<Prdata>();
                RefItemList = ReadABSdata(softw, isdsg);
            }
            else
            {
                ItemList = new ObservableCollection<Prdata>();
                ItemList = ReadABSdata(softw, isdsg);
            }
        }

        /// <summary>
        /// Returns an empty collection when the software number is not in abslist, which leaves
        /// HasAbsData false.
        /// </summary>
        public static ObservableCollection<Prdata> ReadABSdata(string softw, bool isdsg)
        {
            var itemlist = new ObservableCollection<Prdata>();
            var pr = new Prdata();
            int bval = 0;
            var nobasevalue = true;
            // Also sets the static dsg flag, which the DSG row below reads.
            dsg = isdsg;
            string swnr = softw.Replace(" ", "");
            if (ExtData.abslist.ContainsKey(swnr))
            {
                ABS a = ExtData.abslist[swnr];
                pr.Caption = "software";
                pr.Value = softw;
                itemlist.Add(pr);
                // Dates are shown only when dateused holds more than commas; the field then needs
                // a comma so that both parts exist.
                if (a.dateused.Replace(",", "") != "")
                {
                    pr = new Prdata();
                    pr.Caption = "Used from date";
                    pr.Value = a.dateused.Split(',')[0];
                    itemlist.Add(pr);
                    pr = new Prdata();
                    pr.Caption = "Used till date";
                    pr.Value = a.dateused.Split(',')[1];
                    itemlist.Add(pr);
                }

                var prcodes = a.prcodes.Split(',');
                // Always true, because Split returns at least one element. Unlike EngineView,
                // empty codes are not skipped; a code not in prcodelist is shown without text.
                if (prcodes.Count() > 0)
                {
                    var cap = "PR-codes";
                    for (int i = 0; i < prcodes.Count(); i++)
                    {
                        pr = new Prdata()
                        {
                            IsVisible = true,
                            Caption = cap,
                            Code = prcodes[i]
                        };
                        pr.Value = ExtData.prcodelist.TryGetValue(pr.Code, out string prtext) ? prtext : null;
                        itemlist.Add(pr);
                        // Only the first PR row carries the caption, so the label appears once
                        // beside the list of codes.
                        cap = "";
                    }
                }

                pr = new Prdata()
                {
                    Caption = "",
                    Value = "",
                };
                // The same blank row object is added twice, giving two empty spacer rows before
                // the base values heading.
                itemlist.Add(pr);
                itemlist.Add(pr);
                pr = new Prdata()
                {
                    Value = "Base values",
                };
                itemlist.Add(pr);

                pr = new Prdata()
                {
                    Caption = "Abs deviation",
                    Value = a.deviation
                };
                // Convert.ToInt32 throws FormatException on text that is not an integer and turns
                // null into 0.
                bval += Convert.ToInt32(a.deviation);
                itemlist.Add(pr);
                pr = new Prdata()
                {
                    Caption = "Engine base value",
                };
                var engval = Convert.ToInt32(a.type);
                var val = "Unknown";
                // Type 9 is skipped. Any other type n reads element n-1 of the base value table,
                // so type 1 reads element 0. Example: deviation 2, type 3 whose element 2 is 5,
                // and a DSG gearbox give 2 + 5 + 3 = 10.
                if ((engval != 9) && (ExtData.enginebasevalues != null) && (ExtData.enginebasevalues[engval - 1] != ""))
                {
                    val = ExtData.enginebasevalues[engval - 1];
                    bval = bval + Convert.ToInt32(val);
                    // nobasevalue stays true unless a base value was added, and the total is shown
                    // only when it becomes false.
                    nobasevalue = false;                    
                }
                pr.Value = val;
                itemlist.Add(pr);
                pr = new Prdata()
                {
                    Caption = "DSG value"
                };
                if (dsg)
                {
                    pr.Value = "3";
                    bval = bval + 3;
                }
                else
                    pr.Value = null;
                itemlist.Add(pr);
                pr = new Prdata()
                {
                    Caption = "Total value"
                };
                // Without an engine base value, the deviation and the DSG amount are still summed
                // but the sum is not shown.
                if (nobasevalue == false)
                {
                    pr.Value = bval.ToString();
                }
                else
                    pr.Value = "Can not calculate";
                itemlist.Add(pr);
            }
            HasAbsData = itemlist.Count > 0;
            return itemlist;
        }
    }
}
