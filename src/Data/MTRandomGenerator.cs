namespace BRASATEC.Data
{
    using System;

    /// <summary>
    /// Implements the Marsene-Twister random number genrator.
    /// </summary>
    public class MTRandomGenerator : IRandomNumberGenerator
    {
        #region --- Constants and Static Variables ---

        // Period parameters
        private const int N = 624;              // degree of recurrence
        private const int M = 397;              // middle word
        private const uint MATRIX_A = 0x9908b0df;   // constant vector A
        private const uint UPPER_MASK = 0x80000000; // most significant w-r bits
        private const uint LOWER_MASK = 0x7fffffff; // least significant r bits

        // Tempering parameters
        private const uint TEMPERING_MASK_B = 0x9d2c5680;
        private const uint TEMPERING_MASK_C = 0xefc60000;
        private static uint TEMPERING_SHIFT_U(uint y)
        {
            return (y >> 11);
        }
        private static uint TEMPERING_SHIFT_S(uint y)
        {
            return (y << 7);
        }
        private static uint TEMPERING_SHIFT_T(uint y)
        {
            return (y << 15);
        }
        private static uint TEMPERING_SHIFT_L(uint y)
        {
            return (y >> 18);
        }

        #endregion

        #region --- Variables ---

        private uint[] mt = new uint[N];    // the array for the state vector
        private short mti = N + 1;          // mti==N+1 means mt[N] is not initialized
        /// <summary>
        /// Lookup table, so the twist applies MATRIX_A for an odd y without a branch.
        /// </summary>
        private uint[] mag01 = new uint[] { 0x0, MATRIX_A };    // mag01[x] = x * MATRIX_A for x = 0, 1

        #endregion

        #region --- IRandomNumberGenerator Members ---

        /// <summary>
        /// Seeds the pseudorandom sequence generator.
        /// </summary>
        /// <param name="iSeed">
        /// The seed value to use to generate the pseudorandom sequence.
        /// </param>
        public void Seed(int iSeed)
        {
            /* setting initial seeds to mt[N] using         */
            /* the generator Line 25 of Table 1 in          */
            /* [KNUTH 1981, The Art of Computer Programming */
            /*    Vol. 2 (2nd Ed.), pp102]                  */
            // A negative seed keeps its 32 bits, as the unsigned value with the same bits.
            mt[0] = unchecked((uint)iSeed) & 0xffffffff;
            mti = 1;
            while (mti < N)
            {
                // Products wrap modulo 2^32. mti ends at N, so the next draw regenerates the whole
                // state without reseeding.
                mt[mti] = (69069u * mt[mti - 1]) & 0xffffffff;
                mti++;
            }
        }

        /// <summary>
        /// Generates a random 32-bit number
        /// </summary>
        /// <param name="iMax">The upper limit on the value returned</param>
        public int NextInt32(int iMax = int.MaxValue)
        {
            uint y;
            short kk = 0;

            // generate N words at one time
            if (mti >= N)
            {
                // mti is N + 1 only before any Seed call. The first draw then seeds with 4357, so
                // an unseeded generator always gives the same sequence.
                if (mti == N + 1)
                {
                    // a default initial seed is used
                    this.Seed(4357);
                }

                // The twist is split into three loops so that no index needs a modulo. Here kk + M
                // stays below N, the next loop reaches back by N - M, and the last word pairs with
                // mt[0].
                for (; kk < N - M; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1];
                }

                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1];
                }

                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1];

                mti = 0;
            }

            y = mt[mti++];
            y ^= TEMPERING_SHIFT_U(y);
            y ^= TEMPERING_SHIFT_S(y) & TEMPERING_MASK_B;
            y ^= TEMPERING_SHIFT_T(y) & TEMPERING_MASK_C;
            y ^= TEMPERING_SHIFT_L(y);

            // Masking off the top bit keeps the value non-negative before the modulo. The default
            // iMax gives 0 to int.MaxValue - 1, and an iMax of 0 throws DivideByZeroException.
            return Convert.ToInt32(y & LOWER_MASK) % iMax;
        }

        public double NextDouble(double dMax = 1.0)
        {
            // The numerator is at most int.MaxValue - 1, so the result is in [0, dMax).
            return this.NextInt32(int.MaxValue) / (double)int.MaxValue * dMax;
        }

        #endregion
    }
}
