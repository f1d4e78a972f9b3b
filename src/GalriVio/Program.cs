/*
 * Reads the install values kept under one current-user registry key and turns them into an
 * encrypted license string. If a SetupID value exists, it is copied to Settings and deleted when
 * 36 characters or shorter, and a license is then built; otherwise ReadLicense decides whether to
 * build one. BuildLicense needs the License value to hold a 10-character install date, sets the
 * expiry 14 days later, and writes password, ciphertext and padding back into that value as hex.
 * Any exception ends the run without output.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using CommonFunctions;

namespace GalriVio
{
    internal class Program
    {
        private static string Regkey { get; } = @"HKEY_CURRENT_USER\System\C721353B-DC3F-4010-8CA3-CFD0982A9B6C";
        private static string Serial { get; set; }
        private static string ProgamId { get; set; }
        private static string Key { get; set; }
        private static string SetupId { get; set; }
        private static string Installdate { get; set; }
        private static string Expdate { get; set; }
        private static int PcId { get; } = WMI.GetPcID();
        /// <summary>
        /// Read once when the type initializes; BuildLicense overwrites it after it writes the
        /// registry.
        /// </summary>
        private static string license = (string)Registry.GetValue(Regkey, "License", null);

        private static void Main(string[] args)
        {
            try
            {
                SetupId = (string)Registry.GetValue(Regkey, "SetupID", null);
                if (SetupId != null)//bestaat de sleutel
                {
                    CheckRegistry();//ja dan controleren
                }
                else
                {
                    if (!ReadLicense())
                    {
                        BuildLicense();// maak nieuwe sleutel
                        ReadLicense();
                    }
                }
            }
            catch { }
        }

        private static bool ReadLicense()
        {
            // ReadDaldelorReg returns null for a missing or unreadable value, and indexing that
            // null throws into Main's catch; this method returns false, after logging, when the
            // first field equals PcId.
            if (License.ReadDaldelorReg(license)[0] == PcId.ToString())
            {
                string lfn = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\{" + SetupId + "}\\Setup.log";
                var lg = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + " Init Setup DALDELOR" + "\r\n";
                File.AppendAllText(lfn, lg);
                return false;
            }
            return true;
        }

        private static void CheckRegistry()
        {
            // A GUID written without braces is 36 characters long.
            if (SetupId.Length <= 36)//is het een daldelor oude waarde
            {
                string t = (string)Registry.GetValue(Regkey, "Settings", null);
                if (string.IsNullOrEmpty(t) || t != SetupId)//geen setup of andere waarde als setupId
                {
                    Registry.SetValue(Regkey, "Settings", SetupId);
                }

                using (var key = Registry.CurrentUser.OpenSubKey(@"System\C721353B-DC3F-4010-8CA3-CFD0982A9B6C", true))
                {
                    key.DeleteValue("SetupID");//SetupId is niet geldig, wis
                }
            }

            BuildLicense();
        }

        /// <summary>
        /// bouwt de licentie regel
        /// </summary>
        private static void BuildLicense()
        {
            new Password(10);
            string password = Password.Cryptostring;
            // The result is 0-8, a single digit, because ReadDaldelorReg reads the last character
            // as that digit.
            int padds = new Random().Next(0, 9);

            Installdate = license.ToString().Trim();

            // Only a 10-character value such as a dd/MM/yyyy date becomes a license, and
            // DateTime.Parse uses the current culture.
            if (Installdate.Length == 10)
            {
                while (string.IsNullOrEmpty(password) && password.Length != 34)
                {
                    password = Password.Cryptostring;
                }
                // Stores password length + padds as a character code so the reader can find where
                // the password ends.
                var padd2 = Common.Chr(password.Length + padds);

                DateTime r = DateTime.Parse(Installdate);
                r = r.AddDays(14);
                Expdate = r.ToString("dd/MM/yyyy");

                Serial = Encryption.ValueToKey(PcId);
                ProgamId = License.CreatePid(WMI.SerialToBytes(Serial));
                Key = License.CreateKey(Serial, ProgamId, SetupId);

                // PcId must stay the first field because ReadLicense compares it.
                var lictext = Encryption.Encrypt(PcId.ToString() + "\t" + Key + "\t" + Installdate + "\t" + SetupId + "\t" + Expdate + "\t" + Serial + "\t" + ProgamId,
                    password);

                var code = License.DaldelorLicToReglic(password + lictext + padd2 + padds.ToString());

                Registry.SetValue(Regkey, "License", code);
                license = code;
            }
        }
    }
}
