using System;

namespace BRASATEC.Analysis.HB
{
    // Stores and retrieves cumulative betas for computing averages
    public interface ICumulativeBetas : IDisposable
    {
        // Gets the averaged betas previously added for a given respondent index
        void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared);

        // Sets (adds) the estimation iteration betas and fit for the given respondent
        void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false);
    }

    // Stores and retrieves current betas for resuming analyses
    public interface ICurrentBetas : IDisposable
    {
        // Gets the betas previously set for a given respondent index
        void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta);
        /// <summary>
        /// Overload without a log-likelihood; it pairs with the Set overload that takes no adZ.
        /// </summary>
        void Get(int idx,                            ref double[] adZ, ref double[] adBeta);

        // Sets (i.e. overwrites) the estimation results for the given respondent
        void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta);
        /// <summary>
        /// Overload without adZ; it pairs with the Get overload that returns no log-likelihood.
        /// </summary>
        void Set(int idx, double dLogLikelihood,               double[] adBeta);
    }
}
