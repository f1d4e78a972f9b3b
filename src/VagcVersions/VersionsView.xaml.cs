/*
 * Fills the version panel from the static Versions values. Each stored long version has the form
 * 'x/y': the part before the slash is shown as the program version and the part after it as the
 * data version.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace VagcVersions
{
    public partial class VersionsView
    {
        public VersionsView()
        {
            var version = new Versions();
            InitializeComponent();
            // Versions has no change notification, so the static values are set before DataContext
            // is assigned and the bindings first read them.
            this.SetVersions();
            DataContext = version;
        }

        public void SetVersions()
        {
            string[] ve;
            
            // Ecu and Data must contain a '/', or ve[1] throws; Extdata and Optdata only need to
            // be non-null.
            ve = Versions.Ecu.Split('/');
            Versions.Ecutooltip = "Long version: " + Versions.Ecu;
            Versions.Ecuprogversion = ve[0];
            Versions.Ecuaddresses = VagcData.Ecu.Ecu.Eculist.Count.ToString();
            Versions.Ecuversion = ve[1];
            
            ve = Versions.Data.Split('/');
            Versions.Datatooltip = "Long version: " + Versions.Data;
            Versions.Dataprogversion = ve[0];
            Versions.Dataversion = ve[1];
            
            ve = Versions.Extdata.Split('/');
            ExtraVersion.Content = Versions.Extdataview;
            ExtraVersion.ToolTip = $@"Long version: {Versions.Extdata}";
            ExtraAppVersion.Content = ve[0];
            ExtraLines.Content = Versions.ExtdataLines;
            
            ve = Versions.Optdata.Split('/');
            OptionVersion.Content = Versions.Optdataview;
            OptionVersion.ToolTip = $@"Longversion: {Versions.Optdata}";
            OptionAppVersion.Content = ve[0];
            OptionLines.Content = Versions.OptdataLines;

            // Data2 is optional; when it is null the panel shows 'N/A' and the program version is
            // left unset.
            if (Versions.Data2 != null)
            {
                ve = Versions.Data2.Split('/');
                Data2Version.Content = Versions.Data2view;
                Data2AppVersion.Content = ve[0];
            }
            else
                Data2Version.Content = "N/A";
        }
    }
}
