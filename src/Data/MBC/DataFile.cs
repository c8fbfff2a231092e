using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Globalization;
using BRASATEC;
using BRASATEC.Data.IO;
using LumenWorks.Framework.IO.Csv;

namespace BRASATEC.Data.MBC
{

	/// <summary>
	/// Forward-only reader over a respondent CSV file. Consecutive rows with the same first column
	/// form one respondent, and each row is one task.
	/// </summary>
	public class DataFile : IDataFile, IDisposable
	{
		private class DataFileException : Exception
		{
			public bool ShowLineNumber { get; private set; }

			public DataFileException(string strError, bool bShowLineNumber)
				: base(strError)
			{
				this.ShowLineNumber = bShowLineNumber;
			}
		}

		private class MBCDataFileLine
		{
			// 202 0 1 2 3 4 5 6 7 8 9 10 11 12 13 14 15 'Respondent, ICV1-ICV16

			public string Respondent { get; private set; }

			//Demographics are not specified in the data file
			
			public double[] Variables;

			#region Static Creation

			/// <summary>
			/// A null token array gives null, and fewer than two tokens throws. Any parse failure
			/// is rethrown as one generic message.
			/// </summary>
			public static MBCDataFileLine Create(string[] astrTokens, CultureInfo locale)
			{
				if (astrTokens == null)
					return null;
				if (astrTokens.Length < 2)
					throw new Exception("There are not enough tokens to create a task.");

				MBCDataFileLine line = new MBCDataFileLine();
				try
				{
					int iToken = 0;
					line.Respondent = astrTokens[iToken++];

					//the variables are the rest of the tokens
					line.Variables = new double[astrTokens.Length - 1];
					for (int i = 0; i < (astrTokens.Length - 1); i++)
					{
						if (string.IsNullOrWhiteSpace(astrTokens[iToken]))
						{
							line.Variables[i] = DataFile.MissingValue;
						}
						else
						{
							// A parsed 0 is stored as MissingValue, the same as a blank cell, so
							// zero cannot be used as a real value.
							line.Variables[i] = Convert.ToDouble(astrTokens[iToken], locale);
							if (line.Variables[i] == 0)
							{	// It's missing, if left empty
								line.Variables[i] = DataFile.MissingValue;
							}
						}
						iToken++;
					}

					if (iToken != astrTokens.Length)
						throw new Exception();
				}
				catch (Exception)
				{
					//something went wrong parsing the line. Throw up
					throw new Exception("There was an error parsing a line.");
				}

				return line;
			}

			#endregion
		}

		// Data members

		private CsvReader filCSV;
		private string strFileName = string.Empty;
		private CultureInfo locale;
		/// <summary>
		/// Holds the row that ended the previous respondent, because that row is already the first
		/// task of the next respondent.
		/// </summary>
		private string[] astrLastLine = null; // Get used to parse through file, one task at a time for each person
		private bool bHasHeader = false;
		/// <summary>
		/// Process-wide count of open readers. QueryErrors uses it to skip the "open in another
		/// application" check.
		/// </summary>
		internal static int ActiveReaderCount = 0;
		private List<string> lstRespIDs = new List<string>();

		/// <summary>
		/// Marker for missing values. It is double.Epsilon rather than 0 because 0 is also mapped
		/// to missing during parsing.
		/// </summary>
		public const double MissingValue = double.Epsilon;

		protected DataFile() { }

		#region File Handling

		public static DataFile OpenFile(string strFileName, System.Globalization.CultureInfo locale)
		{
			try
			{
				if (!File.Exists(strFileName))
					throw new Exception(string.Format("The file '{0}' does not exist.", strFileName));

				DataFile data = new DataFile();
				data.strFileName = strFileName;
				data.locale = locale;
				// The count goes up before the CSV reader is built, so if header detection throws,
				// the count stays raised.
				ActiveReaderCount++;


				// The header test reads the file through its own reader before the main reader
				// opens, so the first row is read twice.
				data.bHasHeader = TestForHeader(strFileName, locale);
				data.filCSV = new CsvReader(new StreamReader(strFileName), data.bHasHeader, locale);
				return data;
			}
			catch (IOException ex)
			{
				throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), ex);
			}
		}

		public void Close()
		{
			filCSV.Dispose();
			filCSV = null;
		}

		public bool ReadNextRespondent(out Respondent resp)
		{
			resp = null;
			if (filCSV == null)
				throw new Exception("The file has not been opened.");

			try
			{
				List<MBCDataFileLine> lstDesign = new List<MBCDataFileLine>();
				// The carried row is parsed again here, because only its raw tokens were kept.
				if (astrLastLine != null)
				{
					if (astrLastLine.Length > 0)
						lstDesign.Add(MBCDataFileLine.Create(astrLastLine, locale));
				}

				while (true)
				{
					// Get the next line, and parse it to get the key values
					astrLastLine = ReadNextLine();
					if (astrLastLine == null || astrLastLine.Length == 0)
						break;

					MBCDataFileLine newTask = MBCDataFileLine.Create(astrLastLine, locale);

					// Break the loop if we are not parsing the same respondent
					if ((lstDesign.Count >= 1) && (lstDesign[0].Respondent != newTask.Respondent))
						break;

					lstDesign.Add(newTask);
				}

				if (lstDesign.Count > 0)
				{
					resp = Respondent.Create(lstDesign[0].Respondent, ConvertToTaskList(lstDesign));
					// Every ID seen so far is kept for the life of the reader, so each duplicate
					// check scans the whole list.
					if (lstRespIDs.Contains(resp.RespondentID))
						throw new DataFileException("There is a duplicate respondent number in the data file.  Respondent numbers should be unique.", true);
					lstRespIDs.Add(resp.RespondentID);
				}
			}
			catch (DataFileException ex)
			{
				if (ex.ShowLineNumber)
					throw (new Exception(string.Format("Error in '{0}' on line {1}:\n{2}",
						this.strFileName, filCSV.CurrentRecordIndex + 1, ex.Message)));
				else
					throw (new Exception(string.Format("Error in '{0}':\n{1}", this.strFileName, ex.Message)));
			}
			catch (Exception ex)
			{
				// Line numbers are 1-based from the reader's current record, which is the row that
				// was just read and may be past the failing one.
				throw (new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", this.strFileName, filCSV.CurrentRecordIndex + 1, ex.Message)));
			}

			return (resp != null);
		}

		private List<Respondent.Task> ConvertToTaskList(List<MBCDataFileLine> lstDesign)
		{
			// Convert to a Respondent
			List<Respondent.Task> colTasks = new List<Respondent.Task>();
			// Every task of a respondent must have as many variables as the first task, because
			// the summaries index variables by column.
			int iMaxNumVars = lstDesign[0].Variables.Length;
			for (int i = 0; i < lstDesign.Count; i++)
			{
				if (lstDesign[i].Variables.Length != iMaxNumVars)
					throw new DataFileException(string.Format("The number of variables for each task of respondent {0} is not equal.", lstDesign[0].Respondent), false);

				colTasks.Add(Respondent.Task.Create(lstDesign[i].Variables));
			}
			return colTasks;
		}

		/// <summary>
		/// Read the next valid line in the file
		/// </summary>
		/// <returns>Valid line</returns>
		private string[] ReadNextLine()
		{
			if (filCSV.ReadNextRecord())
			{
				List<string> strLine = new List<string>();
				for (int i = 0; i < filCSV.FieldCount; i++)
					strLine.Add(filCSV[i]);
				return strLine.ToArray();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Only a reader that is still open lowers the count, so calling Dispose twice does not
		/// double-decrement. Close does not lower the count at all.
		/// </summary>
		public void Dispose()
		{
			if (filCSV != null)
			{
				if (ActiveReaderCount > 0)
					ActiveReaderCount--;
				this.filCSV.Dispose();
				this.filCSV = null;
			}
		}

		#endregion

		#region Static File Support Methods

		public static string BuildSummary(string strFile, CultureInfo locale)
		{
			int iNumResp = 0;  // Number of respondents
			int iNumVars = 0;  // Number of variables (as defined in the CSV file - will not always be the same as used in analysis)
			int[] aiNumCats = null;  // Number of categories per variable
			VariableDataType[] aenumIsCont = null;  // Categorical or continuous per variable
			string[] astrHeaders = null; // The variable headers
			double dTotRespAns = 0;   // Total number of tasks, for computing the average
			// Scans the whole file. A variable stays categorical with its maximum category number
			// while all its non-missing values are whole and non-negative.
			using (DataFile dat = ((DataFile)DataFile.OpenFile(strFile, locale)))
			{

				if (dat.bHasHeader)
				{
					List<string> colHeaders = dat.filCSV.GetFieldHeaders().ToList<string>();
					colHeaders.RemoveAt(0);  // Respondent ID
					astrHeaders = colHeaders.ToArray();
				}
				else
				{
					astrHeaders = null;
				}

				Respondent resp = null;
				while (dat.ReadNextRespondent(out resp))
				{
					iNumResp++;
					if (iNumVars == 0)
					{
						// Setup the variables
						iNumVars = resp.Tasks[0].Variables.Length;
						aiNumCats = new int[iNumVars];
						aenumIsCont = new VariableDataType[iNumVars];
						for (int j = 0; j < iNumVars; j++)
							aenumIsCont[j] = VariableDataType.Categorical;
					}

					// Look for maximum category number from all tasks
					dTotRespAns += resp.Tasks.Length;
					foreach (Respondent.Task t in resp.Tasks)
					{
						// Check each variable
						for (int j = 0; j < t.Variables.Length; j++)
						{
							// Skip this variable if we know it is continuous
							if (aenumIsCont[j] == VariableDataType.Continuous)
								continue;

							double dVal = t.Variables[j];
							if (dVal != MissingValue)
							{
								// One fractional or negative value makes the variable continuous
								// for good and resets its count, for example 1, 3, 2.5 gives
								// continuous.
								if (dVal >= 0 && dVal % 1 == 0)
									aiNumCats[j] = Math.Max(aiNumCats[j], Convert.ToInt32(dVal));
								else
								{
									aenumIsCont[j] = VariableDataType.Continuous;
									aiNumCats[j] = 0;
								}
							}
						}
					}
				}
			}

			StringBuilder builder = new StringBuilder();
			builder.AppendLine("Summary of {0}:", strFile);
			builder.AppendLine("Number of variables: {0}", iNumVars);
			if (astrHeaders != null && aenumIsCont != null)
				for (int j = 0; j < astrHeaders.Length; j++)
				{
					if (aenumIsCont[j] == VariableDataType.Categorical)
						builder.AppendLine("  Variable {0} ({1} categories) label: {2}", j + 1, aiNumCats[j], astrHeaders[j]);
					else
						builder.AppendLine("  Variable {0} (continuous) label: {1}", j + 1, astrHeaders[j]);
				}
			builder.AppendLine("Number of respondents: {0}", iNumResp);
			// With no respondents, the per-respondent average is 0/0 and prints as NaN.
			builder.AppendLine("Total tasks: {0} ({1:F2} per respondent)", dTotRespAns, (dTotRespAns / iNumResp));
			return builder.ToString();
		}

		/// <summary>
		/// Uses the same categorical or continuous rule as BuildSummary, but reports it as
		/// Independent or IndependentContinuous. Both arrays stay null if the file has no
		/// respondents.
		/// </summary>
		public static void BuildVariableTable(string strFile, CultureInfo locale, ref int[] aiNumCategories, ref VariableType[] aenumVarTypes, ref string[] astrVarLabels)
		{
			// Build a list of attributes, using the MaxCat in the file
			int iNumVars = 0;   // Number of variables (as defined in the CSV file - will not always be the same as used in analysis)
			aiNumCategories = null;
			aenumVarTypes = null;
			using (DataFile dat = ((DataFile)DataFile.OpenFile(strFile, locale)))
			{
				// Build the label
				if (dat.bHasHeader)
				{
					List<string> colHeaders = dat.filCSV.GetFieldHeaders().ToList<string>();
					colHeaders.RemoveAt(0);  // Respondent ID
					astrVarLabels = colHeaders.ToArray();
				}
				else
				{
					astrVarLabels = null;
				}

				Respondent resp = null;
				while (dat.ReadNextRespondent(out resp))
				{
					if (iNumVars == 0)
					{
						// Setup the variables
						iNumVars = resp.Tasks[0].Variables.Length;
						aiNumCategories = new int[iNumVars];
						aenumVarTypes = new VariableType[iNumVars];
						for (int j = 0; j < iNumVars; j++)
							aenumVarTypes[j] = VariableType.Independent;
					}

					// Look for maximum category number from all tasks
					foreach (Respondent.Task t in resp.Tasks)
					{
						// Check each variable
						for (int j = 0; j < t.Variables.Length; j++)
						{
							// Skip this variable if we know it is continuous
							if (aenumVarTypes[j] == VariableType.IndependentContinuous)
								continue;

							double dVal = t.Variables[j];
							if (dVal != MissingValue)
							{
								if (dVal >= 0 && dVal % 1 == 0)
									aiNumCategories[j] = Math.Max(aiNumCategories[j], Convert.ToInt32(dVal));
								else
								{
									aenumVarTypes[j] = VariableType.IndependentContinuous;
									aiNumCategories[j] = 0;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The number of tasks is the largest task count of any respondent, for example respondents
		/// with 3 and 5 tasks give Task1 to Task5, all included.
		/// </summary>
		public static IEnumerable<MBCData.TaskListItem> BuildTaskList(string strFile, CultureInfo locale)
		{
			MBCData.TaskListItem[] alstTasks = null;
			using (DataFile dat = ((DataFile)DataFile.OpenFile(strFile, locale)))
			{
				int iMaxTask = 0;
				Respondent resp = null;
				while (dat.ReadNextRespondent(out resp))
				{
					iMaxTask = Math.Max(iMaxTask, resp.Tasks.Length);
				}
				alstTasks = new MBCData.TaskListItem[iMaxTask];
				for (int i = 0; i < iMaxTask; i++)
				{
					alstTasks[i] = new MBCData.TaskListItem() { TaskLabel = string.Format("Task{0}", i + 1), IncludeTask = true };
				}
			}
			return alstTasks;
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Tests to see if the CSV file has a header
		/// </summary>
		/// <param name="strFile">CSV file to test</param>
		/// <returns>True if header has been found, false otherwise</returns>
		private static bool TestForHeader(string strFile, CultureInfo locale)
		{
			using (CsvReader reader = new CsvReader(new StreamReader(strFile), false, locale))
			{
				// See if the first line is all numbers
				if (reader.ReadNextRecord())
				{
					// A single field usually means the delimiter does not match the chosen
					// culture, so this is raised as a configuration hint.
					if (reader.FieldCount == 1)
						throw new Exception("A single column was found in the data file.  This may be because the file is corrupt or the preferences are set for another region.  Please check the CSV Data Format setting in Edit|Preferences.");

					List<string> astrValue = new List<string>();
					for (int i = 0; i < reader.FieldCount; i++)
						astrValue.Add(reader[i]);

					// A header must have at least one non-numeric value, otherwise it is not a header
					Func<string, bool> isheader = (string s) =>
					{
						double d;
						// The parse uses the current thread culture, not the locale passed in, so
						// the header test and data parsing can disagree on decimal formats.
						return (!double.TryParse(s, out d));
					};

					return astrValue.Where(l => isheader(l)).Count() > 0;
				}
				else
				{
					throw new Exception("There was an error attempting to read the header line.");
				}
			}
		}

		#endregion
	}
}
