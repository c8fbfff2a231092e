/*
 * Holds project-level HB settings that can be both read and changed. The settings cover burn-in
 * iterations, saved and skipped draws, graph and log skip intervals, prior degrees of freedom and
 * variance, target acceptance and random seed. Each setting is paired with a SettingDefaults of
 * the same value type. AlphaMatrixInfo can only be read.
 */
using BRASATEC.Data.HB;
using BRASATEC.Application;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Interface for setting the information needed by HB.   This
    /// is logic about the project.
    /// </summary>
    public interface IHBProjectSettings
    {
        IAlphaMatrixInfo AlphaMatrixInfo { get; }

        int BurnInIterations { get; set; }
        SettingDefaults<int> BurnInIterationsDefaults { get; }

        int SavedDraws { get; set; }
        SettingDefaults<int> SavedDrawsDefaults { get; }

        int SkipDraws { get; set; }
        SettingDefaults<int> SkipDrawsDefaults { get; }

        int SkipGraph { get; set; }
        SettingDefaults<int> SkipGraphDefaults { get; }

        int SkipLog { get; set; }
        SettingDefaults<int> SkipLogDefaults { get; }

        int PriorDegreesOfFreedom { get; set; }
        SettingDefaults<int> PriorDegreesOfFreedomDefaults { get; }

        double PriorVariance { get; set; }
        SettingDefaults<double> PriorVarianceDefaults { get; }

        double TargetAcceptance { get; set; }
        SettingDefaults<double> TargetAcceptanceDefaults { get; }

        int RandomSeed { get; set; }
        SettingDefaults<int> RandomSeedDefaults { get; }
    }
}
