/*
 * Gives a read-only view of HB run settings: iteration counts, skip intervals, prior values,
 * target acceptance, seed, constraints as a jagged int array, graph data, covariate use and names,
 * and three boolean options. IHBDataProvider extends it.
 */
using BRASATEC.Analysis.HB;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Interface for the HB settings
    /// </summary>
    public interface IHBSettings
    {
        int BurnInIterations { get; }
        int NumDrawsToSave { get; }
        int SkipDraws { get; }
        int SkipGraph { get; }
        int SkipPrinting { get; }
        int[][] Constraints { get; }
        int PriorDegreesOfFreedom { get; }
        double PriorVariance { get; }
        double TargetAcceptance { get; }
        int RandomSeed { get; }

        GraphData GraphData { get; }

        bool UseCovariates { get; }
        string[] Covariates { get; }
        bool ALP { get; }
        bool PRC { get; }
        bool LOG { get; }
    }
}
