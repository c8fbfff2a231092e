namespace BRASATEC.Application
{
    /// <summary>
    /// The default value of a setting and its allowed range.
    /// </summary>
    public class SettingDefaults<T>
    {
        public SettingDefaults(T value, T min, T max)
        {
            Value = value;
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The default value.
        /// </summary>
        public T Value { get; private set; }

        public T Min { get; private set; }

        public T Max { get; private set; }
    }
}
