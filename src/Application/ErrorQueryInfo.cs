namespace BRASATEC.Application
{
    /// <summary>
    /// One entry of an error query: its severity and text.
    /// </summary>
    public class ErrorQueryInfo
    {
        public ErrorQueryInfo(ErrorQueryType type, string strText)
        {
            Type = type;
            Text = strText;
        }

        public ErrorQueryType Type { get; private set; }

        public string Text { get; private set; }
    }
}
