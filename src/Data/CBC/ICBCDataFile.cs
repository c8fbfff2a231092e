namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Interface of a CBC choice data file
    /// </summary>
    internal interface ICBCDataFile
    {
        /// <summary>
        /// Closes the data file
        /// </summary>
        void Close();

        /// <summary>
        /// Moves back to the beginning of the data file
        /// </summary>
        void SeekToBegin();

        /// <summary>
        /// Reads the next respondent from the data file
        /// </summary>
        bool ReadNextRespondent(out CBCRespondent resp);
    }
}
