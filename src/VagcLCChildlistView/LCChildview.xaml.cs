/*
 * Handles edits in one long-coding child row: a check box, combo box or text box writes a new
 * CurrentValue into the ChildItem at the control's Tag index in LCChildListView.Childs, raises
 * ChildItem.CurrentValueChanged, and has LCMasterListView recount the selected master.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VagcCoding.Child;

namespace VagcLCChildlistView
{
    /// <summary>
    /// Interaction logic for LCChildview.xaml
    /// </summary>
    public partial class LCChildview : UserControl
    {
        /// <summary>
        /// Static, so shared by every row, and only ever set to true: after the first mouse or key
        /// press on any combo box, each later selection change also recounts the master.
        /// </summary>
        private static bool UserInput = false;

        public LCChildview()
        {
            InitializeComponent();
        }

        #region [GUI]

        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox check = (CheckBox)sender;
            int tag = (int)check.Tag;
            ChildItem ci = LCChildListView.Childs[tag];
            // A checked box contributes the child's Value, an unchecked one 0.
            ci.CurrentValue = ci.IsChecked ? ci.Value : 0;

            VagcMasterlistView.LCMasterListView.CountMaster(VagcMasterlistView.LCMasterListView.Currentselected);
            ChildItem.CurrentValueChanged?.Invoke(ci, EventArgs.Empty);
        }

        public void Cmbchild_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any failure is swallowed, for example a Tag that is not an int, or a cleared
            // selection that leaves SelectedItem null.
            try
            {
                ComboBox cb = (ComboBox)sender;
                int tag = (int)cb.Tag;
                ChildItem ci = LCChildListView.Childs[tag];
                ChildComboItem cbi = (ChildComboItem)cb.SelectedItem;
                ci.CurrentValue = cbi.Value;

                ChildItem.CurrentValueChanged?.Invoke(ci, EventArgs.Empty);
                if(UserInput)
                {
                    VagcMasterlistView.LCMasterListView.CountMaster(VagcMasterlistView.LCMasterListView.Currentselected);
                }
            }
            catch { }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if(!string.IsNullOrEmpty(tb.Text))
            {
                // The Tag holds the child's position in Childs. Text that is not a whole number is
                // left unread.
                ChildItem ci = LCChildListView.Childs[(int)tb.Tag];
                if(!long.TryParse(tb.Text, out long value))
                {
                    return;
                }
                // The flag is stored before the check, so it clears again once a value within
                // GroupboxMaxValue is typed; a value above it is refused and CurrentValue keeps
                // its old value.
                ci.Maxerror = value > ci.GroupboxMaxValue;
                if(ci.Maxerror)
                {
                    System.Windows.MessageBox.Show("Value " + tb.Text + " is too big,\r\nmaximum value is " + ci.GroupboxMaxValue + ".");
                    return;
                }
                ci.CurrentValue = value;
                // Example: typing 5 with Resolution 2 gives CurrentValue 5 and Value 10.
                ci.Value = (value * ci.Resolution);
                ChildItem.CurrentValueChanged?.Invoke(ci, EventArgs.Empty);

                VagcMasterlistView.LCMasterListView.CountMaster(VagcMasterlistView.LCMasterListView.Currentselected);
            }
        }

        private void Cmbchild_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            UserInput = true;
            e.Handled = false;
        }

        private void Cmbchild_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UserInput = true;
            e.Handled = false;
        }
        #endregion
    }
}
