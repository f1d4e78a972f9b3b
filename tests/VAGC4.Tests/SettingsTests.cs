using System;
using System.IO;
using DordeVio;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// instellingen bewaard en opnieuw geladen via SettingsIO
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void Settings_saved_and_loaded_keep_the_user_values()
        {
            // A fresh folder per run with a trailing separator, because SettingsPath is compared
            // with this exact text.
            string folder = Path.Combine(Path.GetTempPath(), "vagc4-settings-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            try
            {
                // Constructing Settings and Settings2 loads the folder's values into their static
                // properties.
                new Settings(folder);
                new Settings2(folder, null);
                Settings.Logpath = "/logs/vcds";
                Settings.Debugpath = "/logs/debug";
                Settings.TabVisible = 0x25;
                Settings.Window = "Maximized,700,1000,10,20";
                Settings.Recentlogs = 7;
                Settings.UseLastlog = true;
                Settings2.UserName = "tester";
                Settings.Save();

                // Every value is overwritten before the reload, so the asserts can only pass if
                // the values come back from the saved file.
                Settings.Logpath = null;
                Settings.Debugpath = null;
                Settings.TabVisible = 255;
                Settings.Window = null;
                Settings.Recentlogs = 15;
                Settings.UseLastlog = false;
                Settings2.UserName = null;
                new Settings(folder);
                new Settings2(folder, null);

                Assert.Equal("/logs/vcds", Settings.Logpath);
                Assert.Equal("/logs/debug", Settings.Debugpath);
                Assert.Equal(0x25, Settings.TabVisible);
                Assert.Equal("Maximized,700,1000,10,20", Settings.Window);
                Assert.Equal(7, Settings.Recentlogs);
                Assert.True(Settings.UseLastlog);
                Assert.Equal("tester", Settings2.UserName);
                Assert.Equal(folder, Settings2.SettingsPath);
            }
            finally
            {
                // The folder is removed even when an assert fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
