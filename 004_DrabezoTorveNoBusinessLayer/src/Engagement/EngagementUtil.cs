/*
 * Clamps integers, takes the tail of a string, and picks an unbiased random index from one shared
 * cryptographic generator, retrying draws that fall in the biased range.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    internal static class EngagementUtil
    {
        // Gedeelde crypto-RNG.
        private static readonly System.Security.Cryptography.RandomNumberGenerator Rng =
            System.Security.Cryptography.RandomNumberGenerator.Create();

        public static int Clamp(int aValue, int aMin, int aMax)
        {
            if (aValue < aMin) return aMin;
            if (aValue > aMax) return aMax;
            return aValue;
        }

        public static string Tail(string aValue, int aLength)
        {
            // A null input comes back as an empty string, never as null.
            if (string.IsNullOrEmpty(aValue)) return aValue ?? string.Empty;
            // For example, "ABCDEF" with length 4 gives "CDEF".
            return aValue.Length <= aLength ? aValue : aValue.Substring(aValue.Length - aLength);
        }

        public static int RandomIndex(int aCount)
        {
            byte[] lBuf = new byte[4];
            // Modulo-bias vermijden: alleen waarden < (2^32 - 1 - (2^32 - 1) % count) gebruiken.
            uint lLimit = uint.MaxValue - (uint.MaxValue % (uint)aCount);
            uint lRand;
            do
            {
                // The lock is needed because every caller shares the one static generator.
                lock (Rng)
                {
                    Rng.GetBytes(lBuf);
                }
                lRand = BitConverter.ToUInt32(lBuf, 0);
            } while (lRand >= lLimit);
            return (int)(lRand % (uint)aCount);
        }
    }
}
