/*
 * Converts text to and from gzip files and decodes Base64. Zip writes text as gzip-compressed
 * UTF-8, Unzip reads it back and can pass it through Decode, and DecompressString unpacks Base64
 * that holds a length prefix followed by gzip data. Decode fills its lookup tables through
 * InitCompress on its first call and reads the decoded bytes as UTF-16. Zip and Unzip show file
 * errors in a message box and return false or an empty string.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows;
using CommonFunctions;

namespace VZip
{
    /// <summary>
    /// Reads and writes gzip-compressed UTF-8 text files, and decodes Base64 text into UTF-16
    /// text.
    /// </summary>
    public class VagcZip
    {
        #region VagcZip

        /// <summary>
        /// Returns false, after a message, only when writing the file throws; the UTF-8 encoding
        /// and the compression run outside the try.
        /// </summary>
        public static bool Zip(string FileName, string Text)
        {
            var bytearray = Encoding.UTF8.GetBytes(Text);
            using (var fileStream = new MemoryStream())
            {
                // Disposing the gzip stream before ToArray flushes its last block and footer into
                // the memory stream; reading the array earlier would give a truncated archive.
                using (var compressStream = new GZipStream(fileStream, CompressionMode.Compress))
                {
                    compressStream.Write(bytearray, 0, bytearray.Length);
                }
                try
                {
                    File.WriteAllBytes(FileName, fileStream.ToArray());
                    return true;
                }
                catch
                {
                    var msg = @"Error zipping " + Path.GetFileName(FileName);
                    MessageBox.Show(msg, @"Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// Any failure, including one thrown by Decode, returns an empty string. The silent flag
        /// only hides the message box, so callers cannot tell an error from an empty file.
        /// </summary>
        public static string Unzip(string FileName, bool decode = false, bool silent = false)
        {
            try
            {
                using (var fileStream = new MemoryStream(File.ReadAllBytes(FileName)))
                {
                    using (var decompressStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        using (var streamReader = new StreamReader(decompressStream, Encoding.UTF8))
                        {
                            return decode ? Decode(streamReader.ReadToEnd()) : streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                if (!silent)
                {
                    var msg = @"Error unzipping " + Path.GetFileName(FileName);
                    MessageBox.Show(msg, @"Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return @"";
            }
        }

        /// <summary>
        /// The decoded bytes start with a 4-byte int, read by BitConverter in machine byte order,
        /// that gives the uncompressed length; the gzip data follows it.
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            var gzBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                var msgLength = BitConverter.ToInt32(gzBuffer, 0);
                memoryStream.Write(gzBuffer, 4, gzBuffer.Length - 4);

                var buffer = new byte[msgLength];
                int offset = 0;

                // Write leaves the position at the end of the stream, so the stream is rewound
                // before the gzip reader starts.
                memoryStream.Position = 0;
                using (var decompressStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // A single Read call may return fewer bytes than msgLength, so it is repeated
                    // until the buffer is full or the data ends.
                    int count;
                    while (offset < buffer.Length && (count = decompressStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += count;
                    }
                }

                // Only the bytes actually read are decoded, so data shorter than the prefix gives
                // a shorter string rather than trailing zero characters.
                return Encoding.UTF8.GetString(buffer, 0, offset);
            }
        }

        #endregion

        #region Lookuptables

        /// <summary>
        /// Maps each byte to its 6-bit Base64 value; bytes outside the alphabet, '=' included, keep
        /// the default value 0.
        /// </summary>
        readonly static byte[] cbTransFrom = new byte[256];
        /// <summary>
        /// Entry i of each clPowersN table holds i times 2 to the N, so Decode builds a 24-bit
        /// group by adding table values.
        /// </summary>
        readonly static long[] clPowers18 = new long[64];
        readonly static long[] clPowers16 = new long[256];
        readonly static long[] clPowers12 = new long[64];
        readonly static long[] clPowers8 = new long[256];
        readonly static long[] clPowers6 = new long[64];
        private struct Power2
        {
            public static long Exp18 = 262144;
            public static long Exp16 = 65536;
            public static long Exp12 = 4096;
            public static long Exp6 = 64;
            public static long Exp8 = 256;
        }

        private struct Mask
        {
            public static long High = 0xff0000;
            public static long Mid = 0xff00;
            public static long Low = 0xff;
        }

        static bool init = true;

        private static void InitCompress()
        {
            int i;

            for (i = 0; i <= 255; i++)
            {
                clPowers8[i] = i * Power2.Exp8;
                clPowers16[i] = i * Power2.Exp16;
            }

            for (i = 0; i <= 63; i++)
            {
                clPowers6[i] = i * Power2.Exp6;
                clPowers12[i] = i * Power2.Exp12;
                clPowers18[i] = i * Power2.Exp18;
            }

            for (i = 0; i <= 255; i++)
            {
                // A-Z map to 0-25, a-z to 26-51, digits to 52-61, '+' to 62 and '/' to 63, which
                // is the standard Base64 alphabet.
                if (i >= 65 & i <= 90)
                    cbTransFrom[i] = (byte)(i - 65);
                else if (i >= 97 & i <= 122)
                    cbTransFrom[i] = (byte)(i - 71);
                else if (i >= 48 & i <= 57)
                    cbTransFrom[i] = (byte)(i + 4);
                else if (i == 43)
                    cbTransFrom[i] = 62;
                else if (i == 47)
                    cbTransFrom[i] = 63;
            }
            init = false;
        }

        /// <summary>
        /// Decodes each group of four characters into three bytes, then reads all the bytes as
        /// UTF-16 little-endian text. For 'QUFB' the values 16, 20, 5 and 1 give 16*262144 +
        /// 20*4096 + 5*64 + 1 = 0x414141, so the bytes are 65, 65, 65.
        /// </summary>
        public static string Decode(string Text)
        {
            if (init)
                InitCompress();

            int lGroups, nBytes = 0;
            long lIndex = 0;

            // Line breaks are dropped so that only Base64 characters count toward the length and
            // the four-character groups.
            Text = Text.Replace("\r", null).Replace("\n", null);

            // A length not divisible by four only shows a message; decoding continues.
            if (Text.Length % 4 != 0)
                MessageBox.Show("Input string is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

            // Padding decodes as zero bits. lGroups is 2 if '==' appears anywhere and 1 for a lone
            // '=', and it is the number of characters trimmed from the end of the result.
            if (Text.Contains("=="))
                lGroups = 2;
            else if (Text.Contains("="))
                lGroups = 1;
            else
                lGroups = 0;

            byte[] encoding = Encoding.ASCII.GetBytes(Text);
            byte[] arrLong = new byte[(encoding.GetUpperBound(0) + 1) / 4 * 3];

            for (int lArrPos = 0; lArrPos <= encoding.GetUpperBound(0); lArrPos += 4)
            {
                long lTemp = clPowers18[cbTransFrom[encoding[lArrPos]]]
                    + clPowers12[cbTransFrom[encoding[lArrPos + 1]]]
                    + clPowers6[cbTransFrom[encoding[lArrPos + 2]]]
                    + cbTransFrom[encoding[lArrPos + 3]];
                long lBits;

                lBits = lTemp & Mask.High;
                arrLong[lIndex] = (byte)(lBits / Power2.Exp16);

                lBits = lTemp & Mask.Mid;
                arrLong[lIndex + 1] = (byte)(lBits / Power2.Exp8);

                arrLong[lIndex + 2] = (byte)(lTemp & Mask.Low);
                lIndex = lIndex + 3;
            }

            string result = Encoding.Unicode.GetString(arrLong);

            if (Convert.ToBoolean(lGroups))
                result = result.Substring(0, result.Length - lGroups);

            return result;
        }
        #endregion
    }
}
