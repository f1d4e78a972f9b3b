/*
 * Loads the license stored in the registry, decrypts it into a RegContent record, checks it
 * against this machine and installation, and sets the static Registration flags from the option
 * bits it carries. ReadSetupString must run first: it stores RegKey, creates the shared regcontent
 * and fills it through ReadRegLicense and ReadRegReg. ReadRegistration then compares the recorded
 * machine number and runs CheckProductID and CheckSetup, which add bits to
 * Registration.ErrorLevel. Only when none are set does it call GetOptions, which takes the option
 * value from CheckDate. InsertLicenseKey reads a license file, validates it against the running
 * Registration values, writes it to the registry and reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using Microsoft.Win32;

namespace SymeTia
{
    public class RegistrationRead
    {
        
        /// <summary>
        /// Created once by the first ReadSetupString call and filled by ReadRegReg. The other
        /// methods read it, so calling them before that throws NullReferenceException.
        /// </summary>
        static RegContent regcontent;

        public static string Daldelor { get; set; }
        public static string RegKey { get; set; }
        /// <summary>
        /// Read contents of Installation Key
        /// </summary>
        /// <param name="regkey">Register Key</param>
        /// <returns>settings string</returns>
        public static string ReadSetupString(string regkey)
        {
            // Only the first call records regkey and loads the license; later calls just read the
            // Settings value.
            if (regcontent == null)
            {
                RegKey = regkey;
                regcontent = new RegContent();
                ReadRegLicense();
            }
            // Registry.GetValue returns null when the key or value is missing, and ToString then
            // throws.
            return Registry.GetValue(regkey, "Settings", null).ToString();


 }
        /// <summary>
        /// Read Registry License and put it in properties
        /// </summary>
        /// <returns>RegContent</returns>
        public static RegContent ReadRegLicense()
        {
            // The License value holds the license as space-separated hex bytes. Twenty characters
            // or fewer count as no license, which leaves regcontent unfilled and returns null.
            Daldelor = Registry.GetValue(RegKey, "License", null).ToString();
            if (Daldelor.Length > 20)
            {
                ReadRegReg(ReglicToDaldelorLic(Daldelor), regcontent);
                return regcontent;

            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Check Options of License
        /// </summary>
        /// <param name="key">Registered License Key</param>
        /// <returns>true if correct</returns>
        static bool Checkoptions(string key)
        {
            // The key's value must exceed the sum of the serial, product id and setup values by an
            // option code. After removing 0x800, or else 0x400, as And reports them, 4 to 252 must
            // remain. Example: 3000 - (1000+500+400) = 1100 = 0x400 + 76, and 76 passes.
            int kc = Encryption.KeyToValue(Registration.Pid.Substring(0, 32));
            int Setup= ReadSetupValue();
            int op =CheckKey(key) ;


            op = op - (CheckKey(regcontent.Serial) + kc+Setup);
            int extra = (CommonFunctions.Common.And(op, 0x800) ? 0x800 : (CommonFunctions.Common.And(op, 0x400) ? 0x400 : 0));
            op = op - extra;
            return (op >= 0b100 && op <= 0b11111100);

        }

        /// <summary>
        /// Get Options from License key
        /// </summary>
        /// <param name="key">Registered License Key</param>
        /// <returns>true if correct</returns>
        public static bool GetOptions(string key)
        {
            // CheckDate also sets Registered, FreeRegistered and Demo, so those flags are current
            // for the tests below. A 0 with neither registration flag means an expired demo.
            int cklength = CheckDate(key);
            if (cklength == 0 && !Registration.FreeRegistered && !Registration.Registered) {
                MessageBox.Show("Demotime expired...", "DALDELOR", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                 return false;
            }
            if (Registration.ErrorLevel == 0)
            {
             // Removes the registration bit CheckDate found, leaving the option bits. Example: a
             // running demo returns 2, which sets Demo and, through it, Twolog and V4, while the
             // other flags and FullOption stay false.
             int extra = (Registration.Registered ? 0x800 : (Registration.FreeRegistered ? 0x400 : 0));
                cklength = cklength - extra;
                // FullOption needs the value to reach 508 (0b0111111100), for example bits 4
                // through 256 all set.
                Registration.FullOption = (cklength >= 0b0111111100 ? true : false);
                Registration.Demo      = (CommonFunctions.Common.And(cklength, 0b0000000010)?true:false);
                // Non-short-circuit bool OR, so demo mode turns on Twolog and V4 whatever their
                // own bits say.
                Registration.Twolog    = (CommonFunctions.Common.And(cklength, 0b0000000100)|Registration.Demo);
                Registration.V4        = (CommonFunctions.Common.And(cklength, 0b0000001000)|Registration.Demo);
                Registration.ABS       = (CommonFunctions.Common.And(cklength, 0b0000010000)?true:false);
                Registration.UC        = (CommonFunctions.Common.And(cklength, 0b0000100000)?true:false);
                Registration.PR        = (CommonFunctions.Common.And(cklength, 0b0001000000)?true:false);
                Registration.UDS       = (CommonFunctions.Common.And(cklength, 0b0010000000)?true:false);
                Registration.MB        = (CommonFunctions.Common.And(cklength, 0b0100000000)?true:false);

                return true;

            }
            else
            {
                // The message appears only for a registered license whose ErrorLevel carries more
                // than the mismatch bit 1. False is returned either way.
                if (Registration.FreeRegistered||Registration.Registered)
                {
                    if (Registration.ErrorLevel > 1)
                    {
                        MessageBox.Show("Pc registration does not match license. Ask for new license!");
                    }
                }
                return false;
            }

        }
        /// <summary>
        /// Returns, in local time, the Date header of an HTTP response. Any failure, including no
        /// network or a missing Date header, falls back to DateTime.Now. Only headers are read, and
        /// .Result blocks the caller until they arrive.
        /// </summary>
        static DateTime GetCurrentTime()
        {

            using (var httpClient = new HttpClient())
            {
                try
                {

                    HttpResponseMessage response = httpClient.GetAsync("https://google.com", HttpCompletionOption.ResponseHeadersRead).Result;
                    DateTimeOffset utcDateTime = response.Headers.Date.Value;
                    DateTime ret = utcDateTime.UtcDateTime;
                    ret = ret.ToLocalTime();

                    return ret;
                }
                catch
                {

                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Check for number of Days Demo Fase
        /// </summary>
        /// <param name="key">Registered License Key</param>
        /// <returns>Option value, 2 during demo, 0 when demo is finished</returns>
        public static int CheckDate(string key)
        {
            int kc = Encryption.KeyToValue(Registration.Pid.Substring(0, 32));
            int Setup = ReadSetupValue();
            int op = CheckKey(key) ;
            // The same subtraction as Checkoptions, but against Registration.Serial. The
            // registration bits are read from op and removed from the recomputed value on the next
            // lines.
            op = op - (CheckKey(Registration.Serial)+kc+Setup);
            Registration.Registered = CommonFunctions.Common.And(op, 0x800);
            Registration.FreeRegistered = CommonFunctions.Common.And(op, 0x400);
            op = CheckKey(key) - (CheckKey(Registration.Serial) + kc + Setup) - ( Registration.Registered ? 0x800 : Registration.FreeRegistered ? 0x400:0);

            // A registered key returns its remaining option bits. Otherwise, including free
            // registration, the demo date decides and the result is 2 or 0 whatever bits the key
            // held.
            if (Registration.Registered == true)
            {
                Registration.DemoText =null;
                return op;
            }

            // .Days truncates toward zero, so 1.9 days left shows as 1 and anything under a full
            // day counts as expired. Expdate must already have been set by ReadRegistration.
            int d = (Registration.Expdate - GetCurrentTime()).Days;

            if (d > 0)
            {
                MessageBox.Show("There are " + d.ToString() + " days left for evaluation", "DALDELOR Demo", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                
                // DemoText held the license's expiry field from ReadRegReg, so this line prefixes
                // it with the notice text.
                Registration.DemoText = "Demo licesense valid until " + Registration.DemoText;
     

                Registration.Demo = true;
                // 2 is the demo bit that GetOptions tests.
                return 2;
            }
            else
            {
                Registration.Demo = false;
                Registration.Expired = true;
                return 0;
            }

        }
        /// <summary>
        /// Get setup 
        /// </summary>
        public static void CheckSetup()
        {
            // Compares the registry Settings value with the license's setup folder. A mismatch
            // adds bit 8 and leaves Registration.Setup unchanged.
            if (ReadSetupString(RegKey) != regcontent.SetupFolder)
            {
                Registration.ErrorLevel |= 0b0000001000;
                return;
            }
            Registration.Setup = regcontent.SetupFolder;

        }

        /// <summary>
        /// Get ReadSetupValue
        /// </summary>
        /// <returns>Setupvalue</returns>
        static int ReadSetupValue()
        {
            // Reads the first two ASCII bytes of the setup folder as an unsigned 16-bit value; on
            // little-endian machines "12" gives 0x3231 = 12849. Fewer than two characters throws.
            byte[] src = Encoding.ASCII.GetBytes(regcontent.SetupFolder);
            return BitConverter.ToUInt16(src, 0);

        }

        /// <summary>
        /// Check product ID
        /// </summary>
        public static void CheckProductID()
        {
            // The license serial is recoded by SerialToBytes and summed by GetSerialBytesValue.
            // The first 32 characters of the product id must decode to that sum; otherwise bit 4
            // is added and Registration.Pid is not set.
            int serv = WMI.GetSerialBytesValue(WMI.SerialToBytes(regcontent.Serial));
            if (Encryption.KeyToValue(regcontent.ProductId.Substring(0, 32)) != serv)
            {
                Registration.ErrorLevel |= 0b0000000100;
                return ;
            }
            Registration.Pid = regcontent.ProductId;
        }

        /// <summary>
        /// Convert key to intvalue
        /// </summary>
        /// <param name="key">Registered License Key</param>
        /// <returns>Converted value</returns>
        public static int CheckKey(string key)
        {
            // KeyToValue returns 0 for null, empty or undecodable keys, after an error box in the
            // last case.
            return Encryption.KeyToValue(key);

        }

        /// <summary>
        /// Read Registry key and fille RegContent
        /// </summary>
        /// <param name="daldelor">Daldelor Local License</param>
        /// <param name="regcontent">Reg Record</param>
        /// <returns>true if daldelor succed and regcontent filled</returns>
        static bool ReadRegReg(string daldelor, RegContent regcontent, bool checkinsert=false)
        {
            // Layout of daldelor: the last character is a digit n, and the character before it has
            // code prefix length + n. The prefix is the password, and the text between the prefix
            // and those two characters is the Base64 ciphertext. Example: an ending of "K5" gives
            // 75 - 5 = 70, so characters 0-69 are the password.
            if (daldelor == null) return false;
                int jundecode = Convert.ToInt32(daldelor.Substring((daldelor.Length - 1), 1));
                int first = CommonFunctions.Common.Asc(daldelor.Substring((int)(daldelor.Length - 2), 1)) - jundecode;
                string pass = daldelor.Substring(0, first);
                string list = Encryption.Decrypt(daldelor.Substring(first, daldelor.Length - first - 2), pass);
                // The decrypted text is tab-separated: serial id, key, install date, setup folder,
                // expiry, serial and product id. Fewer than seven fields throw
                // ArgumentOutOfRangeException to the caller.
                List<string> Settings = list.Split('\t').ToList();
                // Insert mode compares the license against the running Registration values (setup
                // case-insensitively) and checks the key's options, without filling regcontent.
                // Registration.Setup must not be null here.
                if (checkinsert)
                {
                if (Registration.Setup.ToUpper() != Settings[3].ToUpper())
                {
                    MessageBox.Show("Error Setup ");
                    return false;
                }
                if (Registration.Serial != Settings[5])
                {
                    MessageBox.Show("Error Serial ");
                    return false;
                }
                if (Registration.Pid != Settings[6])
                {
                    MessageBox.Show("Error Product ID ");
                    return false;
                }
                if (!Checkoptions(Settings[1]))
                {
                    MessageBox.Show("Error Options ");
                    return false;
                }

            }
                else
                { 
                    regcontent.SerialId = Settings[0];
                    regcontent.Key = Settings[1];
                    regcontent.InstallDate = Settings[2];
                    regcontent.SetupFolder = Settings[3];
                    regcontent.ExpireDate = Settings[4];
                    regcontent.Serial = Settings[5];
                    regcontent.ProductId = Settings[6];
                    // DemoText starts as the raw expiry text, and CheckDate later prefixes it.
                    Registration.DemoText = Settings[4];
                }
            return true;
        }


        /// <summary>
        /// Read Registration contents and fill application properties
        /// </summary>
        public static void ReadRegistration()
        {
            if (String.IsNullOrEmpty(regcontent.Key))
            {
                // Without a key, the expiry is parsed even if the machine check below fails. The
                // BE culture decides the date format, and an unparsable date throws
                // FormatException.
                Registration.Expdate = DateTime.Parse(regcontent.ExpireDate,new CultureInfo("BE"));
            }
            // The license records the machine number as decimal text, which must equal the value
            // GetIntSerial computes now.
            if (regcontent.SerialId == WMI.GetIntSerial().ToString())
            {
                if (!(String.IsNullOrEmpty(regcontent.ExpireDate)))
                {
                    Registration.Expdate = DateTime.Parse(regcontent.ExpireDate,new CultureInfo("BE"));
                }
                // Non-short-circuit & evaluates both sides. Serial and Pid are copied only when
                // the license has a serial that differs from the current one.
                if (!(String.IsNullOrEmpty(regcontent.Serial)) & Registration.Serial != regcontent.Serial)
                {
                    Registration.Serial = regcontent.Serial;
                    Registration.Pid = regcontent.ProductId;
                }
                // Reset before the checks so ErrorLevel reflects only their bits.
                Registration.ErrorLevel = 0;
                CheckProductID();
                CheckSetup();
                // Any failed check leaves Key null and skips GetOptions, so the option flags keep
                // their previous values.
                Registration.Key = (Registration.ErrorLevel>0 ? null : regcontent.Key);
                if (Registration.ErrorLevel == 0)
                {
                  GetOptions(Registration.Key);
                }

                
            }
            else
            {
                // On a machine mismatch ErrorLevel becomes 1, or 3 when Registration.Serial also
                // decodes to a different machine number.
                Registration.ErrorLevel = 1;
                int RegSerial = Encryption.KeyToValue(Registration.Serial);
                Registration.ErrorLevel += (WMI.GetIntSerial() != RegSerial?0b0000000010:0);
                MessageBox.Show("The license you have does not match the PC-id", "SymeTia error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }


        }
        /// <summary>
        /// Convert regLic to license
        /// </summary>
        /// <param name="hexstring">converted reglic to local DALDELORLic</param>
        /// <returns></returns>
        public static string ReglicToDaldelorLic(string hexstring)
        {
            // Inverse of the space-separated hex form: each token becomes one byte through
            // HexToByte, and the bytes are read as UTF-8.
            List<byte> Bytes = new List<byte>();
            foreach (string str in hexstring.Split(' ').ToList())
            { Bytes.Add(CommonFunctions.Common.HexToByte(str)); }
            return Encoding.UTF8.GetString(Bytes.ToArray());
        }
        /// <summary>
        /// Install License to registry if succeeded
        /// </summary>
        /// <param name="regkey">Registration key</param>
        /// <param name="username">current windows user</param>
        public static void InsertLicenseKey(string regkey,string username)
        {
            OpenFileDialog OpenLic = new OpenFileDialog() { Filter = "License files (*.lic)|*.lic", InitialDirectory = GetDownloadFolderPath() };
            if (OpenLic.ShowDialog() == true)
            {
                try
                {
                    

                    RegContent regtest = new RegContent();
                    // The file holds Base64 ciphertext encrypted with the user name as password.
                    // Once decrypted, it is the same space-separated hex text kept in the License
                    // value, which is why tokenp is stored unchanged.
                    string tokenp = Encryption.Decrypt(CommonFunctions.Common.ReadText(OpenLic.FileName), username);
                    // The license is validated against the running registration before anything is
                    // written; regtest is only a throwaway target.
                    if (ReadRegReg(ReglicToDaldelorLic(tokenp), regtest, true))
                    {
                        Registry.SetValue(regkey, "License", tokenp);
                        // ReadRegLicense reads License back from RegKey, so it picks up the new
                        // value when regkey and RegKey name the same key.
                        ReadRegLicense();
                        ReadRegistration();
                        Restart();
                        // The log is Setup.log in a folder named after the setup id in braces
                        // under the common application data folder. AppendAllText throws if that
                        // folder does not exist.
                        string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\{" + Registration.Setup + @"}\Setup.log";
                        string logline = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + " Insert License succes" + "\r\n";
                        File.AppendAllText(LogFilePath, logline);

                    }
                    else
                    {
                        MessageBox.Show("This license does not match this installation...", "SymeTia", MessageBoxButton.OK, MessageBoxImage.Error);
                        string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\{" + Registration.Setup + @"}\Setup.log";
                        string logline = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + " Insert License:  license does not match" + "\r\n";
                        File.AppendAllText(LogFilePath, logline);

                    }
                }
                catch { 
                    // Any exception from decryption, parsing, registry access or the reload ends
                    // here and is logged as a failure.
                    MessageBox.Show("An Error occurred during license install ...", "SymeTia", MessageBoxButton.OK, MessageBoxImage.Error);
                        string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\{" + Registration.Setup + @"}\Setup.log";
                        string logline = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + " Insert License failed" + "\r\n";
                        File.AppendAllText(LogFilePath, logline);
                }
            }
}

        private static void Restart()
        {
            var result = MessageBox.Show("License is succesfully installed!\r\nTo get full functionality you have to restart the program.\r\n\r\nRestart application to apply changes?", "SymeTia", MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Yes starts a new instance from the application's assembly path and then shuts this
            // one down.
            if (result == MessageBoxResult.Yes)
            {
                Process.Start(Application.ResourceAssembly.Location);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Get Windows user download folder
        /// </summary>
        /// <returns></returns>
        static string GetDownloadFolderPath()
        {


            // Reads a per-user Shell Folders registry value. When that value is missing, the empty
            // default leaves the dialog's start folder unset.
            return Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "{374DE290-123F-4565-9164-39C4925E467B}", string.Empty).ToString();
        }
    



}
        /// <summary>
        /// Registration content record
        /// </summary>
        public class RegContent
    {
        /// <summary>
        /// Fields 0 to 6 of the decrypted license list fill these properties in order, through
        /// ReadRegReg. SerialId is compared with GetIntSerial's decimal text.
        /// </summary>
        public string SerialId { get; set; }
        public string Key { get; set; }
        public string InstallDate { get; set; }
        /// <summary>
        /// CheckSetup compares this with the registry Settings value, and its first two bytes feed
        /// ReadSetupValue.
        /// </summary>
        public string SetupFolder { get; set; }
        /// <summary>
        /// Parsed with the BE culture by ReadRegistration.
        /// </summary>
        public string ExpireDate { get; set; }
        public string Serial { get; set; }
        /// <summary>
        /// In CheckProductID, its first 32 characters must decode to the serial's byte sum.
        /// </summary>
        public string ProductId { get; set; }
    }
}
