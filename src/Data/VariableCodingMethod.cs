namespace BRASATEC.Data
{
    /// <summary>
    /// The coding methods for categorical variables.
    /// </summary>
    public enum VariableCodingMethod
    {
        /// <summary>
        /// The order of the members sets their integer values; persisted or cast values depend on
        /// it.
        /// </summary>
        None,
        Effects,
        DummyTail,
        DummyHead,
        DummyFull,
    }
}
