/*
 * Writes a part-worths file. Create opens the output, WriteHeader is called once to describe the
 * attributes, codings, interactions and labels, and WriteRespondent then adds one line per
 * respondent. Close or Dispose flushes and releases the stream. The utility count in the header
 * follows from the codings, level counts, interactions and none option.
 */
using System;
using System.Linq;
using System.IO;

namespace BRASATEC.Data.Legacy {
	public class LegacyUtilityFileWriter : IDisposable {
		public static readonly string FileFilter = "Part Worths File (*.hbu;*.utl)|*.hbu;*.utl";
		public static readonly string HbuFileFilter = "Part Worths File (*.hbu)|*.hbu";
		public static readonly string HbuFileExtension = ".hbu";
		public static readonly string UtlFileExtension = ".utl";

		private string strFile = string.Empty;
		private StreamWriter filData = null;

		private LegacyUtilityFileWriter() { }

		public static LegacyUtilityFileWriter Create(string strFile) {
			LegacyUtilityFileWriter writer = new LegacyUtilityFileWriter();
			writer.strFile = strFile;
			// This StreamWriter constructor overwrites any existing file and writes UTF-8.
			writer.filData = new StreamWriter(strFile);
			return writer;
		}

		public void WriteHeader(int iNumAttributes, int[] aiNumLevels, Conjoint.AttributeCodingMethod[] aenumAttCodings, int[][] aaiInteractions, bool bNoneOption, string[] astrLabels) {
			// Part-worth attributes contribute their level count, linear attributes contribute 1
			// and excluded ones contribute nothing; any other coding throws. For example, a
			// 3-level part-worth attribute and a linear one interacted, with the none option, give
			// 3 + 1 + 3*1 + 1 = 8.
			int iNumUtilities = 0;
			for (int iAttribute = 0; iAttribute < iNumAttributes; iAttribute++) {
				switch(aenumAttCodings[iAttribute]) {
					case Conjoint.AttributeCodingMethod.Excluded: break;
					case Conjoint.AttributeCodingMethod.PartWorth: iNumUtilities += aiNumLevels[iAttribute]; break;
					case Conjoint.AttributeCodingMethod.Linear: iNumUtilities += 1; break;
					default: throw new Exception("This file only allows part-worth, linear or excluded codings.");
				}
			}
			// Interaction pairs are zero-based attribute indices. Each pair adds the product of
			// its two attributes' utility counts.
			foreach(int[] aiInteraction in aaiInteractions) {
				int iNum1 = 0; Conjoint.AttributeCodingMethod enum1 = aenumAttCodings[aiInteraction[0]];
				switch(enum1) {
					case Conjoint.AttributeCodingMethod.PartWorth: iNum1 = aiNumLevels[aiInteraction[0]]; break;
					case Conjoint.AttributeCodingMethod.Linear: iNum1 = 1; break;
					case Conjoint.AttributeCodingMethod.Excluded: break;
				}
				int iNum2 = 0; Conjoint.AttributeCodingMethod enum2 = aenumAttCodings[aiInteraction[1]];
				switch(enum2) {
					case Conjoint.AttributeCodingMethod.PartWorth: iNum2 = aiNumLevels[aiInteraction[1]]; break;
					case Conjoint.AttributeCodingMethod.Linear: iNum2 = 1; break;
					// This continue leaves the switch and skips the interaction's product; when
					// only the first attribute is Excluded, iNum1 stays 0 and the product is 0 anyway.
					case Conjoint.AttributeCodingMethod.Excluded: continue;
				}
				iNumUtilities += iNum1 * iNum2;
			}
			if (bNoneOption) iNumUtilities += 1;

			// The first header line holds the attribute count, a 1/0 none flag and the utility
			// count, followed by two constant 1 values.
			filData.WriteLine(string.Format("{0} {1} {2} 1 1", iNumAttributes, bNoneOption ? 1 : 0, iNumUtilities));
			filData.WriteLine(string.Join(" ", aiNumLevels.Select(x => x.ToString())));

			// The coding matrix has 1 on the diagonal for part-worth, -1 for linear and 0 for
			// excluded. Off the diagonal it has 1 in both mirrored cells of each interaction, and
			// every value in a row is preceded by a space.
			int[,] matCoding = new int[iNumAttributes,iNumAttributes];
			for(int i = 0; i < iNumAttributes; i++) {
				switch(aenumAttCodings[i]) {
					case Conjoint.AttributeCodingMethod.PartWorth: matCoding[i,i] = 1; break;
					case Conjoint.AttributeCodingMethod.Linear: matCoding[i,i] = -1; break;
					case Conjoint.AttributeCodingMethod.Excluded: break;
				}
			}
			foreach(int[] aiInteraction in aaiInteractions) {
				matCoding[aiInteraction[0],aiInteraction[1]] = matCoding[aiInteraction[1],aiInteraction[0]] = 1;
			}

			for(int i = 0; i < iNumAttributes; i++) {
				for(int j = 0; j < iNumAttributes; j++) {
					filData.Write(" {0}", matCoding[i,j]);
				}
				filData.WriteLine();
			}

			// Labels are consumed in order: one per part-worth level, written as a 1-based
			// attribute number, level number and label, and one per linear attribute with level 1.
			// Excluded attributes consume none, and any labels left up to the utility count are
			// written bare.
			int iLabel = 0;
			for(int iAttribute = 0; iAttribute < iNumAttributes; iAttribute++) {
				switch(aenumAttCodings[iAttribute]) {
					case Conjoint.AttributeCodingMethod.PartWorth: {
						for(int iLevel = 0; iLevel < aiNumLevels[iAttribute]; iLevel++) {
							filData.WriteLine("{0} {1} {2}", iAttribute+1, iLevel+1, astrLabels[iLabel++]);
						}
						break;
					}
					case Conjoint.AttributeCodingMethod.Linear: {
						filData.WriteLine("{0} 1 {1}", iAttribute+1, astrLabels[iLabel++]);
						break;
					}
				}
			}
			while(iLabel < iNumUtilities && iLabel < astrLabels.Length) filData.WriteLine(astrLabels[iLabel++]);
			// When the none option is on and the labels are exactly one short of the utility
			// count, "NONE" is written as the final label.
			if(bNoneOption && astrLabels.Length == iNumUtilities - 1) filData.WriteLine("NONE");
		}

		public void WriteRespondent(int iRespID, double dFit, bool bNone, double[] adUtilities) {
			// Make the fit statistic an integer
			int iFit = -1;
			// The fit is written as integer thousandths, and a negative fit becomes -1. For
			// example, 0.7254 becomes 725.
			if(dFit >= 0) iFit = Convert.ToInt32(dFit * 1000);
			// The field order of respondent, fit, merged count (always 0 here), utility count and
			// none flag matches the order that ReadNextDraw parses.
			filData.Write("{0} {1} 0 {2} {3}", iRespID, iFit , adUtilities.Length, bNone ? -1 : 0);

			foreach(double dUtl in adUtilities) {
				// Utilities are formatted with the writer's default culture, not the fixed en-US
				// used by the level values writer.
				filData.Write(" {0}", dUtl);
			}
			filData.WriteLine();
		}

		/// <summary>
		/// Setting filData to null after closing makes a second Close call do nothing.
		/// </summary>
		public void Close() {
			if(filData != null) {
				filData.Close();
				filData = null;
			}
		}

		public void Dispose() {
			Close();
		}
	}
}
