/*
 * Reads respondent filters, one per nonblank line, each made of a variable number, a comparator
 * token and a value to compare against. The result is the Filters array in file order.
 */
using System;
using System.IO;
using BRASATEC.Data.IO;
using System.Linq;
using System.Collections.Generic;

namespace BRASATEC.Data.Legacy {
	public class LegacyRespondentFilterFileReader {

		public RespondentFilter[] Filters { get; private set; }

		private LegacyRespondentFilterFileReader() { }

		public static LegacyRespondentFilterFileReader Read(string strFile) {

			// Validate the file exists
			if(!File.Exists(strFile)) {
				throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
			}

			// Read the respondent filters
			List<RespondentFilter> listFilters = new List<RespondentFilter>();
			string[] astrLines = File.ReadAllLines(strFile);
			foreach(string strLine in astrLines) {
				if(!string.IsNullOrEmpty(strLine)) {
					string[] astrTokens = strLine.Tokenize();
					// Every nonblank line must split into exactly three tokens, or the whole read
					// fails.
					if(astrTokens.Length != 3) {
						throw new Exception("A respondent filter file must have 3 numbers on each line.");
					}
					// Only ">" and "<" are recognised; any other middle token, such as "=", gives
					// Equal. For example, "12 > 3.5" becomes variable 12, GreaterThan and 3.5.
					RespondentFilterComparator enumComparator = RespondentFilterComparator.Equal;
					if(astrTokens[1] == ">") enumComparator = RespondentFilterComparator.GreaterThan;
					else if(astrTokens[1] == "<") enumComparator = RespondentFilterComparator.LessThan;
					listFilters.Add(new RespondentFilter() {
						Variable = Convert.ToInt32(astrTokens[0]),
						Comparator = enumComparator,
						CompareValue = Convert.ToDouble(astrTokens[2])
					});
				}
			}

			return new LegacyRespondentFilterFileReader() { Filters = listFilters.ToArray() };
		}

	}
}
