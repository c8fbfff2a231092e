namespace BRASATEC.Data
{
    /// <summary>
    /// A centralized interface for generating an initial random number seed.
    /// </summary>
    public interface IRandomNumberGenerator
    {
        /// <summary>
        /// Seed the random number generator.
        /// </summary>
        /// <param name="iSeed">The seed to use.</param>
        void Seed(int iSeed);

        /// <summary>
        /// Get the next random integer.
        /// </summary>
        /// <param name="iMax">The maximum integer to get.</param>
        /// <returns>A random integer between 0 and the specified maximum.</returns>
        int NextInt32(int iMax = int.MaxValue);

        /// <summary>
        /// Get the next random double-precision floating point number.
        /// </summary>
        /// <param name="dMax">The maximum floating point number.</param>
        /// <returns>A double-precision floating point number.</returns>
        double NextDouble(double dMax = 1);
    }
}
