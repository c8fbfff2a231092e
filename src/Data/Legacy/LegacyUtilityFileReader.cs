/*
 * Reads a legacy part-worth utility file through one token reader shared by all calls. Open wraps
 * the file, ReadHeader must run first to consume the header and record whether a none option
 * exists, and ReadNextRespondent is then called until it returns false. The header holds the
 * attribute count, none flag, parameter count, two group counts, level counts, an
 * attribute-by-attribute effect matrix and parameter labels; each respondent record holds a fit
 * value, counts, a none field and its utilities. Results come back through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;


namespace BRASATEC.Data.Legacy
{
	public class LegacyUtilityFileReader : IDisposable
	{
		#region Public

		public static readonly string FileFilter = "Part Worths File (*.hbu;*.utl)|*.hbu;*.utl";
		public static readonly string HbuFileFilter = "Part Worths File (*.hbu)|*.hbu";

		public static readonly string HbuFileExtension = ".hbu";
		public static readonly string UtlFileExtension = ".utl";

		#endregion


		#region Private

		TokenFileReader filData;

		string strDataFile = string.Empty;
		/// <summary>
		/// Set by ReadHeader and checked against each respondent's none field.
		/// </summary>
		bool bNoneOption = false;

		#endregion


		#region Helper Methods

		private LegacyUtilityFileReader() { }

		#endregion


		#region Members

		public static LegacyUtilityFileReader Open(string strFile)
		{
			LegacyUtilityFileReader utlRD = new LegacyUtilityFileReader();

			utlRD.strDataFile = strFile;
			utlRD.filData = TokenFileReader.Open(strFile);

			return utlRD;
		}


		public void ReadHeader(ref int iNumAttributes, ref int[] aiNumLevels,
			ref AttributeCodingMethod[] aenumAttCodings, ref int[][] aaiInteractions, ref string[] astrLabels, ref bool bNoneOption)
		{
			iNumAttributes = filData.GetPositiveInteger("number of attributes");
			bNoneOption = filData.GetPositiveInteger("none option") > 0;
			this.bNoneOption = bNoneOption;
			int iTotalParameters = filData.GetPositiveInteger("number of parameters");
			// Group counts are read only to advance past them.
			filData.GetPositiveInteger("minimum number of groups");
			filData.GetPositiveInteger("maximum number of groups");

			aiNumLevels = new int[iNumAttributes];
			for (int i = 0; i < iNumAttributes; i++)
			{
				aiNumLevels[i] = filData.GetPositiveInteger("number of levels");
			}

			aenumAttCodings = new AttributeCodingMethod[iNumAttributes];

			List<int[]> liInteractions = new List<int[]>();

			for (int i = 0; i < iNumAttributes; i++)
			{
				for (int j = 0; j < iNumAttributes; j++)
				{
					int iNewValue = filData.GetInteger("effect", int.MaxValue);

					// Every matrix cell must be -1, 0 or 1, including cells below the diagonal,
					// which are otherwise ignored.
					if (iNewValue < -1 || iNewValue > 1)
					{
						throw new Exception("The effect section of the header is invalid.");
					}

					if (i == j)  //Matrix diagonal
					{
						switch (iNewValue)
						{
							case 1: aenumAttCodings[i] = AttributeCodingMethod.PartWorth; break;
							case -1: aenumAttCodings[i] = AttributeCodingMethod.Linear; break;
							case 0: aenumAttCodings[i] = AttributeCodingMethod.Excluded; break;
							default: throw new Exception("The effect section of the header is invalid.");
						}
					}
					else if (i < j) //Above the diagonal
					{
						// A 1 above the diagonal records an interaction; with three attributes, a
						// 1 in row 0, column 2 adds {0, 2}.
						if (iNewValue == 1)
						{
							liInteractions.Add(new int[] { i, j });
						}
					}
				}
			}

			aaiInteractions = liInteractions.ToArray();

			List<string> lstrLabels = new List<string>();
			int iLabels = 0;
			for (int i = 0; i < iNumAttributes; i++)
			{
				// Part-worth attributes give one label line per level, linear ones one line and
				// excluded ones none; the split keeps at most three fields, so "1 2 Very high"
				// yields "Very high".
				switch (aenumAttCodings[i])
				{
					case AttributeCodingMethod.PartWorth:
						for (int j = 0; j < aiNumLevels[i]; j++)
						{
							string[] astrTokens = filData.GetNextLine().Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
							lstrLabels.Add(astrTokens[2]);

							iLabels++;
						}
						break;

					case AttributeCodingMethod.Linear:
						string strTemp = filData.GetNextLine();
						string[] astrTokensTemp = strTemp.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
						lstrLabels.Add(astrTokensTemp[2]);

						iLabels++;
						break;
					default:
						break;
				}
			}

			// Any parameters beyond the attribute labels take whole lines as labels until the
			// header's total is reached.
			while (iLabels < iTotalParameters)
			{
				lstrLabels.Add(filData.GetNextLine());
				iLabels++;
			}

			// The last label is dropped when a none option exists, so the labels exclude it.
			if (this.bNoneOption)
			{
				lstrLabels.RemoveAt(lstrLabels.Count - 1);
			}

			astrLabels = lstrLabels.ToArray();
		}

		public bool ReadNextRespondent(ref int iRespID, ref double dFit, ref int iInterviewDuration,
			ref double[] adMergedVariables, ref double[] adUtilities)
		{
			#region Read respondent number

			// A value of -1 ends the data; the method then returns false and leaves the other ref
			// values unchanged.
			iRespID = filData.GetPositiveInteger("respondent number");

			if (iRespID == -1)
			{
				return false;
			}

			#endregion


			#region Read fit statistic

			// Fit is stored as thousandths: 875 becomes 0.875, and -1 is kept as is.
			int iTemp = filData.GetInteger("fit statistic", int.MaxValue);

			if (iTemp == -1)
			{
				dFit = -1;
			}
			else if (iTemp >= 0 && iTemp <= 1000)
			{
				dFit = (double)iTemp / 1000;
			}
			else
			{
				throw new Exception(string.Format("The fit statistic ({0}) on line {1}, position {2} is not valid.", iTemp, filData.Line, filData.Token));
			}

			#endregion


			#region Read merged variables

			int iNumMergedVars = filData.GetPositiveInteger("number of merged variables");

			int iNumParams = filData.GetPositiveInteger("number of parameters");

			int iNoneOption = filData.GetInteger("none option", int.MaxValue);

			// int.MaxValue is treated as the end of the file here.
			if (iNoneOption == int.MaxValue)
			{
				throw new Exception(string.Format("Unexpected end of file found on line {0}.", filData.Line));
			}

			if (this.bNoneOption && iNoneOption != -1)
			{
				throw new Exception(string.Format("The none option ({0}) on line {1}, position {2} is not valid.", iNoneOption, filData.Line, filData.Token));
			}

			// The none field is returned through iInterviewDuration; with a none option it must be
			// -1.
			iInterviewDuration = iNoneOption;

			// With no merged variables, adMergedVariables keeps whatever the caller passed.
			if (iNumMergedVars > 0)
			{
				List<double> lstMergedVariables = new List<double>();

				for (int i = 0; i < iNumMergedVars; i++)
				{
					lstMergedVariables.Add(filData.GetNumber("merged variable"));
				}

				adMergedVariables = lstMergedVariables.ToArray();
			}

			#endregion


			#region Read utilities

			List<double> utilTemp = new List<double>();
			// The utility count comes from this record's own parameter count, not from the header.
			for (int i = 0; i < iNumParams; i++)
			{
				utilTemp.Add(filData.GetNumber("utility"));
			}
			adUtilities = utilTemp.ToArray();

			#endregion

			return true;
		}


		/// <summary>
		/// Only clears the reader reference; no method is called on the reader.
		/// </summary>
		public void Close()
		{
			if (filData != null)
			{
				filData = null;
			}
		}
        #endregion


        #region IDisposable Members

		public void Dispose()
		{
			Close();
		}

		#endregion
	}
}
