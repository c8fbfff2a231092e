/*
 * Keeps the settings for a choice-task data source: which of three file layouts is used, the data
 * or design file, a respondent file, the response and none-option types, and a list of task
 * entries. Each setter compares the new value with the stored one. Only on a change does it store
 * the value and call the explicit ISupportDirtyEvents.SetDirty, which raises DirtyChanged. Reading
 * respondents needs OpenDataFile first, then repeated ReadNextRespondent calls, then
 * CloseDataFile. GetResponseType and GetNoneOption read the file itself for the legacy and
 * single-CSV layouts. QueryErrors gathers errors and warnings about the files, their extensions,
 * the option combination and the task list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
	using IO = System.IO;

	//--------------------------------------------------------------------
	public class CBCData : IRequireApplicationSettings, ICBCData, IChoiceTaskListInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		//--- IApplicationSettings ---------------------------------------
		#region IApplicationSettings

		[XmlIgnore]
		public IApplicationSettings ApplicationSettings { get; set; }


		#endregion
		//--- public properties ------------------------------------------
		#region public properties

		/// <summary>
		/// This identifies the type of file we're going to read
		/// </summary>
		public DataFileTypes DataFileType { get; set; }

		/// <summary>
		/// Input data file name
		/// </summary>
		public string DataFile { get; set; }

		/// <summary>
		/// Respondent file for dual-file legacy format.
		/// </summary>
		public string RespondentFile { get; set; }


		/// <summary>
		/// Question format: chips allocation or single choice
		/// </summary>
		public ChoiceTaskResponseType ResponseType { get; set; }

		/// <summary>
		/// None options can be not present, present, or removed
		/// </summary>
		public ChoiceTaskNoneOption NoneType { get; set; }

		/// <summary>
		/// List of individual questions in the choice tasks
		/// </summary>
		public ChoiceTaskListItem[] TaskInfoList
		{ 
			// ToArray builds a new array on each read, so resizing the returned array leaves the
			// list alone. The items are shared objects, though, so editing an element's properties
			// edits the stored task.
			get { return lstTaskInfo.ToArray(); }
			set
			{
				// Replaces the whole list without setting the dirty flag; assigning null leaves an
				// empty list.
				lstTaskInfo.Clear();
				if (value != null)
				{
					lstTaskInfo.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Event for changing the data file 
		/// </summary>
		public event EventHandler DataFileChanged;



		#endregion
		//--- public methods ---------------------------------------------
		#region public methods

		/// <summary>
		/// Default constructor
		/// </summary>
		public CBCData()
		{
			// Defaults for a new object: legacy layout, empty file names, per-task responses and
			// no none option.
			this.DataFileType = DataFileTypes.LegacyChoice;
			this.DataFile = string.Empty;
			this.RespondentFile = string.Empty;
			this.ResponseType = ChoiceTaskResponseType.PerTask;
			this.NoneType = ChoiceTaskNoneOption.NotPresent;
		}

		/// <summary>
		/// Gets the file filter to use in OpenFileDialog
		/// </summary>
		public string GetFileFilter(DataFileTypes enumType)
		{
			// Both CSV layouts share one filter. QueryErrors splits the returned string on '|' and
			// ';' to find the allowed extensions. Any other layout value throws.
			switch (enumType)
			{
				case DataFileTypes.LegacyChoice:
					return LegacyChoiceFileReader.FileFilter;

				case DataFileTypes.SingleCSV:
				case DataFileTypes.DualCSV:
					return CSVFile.FileFilter;

				default:
					throw new Exception("Could not find the appropriate filter.");
			}
		}


		public DataFileTypes GetFileType()
		{
			return this.DataFileType;
		}

		/// <summary>
		/// Returns the object's overall dirty state, not whether this call changed anything, so it
		/// can be true from an earlier change. All the setters below return the same way.
		/// </summary>
		public bool SetFileType(DataFileTypes enumType)
		{
			if (enumType != this.DataFileType)
			{
				this.DataFileType = enumType;
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}

		public string GetDataFile()
		{
			return this.DataFile;
		}

		public bool SetDataFile(string strDataFile)
		{
			// The comparison ignores case, so a new path that differs only in letter case is
			// treated as unchanged: no event fires and no dirty flag is set.
			if (string.Compare(this.DataFile, strDataFile, true) != 0)
			{
				this.DataFile = strDataFile;
				// Only a data-file change raises DataFileChanged. It is raised before the dirty
				// flag is set; SetRespondentFile raises no such event.
				if (DataFileChanged != null) { DataFileChanged(this, EventArgs.Empty); }
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}


		public string GetRespondentFile()
		{
			return this.RespondentFile;
		}

		public bool SetRespondentFile(string strRespFile)
		{
			if (string.Compare(this.RespondentFile, strRespFile, true) != 0)
			{
				this.RespondentFile = strRespFile;
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}

		public ChoiceTaskResponseType GetResponseType()
		{
			// For the legacy and single-CSV layouts the answer comes from reading DataFile, so the
			// stored ResponseType is ignored there. Only dual CSV returns the stored value.
			switch (this.DataFileType)
			{
				case DataFileTypes.LegacyChoice:
					return LegacyChoiceFileReader.GetResponseType(this.DataFile);

				case DataFileTypes.SingleCSV:
					return CSVChoiceFile.GetResponseType(this.DataFile, ApplicationSettings.CurrentCulture);

				case DataFileTypes.DualCSV:
					return this.ResponseType; // always specified by the user.

				default:
					throw new ArgumentException("The data type does not exist.");
			}
		}


		public bool SetResponseType(ChoiceTaskResponseType enumType)
		{
			if (enumType != this.ResponseType)
			{
				this.ResponseType = enumType;
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}

		/// <summary>
		/// Gets the none option type. If there is a none option, this method does a quick check to see if the option
		/// has been dropped.
		/// </summary>
		public ChoiceTaskNoneOption GetNoneOption()
		{
			// An ArgumentException, such as one for an unknown layout, is rethrown. Any other
			// failure while reading the file yields NotPresent instead of an exception.
			try
			{
				switch (DataFileType)
				{
					case DataFileTypes.LegacyChoice:
						return LegacyChoiceFileReader.GetQuickNoneOption(DataFile);

					case DataFileTypes.SingleCSV:
						return CSVChoiceFile.GetQuickNoneOption(DataFile, ApplicationSettings.CurrentCulture);

					case DataFileTypes.DualCSV:
						{
							// check the design file to see if it has a none option
							bool bDropped = DualCSVChoiceFile.DesignHasNoneOption(DataFile, ApplicationSettings.CurrentCulture);
							// When the design file has a none option the result is Present
							// whatever NoneType holds; otherwise the user's stored NoneType is
							// returned.
							return (bDropped == true) ? ChoiceTaskNoneOption.Present : this.NoneType;
						}

					default:
						throw new ArgumentException("The data type does not exist.");
				}
			}
			catch (ArgumentException)
			{
				throw;
			}
			catch (Exception)  // usually file-not-found.
			{
				// assume there is no none option (and then hopefully it will fail somewhere else)
				return ChoiceTaskNoneOption.NotPresent;
			}
		}

		public bool SetNoneOption(ChoiceTaskNoneOption enumNone)
		{
			if (enumNone != this.NoneType)
			{
				this.NoneType = enumNone;
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}

		public string GetSummary(IProgressMeter progress)
		{
			switch (this.DataFileType)
			{
				case DataFileTypes.LegacyChoice:
					{
						// Only the legacy layout opens the file to build its summary; the using
						// block disposes the reader once the summary text is returned. The CSV
						// layouts just format the file names.
						using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(this.DataFile))
						{
							return reader.GetSummary(progress);
						}
					}

				case DataFileTypes.SingleCSV:
					return string.Format("Data File: {0}", this.DataFile);

				case DataFileTypes.DualCSV:
					return string.Format("Design File: {0}\nResponse File: {1}", this.DataFile, this.RespondentFile);

				default:
					return string.Empty;
			}
		}

		public string GetDataFileString()
		{
			switch (this.DataFileType)
			{
				case DataFileTypes.LegacyChoice:
				case DataFileTypes.SingleCSV:
					return string.Format("Data File: {0}", this.DataFile);

				case DataFileTypes.DualCSV:
					return string.Format("Design File: {0}\nResponse File: {1}", this.DataFile, this.RespondentFile);

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Checks that each needed file exists and then keeps the opened reader in IDataFile for
		/// ReadNextRespondent. For a layout not listed, nothing happens.
		/// </summary>
		public void OpenDataFile()
		{
			switch (this.DataFileType)
			{
				case DataFileTypes.LegacyChoice:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The data file '" + this.DataFile + "' does not exist.");
					}

					this.IDataFile = LegacyChoiceFileReader.Open(this.DataFile);
					break;

				case DataFileTypes.SingleCSV:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The data file '" + this.DataFile + "' does not exist.");
					}

					this.IDataFile = CSVChoiceFile.Open(this.DataFile, ApplicationSettings.CurrentCulture);
					break;

				case DataFileTypes.DualCSV:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The design file '" + this.DataFile + "' does not exist.");
					}
					if (!IO.File.Exists(this.RespondentFile))
					{
						throw new Exception("The response file '" + this.RespondentFile + "' does not exist.");
					}

					// Dual CSV is opened with the stored ResponseType and NoneType, not with the
					// values GetResponseType and GetNoneOption would work out.
					this.IDataFile = DualCSVChoiceFile.Open(this.DataFile, this.RespondentFile, this.ResponseType, this.NoneType, ApplicationSettings.CurrentCulture);
					break;
			}
		}

		public void CloseDataFile()
		{
			// With nothing open this does nothing. Clearing the field makes ReadNextRespondent
			// throw until OpenDataFile is called again.
			if (this.IDataFile != null)
			{
				this.IDataFile.Close();
				this.IDataFile = null;
			}
		}

		public bool ReadNextRespondent(out CBCRespondent resp)
		{
			if (this.IDataFile == null)
			{
				throw new Exception("The data file has not been opened.");
			}

			// Passes the call and the out value straight to the open reader.
			return this.IDataFile.ReadNextRespondent(out resp);
		}







		/// <summary>
		/// Gets the number of tasks in the data sheet
		/// </summary>
		public int TaskCount { get { return lstTaskInfo.Count; } }
		/// <summary>
		/// Gets the number of tasks included in the estimation.
		/// </summary>
		public int IncludedTaskCount { get { return lstTaskInfo.Where(t => t.IncludeTask).Count(); } }
		/// <summary>
		/// Gets an enumerator to the task indices that are included in the estimation.
		/// </summary>
		public IEnumerable<int> IncludedTasks { get { return lstTaskInfo.IndicesOf(t => t.IncludeTask); } }
		/// <summary>
		/// Gets an enumerator to the task labels that are included in the estimation.
		/// </summary>
		public IEnumerable<string> IncludedTaskLabels { get { return lstTaskInfo.Where(t => t.IncludeTask).Select(t => t.TaskLabel); } }

		public string GetTaskLabel(int iTask)
		{
			// Valid indices run from 0 to TaskCount - 1; any other value, including any index on
			// an empty list, throws an ArgumentException without a message. The other per-task
			// methods check the same way.
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			return lstTaskInfo[iTask].TaskLabel;
		}

		public bool SetTaskLabel(int iTask, string strLabel)
		{
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			// The label is trimmed before comparing and storing, so "  Task 1 " is stored as "Task
			// 1", and setting " Task 1" afterwards changes nothing. strLabel must not be null,
			// since Trim is called on it.
			if (lstTaskInfo[iTask].TaskLabel != strLabel.Trim())
			{
				lstTaskInfo[iTask].TaskLabel = strLabel.Trim();
				((ISupportDirtyEvents)this).SetDirty();
			}
			return bIsDirty;
		}

		public ChoiceTaskType GetTaskType(int iTask)
		{
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			return lstTaskInfo[iTask].TaskType;
		}

		public bool SetTaskType(int iTask, ChoiceTaskType type)
		{
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			if (lstTaskInfo[iTask].TaskType != type)
			{
				lstTaskInfo[iTask].TaskType = type;
				((ISupportDirtyEvents)this).SetDirty();
			}
			return bIsDirty;
		}

		public bool GetIncludeTask(int iTask)
		{
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			return lstTaskInfo[iTask].IncludeTask;
		}

		public bool SetIncludeTask(int iTask, bool bInclude)
		{
			if ((iTask < 0) || (iTask >= lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			if (lstTaskInfo[iTask].IncludeTask != bInclude)
			{
				lstTaskInfo[iTask].IncludeTask = bInclude;
				((ISupportDirtyEvents)this).SetDirty();
			}
			return bIsDirty;
		}

		public bool BuildTaskList()
		{
			// Reads a fresh task list from the file for the current layout; dual CSV uses only the
			// design file.
			ChoiceTaskListItem[] taskinfo = null;

			// read the data file
			switch (this.DataFileType)
			{
				case DataFileTypes.LegacyChoice:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The data file '" + this.DataFile + "' does not exist.");
					}
					taskinfo = LegacyChoiceFileReader.BuildTaskList(this.DataFile).ToArray();
					break;

				case DataFileTypes.SingleCSV:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The data file '" + this.DataFile + "' does not exist.");
					}
					taskinfo = CSVChoiceFile.BuildTaskList(this.DataFile, ApplicationSettings.CurrentCulture).ToArray();
					break;

				case DataFileTypes.DualCSV:
					if (!IO.File.Exists(this.DataFile))
					{
						throw new Exception("The design file '" + this.DataFile + "' does not exist.");
					}
					taskinfo = DualCSVChoiceFile.BuildTaskList(this.DataFile, ApplicationSettings.CurrentCulture).ToArray();
					break;
			}

			// update if there are any results.
			if (taskinfo.Length > 0)
			{
				// Always replaces the old list
				lstTaskInfo.Clear();
				lstTaskInfo.AddRange(taskinfo);
				((ISupportDirtyEvents)this).SetDirty();
			}

			return bIsDirty;
		}

		public bool AddTask(string strLabel, ChoiceTaskType type, bool bInclude)
		{
			// Appends without checking for a duplicate label and always sets the dirty flag.
			this.lstTaskInfo.Add(new ChoiceTaskListItem(strLabel, type, bInclude));
			((ISupportDirtyEvents)this).SetDirty();
			return bIsDirty;
		}

		public bool RemoveTask(int iTask)
		{
			if ((iTask < 0) || (iTask >= this.lstTaskInfo.Count))
			{
				throw new ArgumentException();
			}
			// Later tasks shift down one index, so indices held from before the removal may point
			// at different tasks.
			this.lstTaskInfo.RemoveAt(iTask);
			((ISupportDirtyEvents)this).SetDirty();
			return bIsDirty;
		}

		#endregion
		//--- IChoiceTaskListInfo
		#region IChoiceTaskListInfo

		/// <summary>
		/// Used when saving the markup file.
		/// </summary>
		public class ChoiceTaskListItem
		{
			#region public properties

			/// <summary>
			/// Label shown for the task, its type (QueryErrors warns when a Fixed task is
			/// included), and whether it takes part in estimation.
			/// </summary>
			public string TaskLabel { get; set; }
			public ChoiceTaskType TaskType { get; set; }
			public bool IncludeTask { get; set; }

			#endregion
			//--- public methods -------------------------------------------
			#region public methods

			public ChoiceTaskListItem()
			{
			}

			public ChoiceTaskListItem(string strLabel, ChoiceTaskType enumType, bool bInclude)
			{
				this.TaskLabel = strLabel;
				this.TaskType = enumType;
				this.IncludeTask = bInclude;
			}

			#endregion
		}

		#endregion
		#region variables

		// data file and type of data file
		private ICBCDataFile IDataFile = null;

		// list of tasks
		private List<ChoiceTaskListItem> lstTaskInfo = new List<ChoiceTaskListItem>();

		#endregion
		//--- ISupportDirtyEvents ----------------------------------------
		#region ISupportDirtyEvents

		private bool bIsDirty = false;

		private event DirtyEventHandler eventDirtyChanged;

		event DirtyEventHandler BRASATEC.Application.ISupportDirtyEvents.DirtyChanged
		{
			add
			{
				// A handler already in the invocation list is not added again, so subscribing the
				// same delegate twice still gives one call per change.
				if ((eventDirtyChanged == null) ||
					(eventDirtyChanged.GetInvocationList().Contains(value) == false))
				{
					eventDirtyChanged += value;
				}
			}
			remove
			{
				eventDirtyChanged -= value;
			}
		}

		bool BRASATEC.Application.ISupportDirtyEvents.IsDirty
		{
			get { return this.bIsDirty; }
		}

		void BRASATEC.Application.ISupportDirtyEvents.SetDirty()
		{
			// The event fires on every call, even when the object was already dirty, and here
			// always carries DirtyEventArgs.Dirty.
			this.bIsDirty = true;
			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		void BRASATEC.Application.ISupportDirtyEvents.ClearDirty()
		{
			// The only place the flag is reset; no setter clears it, so callers must call
			// ClearDirty, for example after saving.
			this.bIsDirty = false;
			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		#endregion
		//--- ISupportErrorQueries methods -------------------------------
		#region ISupportErrorQueries methods

		/// <summary>
		/// Queries for application dependent warnings/errors
		/// </summary>
		IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors(object obj)
		{
			// Collects problems instead of throwing for most of them. A filter that cannot be
			// parsed still throws, and GetNoneOption and GetResponseType below read the data file
			// for the legacy and single-CSV layouts.
			ErrorQueryList errors = new ErrorQueryList();

			if (this.DataFile == string.Empty)
			{
				errors.Add("Error: No data file has been specified.");
			}
			else if (IO.File.Exists(this.DataFile) == false)
			{
				errors.Add("Error: The data file does not exist.");
			}
			else
			{
				// Check the type of file - we could have done this in event handler, but it is
				// just as easy here.
	
				// This assumes the filter is of the form: "description1|*.ext1|description2|*.ext2|.... descriptionN|*.extN"
				string strExtCheck = string.Format("*{0}", IO.Path.GetExtension(this.DataFile));
				// The extension check builds a pattern such as "*.csv" from "data.csv". A filter
				// "Data|*.csv;*.txt" splits on '|' into a description and a pattern list. The
				// odd-indexed entries are then split on ';' into "*.csv" and "*.txt", and are
				// trimmed and compared ignoring case. A file with no extension gives "*", which
				// matches only a literal "*" entry.
				string strFiles = this.GetFileFilter(this.GetFileType());
				string[] arrFiles = strFiles.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				// Filters come in description and pattern pairs, so an odd number of parts cannot
				// be paired.
				if (arrFiles.Length % 2 == 1)
				{
					throw new Exception("The file filter could not be parsed correctly.");
				}
				List<string> lstExts = new List<string>();
				for (int i = 1; i < arrFiles.Length; i += 2)
				{
					lstExts.AddRange(arrFiles[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
				}
				bool bValid = false;
				foreach (string strExt in lstExts)
				{
					if (string.Compare(strExt.Trim(), strExtCheck, true) == 0)
					{
						bValid = true;
						break;
					}
				}
				if (bValid == false)
				{
					errors.Add("Error: The data file requires one of the following extensions: {0}",
						string.Join("; ", lstExts.ToArray()));
				}
			}

			// The response file is checked the same way, but always against the dual-CSV filter.
			if (this.GetFileType() == DataFileTypes.DualCSV)
			{
				if (this.RespondentFile == string.Empty)
				{
					errors.Add("Error: No response file has been specified.");
				}
				else if (IO.File.Exists(this.RespondentFile) == false)
				{
					errors.Add("Error: The response file does not exist.");
				}
				else
				{
					// Check the type of file - we could have done this in event handler, but it is
					// just as easy here.

					// This assumes the filter is of the form: "description1|*.ext1|description2|*.ext2|.... descriptionN|*.extN"
					string strExtCheck = string.Format("*{0}", IO.Path.GetExtension(this.RespondentFile));
					string strFiles = this.GetFileFilter(DataFileTypes.DualCSV);
					string[] arrFiles = strFiles.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					if (arrFiles.Length % 2 == 1)
					{
						throw new Exception("The file filter could not be parsed correctly.");
					}
					List<string> lstExts = new List<string>();
					for (int i = 1; i < arrFiles.Length; i += 2)
					{
						lstExts.AddRange(arrFiles[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
					}
					bool bValid = false;
					foreach (string strExt in lstExts)
					{
						if (string.Compare(strExt.Trim(), strExtCheck, true) == 0)
						{
							bValid = true;
							break;
						}
					}
					if (bValid == false)
					{
						errors.Add("Error: The response file requires one of the following extensions: {0}",
							string.Join("; ", lstExts.ToArray()));
					}
				}
			}

			// This combination is reported as an error. Both values come from the getters, so for
			// file-based layouts they reflect the file contents and not the stored properties.
			if (this.GetNoneOption() == ChoiceTaskNoneOption.DualResponse && this.GetResponseType() == ChoiceTaskResponseType.PerConcept)
			{
				errors.Add("Error: Dual-response none cannot be used with chip allocation (per-concept) responses.");
			}

			// Every TaskInfoList access builds a new array.
			if (this.TaskInfoList.Length > 0)
			{
				// check the tasks
				if (this.IncludedTaskCount == 0)
				{
					errors.Add("Error: All tasks have been excluded from analysis.");
				}
				else
				{
					foreach (ChoiceTaskListItem task in this.TaskInfoList)
					{
						// Each included Fixed task adds its own warning, so three such tasks give
						// three warnings.
						if (task.IncludeTask && (task.TaskType == ChoiceTaskType.Fixed))
						{
							errors.Add(ErrorQueryType.Warning, "Warning: A fixed choice task '{0}' is included in the estimation.", task.TaskLabel);
						}
					}
				}
			}
			else
			{
				// An empty task list is an error; BuildTaskList or AddTask must fill it first.
				errors.Add("Error: There are no defined tasks.");
			}

			return errors;
		}


		#endregion
	}
}
