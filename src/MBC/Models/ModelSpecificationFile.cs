using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.IO;
using System;
using System.IO;
using System.Globalization;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// Rows of a model specification CSV, each held as (dependent variable, independent variable,
    /// coding, predicted-category flags); ModelManager.ImportModels applies them to the models.
    /// </summary>
    public class ModelSpecificationFile
    {
        /// <summary>
        /// stores the list of specifications
        /// </summary>
        public Tuple<int, int, int, bool[]>[] Specifications { get; private set; }

        /// <summary>
        /// protected constructor to ensure OpenFile is the only available instantiator
        /// </summary>
        protected ModelSpecificationFile() { }

        /// <summary>
        /// "reads" the file which makes up the class
        /// </summary>
        /// <param name="strFileName">the file name</param>
        /// <returns>a new Model Specification File </returns>
        public static ModelSpecificationFile OpenFile(string strFileName, CultureInfo locale)
        {
            try
            {
                List<Tuple<int, int, int, bool[]>> specifications = new List<Tuple<int, int, int, bool[]>>();

                using (CSVFileReader reader = CSVFileReader.Open(strFileName, locale))
                {
                    // File row number for error messages. It starts at 1, or at 2 when a header
                    // row is skipped.
                    int mRow = 1;

                    try
                    {
                        string[] astrFirstRow = reader.ReadLine();

                        // An empty file ends up as the header error through the catch below.
                        if (astrFirstRow == null) { throw new Exception(); }

                        double dTemp = 0;
                        // A numeric first cell means the first row is data, so the reader rewinds.
                        // Any other text is taken as a header and skipped.
                        if (Double.TryParse(astrFirstRow[0], out dTemp))
                        {
                            reader.SeekToBegin();
                        }
                        else
                        {
                            mRow = 2;
                        }
                    }
                    catch
                    {
                        throw new Exception("There was an error attempting to read the header row.");
                    }

                    // parse through each row
                    while (true)
                    {
                        // read in the columns
                        string[] astrColumns = reader.ReadLine();

                        // Reading stops at end of file or at the first empty row, and later rows
                        // are ignored.
                        if (astrColumns == null || astrColumns.Length == 0) { break; }

                        // check if this is a valid row
                        if (astrColumns.Length < 3)
                        {
                            throw new Exception(string.Format("There are {0} columns on row {1}, however there should be at least 3 columns.  Something may be wrong with the file.", astrColumns.Length, mRow));
                        }

                        try
                        {
                            // The two variable numbers go from 1-based to 0-based, while the coding
                            // (an AttributeCodingMethod value) is kept as read. For example, "3,2,1"
                            // gives (2, 1, 1).
                            int iDependentVariable = Convert.ToInt32(astrColumns[0]) - 1;
                            int iIndependentVariable = Convert.ToInt32(astrColumns[1]) - 1;
                            int iCoding = Convert.ToInt32(astrColumns[2]);

                            // get the list of selections
                            List<bool> selections = new List<bool>();
                            for (int x = 3; x < astrColumns.Length; x++)
                            {
                                string strChosen = astrColumns[x].ToLower();

                                // Blank cells are dropped, so later flags shift left. For example,
                                // "1,1,1,,1" gives [true].
                                if (string.IsNullOrWhiteSpace(strChosen)) { continue; }

                                // Any other non-blank text, such as "0", "false" or "yes", counts
                                // as not chosen.
                                bool bIsChosen = (strChosen == "1" || strChosen == "true" || strChosen == "t" || strChosen == "y");

                                selections.Add(bIsChosen);
                            }

                            specifications.Add(new Tuple<int, int, int, bool[]>(iDependentVariable, iIndependentVariable, iCoding, selections.ToArray()));
                        }
                        catch
                        {
                            // Any conversion failure is reported by row number, and the inner
                            // exception is not kept.
                            throw new Exception(string.Format("On row {0}, there was an error reading the values.  Please make sure the file is formatted correctly.", mRow));
                        }

                        ++mRow;
                    }
                }

                return new ModelSpecificationFile() { Specifications = specifications.ToArray() };
            }
            catch (IOException ex)
            {
                // Only IOExceptions are rewrapped. The row and header errors above pass through
                // unchanged.
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), ex);
            }
        }

    }
}
