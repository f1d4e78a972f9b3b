/*
 * Parses a safety block into a SafetyItem and publishes it through the static Currentitem
 * property, whose setter raises StaticPropertyChanged so bindings on that static property refresh.
 * ReadSafety builds a fresh item on each call and swaps it in with a single assignment, so
 * bindings never see a half-filled list. An empty input list gives an item with Nodata set and no
 * title or entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SymeTia;
using VagcLabelFile;

namespace VagcSecurityAcces
{
    public partial class SecurityAccesView : UserControl
    {
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// The sender is null because the changed property is static and has no owning instance.
        /// </summary>
        private static void OnStaticPropertyChanged(string propertyName)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        private static SafetyItem _currentitem = new SafetyItem();
        public static SafetyItem Currentitem
        {
            get
            {
                return _currentitem;
            }
            set
            {
                _currentitem = value;
                OnStaticPropertyChanged("Currentitem");
            }
        }

        public SecurityAccesView()
        {
            InitializeComponent();
            // The control is its own DataContext, so its bindings reach the static Currentitem
            // through this instance.
            DataContext = this;
        }

        public static void ReadSafety(List<string> Safetylines)
        {
            SafetyItem safetyitem = new SafetyItem();
            if (Safetylines.Count == 0)
            {
                safetyitem.Nodata = true;
                Currentitem = safetyitem;
                return;
            };

            // Same layout as coding blocks: vertical-tab separated, first piece dropped, at least
            // one entry required.
            List<string> Safetys = Safetylines[0].Split('\u000b').ToList();
            Safetys.RemoveAt(0);
            // Sorting by text puts any "00" title entry first before the title check.
            Safetys = Safetys.OrderBy(o => o).ToList();
            if (Safetys[0].StartsWith("00"))
            {
                // The title is the second semicolon field, so "00;Title" gives "Title"; a title
                // entry with no semicolon throws here.
                safetyitem.Titel = Safetys[0].Split(';')[1];
                Safetys.RemoveAt(0);
            }
            foreach (string line in Safetys)
            {
                string[] splitLine = line.Split(';');
                TextItem textitem = new TextItem();
                textitem.Text = splitLine[1];
                // Only the field count decides this: "01;Text" is a normal entry and "01;Text;x"
                // is a user entry.
                textitem.User = splitLine.Length > 2;
                // User entries are hidden unless LabelFile.UseUndoc when Registration.UC is set.
                if (textitem.User & Registration.UC)
                {
                    if (LabelFile.UseUndoc) safetyitem.Items.Add(textitem);
                }
                else
                {
                    safetyitem.Items.Add(textitem);
                }
            }
            Currentitem = safetyitem;
        }
    }
    public class SafetyItem
    {
        public bool Nodata { get; set; }
        public string Titel { get; set; }

        public List<TextItem> Items { get; set; } = new List<TextItem>();
    }
    public class TextItem
    {
        public string Text { get; set; }
        public bool User { get; set; }
    }
}
