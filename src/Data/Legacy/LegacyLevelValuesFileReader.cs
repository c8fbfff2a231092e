/*
 * Reads a file of alternating lines, each attribute label followed by a line of its level values.
 * Every values line is checked before conversion, so any token that does not parse as a number
 * aborts the read.
 */
using System;
using System.Globalization;
using System.IO;
using BRASATEC.Data.IO;
using System.Linq;
using System.Collections.Generic;

namespace BRASATEC.Data.Legacy {
	public class LegacyLevelValuesFileReader {
		public string[] AttributeLabels { get; private set; }
		public double[][] LevelValues { get; private set; }

		private LegacyLevelValuesFileReader() { }

		public static LegacyLevelValuesFileReader Read(string strFile) {

			// Validate the file exists
			if(!File.Exists(strFile)) {
				throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
			}

			// Read the attributes and level values
			List<string> listAttributeLabels = new List<string>();
			List<double[]> listLevelValues = new List<double[]>();
			string[] astrLines = File.ReadAllLines(strFile);
			// Steps two lines at a time. Line iLine is the label and line iLine+1 holds that
			// attribute's values.
			for(int iLine = 0; iLine < astrLines.Length; iLine += 2) {
				listAttributeLabels.Add(astrLines[iLine]);
				string[] astrNumbers = astrLines[iLine+1].Tokenize();
				// Parsing uses the invariant culture, so a period is the decimal separator
				// whatever the machine's locale. The line number in the message is iLine+2, the
				// 1-based number of the values line.
				if(!Array.TrueForAll(astrNumbers, (string s) => double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _))) {
				    throw new Exception(string.Format("The level values on line {0} cannot be converted to numbers.", iLine+2));
				}

				listLevelValues.Add((from s in astrNumbers select Convert.ToDouble(s, CultureInfo.InvariantCulture)).ToArray());
			}

			return new LegacyLevelValuesFileReader() { AttributeLabels = listAttributeLabels.ToArray(), LevelValues = listLevelValues.ToArray() };
		}

	}
}
