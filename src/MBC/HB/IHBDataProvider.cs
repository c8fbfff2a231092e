using System.Collections.Generic;

using BRASATEC.MBC.Build;
using BRASATEC.Application;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Interface for HB information Provider.  Contains informationa about
    /// HBData and the Project
    /// </summary>
    public interface IHBDataProvider : IHBSettings
    {
        IEnumerable<string> VariableLabels { get; }
        int NumVariables { get; }
        /// <summary>
        /// Each entry gives the group of the variable at the same position, so the length is
        /// expected to match NumVariables.
        /// </summary>
        int[] VariableGroups { get; }
        int NumRespondents { get; }
        /// <summary>
        /// idx is a respondent position from 0 to NumRespondents - 1.
        /// </summary>
        BuildRespondent GetRespondent(int idx);
    }
}
