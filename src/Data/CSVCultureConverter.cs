namespace BRASATEC.Data
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using LumenWorks.Framework.IO.Csv;

    /// <summary>
    /// Provides a method for converting CSV files from one number culture format to another.
    /// </summary>
    public static class CSVCultureConverter
    {
        /// <summary>
        /// Converts a CSV file from one culture number format to another.
        /// </summary>
        /// <param name="strSource">Source filename.</param>
        /// <param name="localeScource">Source culture.</param>
        /// <param name="strDest">Destination filename.</param>
        /// <param name="localeDest">Destination culture.</param>
        public static void Convert(string strSource, CultureInfo localeScource, string strDest, CultureInfo localeDest)
        {
            // false means there is no header row, so the first line is converted like any other
            // line.
            using (CsvReader reader = new CsvReader(new StreamReader(strSource), false, localeScource))
            {
                // Overwrites any existing destination file and writes UTF-8.
                using (StreamWriter writer = new StreamWriter(strDest, false, Encoding.UTF8))
                {
                    // Fields are joined with the list separator of the destination culture.
                    var separator = localeDest.TextInfo.ListSeparator;

                    // Read records and write them in the destination culture
                    while (reader.ReadNextRecord())
                    {
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            if (column != 0)
                            {
                                writer.Write(separator);
                            }

                            try
                            {
                                // Blank fields are written as nothing, and only the separator is
                                // kept. For example, "1,5" read with de-DE is written as "1.5"
                                // with en-US.
                                if (!string.IsNullOrWhiteSpace(reader[column]))
                                {
                                    double val = double.Parse(reader[column], localeScource);
                                    writer.Write(val.ToString(localeDest));
                                }
                            }
                            catch
                            {
                                // Fields that do not parse as numbers are copied unchanged.
                                writer.Write(reader[column]);
                            }
                        }

                        writer.WriteLine();
                    }
                }
            }
        }
    }
}
