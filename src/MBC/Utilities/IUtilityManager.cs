/*
 * Declares the operations the view relies on: listing, creating, opening, renaming and removing
 * utility run archives, reading their info and settings, and a change event for refreshing the
 * list.
 */
using System.Collections.Generic;
using BRASATEC.Data;
using System;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.MBC.Utilities
{
    public interface IUtilityManager
	{
		event EventHandler UtilitiesChanged;

		string WorkingFolder { get; }
		string UtilityFileFilter { get; }
		string DefaultProjectIDFile { get; }
		string DefaultSettingsFile { get; }
		string DefaultUtilitiesFile { get; }

		IEnumerable<string> ArchiveList { get; }

		void UpdateStatus();
        string RequestUniqueArchiveLabel(string strCandidate);
		BRASATECArchive CreateArchive(string strArchive);
		BRASATECArchive OpenArchive(string strArchive);
		void RemoveArchive(string strArchive);
		bool DoesArchiveExist(string strArchive);
		/// <summary>
		/// Returns false when the new label is already taken.
		/// </summary>
		bool RenameArchive(string strOldArchive, string strNewArchive);

		UtilityArchiveInfo GetArchiveInfo(string strArchive);

		string GetArchiveSettings(string strArchive);
	}
}
