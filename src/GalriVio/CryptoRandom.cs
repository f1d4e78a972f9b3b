using System;
using System.Security.Cryptography;

namespace GalriVio
{

    /// <summary>
    /// Cryptographically strong pseudo-random number generator (CSPRNG). 
    /// </summary>
    public class CryptoRandom : Random //  NB. do net derive frm Random unless you reimplement every method you use in Random, cause Random is not CSPRNG by default
    {
        /// <summary>
        /// Provider shared by every method of this instance; the seed passed to base() is never
        /// used for output.
        /// </summary>
        private RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();
        private byte[] _uint32Buffer = new byte[4];

        public CryptoRandom() : base() { }
        /// <summary>
        /// The seed is ignored; all values come from the cryptographic provider.
        /// </summary>
        /// <param name="ignoredSeed"></param>
        public CryptoRandom(int ignoredSeed) : base() { }

        public override int Next()
        {
            _rng.GetBytes(_uint32Buffer);
            // Clearing the sign bit keeps the result within 0..int.MaxValue.
            return BitConverter.ToInt32(_uint32Buffer, 0) & 0x7FFFFFFF;
        }

        public override int Next(int maxValue)
        {
            if (maxValue < 0)
                throw new ArgumentOutOfRangeException("maxValue");
            return Next(0, maxValue);
        }

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
                throw new ArgumentOutOfRangeException("minValue");
            if (minValue == maxValue)
                return minValue;
            long diff = maxValue - minValue;
            while (true)
            {
                _rng.GetBytes(_uint32Buffer);
                uint rand = BitConverter.ToUInt32(_uint32Buffer, 0);
                long max = (1 + (long)uint.MaxValue);
                // Rejection sampling drops the partial top block so rand % diff stays uniform. For
                // diff 10: max 4294967296, remainder 6, so only rand below 4294967290 is accepted.
                long remainder = max % diff;
                if (rand < max - remainder)
                {
                    return (int)(minValue + (rand % diff));
                }
            }
        }

        public override double NextDouble()
        {
            _rng.GetBytes(_uint32Buffer);
            uint rand = BitConverter.ToUInt32(_uint32Buffer, 0);
            // Divides by 2^32, so the result lies in [0, 1) and never reaches 1.0.
            return rand / (1.0 + uint.MaxValue);
        }

        public override void NextBytes(byte[] buffer)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            _rng.GetBytes(buffer);
        }
    }
}
