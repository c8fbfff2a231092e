using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace BRASATEC.Data.HB
{
    /// <summary>
    /// The Alpha Matrix type.
    /// </summary>
    public enum AlphaMatrixType
    {
        /// <summary>
        /// Default uses the model's own prior, CustomPrior uses the custom means and covariances,
        /// and Covariates uses the coded covariates.
        /// </summary>
        Default,
        CustomPrior,
        Covariates
    }

    /// <summary>
    /// The covariate type.
    /// </summary>
    public enum CovariateType
    {
        [Description("Categorical")]
        Categorical, 
        [Description("Continuous")]
        Continuous
    }

    /// <summary>
    /// Provides an interface for defining the Alpha Matrix.
    /// </summary>
    public interface IAlphaMatrixInfo
    {
        /// <summary>
        /// Get or set the matrix type.
        /// </summary>
        AlphaMatrixType Type { get; set; }

        /// <summary>
        /// Get the default matrix type for the current discrete choice model.
        /// </summary>
        AlphaMatrixType DefaultType { get; }

        /// <summary>
        /// Gets or sets custom prior alpha means.
        /// </summary>
        double[] CustomPriorAlphaMeans { get; set; }

        /// <summary>
        /// Gets or sets Custom Prior Alpha Matrix Covariance.
        /// </summary>
        double[,] CustomPriorAlphaVariances { get; set; }

        /// <summary>
        /// Get the number of covariates.
        /// </summary>
        Int32 NumCovariates { get; }

        /// <summary>
        /// Get the number of included covariates.
        /// </summary>
        Int32 NumIncludedCovariates { get; }

        /// <summary>
        /// Get or set the covariate info.
        /// </summary>
        IEnumerable<CovariateVariableInfo> CovariateInfo { get; set; }

        /// <summary>
        /// Set a covariate.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="bInclude">Include or exclude.</param>
        /// <param name="strLabel">The label.</param>
        /// <param name="enumType">The type.</param>
        /// <param name="iNumCategories">The number of categories.</param>
        void SetCovariate(int idx, bool bInclude, string strLabel, CovariateType enumType, int iNumCategories);

        /// <summary>
        /// Get the number of coded covariates.
        /// </summary>
        Int32 NumCodedCovariates { get; }

        /// <summary>
        /// Code a set of variables.
        /// </summary>
        /// <param name="adVariables">The variables to code.</param>
        /// <returns>The variables coded as an array of doubles.</returns>
        double[] CodeCovariates(double[] adVariables);       
    }
}
