using System;
using System.Globalization;
using System.IO;
using LumenWorks.Framework.IO.Csv;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides one aggregate set of utilities from a CSV file: a header row, then the
    /// utilities in the first data row. Later rows are ignored.
    /// </summary>
    public class CSVAggregateUtilityProvider : IAggregateUtilities, IDisposable
    {
        /// <summary>
        /// Reads the file at once, so nothing stays open afterwards. An empty field reads as NaN.
        /// </summary>
        /// <param name="strFile">The file to open</param>
        /// <param name="locale">The culture in which to interpret numbers in the file</param>
        public static CSVAggregateUtilityProvider Open(string strFile, CultureInfo locale)
        {
            CSVAggregateUtilityProvider provider = new CSVAggregateUtilityProvider();

            using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale))
            {
                reader.GetFieldHeaders();

                if (!reader.ReadNextRecord())
                {
                    throw new Exception(string.Format("The utility file '{0}' has no utilities.", strFile));
                }

                provider.Utilities = new double[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    provider.Utilities[i] = string.IsNullOrWhiteSpace(reader[i]) ? double.NaN : double.Parse(reader[i], locale);
                }
            }

            return provider;
        }

        private CSVAggregateUtilityProvider()
        {
        }

        #region IUtilityDataProvider Members

        public string Name { get { return "CSV Aggregate Utilities"; } }
        public UtilityProviderType ProviderType { get { return UtilityProviderType.File; } }
        public UtilityType UtilityType { get { return UtilityType.Aggregate; } }
        public bool SupportsFitStatistic { get { return false; } }

        #endregion

        #region IAggregateUtilities Members

        public double[] Utilities { get; private set; }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing to release: Open has already closed the file.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
