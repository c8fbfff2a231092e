/*
 * Names the three data file layouts, each with an explicitly pinned integer value.
 */
namespace BRASATEC.Data.CBC
{
    public enum CBCDataFileTypes
    {
        LegacyCho = 0, SingleCSV = 1, DualCSV = 2
    }
}
