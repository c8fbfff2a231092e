/*
 * Orders the interaction list in place, ascending by AttributeInteraction.CompareTo.
 */
using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable
    {
        private void SortInteractions()
        {
            for (int i = 0; i < lstInteractions.Count - 1; i++)
            {
                for (int j = i + 1; j < lstInteractions.Count; j++)
                {
                    // An exchange sort: every later element is compared with position i and
                    // swapped when smaller, taking O(n²) comparisons.
                    if (lstInteractions[i].CompareTo(lstInteractions[j]) > 0)
                    {
                        AttributeInteraction tmp = lstInteractions[i];
                        lstInteractions[i] = lstInteractions[j];
                        lstInteractions[j] = tmp;
                    }
                }
            }
        }
    }
}
