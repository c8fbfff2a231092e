using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Data
{
    /// <summary>
    /// A custom archive format for BRASATEC.  Fundamentally
    /// a .tar.gz file.
    /// </summary>
    public class BRASATECArchive : IDisposable
    {

        #region Nested Types

        /// <summary>
        /// Returns true to go ahead with the replace or delete.
        /// </summary>
        public delegate bool UserPrompt(string strMessage);

        #endregion

        #region Private Members

        /// <summary>
        /// Contains the working folder for all the archive files.
        /// </summary>
        string WorkingFolder { get; set; }


        #endregion

        #region Getters and Setters


        /// <summary>
        /// Returns the name of the archive file if it has been saved.
        /// In-memory archives have no archive file
        /// </summary>
        public string ArchiveFile { get; private set; }

        /// <summary>
        /// Returns true if the archive has been modified
        /// </summary>
        public bool IsDirty { get; private set; }


        /// <summary>
        /// Returns the list of files in the archive.
        /// </summary>
        public IEnumerable<string> FileList
        {
            get
            {
                // Lists only top-level files, as bare names without their folder.
                return Directory.GetFiles(WorkingFolder).Select(s => Path.GetFileName(s));
            }
        }

        /// <summary>
        /// Returns true if there is an archive loaded.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Depends only on ArchiveFile being non-empty, not on the file existing, so an
                // archive from Create counts as open.
                return !string.IsNullOrEmpty(ArchiveFile);    // We have an open file
            }
        }


        #endregion

        #region Construction

        private BRASATECArchive(string strArchive)
        {
            this.ArchiveFile = strArchive;
            // GetRandomFileName gives a random 8.3 name. Dropping the extension leaves the folder
            // name.
            this.WorkingFolder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            Directory.CreateDirectory(this.WorkingFolder);
        }

        ~BRASATECArchive()
        {
            // Deletes the working folder if Dispose was not called. Dispose can run more than
            // once, since it checks first that the folder exists.
            Dispose();
        }

        /// <summary>
        /// Creates a new archive for the given filename.
        /// 
        /// To save an archive, use the .Save method.
        /// </summary>
        /// <returns></returns>
        public static BRASATECArchive Create(string strArchive)
        {
            // Starts dirty, so the first Save writes the archive even if nothing was added.
            BRASATECArchive ar = new BRASATECArchive(strArchive)
            {
                IsDirty = true
            };
            return ar;
        }

        /// <summary>
        /// Opens an archive from disk, and returns a closeable/disposable handle.
        /// </summary>
        /// <param name="strArchive"></param>
        /// <returns></returns>
        public static BRASATECArchive Open(string strArchive)
        {
            if (!File.Exists(strArchive))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            // Create a working folder to do things.
            BRASATECArchive ar = new BRASATECArchive(strArchive)
            {
                IsDirty = false,
            };

            // Load the archive into the working folder.
            TarGzFile.ExtractToFolder(strArchive, ar.WorkingFolder);
            return ar;
        }


        /// <summary>
        /// Reads straight from the archive file, without a working folder.
        /// </summary>
        public static string ExtractFileContents(string strArchive, string strFile)
        {
            if (!File.Exists(strArchive))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            return TarGzFile.ExtractSingleFileContents(strArchive, strFile);
        }

        /// <summary>
        /// Get the file list of an archive (.sset for example) file.
        /// </summary>
        /// <param name="strArchive"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetFileList(string strArchive)
        {
            return TarGzFile.GetFileList(strArchive);
        }

        #endregion


        /// <summary>
        /// Save the archive to the filename we opened it with.
        /// </summary>
        public void Save()
        {
            // The flag is cleared only after CreateArchive returns, so a failed write leaves the
            // archive dirty.
            if(this.IsDirty)
            {
                TarGzFile.CreateArchive(this.ArchiveFile, WorkingFolder, false);
                this.IsDirty = false;
            }
        }


        /// <summary>
        /// Saves a file to the archive contents (directory).
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strContents"></param>
        /// <param name="encoding"></param>
        public void AddFile(string strFileName, string strContents, Encoding encoding, UserPrompt prompt)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            string strFile = Path.Combine(WorkingFolder, strFileName);
            // Only replace existing if specified
            if (File.Exists(strFile) && (prompt != null) && !prompt("The file already exists.  Do you want to replace the existing file?"))
            {
                return;
            }

            File.WriteAllText(strFile, strContents, encoding);
            this.IsDirty = true;
        }

        /// <summary>
        /// Saves a file to the archive contents (directory)
        /// </summary>
        public void AddFile(string strSourceFileName, string strDestFileName, UserPrompt prompt)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            // Only the file-name part of the destination is used.
            string strFile = Path.Combine(WorkingFolder, Path.GetFileName(strDestFileName));
            bool bReplace = false;
            if (File.Exists(strFile) && (prompt != null))
            {
                bReplace = prompt("The file already exists.  Do you want to replace the existing file?");
            }

            // When the target exists and no prompt is given or the user declines, File.Copy throws
            // IOException because overwrite is false.
            File.Copy(strSourceFileName, strFile, bReplace);

            this.IsDirty = true;
        }


        /// <summary>
        /// Saves a file to the archive contents (directory)
        /// </summary>
        public void AddFile(string strFileName, UserPrompt prompt)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            string strFile = Path.Combine(WorkingFolder, Path.GetFileName(strFileName));
            bool bReplace = false;
            if (File.Exists(strFile) && (prompt != null))
            {
                bReplace = prompt("The file already exists.  Do you want to replace the existing file?");
            }

            File.Copy(strFileName, strFile, bReplace);

            this.IsDirty = true;
        }

        /// <summary>
        /// Saves multiple files to the archive directory
        /// </summary>
        public void AddFiles(UserPrompt prompt, params string[] astrFiles)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            // The prompt is asked at most once, and its answer applies to every later file. If the
            // user declines, the first existing file throws, and the files copied before it stay
            // in the folder.
            bool bReplace = false;
            bool bOnce = false;
            foreach (string strFileName in astrFiles)
            {
                string s1 = Path.Combine(WorkingFolder, Path.GetFileName(strFileName));
                if (File.Exists(s1) && (prompt != null) && !bOnce)
                {
                    bReplace = prompt("One or more files already exist.  Do you want to replace the existing files?");
                    bOnce = true;
                }

                File.Copy(strFileName, s1, bReplace);

                // Set for each file, so a run that stops partway still marks the archive dirty.
                this.IsDirty = true;
            }
        }


        /// <summary>
        /// Deletes a file from the archive directory.
        /// </summary>
        /// <param name="strFileName"></param>
        public void DeleteFile(string strFileName, UserPrompt prompt)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            string strFile = Path.Combine(WorkingFolder, Path.GetFileName(strFileName));
            // A missing file throws before the user is asked.
            if (!File.Exists(strFile))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }
            else if ((prompt != null) && !prompt("Are you sure you want to delete this file?"))
            {
                return;
            }

            File.Delete(strFile);

            this.IsDirty = true;
        }

        public void DeleteFile(UserPrompt prompt, params string[] astrFiles)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }
            else if ((prompt != null) && !prompt("Are you sure you want to delete these files?"))
            {
                return;
            }

            foreach (string strFileName in astrFiles)
            {
                string strFile = Path.Combine(WorkingFolder, Path.GetFileName(strFileName));
                if (!File.Exists(strFile))
                {
                    throw new InvalidOperationException("A file to be deleted does not exist.");
                }

                File.Delete(strFile);

                this.IsDirty = true;
            }
        }

        public void ExtractFile(string strFileName, string strDestination, UserPrompt prompt)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            // The name is used as given, unlike AddFile and DeleteFile, which keep only the
            // file-name part.
            string strFile = Path.Combine(WorkingFolder, strFileName);
            if (!File.Exists(strFile))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            bool bReplace = false;
            if (File.Exists(strDestination) && (prompt != null))
            {
                bReplace = prompt("The file already exists.  Do you want to replace the existing file?");
            }
            // The copy goes outside the archive, so the dirty flag does not change.
            File.Copy(strFile, strDestination, bReplace);
        }

        
        /// <summary>
        /// Extracts the contents of a single file
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public string ExtractFile(string strFileName)
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("The archive is not open.");
            }

            string strFile = Path.Combine(WorkingFolder, strFileName);
            if (!File.Exists(strFile))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            // ReadAllText detects the encoding from a byte-order mark and otherwise reads UTF-8.
            return File.ReadAllText(strFile);
        }


        /// <summary>
        /// Returns the full path of a file in the working folder.
        /// Used for update operations on archived files.  The caller
        /// is responible for Save.
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public string GetWorkingPath(string strFileName)
        {
            string result = Path.Combine(WorkingFolder, strFileName);
            if (!File.Exists(result))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            return result;
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up working folder created when object is disposed.
        /// </summary>
        public void Dispose()
        {
            // Dispose does not save, so unsaved changes are lost. Delete errors are ignored, and a
            // locked file can leave the folder behind.
            if (Directory.Exists(this.WorkingFolder))
            {
                try
                {
                    Directory.Delete(this.WorkingFolder, true);
                }
                catch
                {
                    // Ignore errors.
                }
            }
        }

        #endregion
    }
}
