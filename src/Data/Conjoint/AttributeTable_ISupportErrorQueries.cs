/*
 * Checks the table for problems and returns them as an ErrorQueryList. Only PartWorth and Linear
 * attributes are validated. Interactions are checked for out-of-range or Excluded members whether
 * or not any attributes exist.
 */
using System.Collections.Generic;

using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable : ISupportErrorQueries
    {
        IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors(object obj)
        {
            ErrorQueryList lst = new ErrorQueryList();

            if (this.lstAttributes.Count > 0)
            {
                foreach (Attribute att in this.Attributes)
                {
                    switch (att.CodingMethod)
                    {
                        case AttributeCodingMethod.UserSpecified:
                        case AttributeCodingMethod.LogLinear:
                        case AttributeCodingMethod.Piecewise:
                        case AttributeCodingMethod.Excluded:
                            // These codings have no checks and produce no messages.
                            continue;

                        case AttributeCodingMethod.PartWorth:
                            // A PartWorth attribute needs at least two levels.
                            if (att.LevelCount < 2)
                                lst.Add("Error: '{0}' [Part Worth] requires at least two levels to be defined.", att.Label);

                            for (int i = 0; i < att.LevelCount; i++)
                            {
                                if (string.IsNullOrEmpty(att[i].Label))
                                {
                                    lst.Add("Error: '{0}' [Part Worth], level {1} has a blank level label.", att.Label, i + 1);
                                    // Only the first blank level label per attribute is reported.
                                    // Level numbers in messages are 1-based.
                                    break;
                                }
                            }

                            break;

                        case AttributeCodingMethod.Linear:
                            // The level-value check runs only when there are at least two levels,
                            // so an attribute yields at most one Linear error.
                            if (att.LevelCount < 2)
                                lst.Add("Error: '{0}' [Linear] requires at least two levels to be defined.", att.Label);
                            else if (!att.LevelValuesInitialized)
                                lst.Add("Error: '{0}' [Linear] requires the level values to be defined.", att.Label);
                            break;
                    }
                }
            }
            else
            {
                // An empty table is an error, yet the interaction loop below still runs.
                lst.Add("Error: There are no defined attributes.");
            }

            for (int i = 0; i < this.lstInteractions.Count; i++)
            {
                AttributeInteraction inter = this.Interactions[i];
                // The range test comes first, so the Excluded tests only index attributes that
                // exist. Interaction numbers in warnings are 1-based.
                if (inter.Attribute1 < 0 || inter.Attribute1 >= this.lstAttributes.Count || inter.Attribute2 < 0 || inter.Attribute2 >= this.lstAttributes.Count)
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the  attributes does not exist.", i + 1);
                else if (this.Attributes[inter.Attribute1].CodingMethod == AttributeCodingMethod.Excluded)
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", i + 1);
                else if (this.Attributes[inter.Attribute2].CodingMethod == AttributeCodingMethod.Excluded)
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", i + 1);
            }

            return lst;
        }
    }
}
