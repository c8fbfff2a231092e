/*
 * Reads a whitespace-separated matrix of numbers. Rows come from the count of nonblank lines and
 * columns from the total count of numbers. Values are poured row by row in reading order, so the
 * file's own line breaks only matter for the row count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.Legacy {
    public class LegacyMatrixFileReader {
        public double[][] Matrix { get; private set; }

        private LegacyMatrixFileReader() { }

        public static LegacyMatrixFileReader Read(string strFile) {

            // Validate the file exists
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
            }

            // Read the matrix values
            string[] astrLines = File.ReadAllLines(strFile);
            // Whitespace-only lines are left out of the count, so trailing blank lines do not add
            // empty rows.
            int iNonBlankLines = (from l in astrLines where !string.IsNullOrWhiteSpace(l) select l).Count();
            List<double> numbers = new List<double>(); 
            using(TokenFileReader reader = TokenFileReader.Open(strFile)) {
                double field = reader.GetNumber("field");
                // GetNumber signals the end of the numbers with NaN, which ends this loop.
                while (!double.IsNaN(field)) {
                    numbers.Add(field);
                    field = reader.GetNumber("field");
                }
            }
            // Integer division truncates. With 2 nonblank lines and 7 numbers, iCols is 3 and the
            // seventh number is never placed.
            int iCols = numbers.Count / iNonBlankLines;

            LegacyMatrixFileReader read = new LegacyMatrixFileReader();
            read.Matrix = new double[iNonBlankLines][];

            int j = 0;
            for(int l = 0; l < iNonBlankLines; l++) {
                read.Matrix[l] = new double[iCols];
                for(int c = 0; c < iCols; c++, j++) {
                    read.Matrix[l][c] = numbers[j];
                }
            }
            
            return read;
        }
    }
}
