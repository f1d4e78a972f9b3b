/*
 * Shows the assembly version of the main executable and of each companion library in the
 * application folder, as bindable properties of the view itself.
 */
using System.Reflection;
using System.Windows.Controls;

namespace VagcAppVersions
{
    /// <summary>
    /// Interaction logic for AppversionsView.xaml
    /// </summary>
    public partial class AppversionsView
    {
        /// <summary>
        /// Property initializers run before the constructor body, so every file is loaded with
        /// Assembly.LoadFile when the view is created, and a missing or unloadable file makes the
        /// constructor throw. Each path is the Applicationpath setting with a file name appended
        /// directly, so that setting must end with a separator.
        /// </summary>
        public string Applicationversion { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "VAGC4.exe").GetName().Version.ToString();
        public string Datadll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "vagcdata.dll").GetName().Version.ToString();
        public string Codingdll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Vagccoding.dll").GetName().Version.ToString();
        public string Labeldll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Vagclabelfile.dll").GetName().Version.ToString();
        public string Logdll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Vagclogfile.dll").GetName().Version.ToString();
        public string Settingsdll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Dordevio.dll").GetName().Version.ToString();
        public string Toolsdll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Vagctools.dll").GetName().Version.ToString();
        public string Updatedll { get; set; } = Assembly.LoadFile(DordeVio.Settings.Applicationpath + "Vagcautoupdate.dll").GetName().Version.ToString();

        public AppversionsView()
        {
            InitializeComponent();
            // The view is its own DataContext, so the XAML binds straight to these properties.
            DataContext = this;
        }
    }
}
