/*
 * Holds the item labels, set size and anchor method for a MaxDiff run, and exposes the respondents
 * gathered through the writer that GetRespondentWriter returns. Create is the only construction
 * path, and Dispose releases the respondent list.
 */
using BRASATEC.Analysis.MaxDiff;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.MaxDiff
{
    public class DataProvider : IMaxDiffDataProvider, IDisposable
    {
        BuildRespondentList lstResps = new BuildRespondentList();
        private DataProvider() { }

        public static DataProvider Create(IEnumerable<string> items, int itemsperset, AnchorMethod anchor)
        {
            var provider = new DataProvider() { AnchorMethod = anchor };
            provider.ItemLabels = items;
            // With DirectBinary one fewer variable than items is used; for example, 10 labels give
            // 9.
            if (anchor == AnchorMethod.DirectBinary) provider.VariableCount = items.Count() - 1;
            else provider.VariableCount = items.Count();
            provider.ItemsPerSet = itemsperset;
            return provider;
        }

        public BuildRespondentList.RespondentListWriter GetRespondentWriter()
        {
            return lstResps.GetWriter();
        }

        // Properties

        // From IMaxDiffDataProvider
        public AnchorMethod AnchorMethod { get; private set; }
        public IEnumerable<string> ItemLabels { get; private set; }
        public int VariableCount { get; private set; }
        public int ItemsPerSet { get; private set; }
        /// <summary>
        /// Reflects whatever has been written through the respondent writer so far.
        /// </summary>
        public int RespondentCount { get { return lstResps.Count; } }


        // Functions

        // from IMaxDiffDataProvider
        public BuildRespondent GetRespondent(int idx)
        {
            return lstResps[idx];
        }

        /// <summary>
        /// A second call does nothing because the list is nulled after disposal; after that,
        /// RespondentCount and GetRespondent have no list to read.
        /// </summary>
        public void Dispose()
        {
            if (lstResps != null)
            {
                lstResps.Dispose();
                lstResps = null;
            }
        }

        
    }
}
