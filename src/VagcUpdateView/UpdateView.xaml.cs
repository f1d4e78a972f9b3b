/*
 * Shows the running version and whether an update is installed or available, using
 * `AutoUpdater.Updateitem`. It binds to `Settings.settings` and steps `UpdateInterval` within 0 to
 * 100.
 */
using System.Windows;
using System.Windows.Controls;
using VagcAutoUpdater;

namespace VagcUpdateView
{
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();

            UpdateItem updateitem = AutoUpdater.Updateitem;

            this.Curver.Text = VagcVersions.Versions.AppText;
            // Equal local and remote versions give "INSTALLED" regardless of the flags. Otherwise
            // the text is "YES" only when both `CanUpdate` and `UpdateExist` are true.
            this.Isready.Text =         updateitem.LocalVersion == updateitem.RemoteVersion ? "INSTALLED" : 
                                        updateitem.CanUpdate && updateitem.UpdateExist ? "YES" : "NO";
            DataContext = DordeVio.Settings.settings;
        }
        private void PlusDays_Click(object sender, RoutedEventArgs e)
        {
            // The limit lives here, not in the setter; the setter's notification refreshes the
            // bound value.
            if (DordeVio.Settings.UpdateInterval < 100) DordeVio.Settings.UpdateInterval++;
        }

        private void MinDays_Click(object sender, RoutedEventArgs e)
        {
            if (DordeVio.Settings.UpdateInterval > 0) DordeVio.Settings.UpdateInterval--;
        }

    }
}
