namespace BRASATEC.Application
{
    /// <summary>
    /// A yes/no setting with a default; the value starts at the default.
    /// </summary>
    public class BooleanSetting
    {
        private readonly bool bDefault;

        public BooleanSetting(bool bDefault)
        {
            this.bDefault = bDefault;
            Value = bDefault;
        }

        public bool Value { get; set; }

        public bool Default
        {
            get { return bDefault; }
        }

        public static implicit operator bool(BooleanSetting setting)
        {
            return setting.Value;
        }
    }
}
