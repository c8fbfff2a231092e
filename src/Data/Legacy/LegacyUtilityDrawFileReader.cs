/*
 * Reads utility draws record by record from a token stream. Open wraps a TokenFileReader, each
 * ReadNextDraw call consumes one record, and Close or Dispose releases the reader. A record holds
 * a respondent number, the fit in thousandths, a merged-value count, a utility count, a none flag,
 * then any merged or draw tokens, then the utilities.
 */
using System;
using System.IO;
using System.Globalization;
using BRASATEC.Data.IO;
using System.Collections.Generic;

namespace BRASATEC.Data.Legacy {
	public class LegacyUtilityDrawFileReader : IDisposable {
		
		/// <summary>
		/// This uses the "description|pattern" filter string format used by file dialogs.
		/// </summary>
		public static readonly string FileFilter = "Draw File (*.dra)|*.dra";
		public static readonly string FileExtension = ".dra";

		private string strDataFile = string.Empty;
		private TokenFileReader filData = null;

		private LegacyUtilityDrawFileReader() { }

		public static LegacyUtilityDrawFileReader Open(string strDataFile) {
			LegacyUtilityDrawFileReader read = new LegacyUtilityDrawFileReader();
			read.strDataFile = strDataFile;
			read.filData = TokenFileReader.Open(strDataFile);
			return read;
		}

		/// <summary>
		/// Returns false when the reader is closed or when no token is left where a record should
		/// start. A malformed field throws with its line and position. The ref values are
		/// overwritten as they are parsed, and adUtilities is replaced by a new array.
		/// </summary>
		public bool ReadNextDraw(ref int iRespID, ref int iDraw, ref double dFit, ref bool bNone, ref double[] adUtilities) {
		    if(filData == null) return false;
		    string strToken = filData.GetNextToken();
		    if(strToken == null) return false;
		    if(!strToken.IsPositiveInteger()) throw new Exception(string.Format("The respondent number {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		    iRespID = Convert.ToInt32(strToken);

		    strToken = filData.GetNextToken();
		    if(!strToken.IsNumber()) throw new Exception(string.Format("The fit statistic {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		    dFit = Convert.ToDouble(strToken) / 1000;
		    
		    strToken = filData.GetNextToken();
		    if(!strToken.IsPositiveInteger()) throw new Exception(string.Format("The number of merged variables {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		    int iMergedVariables = Convert.ToInt32(strToken);

		    strToken = filData.GetNextToken();
		    if(!strToken.IsPositiveInteger()) throw new Exception(string.Format("The number of utilities {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		    int iCountUtilities = Convert.ToInt32(strToken);

		    strToken = filData.GetNextToken();
		    if(!strToken.IsPositiveInteger()) throw new Exception(string.Format("The none option {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		    // Any non-zero value in the none field sets bNone.
		    bNone = Convert.ToInt32(strToken) == 0 ? false : true;

		    iDraw = 0;

		    // With exactly one merged value, that token is consumed either way but becomes iDraw
		    // only when it is a positive integer; otherwise iDraw stays 0. With more than one, all
		    // of those tokens are skipped, and with zero none are read.
		    if(iMergedVariables == 1) {
		        // Draw were expanded from a single utility per respondent
		        strToken = filData.GetNextToken();
		        if(strToken != null && strToken.IsPositiveInteger()) iDraw = Convert.ToInt32(strToken);
		    }
		    else if(iMergedVariables > 0) {
		        // Draw were merged from a draw for each respondent
		        for (int i = 0; i < iMergedVariables; i++ )  
		            filData.GetNextToken();
		    }

		    List<double> listUtilities = new List<double>();
		    // Exactly iCountUtilities further tokens are read, using invariant-culture parsing,
		    // unlike the fit field.
		    for(int i = 0; i < iCountUtilities; i++) {
		        strToken = filData.GetNextToken();
		        double dUtility;
		        if(!double.TryParse(strToken, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dUtility)) throw new Exception(string.Format("The utility {0} on line {1}, position {2} is not valid.", strToken, filData.Line, filData.Token));
		        listUtilities.Add(dUtility);
		    }
		    adUtilities = listUtilities.ToArray();
			return true;
		}

		/// <summary>
		/// Setting filData to null makes repeated Close calls harmless and makes later ReadNextDraw
		/// calls return false.
		/// </summary>
		public void Close() {
			if(filData != null) {
				filData.Dispose();
				filData = null;
			}
		}

		public void Dispose() {
			Close();
		}
	}
}
