// Stand-in for FarPoint.Win.Spread.FpScrollBarButtonCollection (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The buttons a scroll bar shows, as a comma-separated list of names; kept, the stand-in
    /// uses standard scroll bars.
    /// </summary>
    public class FpScrollBarButtonCollection
    {
        private readonly string m_strButtons;

        public FpScrollBarButtonCollection(string buttons)
        {
            m_strButtons = buttons;
        }

        public override string ToString()
        {
            return m_strButtons;
        }
    }
}
