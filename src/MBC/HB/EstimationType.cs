namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// The kind of estimation run.
    /// </summary>
    public enum EstimationType
    {
        Logit,
        HB,
    }
}
