/*
 * Declares utility data providers: one exposes a single aggregate utility array, the other exposes
 * per-respondent UtilityCase records looked up by ID or index.
 */
using BRASATEC.Data;
using System.Collections.Generic;

namespace BRASATEC.Analysis
{
    public interface IAggregateUtilities : IUtilityDataProvider
    {
        double[] Utilities { get; }
    }

    public interface IIndividualUtilities : IUtilityDataProvider
    {
        int RespondentCount { get; }
        IEnumerable<string> RespondentIDs { get; }
        bool IsRespondentAvailable(string strID);
        UtilityCase GetRespondent(string strID);
        UtilityCase GetRespondent(int idx);
    }
}
