namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Marks a prior covariance (lambda) for HB estimation.
    /// </summary>
    public interface ILambda
    {
    }
}
