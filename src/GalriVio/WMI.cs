using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using CommonFunctions;

namespace GalriVio
{
    class WMI
    {
        public static string WMIstring;
        /// <summary>
        /// Returns the first non-null value of the property, or an empty string when nothing
        /// matches or the query throws.
        /// </summary>
        internal static string ExecWMIQuery(string wmiclass, string queryItem)
        {
            string output = "";
            string query = string.Format("SELECT {0} FROM {1}", queryItem, wmiclass);
            try
            {
                using (ManagementObjectSearcher searcher = new
                  ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject os in searcher.Get())
                    {
                        PropertyData info = os.Properties[queryItem];
                        if (info != null && info.Value != null)
                        {
                            output = info.Value.ToString();
                            break;
                        }
                    }
                }
            }
            catch { }
            return output;
        }

        public static int GetPcID()
        {
            string machineId = GetMachineId();
            // The ID is doubled, uppercased and given a fixed suffix, so even an empty ID still
            // produces a nonzero code. The full string is kept in WMIstring.
            WMI.WMIstring = (machineId.Trim() + machineId.Trim()).ToUpper() + "9A8B7C6D5E4F3A2B1C9D8E7F6";
            machineId = null;
            int cnt = 0;
            int tot = 0;
            for (int i = 0; i < WMI.WMIstring.Length; i++)
            {
                char c = WMI.WMIstring[i];
                cnt= 0 ;
                machineId += c.ToString();

                int asc = 0;
                if (Char.IsDigit(c)) asc = Convert.ToInt32(c.ToString()) + 1;
                else
                {
                    int sc = Common.Asc(c.ToString());
                    // Uppercase letters map to 10..15, e.g. 'A' (65) gives 66 % 6 + 10 = 10. Other
                    // non-digits keep asc 0 and add only tot/7.
                    if ((sc >= 65) & (sc <= 90)) asc = ((sc + 1) % 6) + 10;
                }
                // Each character adds a seventh of the running total (integer division) plus its
                // value times a position weight of 1 to 5 times 50. For example, '5' at i = 0
                // gives asc 6 and weight 4, so it adds 0 + 6*4*50 = 1200.
                if (asc >= 0) cnt = Decimal.ToInt32(Decimal.Truncate(tot / 7)) + asc * (((i + 8) % 5) + 1) * 50;
                // Stops before the total would reach 934464, the bound SymeTia's GetIntSerial
                // checks the licence with, so the returned code always stays below that.
                if (tot + cnt >= 934464)
                    break;
                tot = tot + cnt;
            }
            return tot;
        }

        private static string GetMachineId()
        {
            var cpuId = ExecWMIQuery("Win32_Bios", "SerialNumber");
            var miId = ExecWMIQuery("Win32_Processor", "processorID");
            // Combine the values you get back from ExecQuery
            string machineID = cpuId.Trim() + miId;
            return machineID;
        }

        public static int GetSerialBytesValue(string xx)
        {
            int areaSum = 0;
            List<string> aa = xx.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (int f = 0; f < aa.Count(); f++)
            {
                // Each hex value adds its own value plus the square of its index, e.g. "0A 01"
                // gives 10 + 0 + 1 + 1 = 12.
                double xPw = Math.Pow(f, 2);
                areaSum = areaSum + Convert.ToInt32(aa[f], 16) + (int)xPw; ;
            }
            return areaSum;
        }

        public static string SerialToBytes(string stt)
        {
            byte[] bytes;
            bytes = Encoding.ASCII.GetBytes(stt);
            int d = 0; int a = 0;
            string serialbytes = "";
            // Works in pairs, so with an odd length the last byte is dropped. The first byte of
            // each pair is shifted by the bytes left, the second by its index. For example, "AB"
            // gives "43 42 ".
            for (int k = 0; k < bytes.Count() - 1; k += 2)
            {
                d = k;
                a = bytes.Count() - k;
                serialbytes = serialbytes + (bytes[k] + a).ToString("X2") + " ";
                serialbytes = serialbytes + (bytes[k + 1] + d).ToString("X2") + " ";
            }
            return serialbytes;
        }

        public static string BytesToSerial(string ss)
        {
            int d = 0; int a = 0;
            byte cchar = 0;
            byte dchar = 0;
            List<byte> ss_List = new List<byte>();
            string[] bytes = ss.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // Subtracts the same offsets SerialToBytes added. This relies on the token count
            // equaling the original byte count.
            for (int k = 0; k < bytes.Count() - 1; k += 2)
            {
                d = k;
                a = bytes.Count() - k;
                cchar = (byte)(Convert.ToByte((bytes[k]), 16) - a);
                ss_List.Add(cchar);
                dchar = (byte)(Convert.ToByte((bytes[k + 1]), 16) - d);
                ss_List.Add(dchar);
            }
            string ssss = (string)Encoding.ASCII.GetString(ss_List.ToArray());
            return ssss;
        }

        public static string StringToBytesString(string stt)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(stt);
            List<string> ByteListString = new List<string>();
            foreach (byte b in bytes)
            {
                ByteListString.Add(b.ToString());
            }
            return string.Join(" ", ByteListString);

        }
        public static string BytesStringToString(string stt)
        {
            // Expects single spaces between decimal values, as StringToBytesString produces.
            List<string> bytelist = stt.Split(' ').ToList();
            List<byte> bytelistint = new List<byte>();
            foreach (string bb in bytelist)
            {
                bytelistint.Add(Convert.ToByte(bb));
            }
            string sss = (string)Encoding.ASCII.GetString(bytelistint.ToArray());
            return sss;
        }
    }
}
