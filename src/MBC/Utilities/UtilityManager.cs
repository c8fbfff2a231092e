/*
 * Keeps utility run archives as .util files in a Utilities subfolder and exposes the runs of one
 * project by file name without extension. Each file's project info is read from its projectid.xml
 * entry and cached by full path. The cache entry is dropped when this class creates, removes or
 * renames that file. Remove and rename raise UtilitiesChanged; after other changes, callers raise
 * it through UpdateStatus. When a variable's dependency changes, the user is warned if any run
 * used that variable.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Application;
using System;
using System.Xml.Serialization;
using BRASATEC.Data.IO;

namespace BRASATEC.MBC.Utilities
{
	public class UtilityManager : IUtilityManager
	{
		/// <summary>
		/// Compared case-insensitively with each archive's Project to decide which files belong to
		/// this manager.
		/// </summary>
		private string strProject = string.Empty;
		/// <summary>
		/// Keyed by full file path. Entries are dropped when an archive is created, removed or
		/// renamed through this manager; otherwise each path's info is read only once.
		/// </summary>
		private Dictionary<string, UtilityArchiveInfo> dicInfoCache = new Dictionary<string, UtilityArchiveInfo>();

		public UtilityManager(string strProject, string strFolder, IVariableInfo varinfo)
		{
			this.strProject = strProject;
			WorkingFolder = Path.Combine(strFolder, "Utilities");
			
			if (!Directory.Exists(WorkingFolder))
			{
				Directory.CreateDirectory(WorkingFolder);
			}

			// Subscribes for the manager's lifetime so dependency changes can be checked against
			// the stored runs.
			varinfo.VariableDependencyChanged += new VariableDependencyChangedHandler(varinfo_VariableDependencyChanged);
		}

		void varinfo_VariableDependencyChanged(int iVariable)
		{
			// At most one warning is shown, however many runs match.
			bool bInvalidate = false;
			foreach (string strUtil in ArchiveList)
			{
				if (GetArchiveInfo(strUtil).DependentVariable == iVariable)
				{
					bInvalidate = true;
				}
			}
			if (bInvalidate)
			{
				System.Windows.Forms.MessageBox.Show("Changing conditional dependencies may invalidate the utility runs for this variable.  Please review your utility runs.", "Utilities", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Recreates the folder if it was deleted after construction.
		/// </summary>
		private void CreateUtilityFolder()
		{
			if (!Directory.Exists(WorkingFolder))
			{
				Directory.CreateDirectory(WorkingFolder);
			}
		}
	
		public event EventHandler UtilitiesChanged;

		public string WorkingFolder { get; private set; }

		public string UtilityFileFilter { get { return "*.util"; } }
		public string DefaultProjectIDFile { get { return "projectid.xml"; } }
		public string DefaultSettingsFile { get { return "settings.xml"; } }
		public string DefaultUtilitiesFile { get { return "utilities.csv"; } }

		/// <summary>
		/// Builds a new list on each call. Files whose info cannot be read are skipped without
		/// error, so they never appear.
		/// </summary>
		public IEnumerable<string> ArchiveList
		{
			get
			{
				List<string> lstUtils = new List<string>();
				
				CreateUtilityFolder();

				foreach (string strFile in Directory.GetFiles(WorkingFolder, this.UtilityFileFilter))
				{
					try
					{
						if (!dicInfoCache.ContainsKey(strFile))
						{
							dicInfoCache[strFile] = UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(strFile, DefaultProjectIDFile));
						}

						if (string.Compare(dicInfoCache[strFile].Project, strProject, true) == 0)
						{
							lstUtils.Add(Path.GetFileNameWithoutExtension(strFile));
						}
					}
					catch { }
				}
				return lstUtils;
			}
		}

		public void UpdateStatus()
		{
			if (UtilitiesChanged != null)
			{
				UtilitiesChanged(this, EventArgs.Empty);
			}
		}

        public string RequestUniqueArchiveLabel(string strCandidate)
        {
            UniqueLabelManager label = new UniqueLabelManager() { OnlyHandleSuffixes = true };
            CreateUtilityFolder();
            // Every .util file in the folder is registered as taken, whichever project it belongs
            // to.
            label.AddRange(Directory.GetFiles(WorkingFolder, this.UtilityFileFilter).Select(f => Path.GetFileNameWithoutExtension(f)), true);
            return label.Uniqueify(strCandidate, false);
        }

        /// <summary>
        /// Drops any cached info for the path so that the new file's info is read fresh; this
        /// method does not raise UtilitiesChanged.
        /// </summary>
        public BRASATECArchive CreateArchive(string strArchive)
        {
            CreateUtilityFolder();
            dicInfoCache.Remove(GetFileName(strArchive));
            return BRASATECArchive.Create(GetFileName(strArchive));
        }

		/// <summary>
		/// A missing file throws FileNotFoundException, while a file that exists but fails to open
		/// yields null.
		/// </summary>
		public BRASATECArchive OpenArchive(string strArchive)
		{
            string strFileName = GetFileName(strArchive);
            
            if(!File.Exists(strFileName))
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strFileName));

            try
            {
                return BRASATECArchive.Open(strFileName);
            }
            catch
            {
                return null;
            }
		}

		/// <summary>
		/// A failed delete is ignored; the cache entry is still dropped and the event still raised.
		/// </summary>
		public void RemoveArchive(string strArchive)
		{
            string strFileName = GetFileName(strArchive);

            if(!File.Exists(strFileName))
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strFileName));

            try
            {
                File.Delete(strFileName);
            }
            catch { }
            dicInfoCache.Remove(strFileName);

			if (UtilitiesChanged != null)
			{
				UtilitiesChanged(this, EventArgs.Empty);
			}
		}

		public bool RenameArchive(string strOldArchive, string strNewArchive)
		{
            strOldArchive = GetFileName(strOldArchive);
            strNewArchive = GetFileName(strNewArchive);

			if (!File.Exists(strOldArchive))
				throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strOldArchive));

			if (File.Exists(strNewArchive))
				return false;

			// Copying and then deleting leaves the old file in place if the delete fails, while
			// the method still reports success.
			File.Copy(strOldArchive, strNewArchive, true);
			dicInfoCache.Remove(strNewArchive);
			
            try
            {
                File.Delete(strOldArchive);
            }
            catch { }
            dicInfoCache.Remove(strOldArchive);

			if (UtilitiesChanged != null)
			{
				UtilitiesChanged(this, EventArgs.Empty);
			}
			return true;
		}

        private string GetFileName(string strArchive)
        {
            // For example, label "Run 1" maps to "Run 1.util" inside WorkingFolder.
            return Path.Combine(WorkingFolder, strArchive) + ".util";
        }

		public bool DoesArchiveExist(string strArchive)
		{
			// True only for runs of this manager's project, since ArchiveList filters by project.
			return this.ArchiveList.Contains(strArchive);
		}

		/// <summary>
		/// Returns null when the file is missing or its info cannot be read.
		/// </summary>
		public UtilityArchiveInfo GetArchiveInfo(string strArchive)
		{
			try
			{
                string strFileName = GetFileName(strArchive);
				if (!dicInfoCache.ContainsKey(strFileName))
				{
					if (File.Exists(strFileName))
					{
						dicInfoCache[strFileName] =	 UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(strFileName, DefaultProjectIDFile));
					}
					else
					{
						throw new FileNotFoundException();
					}
				}
				return dicInfoCache[strFileName];
			}
			catch {
			}
			return null;
		}

		/// <summary>
		/// Returns the settings.xml entry text, or null when the file is missing or reading fails.
		/// </summary>
		public string GetArchiveSettings(string strArchive)
		{
			try
			{
                string strFileName = GetFileName(strArchive);
				if (File.Exists(strFileName))
				{
					return BRASATECArchive.ExtractFileContents(strFileName, DefaultSettingsFile);
				}
				return null;
			}
			catch { }
			return null;
		}
	}
}
