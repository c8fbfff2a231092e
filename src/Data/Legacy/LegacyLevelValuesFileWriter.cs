/*
 * Writes the label-then-values line pairs that the level values reader parses. One overload takes
 * them from an attribute info object and the other from parallel arrays. Numbers are formatted
 * with en-US so a period is always the decimal separator.
 */
using System.IO;
using System.Text;
using System.Linq;
using System.Globalization;

namespace BRASATEC.Data.Legacy {
	public static class LegacyLevelValuesFileWriter { 

		public static void Create(string strFile, Conjoint.IAttributeInfo attinfo) {
			// Passing false for append replaces any existing file.
			using (StreamWriter writer = new StreamWriter(strFile, false, Encoding.UTF8)) {
				CultureInfo locale = CultureInfo.CreateSpecificCulture("en-US");
				for (int j = 0; j < attinfo.AttributeCount; j++) {
					writer.WriteLine(attinfo.GetAttributeLabel(j));
					writer.WriteLine(string.Join(" ", attinfo.GetAttributeLevelValues(j, false).Select(l => l.ToString(locale)) ));
				}
			}
		}

		/// <summary>
		/// Labels and value rows are paired by index, so aadLevelValues needs at least as many rows
		/// as there are labels.
		/// </summary>
		public static void Create(string strFile, string[] astrAttributeLabels, double[][] aadLevelValues) {
			using (StreamWriter writer = new StreamWriter(strFile, false, Encoding.UTF8)) {
				CultureInfo locale = CultureInfo.CreateSpecificCulture("en-US");
				for (int j = 0; j < astrAttributeLabels.Length; j++) {
					writer.WriteLine(astrAttributeLabels[j]);
					writer.WriteLine(string.Join(" ", aadLevelValues[j].Select(l => l.ToString(locale))));
				}
			}
		}
		             
	}
}
