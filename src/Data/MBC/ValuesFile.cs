using System;
using System.Collections.Generic;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.MBC
{
	/// <summary>
	/// Label and value lookup per variable and category, loaded from a CSV with rows of
	/// "var,cat,label" or "var,cat,label,value", using 1-based indices in the file.
	/// </summary>
	public class ValuesFile
	{
        protected ValuesFile() { }

        #region File Handling

		public static ValuesFile OpenFile(string strFileName, System.Globalization.CultureInfo locale)
		{
			try
			{
				ValuesFile vf = new ValuesFile();
				using (BRASATEC.Data.IO.CSVFileReader filCSV = BRASATEC.Data.IO.CSVFileReader.Open(strFileName, locale))
				{
					// Remove header using column limit, but check to see if it exists first
					int iLineNum = 1;
					try
					{
						string[] s = filCSV.ReadLine();
						if (s == null)
							throw new Exception();

						//a values file MUST have values so there's no need to test
                        double dTemp;
						// The header is detected only by a non-numeric first cell. If the file has
						// no header, the reader rewinds so the first row is read as data.
						if (double.TryParse(s[0], out dTemp))
						{	// There is not a header in the file
							filCSV.SeekToBegin();
						}
						else
						{
							// Row numbers in messages count the header, so the first data row is
							// reported as row 2.
							iLineNum = 2;
						}
					}
					catch (Exception)
					{
						throw new Exception("There was an error attempting to read the header row.");
					}

					while (true)
					{
						string[] astrTokens = filCSV.ReadLine();
						// Reading stops at the first empty row, so rows after a blank line are
						// ignored.
						if (astrTokens == null || astrTokens.Length == 0)
							break; // empty line
						else if (astrTokens.Length != 3 && astrTokens.Length != 4)
							throw new Exception(string.Format("There are {0} columns on row {1}, however there should be 3 (for dependent variables) or 4 (for independent variables).  Something may be wrong with the file.", astrTokens.Length, iLineNum));
						try
						{
							// Convert from Values indices to internal indices
							int iVar = Convert.ToInt32(astrTokens[0]) - 1;
							int iCat = Convert.ToInt32(astrTokens[1]) - 1;
							// Check new variables
							if (!vf.dicLabels.ContainsKey(iVar))
							{
								vf.dicLabels[iVar] = new Dictionary<int, string>();
								vf.dicValues[iVar] = new Dictionary<int, double>();
							}
							// Store the category label
							string strCat = astrTokens[2].Trim(new char[] { '"' });
							// The surrounding quotes are trimmed and doubled quotes are collapsed,
							// so a label written as "a ""b""" becomes a "b".
							strCat = strCat.Replace("\"\"", "\"");
							vf.dicLabels[iVar][iCat] = strCat;
							if (astrTokens.Length == 4)
							{ // Independent variabl - cat number is defined
								vf.dicValues[iVar][iCat] = Convert.ToDouble(astrTokens[3], locale);
							}
							else {	// Dependent variable - use internal cat number as Value
								// Three-column rows take their 0-based category index as the
								// value, so category 3 in the file gets the value 2.
								vf.dicValues[iVar][iCat] = iCat;
							}
						}
						catch (Exception)
						{
							throw new Exception(string.Format("On row {0}, there was an error reading the values.  Please make sure the file is formatted correctly.", iLineNum));
						}
						iLineNum++;
					}
				}
				return vf;
			}
			catch (System.IO.IOException ex)
			{
				throw new System.IO.IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), ex);
			}
		}

		/// <summary>
		/// Returns false and leaves both ref arguments unchanged when the variable or the category
		/// is unknown.
		/// </summary>
		public bool Query(int v, int c, ref string strLabel, ref double dValue)
		{
			if (!dicLabels.ContainsKey(v))
				return false;
			if (!dicLabels[v].ContainsKey(c))
				return false;
			strLabel = dicLabels[v][c];
			dValue = dicValues[v][c];
			return true;
		}

        #endregion

		private Dictionary<int, Dictionary<int, string>> dicLabels = new Dictionary<int, Dictionary<int, string>>();
		private Dictionary<int, Dictionary<int, double>> dicValues = new Dictionary<int, Dictionary<int, double>>();
	}
}
