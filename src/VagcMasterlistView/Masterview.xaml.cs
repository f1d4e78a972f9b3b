/*
 * Blocks mouse presses on disabled entries.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace VagcMasterlistView
{
    /// <summary>
    /// Interaction logic for Masterview.xaml
    /// </summary>
    public partial class Masterview : UserControl
    {
        public Masterview()
        {
            InitializeComponent();
        }

        #region [GUI]

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border border = (Border)sender;
            // Marking the press handled stops it from bubbling to parent handlers that ignore
            // handled events.
            if(!border.IsEnabled)
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
