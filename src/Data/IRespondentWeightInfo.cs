namespace BRASATEC.Data
{
    /// <summary>
    /// Provides an interface for respondent weighting based on demographic variables in discrete choice models.
    /// </summary>
    public interface IRespondentWeightInfo
    {
        /// <summary>
        /// Get the respondent weighting variable index.
        /// </summary>
        /// <returns>The 1-based demographic variable (column 2 of the file is 1), or 0 for no weighting.</returns>
        int GetRespondentWeightingVariable();

        /// <summary>
        /// Set the respondent weighting variable.
        /// </summary>
        /// <param name="iVariable">The weighting variable index.</param>
        /// <returns>True if the respondent weighting variable was set.</returns>
        bool SetRespondentWeightingVariable(int iVariable);

        /// <summary>
        /// Get the respondent weight.
        /// </summary>        
        /// <param name="adVariables">The respondent selection sequence.</param>
        /// <returns>The respondent weight.</returns>
        double GetRespondentWeight(double[] adVariables);
    }
}
