/*
 * Holds a project's MBC data settings: the data file name and a per-task list of labels and
 * include flags. File work is handed to the DataFile reader using
 * ApplicationSettings.CurrentCulture, so ApplicationSettings must be set before GetSummary,
 * OpenDataFile or BuildTaskList is called. The Set, Add, Remove and Build methods call SetDirty
 * when they change something, which raises DirtyChanged, and they return the overall dirty flag.
 * QueryErrors checks the file and then the task list, and gathers errors and warnings.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.MBC
{
	public class MBCData : IData, BRASATEC.Application.IRequireApplicationSettings, ITaskListInfo, BRASATEC.Application.ISupportDirtyEvents, BRASATEC.Application.ISupportErrorQueries
	{
		public class TaskListItem
		{
			public string TaskLabel { get; set; }
			public bool IncludeTask { get; set; }
		}

		#region File Handling

		public string DataFile { get; set; }
		public string FileFilter { get { return BRASATEC.Data.IO.CSVFile.FileFilter; } }

		/// <summary>
		/// Raised when SetDataFile changes the file name; the project then reads the file again.
		/// </summary>
		public event System.EventHandler DataFileChanged;

		// IData for data file

		public string GetDataFile()
		{
			return this.DataFile;
		}

		/// <summary>
		/// The comparison ignores case, so switching from a.csv to A.CSV neither raises
		/// DataFileChanged nor marks dirty. The return value is the overall flag, which may already
		/// be true from earlier edits even when nothing changed here.
		/// </summary>
		public bool SetDataFile(string strDataFile)
		{
			if (string.Compare(this.DataFile, strDataFile, true) != 0)
			{
				this.DataFile = strDataFile;
				if (DataFileChanged != null) { DataFileChanged(this, System.EventArgs.Empty); }
				SetDirty();
			}
			return bIsDirty;
		}

		public string GetSummary(BRASATEC.Application.IStatus IStatus)
		{
			return BRASATEC.Data.MBC.DataFile.BuildSummary(this.DataFile, ApplicationSettings.CurrentCulture);
		}

		public string GetDataFileString()
		{
			return string.Format("Data File: {0}", DataFile);
		}

		public IDataFile OpenDataFile()
		{
			return BRASATEC.Data.MBC.DataFile.OpenFile(this.DataFile, ApplicationSettings.CurrentCulture);
		}

		[System.Xml.Serialization.XmlIgnore]
		public BRASATEC.Application.IApplicationSettings ApplicationSettings { get; set; }

		#endregion

		#region Task List Handling

		List<TaskListItem> lstTaskInfo = new List<TaskListItem>();
		/// <summary>
		/// The getter returns a new array and the setter copies into a new list, but the
		/// TaskListItem objects are shared, so editing an item taken from the returned array
		/// changes this list without marking it dirty.
		/// </summary>
		public TaskListItem[] TaskInfoList { get { return lstTaskInfo.ToArray(); } set { lstTaskInfo = new List<TaskListItem>(value); } } //so it gets saved when project file is saved

		public int GetTaskCount()
		{
			return lstTaskInfo.Count;
		}

		public int GetIncludedTaskCount()
		{
			int count = 0;
			foreach (TaskListItem now in lstTaskInfo)
				count += now.IncludeTask ? 1 : 0;
			return count;
		}

		public string GetTaskLabel(int iTask)
		{
			if (iTask < 0 || iTask >= lstTaskInfo.Count)
				throw new System.ArgumentException();
			return lstTaskInfo[iTask].TaskLabel;
		}

		public bool SetTaskLabel(int iTask, string strLabel)
		{
			if (iTask < 0 || iTask >= lstTaskInfo.Count)
				throw new System.ArgumentException();
			// Labels are both compared and stored trimmed, so setting "Task1 " over "Task1" leaves
			// the item and the dirty flag unchanged.
			if (lstTaskInfo[iTask].TaskLabel != strLabel.Trim())
			{
				lstTaskInfo[iTask].TaskLabel = strLabel.Trim();
				SetDirty();
			}
			return bIsDirty;
		}

		public bool GetIncludeTask(int iTask)
		{
			if (iTask < 0 || iTask >= lstTaskInfo.Count)
				throw new System.ArgumentException();
			return lstTaskInfo[iTask].IncludeTask;
		}

		public bool SetIncludeTask(int iTask, bool bInclude)
		{
			if (iTask < 0 || iTask >= lstTaskInfo.Count)
				throw new System.ArgumentException();
			if (lstTaskInfo[iTask].IncludeTask != bInclude)
			{
				lstTaskInfo[iTask].IncludeTask = bInclude;
				SetDirty();
			}
			return bIsDirty;
		}

		/// <summary>
		/// DataFile.BuildTaskList reads every respondent and yields one item per task position, up
		/// to the largest task count seen, labelled Task1, Task2 and so on, all included;
		/// respondents with 3 and 5 tasks give Task1 to Task5.
		/// </summary>
		public bool BuildTaskList()
		{
			if (!System.IO.File.Exists(this.DataFile))
				throw new System.Exception("The data file '" + this.DataFile + "' does not exist.");

			// Get the list, returns empty if an error occurred
			TaskListItem[] colNewList = BRASATEC.Data.MBC.DataFile.BuildTaskList(this.DataFile, ApplicationSettings.CurrentCulture).ToArray();
			// An empty result, such as a file with no respondents, keeps the existing list and
			// does not mark dirty.
			if (colNewList.Length > 0)
			{
				lstTaskInfo.Clear();
				lstTaskInfo.AddRange(colNewList);
				SetDirty();
			}
			return bIsDirty;
		}

		public bool AddTask(string strLabel, bool bInclude)
		{
			lstTaskInfo.Add(new TaskListItem() { TaskLabel = strLabel, IncludeTask = bInclude });
			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Later items shift down by one, so an index held for any task after iTask now refers to
		/// the next task.
		/// </summary>
		public bool RemoveTask(int iTask)
		{
			if (iTask < 0 || iTask >= lstTaskInfo.Count)
				throw new System.ArgumentException();
			lstTaskInfo.RemoveAt(iTask);
			SetDirty();
			return bIsDirty;
		}

		public string GetSummary(bool bIncludeHeader)
		{
			System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
			if (bIncludeHeader)
				strBuild.Append("Included Tasks: ");

			// When any task is excluded, only the included labels are listed, for example
			// "Task1,Task3"; otherwise, including when the list is empty, the text says all tasks
			// are included.
			if (lstTaskInfo.Where(t => !t.IncludeTask).Count() > 0)
				strBuild.Append(string.Join(",", lstTaskInfo.Where(t => t.IncludeTask).Select(t => t.TaskLabel)));
			else
				strBuild.Append("All tasks included");

			return strBuild.ToString();
		}
		#endregion

		#region Dirty handling

        // ISupportDirtyEvents implementation

		bool bIsDirty = false;
        [System.Xml.Serialization.XmlIgnore]
		public bool IsDirty { get { return bIsDirty; } }

		public event BRASATEC.Application.DirtyEventHandler DirtyChanged;

		/// <summary>
		/// The flag only ever becomes true here, so DirtyChanged is raised with Dirty on every
		/// call, even when already dirty; ClearDirty is the only way back to false and also always
		/// raises the event.
		/// </summary>
		public void SetDirty() { bIsDirty |= true;  if (DirtyChanged != null) DirtyChanged(this, (bIsDirty ? BRASATEC.Application.DirtyEventArgs.Dirty : BRASATEC.Application.DirtyEventArgs.NotDirty)); }

		public void ClearDirty() { bIsDirty = false; if (DirtyChanged != null) DirtyChanged(this, (bIsDirty ? BRASATEC.Application.DirtyEventArgs.Dirty : BRASATEC.Application.DirtyEventArgs.NotDirty)); }

		#endregion

		#region ISupportErrorQuery Interface Implementation
        // ISupportErrorQueries

		public IEnumerable<BRASATEC.Application.ErrorQueryInfo> QueryErrors(object obj = null)
		{
			BRASATEC.Application.ErrorQueryList errorList = new BRASATEC.Application.ErrorQueryList();

			if (this.DataFile == string.Empty)
			{
				errorList.Add("Error: No data file has been specified.");
			}
			else if (!System.IO.File.Exists(this.DataFile))
			{
				errorList.Add("Error: The data file does not exist.");
			}
			else if (BRASATEC.Data.MBC.DataFile.ActiveReaderCount == 0 && BRASATEC.Application.FileHelpers.IsFileOpen(this.DataFile, true))
			{
				errorList.Add(BRASATEC.Application.ErrorQueryType.Warning, "The data file '{0}' is open in another application.", this.DataFile);
			}
			else
			{
				// The filter is read as label|pattern pairs, so patterns sit at odd indices and
				// may hold several separated by ';'. With a filter such as "CSV Files|*.csv" and a
				// file data.CSV, the test string "*.CSV" matches "*.csv" because the comparison
				// ignores case.
				string strTestExtension = string.Format("*{0}", System.IO.Path.GetExtension(this.DataFile));
				string[] astrAllTokens = FileFilter.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
				if ((astrAllTokens.Length % 2) == 1)
					throw new System.Exception("The file filter could not be parsed correctly.");
				List<string> astrAllowableExtensions = new List<string>();
				for (int i = 1; i < astrAllTokens.Length; i += 2)
					astrAllowableExtensions.AddRange(astrAllTokens[i].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));

				bool bNoExtensionFound = false;
				foreach (string extension in astrAllowableExtensions)
				{
					if (string.Compare(extension.Trim(), strTestExtension, true) == 0)
					{
						// The flag turns true on the first match; it stays false only when no
						// allowed pattern fits.
						bNoExtensionFound = true;
						break;
					}
				}
				if (!bNoExtensionFound)
					errorList.Add("Error: The data file requires one of the following extensions: {0}", string.Join("; ", astrAllowableExtensions.ToArray()));
			}

			// The task checks run whatever the file checks found, so a missing file and an empty
			// task list are both reported.
			if (TaskInfoList.Length != 0)
			{
				if (GetIncludedTaskCount() == 0)
					errorList.Add("Error: All tasks have been excluded from analysis.");
			}
			else
			{
				errorList.Add("Error: There are no defined tasks.");
			}

			return errorList;
		}

		#endregion
	}
}
