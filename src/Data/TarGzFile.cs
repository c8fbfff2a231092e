using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.IO.Compression;

namespace BRASATEC.Data
{
    /// <summary>
    /// Static helpers that write, list and read gzip-compressed tar archives. Every header and data
    /// block is 512 bytes, and the archive ends with two all-zero blocks.
    /// </summary>
    public class TarGzFile
    {
        /// <summary>
        /// Default I/O buffer size.  .NET's default is 8KB, but Tar defaults to 512 bytes
        /// </summary>
        const int ciBufferSize = 1024 * 1024;

        /// <summary>
        /// The private constructor stops callers from creating instances, so every member must be
        /// static.
        /// </summary>
        TarGzFile() {} // This class is static, so we do not need this contructor

        /// <summary>
        /// Create a new Tar.GZip archive from a source folder
        /// </summary>
        /// <param name="strArchive">The output archive name/path</param>
        /// <param name="strSourceFolder">The source folder</param>
        public static void CreateArchive(string strArchive, string strSourceFolder, bool bIncludeSubFolders)
        {
            // The output path is checked before anything is created, so an empty name never
            // reaches the delete in the catch block.
            if (string.IsNullOrEmpty(strArchive))
                throw new InvalidOperationException("You must specify an output file.");
            if (Directory.Exists(strArchive))
                throw new InvalidOperationException("The output file you specified is a directory.");
            // The source folder must end with a separator, because entry names are made by cutting
            // this prefix out of each full path. Without it, every name would start with a
            // separator.
            if (!strSourceFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strSourceFolder += Path.DirectorySeparatorChar;
            // This counts the top-level entries that were visited. A source folder with none of
            // them is rejected below.
            int iNumber = 0;
            try
            {
                // The FileStream is not in its own using block. Disposing the GZipStream closes
                // it, which also flushes the last compressed data before the stream is closed.
                FileStream filestream = File.Open(strArchive, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                using (GZipStream gzipstream = new GZipStream(filestream, CompressionMode.Compress))
                {
                    foreach (string str in Directory.GetFileSystemEntries(strSourceFolder))
                    {
                        // When subfolders are excluded, a top-level directory is skipped and is
                        // not counted.
                        if (Directory.Exists(str) && bIncludeSubFolders == true)
                            AddDirectory(str, strSourceFolder, gzipstream);
                        else if (Directory.Exists(str))
                            continue;
                        else if (File.Exists(str))
                            AddFile(str, strSourceFolder, gzipstream);
                        else
                            throw new InvalidOperationException(string.Format("The file you specified ({0}) was not found.", 
                                str));
                        // Directories count here even when only their header is written, so a
                        // folder that holds only empty subfolders still passes the check below.
                        iNumber++;
                    }
                    // With an empty source, the loop ends with iNumber at 0 and this throws. The
                    // catch below then deletes the partial file.
                    if (iNumber < 1)
                        throw new InvalidOperationException("Specify one or more input files to place into the archive.");
                    // Two zero-filled 512-byte blocks mark the end of the archive. Readers stop at
                    // the first header whose name is empty.
                    Byte[] ablnkBlock = new Byte[512];
                    gzipstream.Write(ablnkBlock, 0, ablnkBlock.Length);
                    gzipstream.Write(ablnkBlock, 0, ablnkBlock.Length);
                }
            }
            catch (Exception)
            {
                // Any failure removes the half-written archive. A delete error is swallowed so
                // that the first exception is the one rethrown.
                try { File.Delete(strArchive); }
                catch { }
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Recursively add folder
        /// </summary>
        /// <param name="strFolder">The folder to add</param>
        /// <param name="strSourceFolder">The root source folder</param>
        /// <param name="streamOut">The output stream</param>
        private static void AddDirectory(string strFolder, string strSourceFolder, 
            Stream streamOut)
        {
            // The trailing separator makes the entry name relative, and lets Directory.GetFiles
            // and GetDirectories work on a clean folder path.
            if (!strFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strFolder += Path.DirectorySeparatorChar;
            
            // Create the header
            FileHeader headFile = FileHeader.CreateHeaderBlock();
            // Write the name of the file without the rooted path
            headFile.Name = strFolder.Replace(strSourceFolder, "").TrimEnd(new char[] {Path.DirectorySeparatorChar} );
            // Choose file type from file system type
            headFile.typeflag = (byte) FileHeader.FileType.Directory;
            // In Windows there are no links,
            // but in Unix they would be set here
            headFile.Size = 0;
            // Date when this file was last changed
            headFile.ModifiedTime = System.IO.File.GetLastWriteTimeUtc(strFolder);

            // Compute the checksum
            headFile.ComputeChecksum();

            // Write the file header into a buffer and save to stream
            byte[] ablnkBuff = FileHeader.FromFileHeader(headFile);
            // A directory entry is a header alone with size 0, so no data blocks follow it.
            streamOut.Write(ablnkBuff, 0, ablnkBuff.Length);

            // Files are written before subfolders, so each folder's header comes before everything
            // inside it in the archive.
            string[] strFiles = Directory.GetFiles (strFolder);
            foreach (string strFile in strFiles)
                AddFile(strFile, strSourceFolder, streamOut);

            // This recurses once per nesting level. Folder headers are written in depth-first
            // order.
            string[] strFolders = Directory.GetDirectories(strFolder);
            foreach (string strF in strFolders)
                AddDirectory(strF, strSourceFolder, streamOut);
        }

        /// <summary>
        /// Add a file to the Tar archive
        /// </summary>
        /// <param name="strFileName">The file to archive</param>
        /// <param name="strSourceFolder">The root source folder</param>
        /// <param name="streamOut">The output stream</param>
        private static void AddFile(string strFileName, string strSourceFolder, 
            Stream streamOut) 
        {
            // The name relies on Replace, which removes every occurrence of the root path, not
            // just the leading one.
            FileHeader headFile = FileHeader.CreateHeaderBlock();
            // Names longer than 100 bytes spill into the prefix field. The Name setter takes care
            // of that split.
            headFile.Name = strFileName.Replace(strSourceFolder, "");
            // Default to a normal file
            headFile.typeflag = (byte)FileHeader.FileType.File;            
            // The size and time stamp are read before the data is copied, so a file that changes
            // between the two steps produces an entry whose header does not match its content.
            FileInfo fi = new FileInfo(strFileName);
            // Get the size of the file
            headFile.Size = fi.Length;
            // Date when this file was last changed
            headFile.ModifiedTime = fi.LastWriteTimeUtc;

            // Compute the checksum
            headFile.ComputeChecksum();

            // Write the file header into a buffer and save to stream
            byte[] ablnkBuff = FileHeader.FromFileHeader(headFile);
            // The header buffer is exactly 512 bytes, the size of the struct. It is then reused as
            // the data buffer, so every data write is a whole 512-byte block.
            streamOut.Write(ablnkBuff, 0, ablnkBuff.Length);

            // Open up the file and stream it out
            // 512 byte blocks are used to conform to Tar format
            using (FileStream fileread = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Clear the buffer to use later for padding
                Array.Clear (ablnkBuff, 0, ablnkBuff.Length);
                // Each pass writes a full 512 bytes, even when the last read returns fewer. The
                // cleared buffer gives zero padding up to the block boundary. For example, a
                // 1000-byte file takes 2 blocks, 1024 bytes.
                while (fileread.Read(ablnkBuff, 0, ablnkBuff.Length) > 0)
                {
                    // Write full or partial buffer to output
                    streamOut.Write(ablnkBuff, 0, ablnkBuff.Length);
                    // Always clear the buffer
                    // Last buffer written will be padded to block size 0 bytes
                    Array.Clear (ablnkBuff, 0, ablnkBuff.Length);
                }
            }
        }

        /// <summary>
        /// Get a list of files in a .TAR archive
        /// </summary>
        /// <param name="strArchive">The archive file</param>
        /// <returns></returns>
        public static IEnumerable<string> GetFileList(string strArchive)
        {
            // The listing is fully built before returning, so the archive is closed by the time
            // the caller enumerates.
            if (!File.Exists(strArchive))
                throw new InvalidOperationException("The specified file does not exist.");
            // Only regular-file entries are collected. Directories and other types are skipped
            // over but never listed.
            List<string> autlFileNames = new List<string>();
            // One 512-byte buffer holds each header and is reused to skip the data blocks that
            // follow it.
            Byte[] abytBuff = new Byte[512];
            using (GZipStream unzip = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read), 
                CompressionMode.Decompress))
            {
                // A single Read on a GZipStream may return fewer bytes than asked for, so each
                // 512-byte block is read in full.
                while (ReadFull(unzip, abytBuff, abytBuff.Length) > 0)
                {
                    // The first all-zero block of the end marker has an empty name. The break
                    // below uses this to stop before the second zero block.
                    FileHeader fileheader = FileHeader.ToFileHeader(abytBuff);
                    // If the file name is empty, we are finished
                    if (string.IsNullOrEmpty(fileheader.Name))
                        break;
                    // Verify the checksum
                    if (!fileheader.VerifyChecksum())
                        throw new Exception("header checksum is invalid.");
                    // If this is a file type, add the name to the list
                    if (fileheader.typeflag == (byte) FileHeader.FileType.File)
                        autlFileNames.Add(fileheader.Name);
                    // Skip past the number of data blocks, if necessary
                    int iNumBytes = Convert.ToInt32((fileheader.Size > 0 ? (fileheader.Size - 1) / 512 + 1 : 0));
                    // Skipping reads one block per call. For example, Size 1025 gives (1024 / 512)
                    // + 1 = 3 blocks.
                    for (int i = 0; i < iNumBytes; i++)
                        ReadFull(unzip, abytBuff, abytBuff.Length); // No ouput stream, so just skip past
                }
            }
            // An archive with only directories returns an empty list, not null.
            return autlFileNames;
        }

        /// <summary>
        /// Extract all of the files in the .tgz into the destination folder
        /// </summary>
        /// <param name="strArchive">The archive name/path</param>
        /// <param name="strDestinationFolder">The destination folder to expand the files into</param>
        public static void ExtractToFolder(string strArchive, string strDestinationFolder)
        {
            if (!File.Exists(strArchive))
                throw new InvalidOperationException("The specified file does not exist.");
            // Create buffers to hold the data as the file is read
            Byte[] abytHeader = new Byte[512]; // Will only hold the header block
            // Data is copied in 1 MB chunks. That size is a multiple of 512, so every full chunk
            // stays aligned to the tar blocks.
            Byte [] abytBuffer = new Byte[ciBufferSize]; // Holds the contents of the file
            // Directory times are gathered here and applied only after every file has been
            // written. Writing files into a folder would otherwise change its last-write time
            // again.
            var dicDirectoryTimes = new Dictionary<string, DateTime>();
            // An empty or null destination extracts into the current working directory. The full
            // path is what entry paths are checked against.
            string strBaseFolder = Path.GetFullPath(string.IsNullOrEmpty(strDestinationFolder) ? "." : strDestinationFolder);
            // The trailing separator keeps the prefix test in GetEntryPath from matching a sibling
            // folder such as "out2" when the base is "out".
            if (!strBaseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strBaseFolder += Path.DirectorySeparatorChar;

            // The FileStream handed to GZipStream is closed when the GZipStream is disposed.
            using (GZipStream unzip = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read), 
                CompressionMode.Decompress))
            {
                // Read the header block
                while (ReadFull(unzip, abytHeader, abytHeader.Length) > 0)
                {
                    // Every entry path goes through GetEntryPath before anything is created, so
                    // names that use ".." or rooted paths to leave the destination throw instead.
                    FileHeader fhInfo = FileHeader.ToFileHeader(abytHeader);
                    // If the file name is empty, we are finished
                    if (string.IsNullOrEmpty(fhInfo.Name))
                        break;
                    // Verify the checksum
                    if (!fhInfo.VerifyChecksum())
                        throw new Exception("header checksum is invalid.");
                    // Compute the UNC path to the file / folder
                    string str = GetEntryPath(strBaseFolder, strDestinationFolder, fhInfo.Name);
                    // Handle the type of file
                    switch ((FileHeader.FileType) fhInfo.typeflag)
                    {
                        // The old-style type (0x00), the regular file ('0') and the contiguous
                        // file ('7') are all written as ordinary files.
                        case FileHeader.FileType.File_Old:
                        case FileHeader.FileType.File:
                        case FileHeader.FileType.File_Contiguous:
                            // Make sure that the target directory exists
                            if (!Directory.Exists(Path.GetDirectoryName(str)))
                                Directory.CreateDirectory(Path.GetDirectoryName(str));
                            // Open up the output file
                            using (Stream writer = File.Open(str, FileMode.Create, FileAccess.ReadWrite))
                            {
                                // The whole data area, padding included, must be used up so that
                                // the next Read lines up on a header block.
                                long iNumBytes = fhInfo.Size;
                                // Read all of the full buffers
                                while (iNumBytes > ciBufferSize)
                                {
                                    // The whole chunk is read, so the stream stays on its block
                                    // boundary.
                                    ReadFull(unzip, abytBuffer, ciBufferSize);
                                    writer.Write (abytBuffer, 0, ciBufferSize);
                                    iNumBytes -= ciBufferSize;
                                }
                                // Read the last buffer (files are always padded
                                if (iNumBytes > 0)
                                {
                                    // Reading up to the next 512-byte boundary uses up the
                                    // padding. For example, 700 remaining bytes reads 1024 but
                                    // writes 700.
                                    ReadFull(unzip, abytBuffer, CeilingMultiple((int) iNumBytes));
                                    writer.Write (abytBuffer, 0, (int) iNumBytes);
                                }
                                // Clean up
                                writer.Close();
                            }
                            // Header fields other than name, size and time (mode, owner and so on)
                            // are not applied to extracted files.
                            break;
                        // Type '5' entries create the folder. Their time stamp is applied after
                        // extraction ends.
                        case FileHeader.FileType.Directory:
                            // In the case of folders, just make sure it exists                                
                            if (!Directory.Exists(str))
                                Directory.CreateDirectory(str);
                            // Dictionary.Add throws on a duplicate key, so an archive with the
                            // same directory listed twice fails here.
                            dicDirectoryTimes.Add(str, fhInfo.ModifiedTime);
                            break;
                        // These types carry no data in this reader, so nothing is skipped. An
                        // entry of one of these types with a nonzero Size would put the stream out
                        // of alignment.
                        case FileHeader.FileType.BlockSpecial:
                        case FileHeader.FileType.CharSpecial:
                        case FileHeader.FileType.GnuVolumeHeader:
                            // Treat these cases exactly the same.  They are not currently implemented.
                            // We do not want to throw an exception if we encounter them, since we may
                            // want to open a file with one of these first (and just not use the invalid
                            // file when it is encountered.
                            break;
                        // Links, FIFOs and GNU long-name or sparse entries are rejected, which
                        // stops the extraction partway. Files written before that point stay on
                        // disk.
                        default:
                            // The type byte is shown as a decimal number, not as the tar
                            // character.
                            throw new Exception (string.Format("unsupported entry type ({0})", fhInfo.typeflag));
                    }
                }
            }
            // This runs only after the stream is closed and all entries are written.
            if (dicDirectoryTimes.Count > 0)
            {
                foreach (string strFolder in dicDirectoryTimes.Keys)
                {
                    // Directories are set in dictionary order, not by depth.
                    Directory.SetLastWriteTimeUtc(strFolder, dicDirectoryTimes[strFolder]);
                }
            }
        }

        /// <summary>
        /// Given a .tgz archive, return the contents of a file in that archive as a string
        /// Any contained newlines are returned in their native format (CR/LF or LF or CR)
        /// </summary>
        /// <param name="strArchive">The archive file</param>
        /// <param name="strFile">The file name to extract</param>
        /// <returns></returns>
        public static string ExtractSingleFileContents(string strArchive, string strFile)
        {
            // This returns the first entry whose name matches without regard to case. Later
            // entries with the same name are never read.
            if (!File.Exists(strArchive))
                throw new InvalidOperationException("The specified file does not exist.");
            // Create buffers to hold the data as the file is read
            Byte[] abytHeader = new Byte[512]; // Will only hold the header block
            // This uses the same 1 MB chunking as ExtractToFolder, so the rules for block
            // alignment are the same.
            Byte[] abytBuffer = new Byte[ciBufferSize]; // Will hold the body of the file (as we stream it out)

            // The archive is read forward only. Every entry before the match has to be
            // decompressed and skipped.
            using (GZipStream unzip = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read),
                CompressionMode.Decompress))
            {
                // Read the header block
                while (ReadFull(unzip, abytHeader, abytHeader.Length) > 0)
                {
                    // Headers use the same end and checksum rules as the other readers.
                    FileHeader fhInfo = FileHeader.ToFileHeader(abytHeader);
                    // If the file name is empty, we are finished
                    if (string.IsNullOrEmpty(fhInfo.Name))
                        break;
                    // Verify the checksum
                    if (!fhInfo.VerifyChecksum())
                        throw new Exception ("header checksum is invalid.");
                    // Handle the type of file
                    switch ((FileHeader.FileType) fhInfo.typeflag)
                    {
                        // All three file type codes can match the requested name.
                        case FileHeader.FileType.File_Old:
                        case FileHeader.FileType.File:
                        case FileHeader.FileType.File_Contiguous:
                            // If this is the file we want to extract, then output it
                            if (String.Compare(fhInfo.Name, strFile, true) == 0)
                            {
                                // Open up a temp file
                                string strTempFile = System.IO.Path.GetTempFileName();
                                // Open up the output file
                                using (Stream writer = File.Open(strTempFile, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    // The content is sent through a temporary file and then read
                                    // back as text with File.ReadAllText's encoding detection.
                                    Int64 iNumBytes = fhInfo.Size;
                                    // Read all of the full buffers
                                    while (iNumBytes > ciBufferSize)
                                    {
                                        // As in ExtractToFolder, the full amount asked for is
                                        // read.
                                        ReadFull(unzip, abytBuffer, ciBufferSize);
                                        writer.Write(abytBuffer, 0, ciBufferSize);
                                        iNumBytes -= ciBufferSize;
                                    }
                                    // Read the last buffer (files are always padded
                                    if (iNumBytes > 0)
                                    {
                                        // Only the real length is written. The padding up to the
                                        // 512-byte boundary is read and thrown away.
                                        ReadFull(unzip, abytBuffer, CeilingMultiple((int)iNumBytes));
                                        writer.Write(abytBuffer, 0, (int)iNumBytes);
                                    }
                                    // Clean up
                                    writer.Close();
                                }
                                // Read the text of the file
                                string content = File.ReadAllText(strTempFile);
                                // Failing to delete the temporary file does not stop the content
                                // from being returned.
                                try { File.Delete(strTempFile); }
                                catch { }
                                // Returning inside the using block disposes the GZipStream, so the
                                // rest of the archive is never read.
                                return content;
                            }
                            else
                            {
                                // Entries that don't match are read and thrown away to keep the
                                // stream aligned on 512-byte blocks.
                                Int64 iNumBytes = fhInfo.Size;
                                // Skip all of the full buffers
                                while (iNumBytes > ciBufferSize)
                                {
                                    // Skipping needs real reads, because a GZipStream cannot seek.
                                    ReadFull(unzip, abytBuffer, ciBufferSize);
                                    iNumBytes -= ciBufferSize;
                                }
                                // Read the last buffer (files are always padded
                                if (iNumBytes > 0)
                                {
                                    // This uses up the last partial block with its padding.
                                    ReadFull(unzip, abytBuffer, CeilingMultiple((int)iNumBytes));
                                }
                            }
                            // After skipping, the next Read begins at the following header.
                            break;
                        // Directory entries are ignored here, so a directory name never matches.
                        case FileHeader.FileType.BlockSpecial:
                        case FileHeader.FileType.CharSpecial:
                        // This assumes these types carry no data. A Size above zero on one of them
                        // would put the stream out of alignment.
                        case FileHeader.FileType.Directory:
                        case FileHeader.FileType.GnuVolumeHeader:
                            // Treat these cases exactly the same.  They are not currently implemented.
                            // We do not want to throw an exception if we encounter them, since we may
                            // want to open a file with one of these first (and just not use the invalid
                            // file when it is encountered.
                            break;
                        // The same unsupported types as in ExtractToFolder end the search with an
                        // exception.
                        default:
                            throw new Exception(string.Format("unsupported entry type ({0})", fhInfo.typeflag));
                    }
                }
            }
            // This is also thrown when the end marker or the end of the stream comes before any
            // entry matches.
            throw new FileNotFoundException();
        }

        /// <summary>
        /// Compute the full path of an archive entry within the destination folder
        /// </summary>
        /// <param name="strBaseFolder">The full destination folder path, ending with a separator</param>
        /// <param name="strDestinationFolder">The destination folder as given</param>
        /// <param name="strName">The entry name from the archive</param>
        /// <returns>The full path of the entry</returns>
        private static string GetEntryPath(string strBaseFolder, string strDestinationFolder, string strName)
        {
            // GetFullPath collapses ".." segments. A rooted entry name makes Path.Combine discard
            // the base entirely, and the check below then rejects it.
            string strFull = Path.GetFullPath(Path.Combine(strBaseFolder, strName));
            StringComparison cmpPath = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // The path must lie under the base folder. The second test allows an entry that
            // resolves to the base folder itself, such as ".".
            if (!strFull.StartsWith(strBaseFolder, cmpPath) &&
                !string.Equals(strFull + Path.DirectorySeparatorChar, strBaseFolder, cmpPath))
                throw new Exception(string.Format("The entry ({0}) lies outside the destination folder.", strName));
            // The full path is returned so that callers create exactly what was checked.
            return strFull;
        }

        /// <summary>
        /// Compute the ceiling multiple for a given input
        /// </summary>
        /// <param name="num">The input number</param>
        /// <param name="multiple">The multiple to round up to</param>
        /// <returns></returns>
        private static int CeilingMultiple (int num, int multiple = 512)
        {
            // This rounds up to the next multiple. For example, 700 gives 700 / 512 + 1 = 2, which
            // is 1024.
            int iMultipleCount = num / multiple + 1;
            // An exact multiple does not move up a block. For example, 1024 stays at 1024. A zero
            // input returns 512.
            if ((num > 0) && (num % multiple == 0))
                iMultipleCount--;
            // The result can reach up to 1 MB, which is the buffer size, because callers pass at
            // most ciBufferSize remaining bytes.
            return iMultipleCount * multiple;
        }

        /// <summary>
        /// Read until count bytes are in the buffer or the stream ends
        /// </summary>
        private static int ReadFull(Stream stream, byte[] buffer, int count)
        {
            int iTotal = 0;
            while (iTotal < count)
            {
                int iRead = stream.Read(buffer, iTotal, count - iTotal);
                if (iRead <= 0)
                    break;
                iTotal += iRead;
            }
            return iTotal;
        }

        /// <summary>
        /// Internal structure used to read the Tar header block from the stream
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 512)]
        internal struct FileHeader
        {
            /// <summary>
            /// Supported file types in the .TAR file
            /// </summary>
            internal enum FileType : byte
            {
                /// <summary>
                /// The values are ASCII digits and letters as used in the typeflag byte. File_Old
                /// (0x00) is the older encoding of a regular file.
                /// </summary>
                File_Old = 0x00, File = 0x30, HardLink = 0x31, SymLink = 0x32, CharSpecial = 0x33,
                BlockSpecial = 0x34, Directory = 0x35, Fifo = 0x36, File_Contiguous = 0x37, GnuLongLink = 0x4B,
                GnuLongName = 0x4C, GnuSparseFile = 0x53, GnuVolumeHeader = 0x56
            };
            /// <summary>
            /// Defines the header block as defined by Tar standards
            /// The total block size is 512 bytes
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public Byte[] name;
            /// <summary>
            /// The field sizes add up to 512. The offsets depend on this exact order, and both the
            /// marshalling code and the checksum rely on it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] uid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] gid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public Byte[] size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public Byte[] mtime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] chksum;
            /// <summary>
            /// Typeflag is a single byte with no MarshalAs attribute, at offset 156.
            /// </summary>
            public byte typeflag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public Byte[] linkname;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] magic;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] version;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Byte[] uname;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Byte[] gname;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] devmajor;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] devminor;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 155)]
            public Byte[] prefix;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public Byte[] pad;

            /// <summary>
            /// The file or folder name
            /// </summary>
            public string Name
            {
                // For the writer's "ustar " headers the prefix is joined directly to the name,
                // which mirrors how the setter split long names. A standard "ustar\0" header
                // splits at a '/' and leaves it out, so it is put back between the two.
                get
                {
                    // Writers here set magic to "ustar " with a trailing space. TrimNull makes
                    // both that and the standard "ustar\0" match.
                    if ((magic[0] != 0) && (TrimNull(System.Text.Encoding.ASCII.GetString(magic)) == "ustar"))
                        return TrimNull(System.Text.Encoding.ASCII.GetString(prefix)) + (magic[5] == 0 && prefix[0] != 0 ? "/" : "") + TrimNull(System.Text.Encoding.ASCII.GetString(name));
                    else
                        return TrimNull(System.Text.Encoding.ASCII.GetString(name));
                }
                // The setter copies bytes without clearing first. It assumes a fresh header from
                // CreateHeaderBlock.
                set
                {
                    // ASCII encoding turns any non-ASCII character into '?'.
                    byte[] abytName = System.Text.Encoding.ASCII.GetBytes(value);
                    // Up to 100 bytes fit in the name field. An exactly 100-byte name leaves no
                    // terminating null.
                    if (abytName.Length <= 100)
                        Array.Copy(abytName, 0, name, 0, abytName.Length);
                    else
                    {
                        // The last 100 bytes go in name and the rest go in prefix. For example,
                        // 130 bytes puts bytes 30 to 129 in name and bytes 0 to 29 in prefix.
                        // Names over 255 bytes overflow the 155-byte prefix and throw.
                        Array.Copy(abytName, abytName.Length - 100, name, 0, 100);
                        Array.Copy(abytName, 0, prefix, 0, abytName.Length - 100);
                    }
                }
            }
            /// <summary>
            /// The file size in bytes (limit 8GB)
            /// </summary>
            public long Size
            {
                // The size is parsed as octal after trimming spaces and nulls.
                get { return Convert.ToInt64(TrimNull(System.Text.Encoding.ASCII.GetString(size)), 8); }
                // 8589934592 is 8^11. Eleven octal digits plus a space fill the 12-byte field.
                set
                {
                    // No support for 12GB files ;-)
                    if (value >= 8589934592)
                        throw new Exception("The maximum size for files in the archive is 8GB.");
                    else
                    {
                        // Convert the size to an octal string
                        string strSize = string.Format("{0} ", Convert.ToString(value, 8)).PadLeft(12);
                        // Copy into the file header
                        Encoding.ASCII.GetBytes(strSize).CopyTo(size, 0);
                    }
                }
            }
            /// <summary>
            /// Time stamps are seconds from the Unix epoch held in an int, so the range ends in
            /// 2038.
            /// </summary>
            public DateTime ModifiedTime
            {
                // The field is read as octal. The result is always marked UTC.
                get
                {
                    // An empty mtime field makes Convert.ToInt32 throw.
                    int iEpochTime = Convert.ToInt32(TrimNull(System.Text.Encoding.ASCII.GetString(mtime)), 8);
                    DateTime dt = TimeTToDateTime(iEpochTime);
                    return DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                }
                // The left space padding keeps the value right-aligned in 12 bytes, ending with a
                // space.
                set
                {
                    // Convert to epoch time
                    int iEpochTime = DateTimeToTimeT (value);
                    // Convert to buffer
                    string strBuffer = "     " + Convert.ToString (iEpochTime, 8) + " ";
                    // Substring keeps the last 12 characters. Times before 1970 give a negative
                    // value and are not handled specially.
                    Byte[] abytValue = System.Text.Encoding.ASCII.GetBytes(strBuffer.Substring
                        (strBuffer.Length - 12));
                    // Copy into file header
                    Array.Copy (abytValue, 0, mtime, 0, abytValue.Length);
                }
            }

            /// <summary>
            /// Create a new zero-initialized Header block
            /// </summary>
            /// <returns>Creates a new header block and initializes all of the buffers to '0' to prepare
            /// for writing to a .tar archive
            /// </returns>
            public static FileHeader CreateHeaderBlock()
            {
                // First create the block
                FileHeader fh = new FileHeader();
                // Then create all of the buffers
                fh.name = new byte[100];
                // Every array must exist, with its exact size, before marshalling. ByValArray
                // requires the full lengths.
                fh.mode = new byte[8];
                fh.uid = new byte[8];
                fh.gid = new byte[8];
                fh.size = new byte[12];
                fh.mtime = new byte[12];
                fh.chksum = new byte[8];
                fh.linkname = new byte[100];
                fh.magic = new byte[6];
                fh.version = new byte[2];
                fh.uname = new byte[32];
                fh.gname = new byte[32];
                fh.devmajor = new byte[8];
                fh.devminor = new byte[8];
                fh.prefix = new byte[155];
                fh.pad = new byte[12];
                // Last add in the tar magic start block
                Array.Copy(Encoding.ASCII.GetBytes("ustar "), 0, fh.magic, 0, 6);
                fh.version[0] = 0x30; fh.version[1] = 0x30;
                return fh;
            }

            /// <summary>
            /// Copy a byte buffer into a file header
            /// </summary>
            public static FileHeader ToFileHeader(byte[] abytData)
            {
                // The marshalled size is 512, so a shorter buffer yields an empty header, which
                // ends reading.
                int iNumBytes = Marshal.SizeOf(typeof(FileHeader));
                if (iNumBytes > abytData.Length)
                    return CreateHeaderBlock();
                else
                {
                    // Unmanaged memory is used because PtrToStructure cannot read straight from a
                    // managed byte array.
                    IntPtr pBuffer = Marshal.AllocHGlobal(iNumBytes);
                    // Only the first 512 bytes are copied. Extra bytes in a larger buffer are
                    // ignored.
                    Marshal.Copy(abytData, 0, pBuffer, iNumBytes);
                    FileHeader fh = (FileHeader)Marshal.PtrToStructure(pBuffer,
                        typeof(FileHeader));
                    // If PtrToStructure throws, this memory is never freed.
                    Marshal.FreeHGlobal(pBuffer);
                    return fh;
                }
            }

            /// <summary>
            /// Copy a file header to a byte buffer (used for writing to a .tar archive)
            /// </summary>
            public static byte[] FromFileHeader(FileHeader header)
            {
                // The size comes from the struct layout, which is 512 bytes.
                int iNumBytes = Marshal.SizeOf(typeof(FileHeader));
                byte[] abyfilebuff = new byte[iNumBytes];
                IntPtr pBuffer = Marshal.AllocHGlobal(iNumBytes);
                // fDeleteOld is false because pBuffer is fresh memory that holds no previous
                // structure.
                Marshal.StructureToPtr(header, pBuffer, false);
                Marshal.Copy(pBuffer, abyfilebuff, 0, iNumBytes);
                Marshal.FreeHGlobal(pBuffer);
                return abyfilebuff;
            }

            /// <summary>
            /// Retrieve the header block's checksum, and ensure that it is valid
            /// </summary>
            public bool VerifyChecksum()
            {
                // The values given to iresult before the parse below are overwritten there. Only
                // the parsed checksum is compared.
                int iresult = 0;
                // if the checksum is blank, message will handle this
                if (chksum.Count(x => x != 0) == 0)
                    iresult = 256;
                // else make sure there is a their 6-digit  and octal value
                if (chksum[6] != 0)
                    iresult = -1;
                // Layout written by ComputeChecksum: six octal digits, a null, then a space.
                if (chksum[7] != 32)
                    iresult = -1;
                // A blank checksum field trims to an empty string, which makes Convert.ToInt32
                // throw.
                string strChksum = Encoding.ASCII.GetString(chksum, 0, 6).Trim();
                // The stored checksum is parsed as octal.
                iresult = Convert.ToInt32(strChksum, 8);
                // ComputeChecksum also rewrites chksum on this copy of the struct. That is
                // harmless, because the header is a value copy.
                return iresult == ComputeChecksum();
            }
            
            /// <summary>
            /// Compute the checksum as a sum of the header 
            /// </summary>
            public int ComputeChecksum()
            {
                // reset and compute new checksum; init with 8 spaces
                Byte[] bytBuff;
                // The standard sums the header with the checksum field filled with eight spaces,
                // worth 8 × 32 = 256.
                bytBuff = Encoding.ASCII.GetBytes(new String(' ', 8));
                // Filling in the spaces first makes the result independent of any old checksum
                // bytes.
                System.Array.Copy(bytBuff, 0, chksum, 0, bytBuff.Length);
                // marshal header block to a buffer and compute checksum
                int size = Marshal.SizeOf(typeof(FileHeader));
                // The struct is marshalled to get the exact 512 on-disk bytes for the sum.
                IntPtr ptrHdr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(this, ptrHdr, false);
                Byte[] bytHeader = new Byte[size];
                Marshal.Copy(ptrHdr, bytHeader, 0, size);
                Marshal.FreeHGlobal(ptrHdr);
                // compute the checksum
                int check = 0;
                // Each byte is added as an unsigned value. The most the sum can reach is 512 × 255
                // = 130560, which fits in six octal digits.
                Array.ForEach (bytHeader, (x) => check += x);
                // now copy over the new checksum value
                string strNewCheck = "000000" + Convert.ToString(check, 8);
                bytBuff = Encoding.ASCII.GetBytes(strNewCheck.Substring(strNewCheck.Length - 6));
                System.Array.Copy(bytBuff, 0, chksum, 0, bytBuff.Length);
                // This writes the null then space ending that VerifyChecksum expects.
                chksum[6] = 0;
                chksum[7] = 32;
                // The returned value is the decimal sum, for comparing with the parsed stored
                // value.
                return check;
            }

            /// <summary>
            /// Convert a date / time to Epoch time (seconds since January 1, 1970 in GMT)
            /// </summary>
            public static int DateTimeToTimeT (DateTime dt)
            {
                // A local-time DateTime is subtracted without first converting to UTC. Callers
                // here pass UTC times.
                return (int) (dt - dtUnixEpoch).TotalSeconds;
            }
            /// <summary>
            /// Convert an Epoch time value to the date/time in UTC
            /// </summary>
           public static  DateTime TimeTToDateTime(int seconds)
           {
               // The epoch is UTC, so the result is UTC.
               return dtUnixEpoch.AddSeconds(seconds);
           }

            /// <summary>
            /// Trim nulls from the end of a string
            /// </summary>
            public static string TrimNull(string str)
            {
                // This trims spaces as well as nulls, from both ends.
                return str.Trim(new char[] { ' ', '\0' });
            }
            /// <summary>
            /// This is the single epoch reference used for both conversions.
            /// </summary>
            private readonly static DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        }
    }
}
