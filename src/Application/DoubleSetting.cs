namespace BRASATEC.Application
{
    /// <summary>
    /// A floating-point setting with a default and a range. The value starts at the default and
    /// is not clamped; IsValid tells whether it lies in the range.
    /// </summary>
    public class DoubleSetting
    {
        private readonly SettingDefaults<double> oDefaults;

        public DoubleSetting(double Defaults, double MinValue, double MaxValue)
        {
            oDefaults = new SettingDefaults<double>(Defaults, MinValue, MaxValue);
            Value = Defaults;
        }

        public double Value { get; set; }

        public SettingDefaults<double> Defaults
        {
            get { return oDefaults; }
        }

        /// <summary>
        /// True when Min &lt;= Value &lt;= Max; NaN is never valid.
        /// </summary>
        public bool IsValid
        {
            get { return Value >= oDefaults.Min && Value <= oDefaults.Max; }
        }

        public static implicit operator double(DoubleSetting setting)
        {
            return setting.Value;
        }
    }
}
