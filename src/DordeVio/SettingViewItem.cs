/*
 * Plain data holder for one settings view entry: caption, tag, image and enabled, checked and
 * hit-test flags.
 */
namespace DordeVio
{
    public class SettingViewItem
    {
        public string Caption { get; set; }
        public int Tag { get; set; }
        public bool Enabled { get; set; }

        public bool HitTest { get; set; } = true;
        public bool Checked { get; set; }
        public string Image { get; set; }
    }
}
