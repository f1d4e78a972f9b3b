/*
 * Turns numbers and short strings into printable key codes and back, and wraps Rijndael encryption
 * under a password. EnCodeRandom and DeCodeRandom share a 125-character alphabet that CreateAlfa
 * builds from the static Mixer table, which MakeMixer fills on first use. The encoder writes a
 * four-character header holding the mix mode, reverse mode and rotation, so the decoder can
 * rebuild the same alphabet. ValueToKey turns encoded text into grouped uppercase hex, and
 * KeyToValue strips the dashes, turns the hex back into characters and runs DeCodeRandom. Encrypt
 * and Decrypt derive the same key from an MD5 hash of the password, so the two must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using CommonFunctions;

namespace GalriVio
{
    internal class Encryption
    {
        /// <summary>
        /// Indexes 0-119 hold the 120 orderings of the digits 0-4 and indexes 120-151 hold the 32
        /// five-digit strings of 0 and 1, in the order Permute produces them; the list is filled
        /// when empty and is only ever appended to.
        /// </summary>
        private static List<string> Mixer = new List<string>();

        public static string DeCodeRandom(string Text)
        {
            int IsInvMixReady = -1;
            int IsMixModeReady = -1;
            string InvMixer = "";
            if (Mixer.Count == 0) MakeMixer();
            string result = "";
            string s1 = null;
            // Division binds before subtraction, so this is header char 1 minus (rotte / 10),
            // which undoes the encoder's MixMode + rotte / 10; for example MixMode 5 with rotte 23
            // is stored as code 7, and 7 - 2 = 5.
            int mixmode = Convert.ToInt32(Common.Asc(Text.Substring(1, 1))) - Convert.ToInt32(Common.Asc(Text.Substring(3, 1))) / 10;
            // Header char 2 held ReverseMode + rotte and char 3 held rotte, so their difference is
            // ReverseMode.
            int invmode = Convert.ToInt32(Common.Asc(Text.Substring(2, 1))) - Convert.ToInt32(Common.Asc(Text.Substring(3, 1)));
            if (IsMixModeReady != mixmode || IsInvMixReady != invmode)
            {
                IsInvMixReady = invmode;
                InvMixer = CreateAlfa(mixmode, invmode);
            }
            // The encoder wrote InvMixer[rotte - 1] first, so that character's position plus one
            // gives rotte back; every code from 3 to 127 appears exactly once in the alphabet.
            int rotte = Convert.ToInt32(InvMixer.IndexOf(Text.Substring(0, 1))) + 1;
            // Drops the four header characters, which leaves two characters for each original
            // character.
            Text = Text.Substring(4);
            int len = Text.Length - 2;
            // An encoded piece of up to 15 source characters takes up to 30 characters here.
            string[] a = new string[System.Convert.ToInt32(len / 30) + 1];
            for (int i = 0; i <= a.GetUpperBound(0); i++)
            {
                if (len >= 30)
                {
                    a[i] = Text.Substring(i, 30);
                    len = len - 30;
                }
                else
                {
                    a[i] = Text.Substring(i);
                }
            }

            Int32 Value1 = 0;
            for (int i = 0; i <= a.GetUpperBound(0); i++)
            {
                // The prefix shifts the piece by one, so for each even j, s1[j - 1] is a pair's
                // marker and s1[j] is its value character.
                s1 = Text.Substring(0, 1) + a[i];
                int maxlen = s1.Length;
                for (int j = 2; j <= maxlen; j += 2)
                {
                    // The k-th marker was written at rotte + offset + 2 * (k + 1), and here j = 2
                    // * (k + 1), so subtracting rotte and j leaves the offset 3, 6 or 9 that names
                    // the character range.
                    switch ((InvMixer.IndexOf(s1.Substring(j - 1, 1)) - rotte - j))
                    {
                        case 3:
                            // Codes 32-64 were stored at c + 12 + k, and j / 2 + 1 = k + 2, so
                            // removing that and 10 leaves c; for example '0' (48) at k = 0 sits at
                            // index 60, and 60 - 1 - 1 - 10 = 48.
                            Value1 = Convert.ToInt32(InvMixer.IndexOf(s1.Substring(j, 1)) - j / 2 - 1 - 10);
                            break;
                        case 6:
                            // Codes 97-126 were stored at c - 85 + k + 2, so adding 85 back
                            // restores c.
                            Value1 = Convert.ToInt32(InvMixer.IndexOf(s1.Substring(j, 1)) - j / 2 - 1 + 85);
                            break;
                        case 9:
                            // Codes 65-96 were stored at c - 55 + k + 2; for example 'A' (65) at k
                            // = 0 sits at 12, and 12 - 1 - 1 + 55 = 65.
                            Value1 = Convert.ToInt32(InvMixer.IndexOf(s1.Substring(j, 1)) - j / 2 - 1 + 55);
                            break;
                    }
                    // When no case matches, Value1 keeps the value from the previous pair.
                    result += Chr(Value1).ToString();
                }
                a[i] = result;
                result = "";
            }

            for (int i = 0; i <= a.GetUpperBound(0); i++)
            {
                result += a[i];
            }
            return result;
        }

        /// <summary>
        /// Produces a four-character header followed by two alphabet characters for each input
        /// character; modes that are left out are drawn from System.Random.
        /// </summary>
        public static string EnCodeRandom(string Text, int MixMode = -1, int ReverseMode = -1)
        {
            string InvMixer = "";
            System.Random random = new System.Random();
            if (MixMode == -1) MixMode = random.Next(0, 120);
            if (ReverseMode == -1) ReverseMode = random.Next(0, 32);
            if (Mixer.Count == 0) MakeMixer();
            string result = "";
            int char1 = 0;
            int len = Text.Length - 1;
            string[] a = new string[System.Convert.ToInt32(Math.Floor(len / (double)15)) + 1];
            for (int i = 0; i <= a.GetUpperBound(0); i++)
            {
                if (len >= 15)
                {
                    a[i] = Text.Substring(i, 15);
                    len = len - 15;
                }
                else
                {
                    a[i] = Text.Substring(i);
                }
            }
            // Both modes are reduced into range and shifted down by one before the alphabet is
            // built, and the header stores these shifted values.
            MixMode = (MixMode % 120) - 1;
            ReverseMode = (ReverseMode % 32) - 1;
            InvMixer = CreateAlfa(MixMode, ReverseMode);
            // The upper bound is exclusive, so rotte is 1 to 49; it shifts where marker characters
            // are taken from and is also stored as header char 3.
            int rotte = random.Next(1, 50);
            for (int i = 0; i <= a.GetUpperBound(0); i++)
            {
                string s1 = a[i];
                var maxlen = s1.Length;
                for (int j = 0; j < maxlen; j++)
                {
                    char1 = Common.Asc(s1.Substring(j, 1));
                    // Characters outside printable ASCII 32-126 are all written as the same fixed
                    // pair.
                    if (char1 < 32 || char1 > 126)
                    {
                        result = result + InvMixer.Substring(rotte + 2, 1) + InvMixer.Substring(3, 1);
                    }
                    else if (char1 < 65)
                    {
                        // Codes 32-64 use marker offset 3 and value index c + 12 + j; for example
                        // '5' (53) at j = 0 with rotte 10 gives marker index 15 and value index
                        // 65.
                        result = result + InvMixer.Substring(rotte + 3 + ((j + 1) * 2), 1) + InvMixer.Substring(char1 + 10 + j + 2, 1);
                    }
                    else if (char1 > 96)
                    {
                        // Codes 97-126 use offset 6 and value index c - 85 + j + 2, so 'a' (97) at
                        // j = 0 reads index 14.
                        result = result + InvMixer.Substring(rotte + 6 + ((j + 1) * 2), 1) + InvMixer.Substring(char1 - 85 + j + 2, 1);
                    }
                    else
                    {
                        // Codes 65-96 use offset 9 and value index c - 55 + j + 2.
                        result = result + InvMixer.Substring(rotte + 9 + ((j + 1) * 2), 1) + InvMixer.Substring(char1 - 55 + j + 2, 1);
                    }
                }
                a[i] = result;
                result = "";
            }

            for (var i = 0; i <= a.GetUpperBound(0); i++)
            {
                result = result + a[i];
            }
            // The header holds the character whose position encodes rotte, then MixMode + rotte /
            // 10, ReverseMode + rotte and rotte itself as raw character codes; DeCodeRandom reads
            // them in this order.
            result = InvMixer.Substring(rotte - 1, 1) + Common.Chr(MixMode + (rotte / 10)) + Common.Chr(ReverseMode + rotte) + Common.Chr(rotte) + result;
            return result;
        }

        /// <summary>
        /// zet alle mogelijke permutaties van 01234 en 00000-11111 in Mixer
        /// </summary>
        private static void MakeMixer()
        {
            // Order matters: the permutations must come first so that indexes 0-119 are the mix
            // modes CreateAlfa reads.
            MakeMixedMode();
            MakeInverseMode();
        }

        private static void MakeMixedMode()
        {
            string[] Cijfers = { "0", "1", "2", "3", "4" };
            // Of the 3125 five-digit strings over 0-4, only the 120 with no repeated digit are
            // kept.
            Permute("", Cijfers, 5, false);
        }

        private static void MakeInverseMode()
        {
            string[] Cijfers = { "0", "1" };
            // All 32 strings of five 0/1 digits are kept.
            Permute("", Cijfers, 5, true);
        }

        /// <summary>
        /// maakt alle mogelijke permutaties
        /// </summary>
        /// <param name="Root">""</param>
        /// <param name="Data">{"0............(5 tekens lang)","01234"}</param>
        /// <param name="Depth">5 tekens in combi</param>
        /// <param name="WithDubbels">0,00000 of 01234</param>
        public static void Permute(string Root, string[] Data, int Depth, bool WithDubbels)
        {
            // Works depth-first: each call appends one element of Data to Root and recurses until
            // Depth reaches 1, so entries come out in Data order, from 01234 first to 43210 last.
            foreach (string s in Data)
            {
                if (Depth <= 1)
                {
                    string result = Root + s;
                    if (WithDubbels)
                    {
                        Mixer.Add(result);
                    }
                    else
                    {
                        if (CheckForDubbels(result)) Mixer.Add(result);
                    }
                }
                else
                    Permute(Root + s, Data, Depth - 1, WithDubbels);
            }
        }

        public static bool CheckForDubbels(string Text)
        {
            for (int pos = 0; pos < Text.Length; pos++)
            {
                for (int p2 = pos + 1; p2 < Text.Length; p2++)
                {
                    if (Text.Substring(pos, 1) == Text.Substring(p2, 1)) return false;
                }
            }
            return true;
        }

        public static string StrReverse(string value)
        {
            char[] charArray = value.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        public static string CreateAlfa(int MixMode = -1, int Reverse = -1)
        {
            System.Random random = new System.Random();
            // Modes that are left out are drawn at random: MixMode from 0-119 and Reverse from
            // 0-31.
            if (MixMode == -1) MixMode = random.Next(0, 120);
            if (Reverse == -1) Reverse = random.Next(0, 32);
            if (Mixer.Count == 0) MakeMixer();
            string result = "";
            for (int i = 0; i <= 4; i++)
            {
                string ca = "";

                // Digit d of the chosen permutation selects the 25 codes from 25d + 3 to 25d + 27,
                // so the five blocks together cover codes 3-127 once each; with MixMode 0 (01234),
                // block 0 is 3-27 and block 4 is 103-127.
                int cc = Convert.ToInt32(Mixer[MixMode].Substring(i, 1)) * 25 + 3;
                for (int j = cc; j <= cc + 24; j++)
                {
                    ca = ca + System.Convert.ToChar(j).ToString();
                }
                // A block is reversed when the digit of Mixer[Reverse] at the same position is
                // non-zero; Reverse 0 (01234) leaves block 0 in order and reverses the other four.
                bool bReversed = Convert.ToBoolean(Convert.ToInt32(Mixer[Reverse].Substring(i, 1)));
                if (bReversed) ca = StrReverse(ca);
                result = result + ca;
            }
            return result;
        }

        public static string Encrypt(string text, string password)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] pass = new byte[32];
            byte[] hashcode = md5.ComputeHash(Encoding.ASCII.GetBytes(password));
            // The 16-byte hash is written at offset 0 and again at offset 15, so byte 15 becomes
            // hash byte 0 and byte 31 stays zero; Decrypt repeats this exact layout.
            Array.Copy(hashcode, 0, pass, 0, 16);
            Array.Copy(hashcode, 0, pass, 15, 16);
            rijndael.Key = pass;
            // ECB mode with the default padding; the text is read as ASCII, so characters above
            // 127 do not survive the round trip.
            rijndael.Mode = CipherMode.ECB;
            ICryptoTransform aescrypt = rijndael.CreateEncryptor();
            byte[] encrypted = Encoding.ASCII.GetBytes(text);
            return Convert.ToBase64String(aescrypt.TransformFinalBlock(encrypted, 0, encrypted.Length));
        }

        public static string Decrypt(string text, string password)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] pass = new byte[32];
            byte[] hashcode = md5.ComputeHash(Encoding.ASCII.GetBytes(password));
            Array.Copy(hashcode, 0, pass, 0, 16);
            Array.Copy(hashcode, 0, pass, 15, 16);
            rijndael.Key = pass;
            rijndael.Mode = CipherMode.ECB;
            ICryptoTransform aesdecrypt = rijndael.CreateDecryptor();
            // The input is the Base64 text that Encrypt produced with the same password.
            byte[] decrypted = Convert.FromBase64String(text);
            return Encoding.ASCII.GetString(aesdecrypt.TransformFinalBlock(decrypted, 0, decrypted.Length));
        }

        public static int GuidToValue(string Guid)
        {
            try
            {
                Guid = Guid.Replace("{", "").Replace("}", "");
                // Reads the first two ASCII characters as a 16-bit number; on a little-endian
                // machine "ab..." gives 97 + 98 * 256 = 25185, and text shorter than two
                // characters reaches the catch and yields 0.
                var val = System.Text.Encoding.ASCII.GetBytes(Guid);
                var res = BitConverter.ToUInt16(val, 0);
                return res;
            }
            catch
            {
                return 0;
            }
        }

        public static int KeyToValue(string Key)
        {
            int result = 0;
            if (string.IsNullOrEmpty(Key)) return result;
            try
            {
                List<byte> val = new List<byte>();
                string key = Key.Replace("-", "");
                // Each pair of hex digits, with the dashes removed, becomes one byte; an odd digit
                // count or a non-hex digit throws, and the method returns 0.
                for (int i = 0; i < key.Length; i += 2)
                {
                    val.Add((byte)Convert.ToInt32((key[i].ToString() + key[i + 1].ToString()), 16));
                }

                // The bytes are the ASCII characters EnCodeRandom produced, and the decoded text
                // must parse as an int.
                result = Convert.ToInt32(DeCodeRandom(Encoding.ASCII.GetString(val.ToArray())));
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        public static string ValueToKey(long value, int Mix = -1, int Rev = -1, bool guid = false)
        {
            string enkey = "";
            string key = EnCodeRandom(value.ToString(), Mix, Rev);
            byte[] keyc = Encoding.ASCII.GetBytes(key);
            // Each ASCII byte becomes two uppercase hex digits, so the key is twice the length of
            // the encoded text.
            for (int i = 0; i <= keyc.GetUpperBound(0); i++)
            {
                enkey += keyc[i].ToString("X2");
            }
            // Dashes are inserted from the right so that earlier offsets do not shift, giving
            // 8-4-4-4 digits and then the rest, as in a GUID.
            if (guid)
                enkey = enkey.Insert(20, "-").Insert(16, "-").Insert(12, "-").Insert(8, "-");
            else
                enkey = GroupText(enkey, 5, "-", 7);

            return enkey;
        }

        /// <summary>
        /// Joins full groups of groupLength with Separator, at most MaxAantalGroups of them, and
        /// puts any remainder into one last group; for example 43 characters with 5 and 7 give 8
        /// full groups plus 3, so extra becomes 3 + 5 = 8, making seven groups of 5 and a final
        /// group of 8.
        /// </summary>
        public static string GroupText(string Text, int groupLength, string Separator, int MaxAantalGroups)
        {
            int aantal = Text.Length / groupLength;
            int extra = Text.Length % groupLength;
            if ((aantal + (extra == 0 ? 0 : 1) > MaxAantalGroups))
            {
                extra = extra + (aantal - MaxAantalGroups) * groupLength;
                aantal = MaxAantalGroups;
            }
            string tx2 = "";
            string tx1 = "";
            if (extra != 0) tx2 = Separator + Text.Substring(aantal * groupLength, extra);
            for (int i = aantal - 1; i >= 0; i += -1)
            {
                tx1 = Separator + Text.Substring(i * groupLength, groupLength) + tx1;
            }
            // Substring(1) drops the leading separator; if Text is shorter than groupLength, tx1
            // stays empty and this throws.
            return tx1.Substring(1) + tx2;
        }

        public static (string newid, bool isOk) CheckKey(string id, int lenght, int dashes, string notsameas = "")
        {
            string newid = "";
            bool isOk = false;
            // The class [0-9 A-F] also counts spaces but only uppercase hex letters, and exactly
            // dashes characters may fall outside it, whatever they are.
            if (id.Length == lenght && id != notsameas && System.Text.RegularExpressions.Regex.Matches(id, "[0-9 A-F]").Count == (lenght - dashes))
            {
                newid = id;
                isOk = true;
            }
            // On failure newid is the empty string, not id.
            return (newid, isOk);
        }

        /// <summary>
        /// Behaves like Common.Asc and Common.Chr: -1 for empty input, and null outside 0-255.
        /// </summary>
        public static int Asc(string c)
        {
            if (!string.IsNullOrEmpty(c))
                return Convert.ToInt32(c.ToCharArray()[0]);
            else
                return -1;
        }

        public static string Chr(int value)
        {
            return value >= 0 && value <= 255 ? ((char)value).ToString() : null;
        }
    }
}
