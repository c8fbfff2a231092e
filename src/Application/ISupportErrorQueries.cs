using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// An object that can list its errors and warnings.
    /// </summary>
    public interface ISupportErrorQueries
    {
        /// <summary>
        /// Lists the errors; obj is an optional context (null, a variable info or a model name).
        /// </summary>
        IEnumerable<ErrorQueryInfo> QueryErrors(object obj);
    }
}
