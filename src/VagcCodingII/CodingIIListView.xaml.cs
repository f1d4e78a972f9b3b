/*
 * Builds one Coding2Item from raw coding lines and publishes it through the static Currentitem
 * property, which WPF bindings read. ReadCodingII parses only the first line, takes an optional
 * title, filters user entries by registration and label-file flags, and then assigns the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SymeTia;
using VagcLabelFile;

namespace VagcCodingII
{
    public partial class CodingIIListView : UserControl
    {
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        private static void OnStaticPropertyChanged(string propertyName)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        private static Coding2Item _currentitem = new Coding2Item();
        public static Coding2Item Currentitem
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

        public CodingIIListView()
        {
            InitializeComponent();
            DataContext = this;
        }

        public static void ReadCodingII(List<string> CodingIIlines)
        {
            Coding2Item codingiiitem = new Coding2Item();
            // An empty list still publishes an item, flagged Nodata, so the view can show that
            // nothing was read.
            if (CodingIIlines.Count == 0)
            {
                codingiiitem.Nodata = true;
                Currentitem = codingiiitem;
                return;
            };
            // The line is split on vertical tab, and the piece before the first tab is dropped.
            // Example: "x<VT>00;Title<VT>01;Foo<VT>02;Bar;u" gives the title Title, plus item Foo
            // with User false and item Bar with User true.
            List<string> Codings = CodingIIlines[0].Split('\u000b').ToList();
            Codings.RemoveAt(0);

            if (Codings[0].StartsWith("00"))
            {
                codingiiitem.Titel = Codings[0].Split(';')[1];
                Codings.RemoveAt(0);
            }
            foreach (string line in Codings)
            {
                string[] splitLine = line.Split(';');
                TextItem textitem = new TextItem();
                textitem.Text = splitLine[1];
                // An entry with a third semicolon field counts as a user entry.
                textitem.User = splitLine.Length > 2;
                // When both flags are true, the entry is kept only if LabelFile.UseUndoc is set;
                // otherwise it is always kept.
                if (textitem.User & Registration.UC)
                {
                    if (LabelFile.UseUndoc) codingiiitem.Items.Add(textitem);
                }
                else
                {
                    codingiiitem.Items.Add(textitem);
                }
            }
            Currentitem = codingiiitem;
        }
    }

    public class Coding2Item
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
