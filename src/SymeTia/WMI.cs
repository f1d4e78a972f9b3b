/*
 * Derives machine identity numbers from WMI and recodes serial strings. ExecWMIQuery returns the
 * first non-null value of one property, and GetMachineId joins the BIOS serial and the processor
 * id. GetIntSerial folds that id into a bounded integer, which it also stores in
 * Registration.IntPid. SerialToBytes and BytesToSerial are a matching pair of position-shifted hex
 * codings. GetSerialBytesValue sums such a hex string into the number CheckProductID compares.
 * StringToBytesString and BytesStringToString convert to and from decimal byte lists.
 */
using System.Management;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System;
using CommonFunctions;

namespace SymeTia
{
    public class WMI
    {
        /// <summary>
        /// Set by each GetIntSerial call to the string it folds.
        /// </summary>
        public static string WMIstring;
        /// <summary>
        /// Executes a query to WMI
        /// </summary>
        /// <param name="wmiclass">A valid computer system class.</param>
        /// <param name="queryItem">An item to query on WMI.</param>
        /// <returns>string containing the value of the query requested.</returns>
        /// <example>ExecWMIQuery(@"Win32_BIOS", @"SerialNumber");</example>
        internal static string ExecWMIQuery(string wmiclass, string queryItem)
        {
            // Initializing
            string ret = "";

            /*
             * SELECT <queryItem> FROM <wmicClass>
             */
            string query = string.Format("SELECT {0} FROM {1}", queryItem, wmiclass);
            // Only ManagementException is caught and shown in a message box; other exceptions
            // propagate. No match leaves the result empty.
            try
            {

                using (var searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        PropertyData PC = mo.Properties[queryItem];
                        // The first object with a non-null value wins, and later ones are ignored.
                        if (PC != null && PC.Value != null)
                        {
                            ret = PC.Value.ToString();
                            break;
                        }
                    }
                }
            } 
            catch (ManagementException ex) {
                
                MessageBox.Show("An error occurred while querying for WMI data: " + ex.Message, "SymeTia", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }
        public static int GetIntSerial()
        {
            string machine = GetMachineId();
            // The folded input is the trimmed id twice, uppercased, followed by a fixed suffix.
            WMIstring = (machine.Trim() + machine.Trim()).ToUpper() + "9A8B7C6D5E4F3A2B1C9D8E7F6";
            machine = null;
            int intID = 0;
            int Pid = 0;
            for (int i = 0; i < WMIstring.Length; i++)
            {
                char cc = WMIstring[i];
                intID = 0;
                machine += cc.ToString();
                int asval = 0;
                // ASCII digits score 1 to 10, and uppercase letters score ((code+1) mod 6) + 10,
                // which is 10 to 15. Anything else scores 0.
                if (Char.IsDigit(cc))
                { asval = (Convert.ToInt32(cc.ToString())+1); }
                    else {

                        int ascval = Common.Asc(cc.ToString());
                        if (ascval >= 65 & ascval <= 90)
                        {
                            asval = ((ascval + 1) % 6)+10;
                        }
                    }
                if (asval >= 0)
                {
                    // Each step adds a seventh of the running total plus the score times 50 times
                    // a weight of 4, 5, 1, 2, 3, repeating from i 0. Example: '3' at i 0 adds
                    // 4*4*50 = 800. Then 'A' at i 1 scores 66 mod 6 + 10 = 10 and adds 800/7 = 114
                    // plus 10*5*50 = 2500, for a total of 3414.
                    intID = (int)(Math.Truncate((decimal)(Pid / 7))) + asval * ((i + 8) % 5 + 1) * 50;
                }
                // Stops before the total would reach 934464, so the result is always below it.
                if ((Pid + intID) >= 934464) break;
                 Pid += intID;
            
        }



            Registration.IntPid = Pid;
            return Pid;
            

        }
        static string GetMachineId()
        {
            // An empty result from either query simply contributes nothing to the id.
            return ExecWMIQuery(@"Win32_Bios", @"SerialNumber").Trim()
                    + ExecWMIQuery(@"Win32_Processor", @"processorID");

        }
        /// <summary>
        /// Convert Serial to Bytes integers string list with 
        /// </summary>
        /// <param name="stt">Serial number</param>
        /// <returns>serialnumber converted to hex byte string separated by spaces</returns>
        public static string SerialToBytes(string stt)
        {



            // Each byte pair is shifted: the first byte by the remaining length (length - i), the
            // second by i, and each is written as hex plus a space. Example: "AB" gives 65+2 =
            // 0x43 and 66+0 = 0x42, so "43 42 ". An odd final byte is dropped, and sums over 255
            // print three hex digits.
            byte[] b = Encoding.ASCII.GetBytes(stt);
            string st = "";
            int intval=0;
            int intval2 = 0;

            for (int i = 0; i < b.Count() - 1; i+=2)
            {
                intval = i;
                intval2= (b.Count()-i);
                st = st + (b[i] + intval2).ToString("X2") + " ";
                st = st + (b[i+1] + intval).ToString("X2") + " ";
            }
            return st;

        }
        /// <summary>
        /// Convert Bytes intreger string to serial
        /// </summary>
        /// <param name="r"> Bytes intergerstring </param>
        /// <returns>serial no string</returns>
        public static string BytesToSerial(string r)
        {
            int intval = 0;
            int intval2 = 0;
            byte byte1 = 0;
            byte byte2 = 0;
            List<byte> chararray = new List<byte>();
            // Reverses SerialToBytes, using the token count as the length. Example: "43 42 " gives
            // 0x43-2 = 65 and 0x42-0 = 66, which is "AB". Tokens must be hex below 256, or
            // Convert.ToByte throws.
            string[] bytelst = r.Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < bytelst.Count()-1; i+=2)
            {
                intval = i;
                intval2= (bytelst.Count() - i);

        byte1 = (byte)(Convert.ToByte(bytelst[i],16) - intval2);
                chararray.Add(byte1);
                byte2 = (byte)(Convert.ToByte(bytelst[i + 1],16) - intval);
                chararray.Add(byte2);



            }

            return Encoding.ASCII.GetString(chararray.ToArray());

        }
        public static string StringToBytesString(String stt)
        {



            // Writes decimal ASCII codes joined by spaces, so "AB" gives "65 66".
            byte[] b = Encoding.ASCII.GetBytes(stt);
            List<string> arr = new List<string>();
            for (int i = 0; i < b.Count(); i++)
            {
                arr.Add(b[i].ToString());
            }
            return string.Join(" ", arr);

        }
        public static string BytesStringToString(String stt)
        {



            // Splitting on single spaces keeps empty tokens, and Convert.ToByte throws
            // FormatException on them.
            List<string> strarr = stt.Split(' ').ToList();

            List<byte> arr = new List<byte>();
            for (int i = 0; i < strarr.Count(); i++)
            {
                arr.Add(Convert.ToByte(strarr[i]));
            }
            return Encoding.ASCII.GetString(arr.ToArray());

        }
        public static int GetSerialBytesValue(string r)
        {
            // Sums each hex token plus the square of its index. Example: "43 42 " gives 67 +
            // (66+1) = 134.
            int Pid = 0;
            List<string> bytelst = r.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (int i = 0; i < bytelst.Count(); i++)
            {
                double asval = Math.Pow(i, 2);

                Pid += (Convert.ToInt32(bytelst[i], 16) + (int)asval);

            }
            return Pid;
        }





    }
}
