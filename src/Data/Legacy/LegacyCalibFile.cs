/*
 * Reads a whitespace-token calibration file into per-respondent records keyed by respondent
 * number. Each record is a respondent number, a concept count and an attribute count, then per
 * concept a response followed by one integer level per attribute; reading stops when the token at
 * a record start is null or empty. The indexer returns null for respondents not in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using BRASATEC.Data.IO;


namespace BRASATEC.Data.Legacy
{
	public class LegacyCalibFile
	{
		public static readonly string FileFilter = "Calibration Concept File (*.cal)|*.cal";
		public static readonly string FileExtension = ".cal";


		/// <summary>
		/// One calibration concept: its response and the level shown for each attribute.
		/// </summary>
		public class CalibrationInfo
		{
			public int[] Levels { get; set; }
			public double Response { get; set; }
		}

		public class RespondentInfo
		{
			public int RespNum { get; set; }
			public CalibrationInfo[] CalibrationInfo { get; set; }
			/// <summary>
			/// Null when no calibration info is set; otherwise a lazy projection of the responses
			/// in concept order.
			/// </summary>
			public IEnumerable<double> Responses
			{
				get
				{
					if (CalibrationInfo == null)
					{
						return null;
					}

					return CalibrationInfo.Select(c => c.Response);
				}
			}
		}

		/// <summary>
		/// A later record with the same respondent number replaces the earlier one.
		/// </summary>
		Dictionary<int, RespondentInfo> dicRespondents = new Dictionary<int, RespondentInfo>();

		public RespondentInfo this[int resp]
		{
			get
			{
				if (dicRespondents.ContainsKey(resp))
				{
					return dicRespondents[resp];
				}

				return null;
			}
		}

		private LegacyCalibFile() { }


		public static LegacyCalibFile Open(string strFile)
		{
			try
			{
				LegacyCalibFile fil = new LegacyCalibFile();

				string strToken;
				using (TokenFileReader ftrInput = TokenFileReader.Open(strFile))
				{
					strToken = ftrInput.GetNextToken();

					while (string.IsNullOrEmpty(strToken) == false)
					{
						if (!strToken.IsInteger())
						{
							throw new Exception(string.Format("Error on line {0}: Respondent number is not an integer", ftrInput.Line));
						}

						RespondentInfo ri = new RespondentInfo();
						ri.RespNum = Convert.ToInt32(strToken);

						strToken = ftrInput.GetNextToken();

						if (!strToken.IsInteger())
						{
							throw new Exception(string.Format("Error on line {0}: Number of calibrations is not an integer", ftrInput.Line));
						}

						// The attribute count read next applies to every concept of this
						// respondent.
						int iNumCalib = Convert.ToInt32(strToken);
						ri.CalibrationInfo = new CalibrationInfo[iNumCalib];

						strToken = ftrInput.GetNextToken();

						if (!strToken.IsInteger())
						{
							throw new Exception(string.Format("Error on line {0}: Number of attributes is not an integer", ftrInput.Line));
						}

						int iNumAtt = Convert.ToInt32(strToken);

						for (int i = 0; i < iNumCalib; i++)
						{
							ri.CalibrationInfo[i] = new CalibrationInfo();
							ri.CalibrationInfo[i].Levels = new int[iNumAtt];

							strToken = ftrInput.GetNextToken();

							double dResponse;
							// Parsed with the invariant culture, so "1,250.5" reads as 1250.5 and
							// exponents are accepted.
							if (!double.TryParse(strToken, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dResponse))
							{
								throw new Exception(string.Format("Error on line {0}: Response is not a number", ftrInput.Line));
							}

							ri.CalibrationInfo[i].Response = dResponse;

							for (int j = 0; j < iNumAtt; j++)
							{
								strToken = ftrInput.GetNextToken();

								if (!strToken.IsInteger())
								{
									throw new Exception(string.Format("Error on line {0}: Attribute level is not an integer", ftrInput.Line));
								}

								ri.CalibrationInfo[i].Levels[j] = Convert.ToInt32(strToken);
							}
						}

						fil.dicRespondents[ri.RespNum] = ri;

						strToken = ftrInput.GetNextToken();
					}
				}

				return fil;
			}
			catch (IOException ex)
			{
				// Only I/O failures are rewrapped with the file name; format errors pass through
				// as thrown.
				throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), ex);
			}
		}
	}
}
