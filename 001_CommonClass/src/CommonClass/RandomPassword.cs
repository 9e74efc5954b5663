/*
 * Builds an eight-character password of four random lowercase letters followed by a four-digit
 * number, drawing every value from one shared cryptographic random generator.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace CommonClass
{
    public class RandomPassword
    {
        private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

        private string RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            char ch;
            for (int i = 0; i < size; i++)
            {
                // 65 plus a value in 0 to 25 gives an uppercase letter A to Z, which is lowered
                // afterwards when lowerCase is set.
                ch = Convert.ToChar(65 + NextSecureInt(0, 26));
                builder.Append(ch);
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }
        public string GetPassword()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(RandomString(4, true));
            // The upper bound is exclusive, so the number falls in 1000 to 9998.
            builder.Append(RandomNumber(1000, 9999));
            return builder.ToString();
        }
        private int RandomNumber(int min, int max)
        {
            return NextSecureInt(min, max);
        }
        private static int NextSecureInt(int min, int max)
        {
            uint range = (uint)(max - min);
            if (range == 0)
                return min;
            // Rejection sampling avoids modulo bias: for range 26, uint.MaxValue % 26 is 21, so
            // draws of 4294967274 or more are retried.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(min + value % range);
        }
    }
}
