/*
 * Builds the settings page's checkbox lists and turns their clicks into setting changes. The
 * constructor binds the view to itself and fills three observable collections: base tabs, extra
 * tabs and compare markers. Each tab item's `Tag` is one bit of `Settings.TabVisible`, its
 * `Checked` state is read from that bit, and `Registration` flags decide whether it is enabled.
 * Tab clicks flip the bit and pass the new mask to `TabcontrolProps.SetTabs`. Compare and hide-log
 * clicks write their boolean settings directly.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CommonFunctions;
using VagcLabelFile;
using SymeTia;
using DordeVio;

namespace DordeVioView
{
    public partial class SettingsView : UserControl
    {
        public ObservableCollection<SettingViewItem> SettingsBaselist { get; set; } =
                            new ObservableCollection<SettingViewItem>();
        public ObservableCollection<SettingViewItem> SettingsExtralist { get; set; } =
                            new ObservableCollection<SettingViewItem>();
        public ObservableCollection<SettingViewItem> SettingsCompairelist { get; set; } =
                            new ObservableCollection<SettingViewItem>();
        /// <summary>
        /// Copied once when the view is created; later changes to `Settings.HidelogB`, including
        /// those from `CheckBoxHidelogb_Click`, do not update it.
        /// </summary>
        public bool hidelogb { get; set; } = DordeVio.Settings.HidelogB;

        public SettingsView()
        {
            InitializeComponent();
            // The view is its own DataContext, so the XAML binds to the three collections. Because
            // they are observable, items added afterwards still appear.
            DataContext = this;
            BuildsCheckboxList();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // `Tag` must hold a boxed int or the unboxing cast throws.
            int nummer = (int)((CheckBox)sender).Tag;
            // Subtracts the bit when `Common.And` reports it set and adds it otherwise, which
            // toggles it for a single-bit tag. Example: mask 255 with tag 0x10 gives 239, and a
            // second click gives 255 again.
            Settings.TabVisible +=  Common.And(Settings.TabVisible , nummer) ? -nummer : nummer;
            TabcontrolProps.SetTabs(Settings.TabVisible);
        }
        private void CheckBoxCompaire_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // These tags (0x2, 0x4) only pick the setting to change here; they are not
            // `TabVisible` bits. Other tags are ignored.
            switch ((int)cb.Tag)
            {
                case 0x2:
                    Settings.EqualVisible = cb.IsChecked.Value;
                    break;
                case 0x4:
                    Settings.NotEqualVisible = cb.IsChecked.Value;
                    break;
                default:
                    break;
            }
        }
        private void CheckBoxHidelogb_Click(object sender, RoutedEventArgs e)
        {
            DordeVio.Settings.HidelogB = ((CheckBox)sender).IsChecked.Value;
        }

        private void BuildsCheckboxList()
        {
            SettingViewItem item = new SettingViewItem();
            // Tag 0 leaves `TabVisible` unchanged even if `CheckBox_Click` runs for this item,
            // since adding or subtracting 0 has no effect.
            item.Caption = "Code (Always visible)";
            item.Checked = true;
            item.HitTest = false;
            item.Enabled = true;
            item.Tag = 0;
            SettingsBaselist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Adaptation";
            item.Enabled = Registration.V4;
            item.Checked = Common.And(Settings.TabVisible, 0x1);
            item.Tag = 0x1;
            SettingsBaselist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Secutiy Acces";
            item.Enabled = Registration.V4;
            item.Checked = Common.And(Settings.TabVisible, 0x4);
            item.Tag = 0x4;
            SettingsBaselist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Coding II";
            item.Enabled = Registration.V4;
            item.Checked = Common.And(Settings.TabVisible, 0x8);
            item.Tag = 0x8;
            SettingsBaselist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Logfile(s)";
            item.Enabled = Registration.V4;
            item.Checked = Common.And(Settings.TabVisible, 0x10);
            item.Tag = 0x10;
            SettingsBaselist.Add(item);

            item = new SettingViewItem();
            // The bit values do not follow list order: the base list uses 0x1, 0x4, 0x8 and 0x10,
            // and this list uses 0x2, 0x40, 0x20, 0x200, 0x400, 0x80 and 0x100.
            item.Caption = "UDS";
            item.Enabled = Registration.UDS;
            item.Checked = Common.And(Settings.TabVisible, 0x2);
            item.Tag = 0x2;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Engine data";
            item.Enabled = Registration.ABS;
            item.Checked = Common.And(Settings.TabVisible, 0x40);
            item.Tag = 0x40;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "ABS data";
            item.Enabled = Registration.ABS;
            item.Checked = Common.And(Settings.TabVisible, 0x20);
            item.Tag = 0x20;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "VAG PR-codes";
            item.Enabled = Registration.PR;
            item.Checked = Common.And(Settings.TabVisible, 0x200);
            item.Tag = 0x200;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "VCDS Changing logs";
            item.Enabled = Registration.UDS;
            item.Checked = Common.And(Settings.TabVisible, 0x400);
            item.Tag = 0x400;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Measering Blocks (ToDo)";
            // Disabled, yet still shown checked when its bit is set, which is the case for 0x80
            // under the default mask of 255.
            item.Enabled = false;
            item.Checked = Common.And(Settings.TabVisible, 0x80);
            item.Tag = 0x80;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Output tests (ToDo)";
            item.Enabled = false;
            item.Checked = Common.And(Settings.TabVisible, 0x100);
            item.Tag = 0x100;
            SettingsExtralist.Add(item);

            item = new SettingViewItem();
            item.Caption = "Equalsign visible";
            item.Enabled = true;
            item.Checked = DordeVio.Settings.EqualVisible;
            item.Image = "/images/ok16nb.png";
            // Matches case 0x2 in `CheckBoxCompaire_Click`, so it maps to `EqualVisible`.
            item.Tag = 0x2;
            SettingsCompairelist.Add(item);

            item = new SettingViewItem();
            item.Caption = "NOT Equalsign visible";
            item.Enabled = true;
            item.Image = "/images/cancel16n.png";
            item.Checked = DordeVio.Settings.NotEqualVisible;
            item.Tag = 0x4;
            SettingsCompairelist.Add(item);
        }
    }
}
