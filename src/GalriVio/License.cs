/*
 * Builds and reads the license values that Program stores, using Encryption's number-to-key
 * encoding for the serial, program id and key. The registry string is kept as space-separated hex
 * of its UTF-8 bytes, and ReadDaldelorReg undoes the layout BuildLicense writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonFunctions;

namespace GalriVio
{
    class License
    {
        /// <summary>
        /// zet de licentietext om naar codes van 2 cijferige hexadecimale waarden
        /// </summary>
        /// <param name="lictext">licentie tekst</param>
        /// <returns>hex codes string</returns>
        public static string DaldelorLicToReglic(string lictext)
        {
            byte[] text = Encoding.UTF8.GetBytes(lictext);

            List<string> result = new List<string>();
            foreach (var item in text)
            {
                // Each byte becomes two uppercase hex digits, so "Hi" gives "48 69".
                result.Add(Common.IntToHex(item, true));
            }
            return String.Join(" ", result);
        }

        /// <summary>
        /// zet hex waarden om naar letters
        /// </summary>
        /// <param name="hexstring">licentiecode</param>
        /// <returns>lictext</returns>
        public static string ReglicToDaldelorLic(string hexstring)
        {
            List<byte> items = new List<byte>();
            foreach (var item in hexstring.Split(' ').ToList())
            {
                items.Add(Common.HexToByte(item));
            }
            return Encoding.UTF8.GetString(items.ToArray());
        }

        public static string CreatePid(string regvalue)
        {
            string serial = Encryption.ValueToKey(Convert.ToInt32(WMI.GetSerialBytesValue(regvalue)), -1, -1, true);
            // A fresh key for the value 1 supplies four hex digits taken after its first five;
            // these differ from call to call because EnCodeRandom draws random modes.
            string pid = Encryption.ValueToKey(1, -1, -1, false).Replace("-", "").Substring(5, 4);
            return serial + pid;
        }

        private static int ReadProduct(string Pid)
        {
            // Only the first 32 characters are decoded, and KeyToValue drops any dashes among
            // them.
            return Encryption.KeyToValue(Pid.Substring(0, 32));
        }

        private static int ReadSetup(string Setupid)
        {
            // Takes the first two ASCII characters as a 16-bit number, as GuidToValue does, but
            // without removing braces and without the fallback to 0.
            return Convert.ToInt32(BitConverter.ToUInt16(ASCIIEncoding.ASCII.GetBytes(Setupid), 0));
        }

        public static string CreateKey(string serial, string programid, string setup)
        {
            int val1 = Encryption.KeyToValue(serial);
            int val2 = ReadProduct(programid);
            int val3 = ReadSetup(setup);
            int val4 = val1 + val2 + val3;
            string rv = Encryption.EnCodeRandom(val4.ToString());
            byte[] result = Encoding.ASCII.GetBytes(rv);
            string keytext = "";
            for (int i = 0; i <= result.GetUpperBound(0); i++)
            {
                keytext += result[i].ToString("X2");
            }

            var newkey = Encryption.GroupText(keytext, 5, "-", 7);

            // Re-encodes with new random modes until the key decodes back to val4, making one
            // recursive call per attempt.
            if (Encryption.KeyToValue(keytext) != val4)
                newkey = CreateKey(serial, programid, setup);

            return newkey;
        }

        public static List<string> ReadDaldelorReg(string reglic)
        {
            if (reglic==null) return null;
            try
            {
                var code = License.ReglicToDaldelorLic(reglic);
                int IntVal1 = Convert.ToInt32(code.Substring(code.Length - 1, 1));
                // The last character is the padding digit and the one before it has code password
                // length + padding, so the difference is the password length; for example length
                // 34 with padding 5 is stored as code 39.
                int IntVal2 = Common.Asc(code.Substring(code.Length - 2, 1)) - IntVal1;
                string challenge = code.Substring(0, IntVal2);

                // The ciphertext lies between the password and the two trailing characters, and
                // the decrypted fields are tab-separated with PcId first; any failure returns
                // null.
                return Encryption.Decrypt(code.Substring(IntVal2, code.Length - IntVal2 - 2), challenge).Split('\t').ToList();
            }
            catch
            {
                return null;
            }
        }
    }
}
