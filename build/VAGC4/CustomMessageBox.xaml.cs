using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace WPFApp
{
    /// <summary>
    /// Berichtvenster met tekst, titel, icoon en drie knoppen met eigen teksten; sluiten geeft None
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        public enum CustomMessageBoxButtons { AbortRetryIgnore }
        public enum CustomMessageBoxIcon { Question }
        public enum CustomMessageBoxResult { None, Button1, Button2, Button3 }

        /// <summary>
        /// Stays None when the window is closed without pressing a button, so callers get None for
        /// the close box.
        /// </summary>
        private CustomMessageBoxResult result = CustomMessageBoxResult.None;

        public CustomMessageBox()
        {
            InitializeComponent();
        }

        public static CustomMessageBoxResult Show(string text, string caption, CustomMessageBoxButtons buttons, CustomMessageBoxIcon icon, params string[] buttontexts)
        {
            var box = new CustomMessageBox() { Title = caption, Owner = Application.Current?.MainWindow };
            box.MessageText.Text = text;
            box.IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // standaardteksten van AbortRetryIgnore, vervangen door de meegegeven teksten
            string[] texts = { "Abort", "Retry", "Ignore" };
            Button[] knoppen = { box.Button1, box.Button2, box.Button3 };
            for (int i = 0; i < knoppen.Length; i++)
                knoppen[i].Content = i < buttontexts.Length ? buttontexts[i] : texts[i];
            box.ShowDialog();
            return box.result;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The result is parsed from the button's Name, so the three buttons must keep names
            // equal to the enum members; any other name throws here.
            result = (CustomMessageBoxResult)Enum.Parse(typeof(CustomMessageBoxResult), ((Button)sender).Name);
            Close();
        }
    }
}
