/*
 * Encodes short text as a position-dependent character substitution and as hex license keys, and
 * wraps Rijndael encryption under a key derived from a password's MD5 hash. EnCodeRandom picks a
 * mix index and a reverse index and has CreateAlfa build a 125-character alphabet from them. It
 * then writes each input character as a marker/value pair behind a four-character header.
 * DeCodeRandom reads that header to rebuild the alphabet and undo each pair. CreateAlfa indexes
 * the static Mixer list, which DeCodeRandom, EnCodeRandom and CreateAlfa fill through MakeMixer
 * when it is empty. ValueToKey and KeyToValue wrap the encoding in uppercase hex with dashes, and
 * Encrypt and Decrypt form a matching pair with Base64 on the encrypted side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace SymeTia
{
    public class Encryption
    {
        /// <summary>
        /// Permutation strings that CreateAlfa indexes. The list holds the 120 orderings of the
        /// digits 0 to 4 from MakeMixedMode, followed by the 32 five-character strings over 0 and 1
        /// from MakeInverseMode, 152 entries in all.
        /// </summary>
        static List<string> Mixer = new List<string>();
        /// <summary>
        /// Reverses EnCodeRandom. Header characters 1 to 3 give back the mix and reverse modes,
        /// character 0 gives back Start, and each later pair becomes one character according to the
        /// marker offset 3, 6 or 9.
        /// </summary>
        public static string DeCodeRandom(string Text)
        {
            int LastMix = -1, LastReverse = -1;
            string Alfa="";
            int Mix, Rev;
            if (Mixer.Count == 0) MakeMixer();
            string ret = "";
            string block = null;
            // Undoes the header EnCodeRandom writes. For codes 42, 28 and 23 in characters 1 to 3,
            // Mix is 42 - 23/10 = 40 and Rev is 28 - 23 = 5. Input shorter than four characters
            // makes Substring throw.
            Mix = CommonFunctions.Common.Asc(Text.Substring(1, 1)) - (CommonFunctions.Common.Asc(Text.Substring(3, 1)) / 10);
            Rev = CommonFunctions.Common.Asc(Text.Substring(2, 1)) - CommonFunctions.Common.Asc(Text.Substring(3, 1));
            if (LastMix != Mix || LastReverse != Rev)
            {
               
             LastReverse = Rev;
             Alfa= CreateAlfa(Mix, Rev);
            }
            // The header's first character is alfa[Start-1], so its index plus one recovers Start.
            int start = Alfa.IndexOf(Text.Substring(0,1)) +1;
            Text = Text.Substring(4);

            int nLength = Text.Length - 2;
            // Thirty encoded characters hold the 15 pairs of one encoder piece, and the array gets
            // (length-2)/30 + 1 entries.
            string[] Texts = new string[(nLength / 30) + 1];
           
            for (int i = 0; i <= Texts.GetUpperBound(0); i++)
            {
                if (nLength >= 30)
                { 
                    Texts[i] = Text.Substring(i, 30);
                    nLength -=30;
                }
                else
                {
                    Texts[i] = Text.Substring(i);
                }
            }
            int nVal = 0;
            for (int texts = 0; texts <= Texts.GetUpperBound(0); texts++)
            {
                // Prefixing one character puts the pair for encoded position k at block indexes
                // 2k+1 and 2k+2. The loop's i then equals 2k+2, and i/2+1 equals the k+2 the
                // encoder added.
                block = Text.Substring(0, 1)+Texts[texts] ;
                int nBlockLength = block.Length;
                for (int i = 2; i <= nBlockLength; i+=2)
                {

                    // Example: with Start 1, a '5' at position 0 was encoded as marker alfa[6] and
                    // value alfa[65]. Here i is 2, so 6 - 1 - 2 = 3 selects the first case, and 65
                    // - 2 - 10 = 53 gives '5' back. Offsets 6 and 9 undo the other two encoder
                    // branches the same way. Any other offset leaves nVal at its previous value.
                    switch (Alfa.IndexOf(block.Substring(i-1,1)) - start - i)
                    {
                        case 3:

                            nVal = Convert.ToInt32(Alfa.IndexOf(block.Substring(i, 1)) - ((i / 2) + 1) - 10);
                            break;
                        case 6:

                            nVal = Convert.ToInt32(Alfa.IndexOf(block.Substring(i, 1)) - ((i / 2) + 1) + 85);
                            break;
                        case 9:

                            nVal = Convert.ToInt32(Alfa.IndexOf(block.Substring(i, 1)) - ((i / 2) + 1) + 55);
                            break;

                    }
                    ret += CommonFunctions.Common.Chr(nVal);


                }

                Texts[texts] = ret;
                ret = "";
            }
            for (int i = 0; i <= Texts.GetUpperBound(0); i++)
            {
                ret += Texts[i];
            }

    return ret;
        }
        /// <summary>
        /// Encodes Text with the given modes, or random ones for -1. Even with fixed modes the
        /// output differs between calls, because Start is drawn fresh each time.
        /// </summary>
        public static string EnCodeRandom(string Text, int MixMode = -1, int ReverseMode = -1)
        {
            string alfa="";
            Random r = new Random();
            // Default mix is 0 to 119 and default reverse is 0 to 31, matching the two ranges the
            // modulo below keeps.
            if (MixMode == -1) MixMode = r.Next(0, 120);
            if (ReverseMode == -1) ReverseMode = r.Next(0, 32);
            if (Mixer.Count == 0) MakeMixer();
            string ret = "";
            int Asc = 0;
            int iLength = Text.Length - 1;
            // The array gets floor((length-1)/15) + 1 entries, so a 10-character number gives one
            // entry holding the whole text.
            string[] Texts = new string[Convert.ToInt32(Math.Floor((iLength / 15.0))) + 1];

            for (int i = 0; i <= Texts.GetUpperBound(0); i++)
            {
                if (iLength >= 15)
                {
                    Texts[i] = Text.Substring(i, 15);
                    iLength -= 15;
                }
                else
                {
                    Texts[i] = Text.Substring(i);
                }
            }
            // Both modes are reduced and shifted down by one. These reduced values go into the
            // header and into CreateAlfa, and DeCodeRandom passes the recovered header values to
            // CreateAlfa the same way.
            MixMode = (MixMode % 120)-1;
            ReverseMode = (ReverseMode % 32)-1;
            alfa= CreateAlfa(MixMode, ReverseMode);
            // Start is 1 to 49. With the largest offset 9 and i up to 14, pos stays at most 88,
            // and value indexes stay below 91, all inside the 125-character alphabet.
            int Start = r.Next(1, 50);
            for (int texts = 0; texts <= Texts.GetUpperBound(0); texts++)
            {
                string block = Texts[texts];
                int blockLen = block.Length;
                for (int i = 0; i < blockLen; i++)
                {
                    int pos=0;
                    Asc = CommonFunctions.Common.Asc(block.Substring(i,1));
                   
                    // Printable ASCII 32 to 126 is split into three ranges. Codes below 65 add 10,
                    // codes 97 and up subtract 85, and codes 65 to 96 subtract 55. Each then adds
                    // i+2, so equal characters encode differently by position. The marker offset
                    // 3, 6 or 9 records which rule was used.
                    if (Asc >31 & Asc < 127)
                    {
                        if (Asc < 65)
                        {
                            // Example: with Start 1 and '5' (code 53) at i 0, pos = 1+3+2 = 6 and
                            // Asc = 10+53+2 = 65, so the pair is alfa[6] followed by alfa[65].
                            pos = Start + 3 + (((i+1) * 2));
                            Asc = 10 + Asc+(i+2);


                        }
                        else if (Asc > 96)
                        {
                            Asc = Asc - 85 + i + 2;
                            pos = Start + 6 + (((i+1) * 2));

                        }
                        else
                        {

                            Asc = Asc - 55 + i + 2;
                            pos = Start + 9 + (((i+1) * 2));
                        }
                        
                    }
                    else
                    {
                        // Characters outside 32 to 126 all become marker alfa[Start+2] and value
                        // alfa[3].
                        Asc = 3;
                        pos = Start + 2;
                    }
                    ret = ret + alfa.Substring(pos,1) + alfa.Substring(Asc,1) ;
                }

                Texts[texts] = ret;
                ret = "";
            }
            for (int i = 0; i <= Texts.GetUpperBound(0); i++)
            {
                ret += Texts[i];
            }

            // The header is alfa[Start-1], then MixMode + Start/10, ReverseMode + Start and Start
            // as characters, which DeCodeRandom subtracts back out. Example: Start 23, MixMode 40
            // and ReverseMode 5 give codes 42, 28 and 23 after the first character.
            ret = alfa.Substring(Start-1, 1) + CommonFunctions.Common.Chr(MixMode + (Start / 10)) + CommonFunctions.Common.Chr(ReverseMode + Start) + CommonFunctions.Common.Chr(Start) + ret;
                
            return ret;
        }
       
        /// <summary>
        /// Order matters. The 120 no-repeat permutations must sit at indexes 0 to 119, which the
        /// mix mode selects, before the 32 binary strings are appended at 120 to 151.
        /// </summary>
        private static void MakeMixer()
        {
            MakeMixedMode();
            MakeInverseMode();

        }
        private static void MakeMixedMode()
        {
            Permute("", new string[] { "0", "1", "2", "3", "4" }, 5,false);
        }
        private static void MakeInverseMode()
        {

            Permute("", new string[] { "0", "1"}, 5,true);
        }
        /// <summary>
        /// Depth-first, builds every Depth-long string over Data in ascending order and appends
        /// each complete one to Mixer. Without WithDubbels, only strings passing CheckForDubbels
        /// are kept, so five digits give 5! = 120 entries starting with "01234".
        /// </summary>
        public static void Permute(string Root, string[] Data, int Depth,bool WithDubbels)
        {
            foreach (string item in Data)
            {
                if (Depth <= 1)
                {
                    string s = Root + item;
                    if (WithDubbels == true)
                    {
                        Mixer.Add(s);
                    }else if(CheckForDubbels(s))
                    {
                        Mixer.Add(s);
                    }
                    

                }
                else
                {
                    Permute(Root + item, Data, Depth - 1, WithDubbels);
                }
            }
        }
        /// <summary>
        /// Returns false as soon as any character repeats and true otherwise. "01234" passes,
        /// "00123" fails, and an empty string passes.
        /// </summary>
        public static bool CheckForDubbels(string Text)
        {
            for (int i = 0; i < Text.Length; i++)
            {
                for (int j = i+1; j < Text.Length; j++)
                {
                    if (Text.Substring(i, 1) == Text.Substring(j, 1))
                    {
                        return false;
                        
                    }

                }
            }
            return true;
        }
        public static string StrReverse(string value)
        {
            var charArray = value.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
       
        /// <summary>
        /// Builds five 25-character runs of consecutive character codes. Digit d at position i of
        /// Mixer[MixMode] makes run i cover codes 25d+3 to 25d+27. The run is reversed when digit i
        /// of Mixer[Reverse] is nonzero. Arguments of -1 are replaced by random values, and any
        /// other index outside 0 to 151 makes the list lookup throw.
        /// </summary>
        public static string CreateAlfa( int MixMode = -1, int Reverse = -1)
        {
            Random rnd = new Random();
            if (MixMode == -1) MixMode = rnd.Next(0, 120);
            if (Reverse == -1) Reverse = rnd.Next(0, 32);
            if (Mixer.Count == 0) MakeMixer();
            string newAlfa = "";
            for (int i = 0; i <= 4; i++)
            {
                string s="";
                // Example: Mixer[0] is "01234", so the runs cover 3-27, 28-52, 53-77, 78-102 and
                // 103-127 in that order.
                int startvalue = Convert.ToInt32(Mixer[MixMode].Substring(i, 1)) * 25 + 3;
                int end = startvalue + 24;
                for(int j =  startvalue; j <= end;j++)
                {

                    s = s + ((char)j).ToString();
                }
                // With Reverse 0 the flags come from "01234", so run 0 stays ascending and runs 1
                // to 4 are reversed.
                if (Convert.ToBoolean(Convert.ToInt32(Mixer[Reverse].Substring(i, 1))) == true)
                {
                    s= StrReverse(s);
                }
                newAlfa=newAlfa+s;
            }
            
            return newAlfa;
        }
        /// <summary>
        /// Encrypts the ASCII bytes of text, where non-ASCII characters become '?', under a 256-bit
        /// key built from the password's MD5 hash, and returns Base64. Decrypt undoes it only with
        /// the same password.
        /// </summary>
        public static string Encrypt(string text, string password)
        {
            
            
                RijndaelManaged rijndaelCipher = new RijndaelManaged();

                byte[] pwdBytes = Encoding.ASCII.GetBytes(password);

                // file decryption passphrase must be 256 bit. The following hashes the password to generate the pass phrase
                MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
                byte[] keyBytes = new byte[32];
                byte[] secretKey = hashProvider.ComputeHash(pwdBytes);

                // The 16 hash bytes fill indexes 0-15. The second copy starts at 15, overwriting
                // byte 15 with hash byte 0 and filling 16-30, so byte 31 stays zero.
                Array.Copy(secretKey, 0, keyBytes, 0, 16);
                Array.Copy(secretKey, 0, keyBytes, 15, 16);

                rijndaelCipher.Key = keyBytes;
                // ECB takes no IV, so equal text and password always give equal output.
                rijndaelCipher.Mode = CipherMode.ECB;

                ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
                byte[] plainText = Encoding.ASCII.GetBytes(text);
                return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));
            
    }
        
        /// <summary>
        /// Rebuilds the same key as Encrypt and decrypts Base64 input. Invalid Base64 throws
        /// FormatException, and a wrong password usually shows up as an exception from the padding
        /// check.
        /// </summary>
        public static string Decrypt(string text, string password)
        {

            RijndaelManaged rijndaelCipher = new RijndaelManaged();

            byte[] pwdBytes = Encoding.ASCII.GetBytes(password);

            // file decryption passphrase must be 256 bit. The following hashes the password to generate the pass phrase
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            byte[] keyBytes = new byte[32];
            byte[] secretKey = hashProvider.ComputeHash(pwdBytes);

            Array.Copy(secretKey, 0, keyBytes, 0, 16);
            Array.Copy(secretKey, 0, keyBytes, 15, 16);

            rijndaelCipher.Key = keyBytes;
            rijndaelCipher.Mode = CipherMode.ECB;

            ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            byte[] plainText= Convert.FromBase64String(text);
            return Encoding.ASCII.GetString(transform.TransformFinalBlock(plainText, 0, plainText.Length));

        }
        /// <summary>
        /// Reads the first two ASCII bytes of Guid as a 16-bit value in BitConverter's byte order.
        /// On little-endian machines "AB..." gives 0x4241 = 16961. Fewer than two characters throws
        /// inside the try, which shows an error box and returns 0.
        /// </summary>
        public static int GuidToValue(string Guid)
        {
            try
            {
                Guid.Replace("{","").Replace("}","");


                byte[] src = Encoding.ASCII.GetBytes(Guid);
                return BitConverter.ToUInt16(src, 0);

            }
            catch
            {
                MessageBox.Show("Error decoding guid", "DALDELOR error", MessageBoxButton.OK, MessageBoxImage.Error);
                return 0;
            }
            }
        /// <summary>
        /// Inverse of ValueToKey: dashes are dropped, each two hex digits become one byte, and the
        /// ASCII text is decoded by DeCodeRandom and parsed as Int32. Null or empty input returns 0
        /// without a message. Any other failure, such as an odd digit count, a non-numeric result
        /// or overflow, shows an error box and also returns 0.
        /// </summary>
        public static int KeyToValue(string Key)
        {
            int ret = 0;
            if (String.IsNullOrEmpty(Key)) return ret;
            try {  
            List<byte> Bytes = new List<byte>();
            string k = Key.Replace("-", "");
            for (int i = 0; i < k.Length; i += 2)
            {
                // An odd number of digits makes k[i + 1] run past the end and lands in the catch.
                Bytes.Add(Convert.ToByte(k[i].ToString() + k[i + 1].ToString(), 16));
            }
            ret=Convert.ToInt32(DeCodeRandom(Encoding.ASCII.GetString(Bytes.ToArray())));
            }
            catch
            {
                MessageBox.Show("Error decoding key", "DALDELOR error", MessageBoxButton.OK, MessageBoxImage.Error);
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Encodes the decimal form of value and writes each ASCII byte as two uppercase hex
        /// digits. An n-digit value becomes 4+2n encoded characters and 8+4n hex digits. With guid
        /// set the result is laid out 8-4-4-4-rest; otherwise GroupText makes dash-separated groups
        /// of 5.
        /// </summary>
        public static string ValueToKey(long value,int Mix =-1,int Rev=-1, bool guid=false)
        {
            string ret = "";
            byte[] keyBytes = Encoding.ASCII.GetBytes(EnCodeRandom(value.ToString(),Mix,Rev));
            for(int i=0; i<= keyBytes.GetUpperBound(0); i++)
            {
                ret = ret + keyBytes[i].ToString("X2");
            }
            if (guid)
            {
                // Inserting from the highest offset down keeps the lower offsets valid, so dashes
                // land after original hex digits 8, 12, 16 and 20.
                ret=ret.Insert(20, "-").Insert(16, "-").Insert(12, "-").Insert(8, "-");
            }
            else
            {
                ret = GroupText(ret, 5, "-", 7);
            }
            return ret;
        }
        /// <summary>
        /// Splits Text into groups of groupLength joined by Separator. When there would be more
        /// than MaxAantalGroups groups, the surplus full groups and any remainder are joined into
        /// one trailing group.
        /// </summary>
        public static string GroupText(string Text, int groupLength, string Separator, int MaxAantalGroups)
        {
            int aantalGroups = Text.Length / groupLength;
                int restanteKarakters = Text.Length % groupLength;
            // Example: 42 characters, group length 5, max 7. That is 8 full groups plus 2, which
            // becomes 7 groups of 5 and a trailing group of 7.
            if(aantalGroups + (restanteKarakters==0 ? 0 :1)>MaxAantalGroups)
            {
                restanteKarakters = restanteKarakters + ((aantalGroups - MaxAantalGroups) * groupLength);
            aantalGroups=MaxAantalGroups;
            }
            string restantegroep="";
            string Groups="";
            if (restanteKarakters!=0)
            {
             restantegroep = Separator + Text.Substring(aantalGroups * groupLength, restanteKarakters);
            }
            for (int i = aantalGroups-1; i >= 0; i--)
            {
                Groups = Separator + Text.Substring(i*groupLength, groupLength) + Groups;
            }
            // If Text is shorter than groupLength, Groups stays empty and Substring(1) throws.
            return Groups.Substring(1)+ restantegroep;

            
        }
        /// <summary>
        /// Accepts id only if it has exactly lenght characters, differs from notsameas, and has
        /// lenght minus dashes characters matching the class, which also admits a space. It then
        /// returns (id, true), and otherwise an empty string with false. Example: "ABCDE-12345"
        /// with lenght 11 and dashes 1 has 10 matches and passes. Unlike the rest of the class,
        /// this is an instance method.
        /// </summary>
        public (string,bool) CheckKey(string id, int lenght, int dashes,string notsameas="")
        {
            string ret = "";
            bool retok = false;
            if (id.Length == lenght)
            {
                if (id!=notsameas)
                { 
                MatchCollection mtc= System.Text.RegularExpressions.Regex.Matches(id,"[0-9 A-F]");
                        

                        if (mtc.Count==lenght - dashes)
                    {
                        ret = id;
                        retok = true;
                
                   }
                    }
            }
            return (ret, retok);

        }


    }
}
