using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// A list of error query entries.
    /// </summary>
    public class ErrorQueryList : List<ErrorQueryInfo>
    {
        public ErrorQueryList()
        {
        }

        public ErrorQueryList(IEnumerable<ErrorQueryInfo> items)
            : base(items)
        {
        }

        /// <summary>
        /// Adds an entry; the text is formatted only when arguments are given.
        /// </summary>
        public void Add(ErrorQueryType type, string strFormat, params object[] args)
        {
            string strText = (args == null || args.Length == 0) ? strFormat : string.Format(strFormat, args);
            Add(new ErrorQueryInfo(type, strText));
        }

        /// <summary>
        /// Adds an entry of type Error.
        /// </summary>
        public void Add(string strFormat, params object[] args)
        {
            Add(ErrorQueryType.Error, strFormat, args);
        }
    }
}
