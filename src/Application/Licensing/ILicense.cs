namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// The licence the program runs under.
    /// </summary>
    public interface ILicense
    {
        /// <summary>
        /// The limit named (e.g. "MaxRespondents"); callers stop at n &gt;= limit, so no limit is
        /// int.MaxValue.
        /// </summary>
        int GetLimit(string strLimit);
    }
}
