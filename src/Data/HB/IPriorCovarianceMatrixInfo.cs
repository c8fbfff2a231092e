namespace BRASATEC.Data.HB
{
    /// <summary>
    /// Holds a square prior covariance matrix of VariableCount by VariableCount for hierarchical
    /// Bayes estimation.
    /// </summary>
    public interface IPriorCovarianceMatrixInfo
    {
        /// <summary>
        /// Get the number of variables.
        /// </summary>
        int VariableCount { get; }

        /// <summary>
        /// Set the number of variables.
        /// </summary>
        /// <param name="iNumVariables">The number of variables.</param>
        /// <returns>True if the number of variables were set.</returns>
        bool SetNumVariables(int iNumVariables);

        /// <summary>
        /// Get the prior covariance matrix.
        /// </summary>
        /// <returns>The prior covariance matrix.</returns>
        double[,] GetPriorCovarianceMatrix();

        /// <summary>
        /// Set the prior covariance matrix.
        /// </summary>
        /// <param name="matrix">The prior covariance matrix.</param>
        /// <returns>True if the prior covariance matrix is valid.</returns>
        bool SetPriorCovarianceMatrix(double[,] matrix);
    }
}
