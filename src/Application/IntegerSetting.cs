namespace BRASATEC.Application
{
    /// <summary>
    /// An integer setting with a default and a range. The value starts at the default and is not
    /// clamped; IsValid tells whether it lies in the range.
    /// </summary>
    public class IntegerSetting
    {
        private readonly SettingDefaults<int> oDefaults;

        public IntegerSetting(int Defaults, int MinValue, int MaxValue)
        {
            oDefaults = new SettingDefaults<int>(Defaults, MinValue, MaxValue);
            Value = Defaults;
        }

        public int Value { get; set; }

        public SettingDefaults<int> Defaults
        {
            get { return oDefaults; }
        }

        /// <summary>
        /// True when Min &lt;= Value &lt;= Max.
        /// </summary>
        public bool IsValid
        {
            get { return Value >= oDefaults.Min && Value <= oDefaults.Max; }
        }

        public static implicit operator int(IntegerSetting setting)
        {
            return setting.Value;
        }
    }
}
