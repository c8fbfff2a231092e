namespace BRASATEC
{
    public static class NumberExtensions
    {
        /// <summary>
        /// False for NaN and for either infinity.
        /// </summary>
        public static bool IsValid(this double d)
        {
            return !double.IsNaN(d) && !double.IsInfinity(d);
        }
    }
}
