/*
 * Draws 32 random bits from the cryptographic provider; the ranged Next seeds a new System.Random
 * with them and returns that generator's first value, with an exclusive upper bound.
 */
using System;
using System.Security.Cryptography;

namespace GalriVio
{
    class RandomSecureVersion
    {
        private static readonly RNGCryptoServiceProvider _rngProvider = new RNGCryptoServiceProvider();

        public int Next()
        {
            byte[] randomNumber = new byte[4];
            _rngProvider.GetBytes(randomNumber);
            return BitConverter.ToInt32(randomNumber, 0);
        }

        public int Next(int maximumValue)
        {
            return Next(0, maximumValue);
        }

        public int Next(int minimumValue, int maximumValue)
        {
            return new Random(Next()).Next(minimumValue, maximumValue);
        }
    }
}
