using System.Text;

namespace BRASATEC
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// AppendFormat followed by a line break.
        /// </summary>
        public static StringBuilder AppendLine(this StringBuilder sb, string strFormat, params object[] args)
        {
            return sb.AppendFormat(strFormat, args).AppendLine();
        }
    }
}
