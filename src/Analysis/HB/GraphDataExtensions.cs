/*
 * Maps the two GraphData values to the short codes 0 and 1 and throws ArgumentException for any
 * other value.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    public static class GraphDataExtensions
    {
        public static short ToInt16(this GraphData enumData)
        {
            switch (enumData)
            {
                case GraphData.Normal:
                    return 0;
                case GraphData.ExponentialAverages:
                    return 1;
                default:
                    throw new ArgumentException("Invalid graph data");
            }
        }
    }
}
