/*
 * Adds a shuffle for sequences and strings that draws positions from one lazily created
 * RandomSecureVersion shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriVio
{
    static class Extensions
    {
        private static readonly Lazy<RandomSecureVersion> RandomSecure = new Lazy<RandomSecureVersion>(() => new RandomSecureVersion());

        /// <summary>
        /// Random shuffle
        /// </summary>
        /// <typeparam name="T">types</typeparam>
        /// <param name="source">in</param>
        /// <returns>uit</returns>
        public static IEnumerable<T> ShuffleSecure<T>(this IEnumerable<T> source)
        {
            T[] sourceArray = source.ToArray();
            for (int counter = 0; counter < sourceArray.Length; counter++)
            {
                // Picks from the part not yet returned, yields it, then moves the element at
                // counter into the freed slot so it stays eligible; each element comes out once,
                // and the result is produced lazily.
                int randomIndex = RandomSecure.Value.Next(counter, sourceArray.Length);
                yield return sourceArray[randomIndex];
                sourceArray[randomIndex] = sourceArray[counter];
            }
        }

        /// <summary>
        /// Random shuffle op tekst
        /// </summary>
        /// <param name="source">tekst</param>
        /// <returns>gehusselde tekst</returns>
        public static string ShuffleTextSecure(this string source) => new string(source.ShuffleSecure().ToArray());

    }
}
