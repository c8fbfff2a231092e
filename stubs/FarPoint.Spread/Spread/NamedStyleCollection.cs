// Stand-in for FarPoint.Win.Spread.NamedStyleCollection (outside spreadsheet grid library, served by no registry).
using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The named styles of an FpSpread; kept, cells do not look them up.
    /// </summary>
    public class NamedStyleCollection : Collection<NamedStyle>
    {
        public void AddRange(NamedStyle[] styles)
        {
            foreach (NamedStyle style in styles)
            {
                Add(style);
            }
        }
    }
}
