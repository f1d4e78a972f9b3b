/*
 * Reads the label text for one control unit and fills shared static view models. FindLabelfile
 * resolves the text's key from a log entry by trying the label name, then the software string,
 * then redirection entries. It stores the unit's coding, clears the tab flags and calls Read,
 * which splits the text into lines and passes them to ReadToCodelist. ReadToCodelist builds short
 * or long coding masters and hands the adaptation, coding II and security access lines to their
 * views. When a master is selected, its children are read from the stored code lines. DoCompare
 * and SetReflogChilds then lay values from a reference log over the same masters and children.
 * FindLabelfile must run before Read, and the masters must exist before selection or comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

using VagcCoding.Child;
using VagcData;

namespace VagcLabelFile
{
    /// <summary>
    /// All members are static, so this holds the state of one unit at a time, and each
    /// FindLabelfile call replaces it.
    /// </summary>
    public class LabelFile
    {
        /// <summary>
        /// ReadToCodelist fills and returns this same instance, so a caller holding an earlier
        /// result sees later changes.
        /// </summary>
        public static TabcontrolProps props = new TabcontrolProps();

        /// <summary>
        /// Replaced by FindLabelfile on each lookup; FindByRedirection also writes Found and
        /// FileName into it while searching.
        /// </summary>
        public static Filedata Label { get; set; } = new Filedata();

        /// <summary>
        /// The coding string from the log entry, set by FindLabelfile. It is read as decimal for
        /// short coding and as hex for long coding.
        /// </summary>
        private static string CurrentCoding { get; set; } = null;

        /// <summary>
        /// Set only when RecalcCurrentCoding converts a double coding to its other form; Resetprops
        /// clears it to null.
        /// </summary>
        public static string CalculatedCoding { get; set; } = null;

        public static string InitialCoding { get; set; } = null;

        /// <summary>
        /// The short coding line's form-feed fields after its header, one per master, indexed by
        /// the master's Position.
        /// </summary>
        private static List<string> SCodes = new List<string>();
        /// <summary>
        /// The long coding line's form-feed fields after its header, one per long master, indexed
        /// by Position.
        /// </summary>
        private static List<string> LCodes = new List<string>();

        private static List<string> EcuComments { get; set; } = new List<string>();
        /// <summary>
        /// Decimal digit string that ReadShortMasters slices by each master's offset and length.
        /// </summary>
        public static string CurrentShortCoding { get; set; } = null;
        public static string CurrentLongCoding { get; set; } = null;

        /// <summary>
        /// DoCompare clears this first and sets it again only when both logs use the same label
        /// file; while it is false both REF readers return at once.
        /// </summary>
        private static bool CanCompare = true;

        /// <summary>
        /// Filled by RecalcREFCoding, which derives the short and long forms of a double coding
        /// from the reference log.
        /// </summary>
        public static string RefShortCoding { get; set; } = null;
        public static string RefLongCoding { get; set; } = null;

        /// <summary>
        /// Reference log entry for the current unit's address, set by DoCompare and read by
        /// SetReflogChilds and RecalcREFCoding.
        /// </summary>
        public static VagcLogFile.LogItem Reflogitem;

        /// <summary>
        /// When false, undocumented entries are still created but get no display flag, no caption
        /// or no list slot.
        /// </summary>
        public static bool UseUndoc { get; set; }

        /// <summary>
        /// Set only when the unit could not be reached.
        /// </summary>
        public static string ErrorText { get; set; }

        public static TabcontrolProps Read()
        {
            List<string> Data = new List<string>();
            // Looks up the text by the key that FindLabelfile stored in Label.FileName.
            var zipdata = VagcData.Data.Newdatalist[Label.FileName];

            if (!string.IsNullOrEmpty(zipdata))
            {
                Data = zipdata.Split(new char[] { '\n' }).ToList();
                // The first line is dropped. If the next line is exactly "0", the text counts as
                // holding no data and null is returned.
                Data.RemoveAt(0);
                if (Data[0] != "0")
                {
                    return ReadToCodelist(Data);
                }
            }
            return null;
        }

        /// <summary>
        /// A code line is undocumented when any field carries a "\tU" marker, whether that field is
        /// followed by a form feed, by a vertical tab, or ends its line. Lines are joined with ';',
        /// so a marker that ends a line is followed by ';' or ends the text. Empty input gives
        /// false.
        /// </summary>
        static bool CheckForUndocumented(List<string> codes)
        {
            String a = String.Join(";", codes);
            if (a == "") return false;
            if (a.Contains("\tU\f") || a.Contains("\tU\v") || a.Contains("\tU;") || a.EndsWith("\tU")) return true;
            return false;
        }

        /// <summary>
        /// Lines are routed by their leading tag: "C\t" for coding, "A\t" for adaptation, "L\t" for
        /// coding II, "S\t" for security access and "T\t" for comments. The shared views are reset
        /// first, so nothing from the previous unit remains.
        /// </summary>
        private static TabcontrolProps ReadToCodelist(List<string> Data)
        {
            Resetprops();
            VagcMasterlistView.MasterlistView.EcuComment = null;
            VagcSCChildlistView.SCChildListView.Childs = new ObservableCollection<ChildItem>();

            EcuComments = new List<string>();

            // Each coding line is split on form feeds. The first field is a tab-separated header:
            // tag, coding mode, mask and a flag.
            List<string> DataCoding = Data.Where(o => o.StartsWith("C\t")).ToList();
            // Both operands are evaluated, since | does not short-circuit. A missing coding value
            // or the absence of any coding line both lead to the empty master.
            if (string.IsNullOrEmpty(CurrentCoding) | DataCoding.Count == 0)
            {
                ReadEmptyMaster();
            }
            else
            {
                 foreach (string Datalabel in DataCoding)
                {
                    List<string> DataLabelList = Datalabel.Split(new char[] { '\f' }).ToList();

                    var firstarr = DataLabelList[0].Split(new char[] { '\t' });
                    // A flag of "1" without the V4 registration stops the whole read. It returns
                    // null before any adaptation, coding II, security access or comment lines are
                    // handled.
                    if (firstarr[3] == "1" & !SymeTia.Registration.V4)
                    {
                        VagcSCChildlistView.SCChildListView.Errortext = "You need Registration and option \"Coded Data\" to see this information!";
                        Label.CodingMode = "S";
                        return null;
                    }

                    // Set from the header before the switch; the "E" case then overrides it to
                    // "S".
                    Label.CodingMode = firstarr[1];
                    DataLabelList.RemoveAt(0);
                    InitialCoding = CurrentCoding;

                    switch (Label.CodingMode)
                    {
                        case "SD":
                        case "S":
                            SCodes = DataLabelList;
                            Label.Smask = firstarr[2];
                            // ShortLength must be known before RecalcCurrentCoding, which compares
                            // the coding's length to it.
                            Label.ShortLength = GetSmaskLength(Label);
                            // Assigned before recalculation so that RecalcCurrentCoding can
                            // replace it with the converted form.
                            CurrentShortCoding = CurrentCoding;
                            RecalcCurrentCoding(Label.CodingMode);
                            // The fourth header field is passed on. When it is empty, every
                            // master's format spans the whole coding.
                            ReadShortMasters(firstarr[3]);
                            break;

                        case "L":
                        case "LD":
                            LCodes = DataLabelList;
                            Label.Lmask = firstarr[2];
                            // LongLength is the sum of the mask widths in hex characters, which
                            // RecalcCurrentCoding compares to the coding's length.
                            Label.LongLength = GetLmaskLength(Label);
                            CurrentLongCoding = CurrentCoding;
                            RecalcCurrentCoding(Label.CodingMode);
                            ReadLongMasters();
                            break;

                        case "E":
                            VagcSCChildlistView.SCChildListView.Errortext = "This ECU has no coding options, does not accept coding or comes precoded from factory";
                            Label.CodingMode = "S";
                            break;
                    }
                    DataLabelList = null;
                    // Both double modes collapse to "D". SetReflogChilds uses this to read both
                    // the short and the long reference form. When more than one coding line
                    // exists, the last line's mode decides.
                    if (Label.CodingMode == "SD" | Label.CodingMode == "LD")
                    {
                        Label.CodingMode = "D";
                        Label.DoubleCoding = true;
                    }

                }
            }

            // The flags are computed even when the empty master was used, so a tab can show while
            // its content says no coding exists.
            props.HasCode = DataCoding.Count() > 0;
            props.HasUndocCode = CheckForUndocumented(DataCoding);

            List<string> DataAdaptation = Data.Where(o => o.StartsWith("A\t")).ToList();

            props.HasAdaptation = DataAdaptation.Count() > 0;

            props.HasUndocAdaptation = CheckForUndocumented(DataAdaptation);
            // Each section's lines are handed to its own view whether or not any exist, so an
            // empty list lets that view reset itself.
            VagcAdaptation.AdaptationView.ReadAdaptation(DataAdaptation);

            List<string> DataCod2 = Data.Where(o => o.StartsWith("L\t")).ToList();
            props.HasCoding2 = DataCod2.Count() > 0;
            props.HasUndocCoding2 = CheckForUndocumented(DataCod2);
            VagcCodingII.CodingIIListView.ReadCodingII(DataCod2);

            List<string> DataSafety = Data.Where(o => o.StartsWith("S\t")).ToList();

            props.HasSecAcces = DataSafety.Count() > 0;
            props.HasUndocSecAcces = CheckForUndocumented(DataSafety);
            VagcSecurityAcces.SecurityAccesView.ReadSafety(DataSafety);

            var List = new List<string>();
            // Comment lines are split on vertical tabs, and the leading tag field is dropped.
            EcuComments = Data.Where(o => o.StartsWith("T\t")).ToList();

            // List is replaced on each pass, so only the last comment line's fields are shown.
            // With no comment lines, the joined text is an empty string.
            foreach (string ecu in EcuComments)
            {
                var ecuArray = ecu.Split(new char[] { '\v' });
                List = ecuArray.ToList();
                List.RemoveAt(0);
            }

            VagcMasterlistView.MasterlistView.EcuComment = String.Join("\r\n", List);
            return props;
        }

        /// <summary>
        /// Double-coded units store one coding value that must be shown both as a short decimal and
        /// as a long hex string. When the read coding does not have the expected length it is
        /// converted to the other base. Example for "SD": hex "1F" with ShortLength 3 becomes "031".
        /// </summary>
        private static void RecalcCurrentCoding(string codingmode)
        {
            switch (codingmode)
            {
                case "SD":
                    if (Label.ShortLength != CurrentCoding.Length)
                    {
                        long TempCode = Convert.ToInt64(CurrentCoding, 16);
                        // Padded to ShortLength digits, as the masters read it.
                        CurrentShortCoding = TempCode.ToString("D" + Label.ShortLength.ToString());
                        CalculatedCoding = CurrentShortCoding;
                    }
                    break;
                case "LD":
                    // The long case works the other way. A decimal coding such as "031" with
                    // LongLength 4 becomes 31, which is 0x1F, and then "001F".
                    if (Label.LongLength != CurrentCoding.Length)
                    {
                        // Parsed as decimal here, while the short case parses as base 16.
                        long TempCode = Convert.ToInt64(CurrentCoding);
                        CurrentLongCoding = TempCode.ToString("X" + Label.LongLength.ToString());
                        CalculatedCoding = CurrentLongCoding;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each comma field of Smask becomes one master whose digits sit at a running offset in the
        /// decimal coding. Example: Smask "1,2,3" with coding "512" gives three one-digit masters
        /// at offsets 0, 1 and 2, with values 5, 1 and 2.
        /// </summary>
        public static void ReadShortMasters(string mask)
        {
            VagcMasterlistView.SCMasterListView.Title = "Short Coding";
            VagcSCChildlistView.SCChildListView.Errortext = null;
            VagcSCChildlistView.SCChildListView.Title = "Short Coding Info";

            string[] s = Label.Smask.Split(new Char[] { ',' });
            var CCoding = new List<string>();

            int CurrentOffset = 0;

            VagcMasterlistView.MasterItem masteritem = new VagcMasterlistView.MasterItem();

            for (int i = 0; i < s.Count(); i++)
            {
                masteritem = new VagcMasterlistView.MasterItem();
                masteritem.Position = i;
                masteritem.Index = i;
                masteritem.Caption = i.ToString();
                // A mask without commas is one master ("S"); anything else gives one master per
                // field ("M").
                masteritem.Codemode = s.Count() == 1 ? "S" : "M";

                if (masteritem.Codemode == "S")
                {
                    // A single master uses the whole mask as its format and is the only kind this
                    // branch enables.
                    masteritem.ValueFormat = Label.Smask;
                    masteritem.Length = s[0].Length;
                    masteritem.IsEnabled = true;
                }
                else
                {
                    // A numeric field's digit is only a starting value. The coding slice below
                    // overwrites it whenever a coding is present. Its width is the first field's
                    // length.
                    if (int.TryParse(s[masteritem.Position], out int x))
                    {
                        masteritem.CurrentValue = x;
                        masteritem.ValueFormat = new string('0', x.ToString().Length);
                        masteritem.Length = s[0].Length;
                    }
                    else
                    {
                        masteritem.IsEnabled = true;
                        // A non-numeric field is enabled, and its width is one more than what
                        // UpperToValue returns for it. A zero-filled format is set only when that
                        // width exceeds 1.
                        x = CommonFunctions.Common.UpperToValue(s[masteritem.Position]) + 1;
                        masteritem.Length = x;

                        if (x > 1)
                        {
                            masteritem.ValueFormat = new string('0', x);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(CurrentShortCoding))
                {
                    // The master's digits start at its offset, the sum of the earlier widths.
                    CCoding.Add(CurrentShortCoding.Substring(CurrentOffset, masteritem.Length));

                    // InitialValue is taken only while it still holds -1, so a master that already
                    // has one keeps it. CurrentValue is always refreshed from the coding.
                    if (masteritem.InitialValue == -1)
                        masteritem.InitialValue = Convert.ToInt64(CCoding[i]);
                    masteritem.CurrentValue = Convert.ToInt64(CCoding[i]);

                    if (string.IsNullOrEmpty(mask)) masteritem.ValueFormat = new string('0', CurrentShortCoding.Length);
                }

                masteritem.Offset = CurrentOffset;
                VagcMasterlistView.SCMasterListView.Masters.Add(masteritem);

                // The next master starts where this one ends, so masters must be read in mask
                // order.
                CurrentOffset += masteritem.Length;

            }
        }

        /// <summary>
        /// Clears the short master list and shows the no-coding message. Mode "S" sends a later
        /// comparison to ReadShortREFcoding.
        /// </summary>
        public static void ReadEmptyMaster()
        {
            VagcMasterlistView.SCMasterListView.Masters = new ObservableCollection<VagcMasterlistView.MasterItem>();
            VagcMasterlistView.SCMasterListView.Title = "Coding";
            VagcSCChildlistView.SCChildListView.Title = "Coding Info";
            VagcSCChildlistView.SCChildListView.Errortext = "This ECU has no codedata in datafile, does not support coding or comes precoded from factory";

            VagcMasterlistView.MasterItem masteritem = new VagcMasterlistView.MasterItem();
            masteritem.Position = 0;
            masteritem.Caption = "0";
            Label.CodingMode = "S";

        }

        /// <summary>
        /// Each comma field of Lmask is one master. An empty field is a single byte of 2 hex
        /// characters; a number gives a span of that many hex characters. Example: ",,4" with
        /// coding "0A1B2C3D" gives byte 00 = 0x0A, byte 01 = 0x1B and a master captioned "02-03" =
        /// 0x2C3D at offset 4.
        /// </summary>
        public static void ReadLongMasters()
        {
            VagcMasterlistView.LCMasterListView.Masters = new ObservableCollection<VagcMasterlistView.MasterItem>();

            VagcMasterlistView.MasterItem masteritem = new VagcMasterlistView.MasterItem();

            string[] l = Label.Lmask.Split(new Char[] { ',' });
            // k is the byte number used in captions. It starts at -1 so the first increment gives
            // 00, and a multi-byte span advances it past its last byte.
            int k = -1;
            int offset = 0;

            var CCoding = new List<string>();

            int CCodingLength = 0;

            for (int i = 0; i < l.Count(); i++)
            {
                // len counts hex characters and drives the offset; a single-byte master keeps 2.
                int len = 2;
                int l2 = 1;

                k++;

                masteritem = new VagcMasterlistView.MasterItem();
                masteritem.Position = i;
                masteritem.Index = i;

                masteritem.Offset = offset;
                masteritem.IsEnabled = true;

                if (string.IsNullOrEmpty(l[i]))
                {
                    masteritem.Caption = k.ToString("00");
                    masteritem.Codemode = "S";
                    masteritem.ValueFormat = "X2";
                    masteritem.Length = 2;
                }
                else
                {
                    masteritem.Codemode = "M";
                    len = Convert.ToInt16(l[i]);
                    masteritem.ValueFormat = "X" + len.ToString();
                    l2 = len / 2;
                    // For "M" masters, Length is in bytes (len / 2), while single masters store 2
                    // characters. ReadLongREFcoding relies on this difference.
                    masteritem.Length = l2;
                    masteritem.Caption = k.ToString("00") + "-" + (l2 - 1 + k).ToString("00");
                    k += l2 - 1;
                }

                if (!string.IsNullOrEmpty(CurrentLongCoding))
                {
                    CCoding.Add(CurrentLongCoding.Substring(CCodingLength, len));

                    // Each slice is parsed as hex. Without a coding, InitialValue keeps whatever
                    // MasterItem holds by default.
                    masteritem.InitialValue = Convert.ToInt64(CCoding[i], 16);

                    CCodingLength += len;
                }
                // Offsets are in hex characters, so with a coding they equal CCodingLength.
                offset += len;
                // The editable value starts equal to the value read from the coding.
                masteritem.CurrentValue = masteritem.InitialValue;

                VagcMasterlistView.LCMasterListView.Masters.Add(masteritem);

            }
        }

        public static void SCMasterListView_SelectionChanged(object sender, EventArgs e)
        {
            // The sender must be the selected MasterItem; any other type makes this cast throw
            // InvalidCastException.
            VagcMasterlistView.MasterItem Ma = (VagcMasterlistView.MasterItem)sender;

            ReadShortCodingChildren(Ma);

            // SetReflogChilds gives the short form of a double coding to the short reader.
            if (Ma.IsCompare && CanCompare)
            {
                SetReflogChilds();
            }

        }

        public static void LCMasterListView_SelectionChanged(object sender, EventArgs e)
        {
            VagcMasterlistView.MasterItem Ma = (VagcMasterlistView.MasterItem)sender;

            ReadLongCodingChildren(Ma);

            if (Ma.IsCompare && CanCompare)
            {
                SetReflogChilds();
            }
        }

        /// <summary>
        /// The master's code field is split on vertical tabs, and the first part is dropped. Each
        /// remaining entry is "mode;caption", where any tab inside the caption marks it
        /// undocumented. The built children are appended to the shared child list.
        /// </summary>
        public static void ReadShortCodingChildren(VagcMasterlistView.MasterItem ma)
        {
            List<ChildItem> Child = new List<ChildItem>();
            bool Dosorting = true;

            List<string> DataSC = SCodes[ma.Position].Split(new char[] { '\v' }).ToList();
            DataSC.RemoveAt(0);

            for (int i = 0; i < DataSC.Count; i++)
            {
                string[] UndocArray = null;

                var DataSCSC = DataSC[i].Split(new char[] { ';' }).ToList();

                ChildItem child = new ChildItem();
                child.Index = i;
                child.Codemode = Convert.ToInt16(DataSCSC[0]);
                // The caption is the text before the first tab, so a trailing undocumented marker
                // is not shown.
                UndocArray = DataSCSC[1].Split(new char[] { '\t' });
                child.Caption = UndocArray[0];
                child.IsUndoc = UndocArray.Count() > 1;
                bool addundoc = !child.IsUndoc || UseUndoc;

                // Mode 0 is a subtitle, 1 a title with value -1, 2 a checkbox and 3 a radio
                // button. All radio buttons share one group name. An undocumented entry is still
                // added, but with its display flag false when UseUndoc is off.
                switch (child.Codemode)
                {
                    case 0:
                        child.IsSubtitle = addundoc;
                        // A subtitle keeps the file's order, since sorting by value would separate
                        // it from the entries it heads.
                        Dosorting = false;
                        break;
                    case 1:
                        child.IsTitle = addundoc;
                        child.Value = -1;
                        break;
                    case 2:
                        child.IsCheckbox = addundoc;
                        break;
                    case 3:
                        child.IsRadiobutton = addundoc;
                        child.Radiogroupname = "grp";
                        break;
                }

                if (child.Codemode > 1)
                {
                    // The value is the decimal number before "=" in the caption. Example: "4 =
                    // text" gives 4.
                    child.Value = Convert.ToInt64(child.Caption.Substring(0, child.Caption.IndexOf("=")).Trim());
                    if (!string.IsNullOrEmpty(CurrentShortCoding))
                    {
                        // CommonFunctions.Common.And of the master value and the child value
                        // decides the tick. Only ticked children carry a CurrentValue, which
                        // GetBaseValue sums.
                        child.IsChecked = CommonFunctions.Common.And(ma.CurrentValue, child.Value);
                        if (child.IsChecked) child.CurrentValue = child.Value;
                    }

                }

                Child.Add(child);

            }

            if (Dosorting)
            {
                // The sort is stable and orders by value, so titles with -1 come before all
                // options. Indexes are renumbered afterwards to match the new order.
                Child = Child.OrderBy(x => x.Value).ToList();
            }

            if (Child.Count > 0)
            {
                for (int i = 0; i < Child.Count; i++)
                {
                    ChildItem childx = Child[i];
                    childx.Index = i;
                    VagcSCChildlistView.SCChildListView.Childs.Add(childx);
                }
            }

            // A base value is computed only when the mask is a single master.
            if (!Label.Smask.Contains(",")) GetBaseValue(ma);

            ma.IsRead = true;
        }

        /// <summary>
        /// Reads each short master's reference value as decimal from the same offset and length as
        /// the current coding. Only the selected master's children are marked, because they are the
        /// only ones loaded.
        /// </summary>
        public static void ReadShortREFcoding(string refcoding)
        {
            if (!CanCompare) return;

            for (int i = 0; i < VagcMasterlistView.SCMasterListView.Masters.Count; i++)
            {
                VagcMasterlistView.MasterItem masteritem = VagcMasterlistView.SCMasterListView.Masters[i];

                masteritem.Refvalue = Convert.ToInt64(refcoding.Substring(masteritem.Offset, masteritem.Length));

                if (i == VagcMasterlistView.SCMasterListView.Currentselected)
                {
                    for (int j = 0; j < VagcSCChildlistView.SCChildListView.Childs.Count; j++)
                    {
                        ChildItem child = VagcSCChildlistView.SCChildListView.Childs[j];

                        // IsRefChecked is only ever set to true here. A child then counts as equal
                        // when its current and reference ticks agree.
                        if (CommonFunctions.Common.And(masteritem.Refvalue, child.Value))
                        {
                            child.IsRefChecked = true;
                            child.RefValue = child.Value;
                        }

                        child.IsEqual = child.IsChecked == child.IsRefChecked;
                    }
                }
            }
        }

        /// <summary>
        /// The base value is the master value minus the sum of the ticked children's values.
        /// Example: master 47 with ticked children 1, 2 and 4 gives 47 - 7 = 40.
        /// </summary>
        static void GetBaseValue(VagcMasterlistView.MasterItem ma)
        {
            long cur = 0;
            foreach (ChildItem c in VagcSCChildlistView.SCChildListView.Childs)
            {
                cur += c.CurrentValue;
            }
            ma.BaseValue = (int)(ma.CurrentValue - cur);
        }

        /// <summary>
        /// Starts from eight bit children and lays the master's code entries over them. An entry is
        /// "mode;first bit;...". A first bit above 7 is itself the mode, so 8 becomes a comment
        /// line appended after the bits.
        /// </summary>
        public static void ReadLongCodingChildren(VagcMasterlistView.MasterItem ma)
        {
            VagcLCChildlistView.LCChildListView.Childs = new ObservableCollection<ChildItem>();
            List<ChildItem> Child = InsertWholeByte();
            // Every bit box shows its bit of the byte, described or not, so the sum keeps it.
            if (!string.IsNullOrEmpty(CurrentLongCoding))
                Child.ForEach(c => { c.IsChecked = CommonFunctions.Common.And(ma.CurrentValue, c.Value); c.CurrentValue = c.IsChecked ? c.Value : 0; });

            ChildItem child = null;

            string[] l = Label.Lmask.Split(new Char[] { ',' });

            List<string> DataLC = LCodes[ma.Position].Split(new char[] { '\v' }).ToList();

            int lastgroupbox = -1;
            // A second field of "E" means this byte has no descriptions, so only the plain bit
            // boxes are shown.
            if (DataLC[1] != "E")
            {
                string[] UndocArray =null;
                DataLC.RemoveAt(0);

                for (int i = 0; i < DataLC.Count; i++)
                {

                    List<string> DataLCLC = DataLC[i].Split(new char[] { ';' }).ToList();

                    int firstpos = Convert.ToInt16(DataLCLC[1]);

                    int codemode = -1;

                    if (firstpos > 7)
                    {
                        codemode = firstpos;
                    }
                    else
                    {
                        codemode = Convert.ToInt16(DataLCLC[0]);
                        // A first bit of 0 to 7 selects the existing bit child. Modes 4 to 7 act
                        // on that child.
                        child = Child[firstpos];
                    }

                    switch (codemode)
                    {
                        case 4:
                            child = Child[firstpos];
                            child.Codemode = codemode;
                            child.Firstpos = firstpos;
                            child.Lastpos = child.Firstpos;
                            try
                            {
                                UndocArray = DataLCLC[2].Split(new char[] { '\t' });
                                // An undocumented bit has more than two tab parts. Its caption is
                                // cleared unless UseUndoc is on. When the third field is missing,
                                // the exception is swallowed and the bit keeps no caption.
                                child.IsUndoc = UndocArray.Count() > 2;
                                child.Caption = child.IsUndoc ? UseUndoc ? UndocArray[0] : null : UndocArray[0];
                            }
                            catch { }

                            break;
                        case 5:

                            child = Child[firstpos];
                            child.Codemode = codemode;
                            child.Firstpos = firstpos;
                            // A group box covers bits Firstpos to Lastpos. GroupboxMaxValue is
                            // 2^(Lastpos+1)-1, so Lastpos 3 gives 15.
                            child.Lastpos = Convert.ToInt16(DataLCLC[2]);
                            child.Lines = child.Lastpos - child.Firstpos;
                            child.Resolution = Convert.ToInt16(DataLCLC[3]);

                            child.Unit = DataLCLC[4];
                            child.Caption = DataLCLC[5];
                            child.Value = 0L;
                            child.GroupboxMaxValue = (int)Math.Pow(2, child.Lastpos + 1) - 1;
                            child.Number = DataLCLC[1] + "-" + DataLCLC[2];
                            // The bits after the first are collapsed into the group. The last
                            // group box read is remembered for the remainder below.
                            Child = HideChildren(Child, child.Firstpos, child.Lastpos, true);
                            lastgroupbox = child.Index;

                            break;
                        case 6:
                        case 7:

                            // child already refers to Child[firstpos] from above, so this marks
                            // the same bit child as checked.
                            child.IsChecked = true;
                            child = Child[firstpos];
                            child.Codemode = codemode;
                            child.Firstpos = firstpos;
                            child.Number = DataLCLC[1] + "-" + DataLCLC[2];

                            // Mode 6 spans bits up to the third field. Mode 7 always spans the
                            // whole byte, 0 to 7.
                            child.Lastpos = codemode == 7 ? 7 : Convert.ToInt16(DataLCLC[2]);

                            if (codemode == 7)
                            {
                                child.Lastpos = 7;
                                child.Number = "0-7";

                            }

                            child.ItemList.Clear();
                            child.CurrentValue = 0;

                            // List items are separated by character code 8. Each item starts with
                            // a hex value before its first comma; on the first item, the text
                            // after ';' becomes the list title.
                            UndocArray = DataLCLC[3].Split(new char[] { (char)8 });

                            int cnt = 0;
                            for (int k = 0; k < UndocArray.Count(); k++)
                            {
                                string item = UndocArray[k];

                                ChildComboItem childcombo = new ChildComboItem();

                                string[] itemarr = item.Split(new char[] { ';' });
                                if (k == 0)
                                {
                                    try
                                    {
                                        child.CmbTitel = "(" + itemarr[1] + ")";
                                    }
                                    catch { }
                                }

                                string[] captionarr = itemarr[0].Split(new char[] { '\t' });
                                // A trailing "$" marks a choice that is shown but cannot be
                                // picked; the marker is removed from the caption.
                                if (captionarr[0].EndsWith("$"))
                                {
                                    childcombo.IsEnabled = false;
                                    captionarr[0] = captionarr[0].Replace("$", "");
                                }

                                childcombo.IsUndoc = captionarr.Count() > 1;
                                childcombo.Caption = captionarr[0];

                                // Example: an item starting "0C," gives the value 12.
                                childcombo.Value = Convert.ToInt64(item.Substring(0, item.IndexOf(",")).Trim(), 16);
                                childcombo.Index = cnt;

                                // Each choice whose bits match the byte updates the selection, so
                                // the last matching choice in the list wins. Selectedindex counts
                                // only the items that were actually added, so a hidden
                                // undocumented choice selects none.
                                if (CommonFunctions.Common.And(ma.CurrentValue, childcombo.Value))
                                {
                                    child.CurrentValue = childcombo.Value;
                                    childcombo.IsChecked = true;
                                    child.Selectedindex = childcombo.IsUndoc && !UseUndoc ? -1 : cnt;
                                }

                                if (childcombo.IsUndoc)
                                {
                                    if (UseUndoc)
                                    {
                                        child.ItemList.Add(childcombo);
                                        cnt++;

                                    }
                                }
                                else
                                {
                                    child.ItemList.Add(childcombo);
                                    cnt++;
                                }

                            }

                            // Bits covered by the list lose their boxes but keep their height.
                            Child = HideChildren(Child, child.Firstpos, child.Lastpos, false);
                            break;

                        case 8:
                            child = new ChildItem();
                            child.Codemode = 8;
                            child.IsComment = true;
                            child.Caption = DataLCLC[2];

                            Child.Add(child);
                            break;
                    }

                    // These flags are set from Codemode for whichever child the entry touched.
                    // Checkbox, group box and list are therefore exclusive.
                    child.IsCheckbox = (child.Codemode == 4);
                    child.IsGroupbox = (child.Codemode == 5);
                    child.IsCombobox = (child.Codemode == 6 || child.Codemode == 7);

                }
            }

            foreach (var item in Child)
            {
                VagcLCChildlistView.LCChildListView.Childs.Add(item);
            }

                // The last group box gets the remainder: the master value minus all non-group
                // CurrentValues, times its Resolution. Example: byte 0x2D (45) with a group over
                // bits 2 to 5 and bit 0 ticked gives 45 - 1 = 44 before scaling.
                if (lastgroupbox > -1)
            {

                //calc base Value

                List<ChildItem> Child2 = Child.Where(o => o.IsGroupbox == false).ToList<ChildItem>();

                long cur = 0;
                foreach (ChildItem c in Child2)
                {
                    cur += c.CurrentValue;
                }

                child = VagcLCChildlistView.LCChildListView.Childs[lastgroupbox];
                child.CurrentValue = ma.CurrentValue - cur;
                child.Value = child.Resolution * child.CurrentValue;

            }

        }

        /// <summary>
        /// Reads every long master's reference value as hex from the reference coding. Only the
        /// selected master's children are compared.
        /// </summary>
        public static void ReadLongREFcoding(string coding)
        {
            if (!CanCompare) return;

            int lastgroup = -1;
            for (int i = 0; i < VagcMasterlistView.LCMasterListView.Masters.Count; i++)
            {
                VagcMasterlistView.MasterItem masteritem = VagcMasterlistView.LCMasterListView.Masters[i];

                // Single masters store Length as 2 characters, while "M" masters store bytes, so
                // the byte count is doubled. Example: the "02-03" master reads 4 characters at
                // offset 4.
                int len = masteritem.Codemode == "M" ? masteritem.Length*2 : masteritem.Length;

                masteritem.Refvalue = Convert.ToInt64(coding.Substring(masteritem.Offset, len), 16);

                if (i == VagcMasterlistView.LCMasterListView.Currentselected)
                {
                    for (int j = 0; j < VagcLCChildlistView.LCChildListView.Childs.Count; j++)
                    {
                        ChildItem child = VagcLCChildlistView.LCChildListView.Childs[j];

                        switch (child.Codemode)
                        {
                            case 4:

                                // A bit must still be a checkbox, so bits collapsed into a group
                                // or list are never marked.
                                if (CommonFunctions.Common.And(masteritem.Refvalue, child.Value) & child.IsCheckbox)
                                {
                                    child.IsRefChecked = true;
                                    child.RefValue = child.Value;
                                }

                                child.IsEqual = child.IsChecked == child.IsRefChecked;

                                break;
                            case 5:
                                lastgroup = child.Index;

                                break;
                            case 6:
                            case 7:

                                // The last matching choice gives the reference value, formatted
                                // with the master's format, for example "X2".
                                foreach (ChildComboItem comboitem in child.ItemList)
                                {

                                    if (CommonFunctions.Common.And(masteritem.Refvalue, comboitem.Value))
                                    {
                                        child.RefValue = comboitem.Value;
                                        child.RefValuestring = child.RefValue.ToString(masteritem.ValueFormat);
                                    }
                                }

                                child.IsEqual = child.CurrentValue == child.RefValue;

                                break;

                        }
                    }

                    // As with the current value, the group box's reference value is what remains
                    // after subtracting every other child's RefValue from the master's reference
                    // value.
                    if (lastgroup > -1)
                    {

                        //calc base Value

                        List<ChildItem> Child2 = VagcLCChildlistView.LCChildListView.Childs.Where(o => o.IsGroupbox == false).ToList<ChildItem>();

                        long cur = 0;
                        foreach (ChildItem c in Child2)
                        {
                            cur += c.RefValue;
                        }

                        ChildItem child = VagcLCChildlistView.LCChildListView.Childs[lastgroup];
                        child.RefValue = masteritem.Refvalue - cur;

                    }

                }

            }
        }

        /// <summary>
        /// Bits startpos+1 to endpos are taken over by the child at startpos. Example: 2 to 5
        /// clears bits 3, 4 and 5. The list is changed in place and returned.
        /// </summary>
        private static List<ChildItem> HideChildren(List<ChildItem> labeldataChildren, int startpos, int endpos, bool groupbox = false)
        {
            //The grouped childs are default enabled. Now labeldataChildren are hid.
            for (int k3 = startpos + 1; k3 <= endpos; k3++)
            {
                labeldataChildren[k3].IsCheckbox = false;
                // The group or list child counts these bits, so they count for nothing here.
                labeldataChildren[k3].IsChecked = false;
                labeldataChildren[k3].CurrentValue = 0;
                if (groupbox) labeldataChildren[k3].Height = 0;
            }

            return labeldataChildren;
        }

        /// <summary>
        /// Builds one checkbox per bit with value 2^i (1, 2, 4, ..., 128). Index equals the bit
        /// number, so Child[firstpos] finds a bit by position.
        /// </summary>
        private static List<ChildItem> InsertWholeByte()
        {
            List<ChildItem> ChildList = new List<ChildItem>();

            for (int i = 0; i <= 7; i++)
            {
                ChildItem c = new ChildItem
                {
                    Number = i.ToString(),
                    Index = i,
                    Codemode = 4,
                    Value = (int)Math.Pow(2, i),
                    IsCheckbox = true
                };

                ChildList.Add(c);
            }

            return ChildList;
        }

        /// <summary>
        /// A mask without commas counts its characters. Otherwise each field must be exactly one
        /// character, since char.Parse throws if it is not. A digit counts as 1, and any other
        /// character counts UcaseToInt of it.
        /// </summary>
        private static int GetSmaskLength(Filedata label)
        {
            int result = 0;

            string[] s = label.Smask.Split(new Char[] { ',' });

            if (s.Length == 1)
            {
                return label.Smask.Length;
            }
            else
            {
                foreach (var item in s)
                {
                    if (Char.IsDigit(char.Parse(item)))
                    {
                        result += 1;
                    }
                    else
                    {
                        result += CommonFunctions.Common.UcaseToInt(item);
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// An empty field counts as 2 hex characters, and any other field counts its number.
        /// Example: ",,4" gives 2 + 2 + 4 = 8.
        /// </summary>
        private static int GetLmaskLength(Filedata label)
        {
            int result = 0;

            string[] s = label.Lmask.Split(new Char[] { ',' });
            foreach (var item in s)
            {
                if (string.IsNullOrEmpty(item))
                    result += 2;
                else
                    result += Convert.ToInt16(item);
            }

            return result;
        }

        public static Filedata FindLabelfile(VagcLogFile.LogItem ecu)
        {
            // An unreachable unit gets a placeholder name and cleared flags, and Read is not
            // called.
            if (ecu.ConnectionError)
            {
                Label = new Filedata();
                Label.FileName = "Ecu could not be reached";
                ErrorText = "This ECU has a communication error and could not be reached";

                Resetprops();
                return Label;
            }

            // The name is the label before its first '.', with every non-word character removed.
            // Example: "AB-12.lbl" gives "AB12".
            string name = Regex.Replace(ecu.Loglabel.Contains(".") ? ecu.Loglabel.Substring(0, ecu.Loglabel.IndexOf(".")) : ecu.Loglabel, @"\W", "");
            string SW = ecu.SW;

            string address = ecu.Address;

            CurrentCoding = ecu.Coding;

            // A new Label must exist before FindFname, because FindByRedirection writes into it
            // during the search.
            Label = new Filedata();

            string Fname = null;

            address = address.Substring(0, 2);

            Fname = FindFname(name, address, SW);

            // A unit without label data shows no tabs of the unit before it.
            Resetprops();
            // Found is set again from the result, overriding whatever the redirection search left
            // in it.
            Label.Found = !String.IsNullOrEmpty(Fname);
            if (Label.Found)
            {
                Label.FileName = Fname;
                // Read's return value is not used; results reach the views through props and the
                // static view models.
                Read();
            }
            else
            {
                Label.FileName = "Labelfile not found";
            }
            return Label;

        }

        /// <summary>
        /// Clears only the computed coding and the eight tab flags; the master and child lists are
        /// left unchanged.
        /// </summary>
        private static void Resetprops()
        {
            CalculatedCoding = null;
            props.HasCode = false;
            props.HasAdaptation = false;
            props.HasCoding2 = false;
            props.HasSecAcces = false;
            props.HasUndocCode = false;
            props.HasUndocAdaptation = false;
            props.HasUndocCoding2 = false;
            props.HasUndocSecAcces = false;
        }

        /// <summary>
        /// The uppercased label name is tried first, then the software string without spaces, then
        /// the redirection table.
        /// </summary>
        private static string FindFname(string name, string address, string SW)
        {
            name = name.ToUpper();

            if (VagcData.Data.Newdatalist.ContainsKey(name))
            {
                return name;
            }
            else if (VagcData.Data.Newdatalist.ContainsKey(SW.Replace(" ", "")))
            {
                return SW.Replace(" ", "");
            }
            else
            {
                return FindBySoftware(address, SW);
            }

        }

        private static String FindBySoftware(String address, string Text)
        {
            String result = "";

            // Non-word characters are removed, and each uppercase X becomes '.'.
            string CleanedText = Regex.Replace(Text, @"\W", "").Replace("X", ".");

            // The text is not shortened inside the loop, so a null result ends it after one pass.
            // Cleaned text under 9 characters returns the empty string, which FindLabelfile treats
            // as not found.
            while (result == "" && CleanedText.Length >= 9)
            {
                result = FindByRedirection(address, CleanedText);
            }

            return result;
        }

        private static String FindByRedirection(String address, String SW)
        {

            Label.Found = false;

            // An exact key is the address followed by the software text, for example "17" and
            // "ABC123456" give "17ABC123456".
            if (!String.IsNullOrEmpty(SW) && !String.IsNullOrEmpty(address) && VagcData.Data.Redirections.ContainsKey(address + SW))
            {
                Label.Found = true;
                Label.FileName = VagcData.Data.Redirections[address + SW];

                return Label.FileName;
            }
            else if (address == null)
            {
                // Keys are used as regular expressions without their first two characters. They
                // are first filtered by the software text's first two characters, and the first
                // match in enumeration order wins.
                foreach (KeyValuePair<string, string> kv in VagcData.Data.Redirections)
                {
                    string pattern = kv.Key.Substring(2);
                    if (pattern.StartsWith(SW.Substring(0, 2)) && Regex.Match(SW, pattern).Success)
                    {
                        Label.Found = true;
                        Label.FileName = kv.Value;

                        return kv.Value;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, string> kv in VagcData.Data.Redirections)
                {
                    // Each full key is matched as a regular expression against address plus
                    // software. Keys not starting with the same two characters are skipped.
                    string shortSWHW = (address + SW).Substring(0, 2);
                    string longSWHW = (address + SW);

                    if (kv.Key.StartsWith(shortSWHW) && Regex.Match(longSWHW, kv.Key).Success)
                    {
                        Label.Found = true;
                        Label.FileName = kv.Value;
                        return kv.Value;
                    }
                }
            }

            Label.Found = false;
            return null;
        }

        public static void DoCompare()
        {
            // Comparison stays off unless a reference entry with the same label file is found.
            CanCompare = false;
            string errortext = null;
            VagcLogFile.LogItem item = VagcLogView.LogView.CurrentlogViewItem.Ecu;

            if (!VagcLogFile.Log.Referencelogdata.ContainsKey(item.Address))
            {
                errortext = "ECU does not exist in reference log, comparing not possible";
            }
            else
            {
                Reflogitem = VagcLogFile.Log.Referencelogdata[item.Address];

                if (Reflogitem != null)
                {
                    if (Reflogitem.Labelfile == item.Labelfile)
                    {
                        // The reference entry takes the current unit's label data, so
                        // SetReflogChilds chooses the reader by the current coding mode.
                        Reflogitem.LabelData = item.LabelData;
                        CanCompare = true;
                        SetReflogChilds();

                    }
                    else
                    {
                        // When only the current unit's label file is missing, no message is set,
                        // yet CanCompare stays false.
                        if (item.Labelfile != "Labelfile not found" && Reflogitem.Labelfile != "Labelfile not found")
                        {
                            errortext = "Labelfiles are different, comparing not possible";

                        }
                        else if (Reflogitem.Labelfile == "Labelfile not found")
                        {
                            errortext = "Labelfile for reference log not found, comparing not possible";
                        }
                    }
                }

            }

            // A null errortext clears any message left from an earlier comparison.
            VagcMasterlistView.MasterlistView.Compareerrortext = errortext;
        }

        public static void SetReflogChilds()
        {
            // Modes other than "S", "L" and "D" leave the reference values unchanged.
            switch (Reflogitem.LabelData.CodingMode)
            {
                case "S":
                    LabelFile.ReadShortREFcoding(Reflogitem.Coding);
                    break;
                case "L":
                    LabelFile.ReadLongREFcoding(Reflogitem.Coding);
                    break;
                case "D":

                    RecalcREFCoding();
                    LabelFile.ReadShortREFcoding(RefShortCoding);
                    LabelFile.ReadLongREFcoding(RefLongCoding);
                    break;
            }

        }

        /// <summary>
        /// For double-coded units the reference log holds only one form. If its length differs from
        /// the short mask length it is treated as long hex and converted to decimal for the short
        /// view; otherwise, if it differs from the long length, it is treated as decimal and
        /// converted to zero-padded hex. Example: "0A" with ShortLength 3 gives RefLongCoding "0A"
        /// and RefShortCoding "010".
        /// </summary>
        public static void RecalcREFCoding()
        {

            if (Label.ShortLength != Reflogitem.Coding.Length)
            {
                RefLongCoding = Reflogitem.Coding;
                Reflogitem.CalculatedCode = Convert.ToInt64(Reflogitem.Coding, 16).ToString("D" + Label.ShortLength.ToString());
                RefShortCoding = Reflogitem.CalculatedCode;

            }
            else if (Label.LongLength != Reflogitem.Coding.Length)
            {
                // When the length equals ShortLength but differs from LongLength, the coding is
                // decimal. Example: "031" with LongLength 4 gives RefLongCoding "001F". When it
                // equals both lengths, neither field changes.
                RefShortCoding = Reflogitem.Coding;
                Reflogitem.CalculatedCode = Convert.ToInt64(Reflogitem.Coding).ToString("X" + Label.LongLength.ToString());
                RefLongCoding = Reflogitem.CalculatedCode;
            }

        }

    }
}
