namespace BRASATEC.Data
{
    using System;

    /// <summary>
    /// Implements a random number generator based on a traditional
    /// linear congruential estimator.
    /// </summary>
    public class CRandomGenerator : IRandomNumberGenerator
    {
        #region --- Variables ---

        /// <summary>
        /// Seeds from the clock, giving a starting value in 0..32766.
        /// </summary>
        private int iCurSeed = Convert.ToInt32(DateTime.Now.Ticks % 32767);

        #endregion

        #region --- Constructors ---

        public CRandomGenerator() { }
        public CRandomGenerator(int iSeed)
        {
            this.iCurSeed = iSeed;
        }

        #endregion

        #region --- IRandomNumberGenerator Members ---

        public void Seed(int iSeed)
        {
            this.iCurSeed = iSeed;
        }

        public int NextInt32(int iMax = int.MaxValue)
        {
            // Capped at 32767. The default int.MaxValue becomes 32767, so results run from 0
            // to 32766.
            iMax = Math.Min(iMax, (int)short.MaxValue); //cap it at 32767

            // Overflow wraps in the default unchecked context. The shift and mask below keep 15
            // bits, so the result is never negative.
            iCurSeed = iCurSeed * 214013 + 2531011;
            return Convert.ToInt32(((iCurSeed >> 16) & 32767) % iMax);
        }

        public double NextDouble(double dMax = 1.0)
        {
            // A value from 0 to 32766 divided by 32768 gives [0, 0.99994), which is then scaled by
            // dMax.
            return this.NextInt32(short.MaxValue) / (double)(short.MaxValue + 1) * dMax;
        }

        #endregion
    }
}
