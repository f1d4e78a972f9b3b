using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// GalriVio schrijft het trial licentierecord in het register (onder Mono in ~/.mono/registry)
    /// </summary>
    public class GalriVioTests : IDisposable
    {
        /// <summary>
        /// Regkey and Subkey name the same key. Registry.GetValue and SetValue need the hive
        /// prefix; CreateSubKey under CurrentUser takes the path without it.
        /// </summary>
        const string Regkey = @"HKEY_CURRENT_USER\System\C721353B-DC3F-4010-8CA3-CFD0982A9B6C";
        const string Subkey = @"System\C721353B-DC3F-4010-8CA3-CFD0982A9B6C";
        static readonly string[] Names = { "SetupID", "License", "Settings" };
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        readonly Assembly galrivio = typeof(GalriVio.Password).Assembly;
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// The tests change the real registry of the current user, so the three values are saved
        /// here and Dispose puts the user's own record back.
        /// </summary>
        public GalriVioTests()
        {
            // de installatiedatum staat er als dd/MM/yyyy, zoals op een Belgische pc
            CultureInfo.CurrentCulture = new CultureInfo("nl-BE");
            foreach (string name in Names)
                saved[name] = Registry.GetValue(Regkey, name, null);
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = culture;
            foreach (string name in Names)
            {
                // A value that did not exist before the test is deleted, not left behind.
                if (saved[name] != null)
                    Registry.SetValue(Regkey, name, saved[name]);
                else
                    Delete(name);
            }
        }

        static void Delete(string name)
        {
            // CreateSubKey opens the key or creates it, so DeleteValue also works when the key is
            // missing; false keeps a missing value from throwing.
            using (var key = Registry.CurrentUser.CreateSubKey(Subkey))
                key.DeleteValue(name, false);
        }

        /// <summary>
        /// start GalriVio via het entry point van zijn assembly; zoals bij een nieuwe start leest Program
        /// License opnieuw uit het register (de registercache van Mono geldt per proces)
        /// </summary>
        void RunGalriVio()
        {
            // The license field is static, so it would keep a value set by an earlier test in the
            // same process unless it is reset from the registry here.
            galrivio.GetType("GalriVio.Program").GetField("license", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Registry.GetValue(Regkey, "License", null));
            // The entry point takes the string[] args; an empty array starts it without arguments.
            galrivio.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        /// <summary>
        /// leest het licentierecord met GalriVio's eigen License.ReadDaldelorReg
        /// </summary>
        List<string> ReadLicense()
        {
            var code = (string)Registry.GetValue(Regkey, "License", null);
            return (List<string>)galrivio.GetType("GalriVio.License").GetMethod("ReadDaldelorReg").Invoke(null, new object[] { code });
        }

        int PcId() => (int)galrivio.GetType("GalriVio.WMI").GetMethod("GetPcID").Invoke(null, null);

        [Fact]
        public void Setup_writes_the_trial_licence_record()
        {
            // A SetupID in braces stays in SetupID; the next test uses one without braces, which
            // moves to Settings.
            const string setupid = "{5A1B2C3D-4E5F-4061-8273-94A5B6C7D8E9}";
            Delete("Settings");
            Registry.SetValue(Regkey, "SetupID", setupid);
            Registry.SetValue(Regkey, "License", "01/02/2026");

            RunGalriVio();

            List<string> record = ReadLicense();
            Assert.NotNull(record);
            Assert.Equal(PcId().ToString(), record[0]);
            Assert.Equal("01/02/2026", record[2]);
            Assert.Equal(setupid, record[3]);
            // The trial end is the install date plus 14 days: 01/02/2026 gives 15/02/2026.
            Assert.Equal("15/02/2026", record[4]);
            Assert.Equal(setupid, Registry.GetValue(Regkey, "SetupID", null));
            Assert.Null(Registry.GetValue(Regkey, "Settings", null));
        }

        [Fact]
        public void Old_setup_id_moves_to_settings()
        {
            const string setupid = "5A1B2C3D-4E5F-4061-8273-94A5B6C7D8E9";
            Delete("Settings");
            Registry.SetValue(Regkey, "SetupID", setupid);
            Registry.SetValue(Regkey, "License", "20/11/2026");

            RunGalriVio();

            Assert.Equal(setupid, Registry.GetValue(Regkey, "Settings", null));
            Assert.Null(Registry.GetValue(Regkey, "SetupID", null));
            List<string> record = ReadLicense();
            Assert.NotNull(record);
            Assert.Equal(PcId().ToString(), record[0]);
            Assert.Equal("20/11/2026", record[2]);
            Assert.Equal(setupid, record[3]);
            // 20/11/2026 plus 14 days gives 04/12/2026, across the month end.
            Assert.Equal("04/12/2026", record[4]);
        }
    }
}
