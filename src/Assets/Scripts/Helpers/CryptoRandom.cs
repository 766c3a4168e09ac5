/*
 * Random integers from the cryptographic generator: Next(n) returns 0 to n-1, and Next(a, b)
 * returns a to b-1.
 */
using System.Security.Cryptography;

namespace Assets.Scripts.Helpers
{
    public class CryptoRandom
    {
        public int Next(int maxValue)
        {
            return RandomNumberGenerator.GetInt32(maxValue);
        }

        public int Next(int minValue, int maxValue)
        {
            return RandomNumberGenerator.GetInt32(minValue, maxValue);
        }
    }
}
