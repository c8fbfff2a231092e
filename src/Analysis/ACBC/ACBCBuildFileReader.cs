/*
 * Reads a memory-mapped build file whose 32-byte header holds a magic string, a version and the
 * start offsets of five sections: project data, respondent data, engine settings, a respondent
 * offset table and a respondent ID table. Open maps the file and reads the header, which checks
 * each offset against the file length. The header read then fills the shared offset table and ID
 * list, in that order, because the ID count is taken from the offset count. The public methods and
 * properties each open a short-lived view over the one shared mapping and read their section on
 * demand. No section's end is stored; it is taken as the nearest section start after it, or the
 * end of the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.MemoryMappedFiles;
using BRASATEC.Analysis.ACBC;
using BRASATEC.Data.Conjoint;


namespace BRASATEC.Analysis.ACBC
{
    /// <summary>
    /// Instances exist only through Open and hold the file mapping until Dispose or the finalizer
    /// releases it.
    /// </summary>
    public class ACBCBuildFileReader : IDisposable
    {
        private String strFile = String.Empty;
        /// <summary>
        /// File size captured once in Open; header offsets are bounded by it, and the last
        /// respondent record and the ID and engine sections end at it.
        /// </summary>
        private ulong ulFileLength = 0;
        private MemoryMappedFile mmf = null;

        private UInt32 uiDataFileVersion = 0;
        /// <summary>
        /// Absolute byte offsets read from the header at positions 12, 16, 20, 24 and 28; zero
        /// marks a section as absent where the code checks for it.
        /// </summary>
        private UInt32 uiProjectDataOffset = 0;
        private UInt32 uiRespondentDataOffset = 0;
        private UInt32 uiEngineDataOffset = 0;
        private UInt32 uiRespOffsetOffset = 0;
        private UInt32 uiRespIDOffset = 0;

        /// <summary>
        /// Keyed by zero-based respondent index; each entry holds the record's absolute offset and
        /// byte length, with length 0 meaning not yet known.
        /// </summary>
        private Dictionary<Int32, RespondentOffsetInfo> dicOffsets = new Dictionary<int, RespondentOffsetInfo>();
        /// <summary>
        /// Same order as the offset table, so lstIDs[i] is the ID of the record at dicOffsets[i].
        /// </summary>
        private List<String> lstIDs = new List<String>();

        /// <summary>
        /// Starts true and is cleared once if any stored ID does not parse as an unsigned 32-bit
        /// integer.
        /// </summary>
        public bool NumericRespondentIDs { get; private set; }

        private class RespondentOffsetInfo
        {
            public ulong Offset { get; set; }
            public UInt32 Length { get; set; }
        }

        private ACBCBuildFileReader()
        {
            NumericRespondentIDs = true;
        }

        ~ACBCBuildFileReader()
        {
            // Dispose nulls the mapping after releasing it, so running it here after an explicit
            // Dispose does nothing.
            this.Dispose();
        }

        public static ACBCBuildFileReader Open(String strFile)
        {
            if (!File.Exists(strFile)) { throw new FileNotFoundException("The following file does not exist: " + strFile); }
            FileInfo fi = new FileInfo(strFile);

            ACBCBuildFileReader reader = new ACBCBuildFileReader();
            reader.strFile = strFile;
            // Kept as ulong so later comparisons and subtractions against 32-bit offsets cannot
            // wrap on the larger side.
            reader.ulFileLength = Convert.ToUInt64(fi.Length);
            reader.mmf = MemoryMappedFile.CreateFromFile(strFile, FileMode.Open);
            
            // Any bad magic, version, offset or section layout throws here, so Open never returns
            // a reader with an empty offset table.
            reader.ReadBuildFileHeader();
            
            return reader;
        }

        /// <summary>
        /// Replaces atts and clears and refills omissions and interactions, so both lists must be
        /// non-null on entry. Layout after the 8-byte magic: a 4-byte size, an Int16 attribute
        /// count, per attribute a label, three UInt16 codes and its levels, then the interaction
        /// pairs, a one-byte flag and an Int32.
        /// </summary>
        public void ReadProjectData(ref BRASATEC.Data.Conjoint.Attribute[] atts, ref List<OmittedLevelOption> omissions, ref List<int[]> interactions, ref bool bScreenerParameter, ref int iSummedAttribute)
        {
            // Determine the project data length
            UInt32 uiEndOffset = this.uiEngineDataOffset;

            // The section ends at engine data, or at respondent data when engine data is absent or
            // respondent data lies between project and engine data. Example: project 32,
            // respondent 500, engine 900 gives end 500.
            if (uiEndOffset == 0 || ((this.uiRespondentDataOffset < uiEndOffset) && (this.uiRespondentDataOffset > this.uiProjectDataOffset))) { uiEndOffset = this.uiRespondentDataOffset; }
            if ((uiRespOffsetOffset < uiEndOffset) && (uiRespOffsetOffset < uiProjectDataOffset)) { uiEndOffset = uiRespOffsetOffset; }
            
            // Example continued: 500 - 32 = 468 bytes; the view is limited to this, so reading
            // past it throws instead of running into the next section.
            UInt32 uiLength = uiEndOffset - this.uiProjectDataOffset;

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.uiProjectDataOffset, uiLength))
            {
                byte[] btHdr = new byte[8];
                accessor.ReadArray(0, btHdr, 0, 8);
                String strHdr = Encoding.ASCII.GetString(btHdr);

                if (String.Compare(strHdr, "PROJDATA") != 0) { throw new Exception("The project data header was not found at the project data offset."); }

                Int32 iOffset = 8;

                UInt32 uiSize = accessor.ReadUInt32(iOffset);
                iOffset += 4;

                Int16 sAttributeCount = accessor.ReadInt16(iOffset);
                iOffset += 2;

                atts = new BRASATEC.Data.Conjoint.Attribute[sAttributeCount];
                omissions.Clear();

                for (Int32 iAidx = 0; iAidx < sAttributeCount; iAidx++)
                {
                    atts[iAidx] = new BRASATEC.Data.Conjoint.Attribute();

                    // Attribute label string length (32-bit integer length followed by string bytes)
                    Int32 iStrLength = accessor.ReadInt32(iOffset);
                    iOffset += 4;

                    // Rejects negative lengths and lengths beyond what remains in the view, so a
                    // corrupt prefix gives this message rather than an accessor error. Example:
                    // capacity 468, offset 20, length 500 is refused.
                    if (iStrLength < 0 || iStrLength > accessor.Capacity - iOffset) { throw new Exception("The project data contains an invalid string length."); }

                    byte[] btStr = new byte[iStrLength];
                    accessor.ReadArray<byte>(iOffset, btStr, 0, iStrLength);
                    iOffset += iStrLength;

                    atts[iAidx].Label = Encoding.UTF8.GetString(btStr);

                    // Attribute RankOrder (16-bit integer)
                    UInt16 us = accessor.ReadUInt16(iOffset);
                    iOffset += 2;
                    // A code outside 0–2 leaves RankOrder at whatever the Attribute constructor
                    // set; the coding switch below behaves the same way.
                    switch (us)
                    {
                        case 0: atts[iAidx].RankOrder = AttributeRankOrder.BestToWorst; break;
                        case 1: atts[iAidx].RankOrder = AttributeRankOrder.WorstToBest; break;
                        case 2: atts[iAidx].RankOrder = AttributeRankOrder.None; break;
                    }

                    // Attribute CodingMethod (16-bit integer)
                    us = accessor.ReadUInt16(iOffset);
                    iOffset += 2;
                    switch (us)
                    {
                        case 0: atts[iAidx].CodingMethod = AttributeCodingMethod.Attribute; break;
                        case 1: atts[iAidx].CodingMethod = AttributeCodingMethod.Linear; break;
                        case 2: atts[iAidx].CodingMethod = AttributeCodingMethod.OneIn; break;
                        case 3: atts[iAidx].CodingMethod = AttributeCodingMethod.Piecewise; break;
                        case 4: atts[iAidx].CodingMethod = AttributeCodingMethod.Quadratic; break;
                        case 5: atts[iAidx].CodingMethod = AttributeCodingMethod.Square_Root; break;
                    }

                    // Attribute Omission Options (16-bit integer)
                    us = accessor.ReadUInt16(iOffset);
                    iOffset += 2;
                    switch (us)
                    {
                        case 0: omissions.Add(OmittedLevelOption.NoLevelsOmitted); break;
                        case 1: omissions.Add(OmittedLevelOption.LevelsOmitted); break;
                        case 2: omissions.Add(OmittedLevelOption.WorstLevelsOmitted); break;
                        case 3: omissions.Add(OmittedLevelOption.NotAvailableOmitted); break;
                    }

                    // Attribute level count (16-bit integer)
                    Int16 sLevelCount = accessor.ReadInt16(iOffset);
                    iOffset += 2;

                    // The attribute's levels
                    for (Int16 sLidx = 0; sLidx < sLevelCount; sLidx++)
                    {
                        // Attribute level label (length-encoded string)
                        iStrLength = accessor.ReadInt32(iOffset);
                        iOffset += 4;

                        if (iStrLength < 0 || iStrLength > accessor.Capacity - iOffset) { throw new Exception("The project data contains an invalid string length."); }

                        btStr = new byte[iStrLength];
                        accessor.ReadArray<byte>(iOffset, btStr, 0, iStrLength);
                        iOffset += iStrLength;

                        String strLvl = Encoding.UTF8.GetString(btStr);

                        // Attribute level value (64-bit double)
                        double dblLvl = accessor.ReadDouble(iOffset);
                        iOffset += 8;

                        atts[iAidx].AddLevel(new BRASATEC.Data.Conjoint.AttributeLevel { Label = strLvl, Value = dblLvl });
                    }
                }

                // Each interaction is a pair of Int16 attribute numbers widened to a two-element
                // int array.
                Int16 sInteractionsCount = accessor.ReadInt16(iOffset);
                iOffset += 2;

                interactions.Clear();

                for (Int32 iIidx = 0; iIidx < sInteractionsCount; iIidx++)
                {
                    Int16 sAID1 = accessor.ReadInt16(iOffset);
                    iOffset += 2;

                    Int16 sAID2 = accessor.ReadInt16(iOffset);
                    iOffset += 2;

                    interactions.Add(new Int32[] { sAID1, sAID2 });
                }

                byte btLogNoneOption = accessor.ReadByte(iOffset);
                iOffset++;

                // Any nonzero byte counts as true.
                bScreenerParameter = (btLogNoneOption == 0) ? false : true;

                iSummedAttribute = accessor.ReadInt32(iOffset);
                iOffset += 4;
            }
        }

        /// <summary>
        /// Reuses the mapped offset and length when the index is in the table. Otherwise the entry
        /// is built from the previous index, which must already exist: index 0 starts 16 bytes into
        /// the respondent data section (8-byte magic, 4-byte data size, 4-byte count), and later
        /// ones follow the previous record.
        /// </summary>
        public void GetRespondent(Int32 idx, ref BuildRespondent resp)
        {
            if (!this.dicOffsets.ContainsKey(idx))
            {
                RespondentOffsetInfo roi = new RespondentOffsetInfo();

                if (idx == 0)
                {
                    roi.Offset = this.uiRespondentDataOffset + /* Header */ 8 + /* Data Bytes */ 4 + /* Resp count */ 4;
                }
                else
                {
                    roi.Offset = this.dicOffsets[idx - 1].Offset + this.dicOffsets[idx - 1].Length;
                }
                roi.Length = 0;

                this.dicOffsets[idx] = roi;
            }

            // A length of 0 makes the view run from the offset to the end of the file, which is
            // how a record of unknown size is read.
            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(Convert.ToInt64(this.dicOffsets[idx].Offset), Convert.ToInt64(this.dicOffsets[idx].Length)))
            {
                Int64 iOffset = 0;

                // The record's 4-byte length prefix is read only to move past it; the byte count
                // comes from what Deserialize consumes.
                UInt32 uiStoreLength = accessor.ReadUInt32(iOffset);
                iOffset += 4;

                resp = new BuildRespondent();
                // Throws if idx has no ID in lstIDs, even when an offset could be derived.
                resp.ID = this.lstIDs[idx];

                iOffset += resp.Deserialize(accessor, false);

                // Only lazily created entries are updated; the stored length is 4 plus the bytes
                // Deserialize reports, so the next index can be placed right after this record.
                if (this.dicOffsets[idx].Length == 0)
                {
                    this.dicOffsets[idx].Length = Convert.ToUInt32(iOffset);
                }
            }
        }

        /// <summary>
        /// Returns the mapped ID string when one exists for idx; otherwise locates the record as
        /// GetRespondent does and formats the 32-bit integer at its first byte as decimal text.
        /// </summary>
        public String GetRespondentID(Int32 idx)
        {
            if (this.lstIDs.Count > 0 && idx < this.lstIDs.Count)
            { return this.lstIDs[idx]; }

            if (!this.dicOffsets.ContainsKey(idx))
            {
                RespondentOffsetInfo roi = new RespondentOffsetInfo();

                if (idx == 0)
                {
                    roi.Offset = this.uiRespondentDataOffset + /* Header */ 8 + /* Data Bytes */ 4 + /* Resp count */ 4;
                }
                else
                {
                    roi.Offset = this.dicOffsets[idx - 1].Offset + this.dicOffsets[idx - 1].Length;
                }
                roi.Length = 0;

                this.dicOffsets[idx] = roi;
            }

            String strID;

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(Convert.ToInt64(this.dicOffsets[idx].Offset), Convert.ToInt64(this.dicOffsets[idx].Length)))
            {
                strID = accessor.ReadInt32(0).ToString();
            }

            return strID;
        }

        /// <summary>
        /// Header layout: 8-byte magic at 0, UInt32 version at 8, then five UInt32 section offsets
        /// from 12 to 28.
        /// </summary>
        private void ReadBuildFileHeader()
        {
            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(0, 32))
            {
                byte[] btIDstring = new byte[8];
                accessor.ReadArray(0, btIDstring, 0, 8);
                String strIDstring = Encoding.ASCII.GetString(btIDstring);

                if (String.Compare(strIDstring, "ACBCBILD") != 0) { throw new Exception("The build file contains an invalid header."); }

                this.uiDataFileVersion = accessor.ReadUInt32(8);

                switch (this.uiDataFileVersion)
                {
                    // Only this single version value is accepted; every other value throws.
                    case 0x00010100: // 65792
                        break;

                    default:
                        throw new Exception("The build file is an unsupported version.");
                }

                this.uiProjectDataOffset = accessor.ReadUInt32(12);
                this.uiRespondentDataOffset = accessor.ReadUInt32(16);
                this.uiEngineDataOffset = accessor.ReadUInt32(20);
                this.uiRespOffsetOffset = accessor.ReadUInt32(24);
                this.uiRespIDOffset = accessor.ReadUInt32(28);

                // An offset equal to the file length passes; only offsets past the end are
                // rejected here.
                if (this.uiProjectDataOffset > this.ulFileLength || this.uiRespondentDataOffset > this.ulFileLength ||
                    this.uiEngineDataOffset > this.ulFileLength || this.uiRespOffsetOffset > this.ulFileLength ||
                    this.uiRespIDOffset > this.ulFileLength)
                { throw new Exception("The build file contains an invalid section offset."); }

                // Must run before MapRespondentIDs, which reads exactly as many IDs as this table
                // holds.
                this.MapRespondentOffsets();
                this.MapRespondentIDs();
            }
        }

        private void MapRespondentOffsets()
        {
            if (this.uiRespOffsetOffset == 0) { throw new Exception("There is no respondent offset section."); }

            // The table ends at the ID section unless engine, respondent or project data starts
            // after the table and before that point.
            UInt32 uiEndOffset = this.uiRespIDOffset;

            if ((this.uiEngineDataOffset > this.uiRespOffsetOffset) && (this.uiEngineDataOffset < uiEndOffset)) { uiEndOffset = this.uiEngineDataOffset; }
            if ((this.uiRespondentDataOffset > this.uiRespOffsetOffset) && (this.uiRespondentDataOffset < uiEndOffset)) { uiEndOffset = this.uiRespondentDataOffset; }
            if ((this.uiProjectDataOffset > this.uiRespOffsetOffset) && (this.uiProjectDataOffset < uiEndOffset)) { uiEndOffset = this.uiProjectDataOffset; }

            // At least 12 bytes are required: the 8-byte magic plus one 4-byte entry. An end
            // before the table's start also fails here.
            if (uiEndOffset < this.uiRespOffsetOffset || uiEndOffset - this.uiRespOffsetOffset < 12) { throw new Exception("The respondent offset section has an invalid length."); }

            UInt32 uiLength = uiEndOffset - this.uiRespOffsetOffset;

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(Convert.ToInt64(this.uiRespOffsetOffset), Convert.ToInt64(uiLength)))
            {
                // Read "RESPOFST"
                byte[] btIDstring = new byte[8];
                accessor.ReadArray(0, btIDstring, 0, 8);
                String strIDstring = Encoding.ASCII.GetString(btIDstring);

                if (String.Compare(strIDstring, "RESPOFST") != 0) { throw new Exception("The respondent offset header was not found at the proper location."); }

                this.dicOffsets.Clear();

                UInt32 uiOffset = 8;
                // Each entry is a 4-byte absolute offset. Example: a 48-byte section gives (48 -
                // 8) / 4 = 10 respondents; trailing bytes short of 4 are dropped.
                Int32 iOffsetCount = Convert.ToInt32(uiLength - 8) / 4;

                for (Int32 iIdx = 0; iIdx < iOffsetCount; iIdx++)
                {
                    RespondentOffsetInfo roi = new RespondentOffsetInfo();
                    roi.Offset = accessor.ReadUInt32(uiOffset);

                    this.dicOffsets[iIdx] = roi;

                    uiOffset += 4;
                }

                // Calculate the data length of each section
                for (Int32 iIdx = 0; iIdx < iOffsetCount - 1; iIdx++)
                {
                    // Offsets must be ascending: a smaller next offset wraps the ulong subtraction
                    // and Convert.ToUInt32 throws OverflowException.
                    this.dicOffsets[iIdx].Length = Convert.ToUInt32(this.dicOffsets[iIdx + 1].Offset - this.dicOffsets[iIdx].Offset);
                }

                // The last record is taken to run to the end of the file, whatever sections follow
                // it.
                this.dicOffsets[iOffsetCount - 1].Length = Convert.ToUInt32(this.ulFileLength - this.dicOffsets[iOffsetCount - 1].Offset);
            }
        }

        private void MapRespondentIDs()
        {
            if (this.uiRespIDOffset == 0) { throw new Exception("There is no respondent id section."); }

            ulong ulEndOffset = this.ulFileLength;

            // The ID section ends at the end of the file or at the nearest section that starts
            // after it.
            if ((this.uiEngineDataOffset > this.uiRespIDOffset) && (this.uiEngineDataOffset < ulEndOffset)) { ulEndOffset = this.uiEngineDataOffset; }
            if ((this.uiRespondentDataOffset > this.uiRespIDOffset) && (this.uiRespondentDataOffset < ulEndOffset)) { ulEndOffset = this.uiRespondentDataOffset; }
            if ((this.uiProjectDataOffset > this.uiRespIDOffset) && (this.uiProjectDataOffset < ulEndOffset)) { ulEndOffset = this.uiProjectDataOffset; }
            if ((this.uiRespOffsetOffset > this.uiRespIDOffset) && (this.uiRespOffsetOffset < ulEndOffset)) { ulEndOffset = this.uiRespOffsetOffset; }

            UInt32 uiLength = Convert.ToUInt32(ulEndOffset - this.uiRespIDOffset);

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(Convert.ToInt64(this.uiRespIDOffset), Convert.ToInt64(uiLength)))
            {
                byte[] btIDstring = new byte[8];
                accessor.ReadArray(0, btIDstring, 0, 8);
                String strIDstring = Encoding.ASCII.GetString(btIDstring);

                if (String.Compare(strIDstring, "RESPDTID") != 0) { throw new Exception("The respondent offset header was not found at the proper location."); }

                this.lstIDs.Clear();

                UInt32 uiOffset = 8;
                // One ID is read per offset entry, keeping lstIDs index-aligned with dicOffsets.
                Int32 iOffsetCount = this.dicOffsets.Count;

                for (Int32 iIdx = 0; iIdx < iOffsetCount; iIdx++)
                {
                    // Respondent ID (length-prefixed string)
                    UInt32 uiIDStrLength = accessor.ReadUInt32(uiOffset);
                    uiOffset += 4;

                    // Bounds each length-prefixed UTF-8 ID by the bytes left in the view before
                    // allocating its buffer.
                    if (uiIDStrLength > accessor.Capacity - uiOffset) { throw new Exception("The respondent id section contains an invalid string length."); }

                    byte[] btIDStr = new byte[uiIDStrLength];
                    accessor.ReadArray<byte>(uiOffset, btIDStr, 0, Convert.ToInt32(uiIDStrLength));
                    uiOffset += uiIDStrLength;

                    this.lstIDs.Add(Encoding.UTF8.GetString(btIDStr));

                    UInt32 uiIDValue = 0;
                    // One non-numeric ID clears the flag for the whole file. Example: "1007"
                    // parses, "R12" does not.
                    if (!UInt32.TryParse(this.lstIDs[iIdx], out uiIDValue)) { this.NumericRespondentIDs = false; }
                }
            }
        }

        public void Dispose()
        {
            // Nulling the field makes repeated calls, including the finalizer's, do nothing.
            if (this.mmf != null) { this.mmf.Dispose(); this.mmf = null; }
        }

        /// <summary>
        /// For accepted versions the count is the number of offset-table entries. The other branch
        /// reads an Int32 at byte 12 of the respondent data section, after its 8-byte magic and
        /// 4-byte size.
        /// </summary>
        public int NumRespondents
        {
            get
            {
                if (this.uiDataFileVersion >= 0x00010100) // 65792
                {
                    return this.dicOffsets.Count;
                }
                else
                {
                    using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.uiRespondentDataOffset, 32))
                    {
                        byte[] btIDstring = new byte[8];
                        accessor.ReadArray(0, btIDstring, 0, 8);
                        String strIDstring = Encoding.ASCII.GetString(btIDstring);

                        if (String.Compare(strIDstring, "RESPDATA") != 0) { throw new Exception("The respondent data header was not found at the proper location."); }

                        return accessor.ReadInt32(12);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the header has no engine section; otherwise a new copy of the raw
        /// bytes on each call.
        /// </summary>
        public byte[] EngineSettings
        {
            get
            {
                if (this.uiEngineDataOffset == 0) { return null; }

                // Engine data ends at the nearest later section start, or at the end of the file.
                ulong ulEndOffset = this.ulFileLength;

                // Example: engine at 900, ID table at 1200 and a 1500-byte file give 1200 - 900 =
                // 300 bytes.
                if ((this.uiRespondentDataOffset > this.uiEngineDataOffset) && (this.uiRespondentDataOffset < ulEndOffset)) { ulEndOffset = this.uiRespondentDataOffset; }
                if ((this.uiRespOffsetOffset > this.uiEngineDataOffset) && (this.uiRespOffsetOffset < ulEndOffset)) { ulEndOffset = this.uiRespOffsetOffset; }
                if ((this.uiRespIDOffset > this.uiEngineDataOffset) && (this.uiRespIDOffset < ulEndOffset)) { ulEndOffset = this.uiRespIDOffset; }
                if ((this.uiProjectDataOffset > this.uiEngineDataOffset) && (this.uiProjectDataOffset < ulEndOffset)) { ulEndOffset = this.uiProjectDataOffset; }
                UInt32 uiLength = Convert.ToUInt32(ulEndOffset - this.uiEngineDataOffset);

                using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.uiEngineDataOffset, uiLength))
                {
                    byte[] btData = new byte[uiLength];
                    accessor.ReadArray(0, btData, 0, System.Convert.ToInt32(uiLength));

                    return btData;
                }
            }
        }
    }
}
