/*
 * Writes an ACBC build file: a binary file that opens with an eight-byte tag, a version int and
 * five int offset slots, followed by tagged sections for project data, optional engine settings,
 * respondent records, a respondent offset table and a respondent ID table. Create opens the file
 * and writes the header, project data and engine settings in that order, leaving the stream at its
 * end. AddRespondent then appends one record per respondent that has tasks. EndBuild back-fills
 * offsets, sizes, counts and the screener flag, appends both tables, closes the file and can run a
 * deficiency test on it. GetReport summarizes the counters these calls maintain.
 */
#region Using clauses (12)
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

using BRASATEC.Analysis;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
#endregion


namespace BRASATEC.Analysis.ACBC
{
    /// <summary>
    /// Owns the BinaryWriter from Create until Close, Dispose, EndBuild or finalization; each
    /// section records its start position, writes zero placeholders, then seeks back to patch them
    /// and returns to the end of the stream.
    /// </summary>
    public
    class ACBCBuildFileWriter : IDisposable
    {
        #region Private data members (16)
        /// <summary>
        /// Kept after the writer is closed so EndBuild can hand the path to DeficiencyTest.Run and
        /// GetReport can name the file.
        /// </summary>
        private              string                        strFileName          = String.Empty;
        private              BinaryWriter                  writer              ;
        private              IAttributeInfo                AttributeInfo       ;
        /// <summary>
        /// Once any added respondent has a screener task this stays true; EndBuild writes it as a
        /// single byte at iScreenerParameterOffset.
        /// </summary>
        private              bool                          bScreenerParameter  ;
        /// <summary>
        /// Written as the last int of the PROJDATA section.
        /// </summary>
        private              int                           iSummedAttribute    = -1;
        private              List<OmittedLevelOption>      lstOmissions        = new List<OmittedLevelOption>();
        private              double                        dBYOLevelTaskWeight = 1.0;
        private              VariableCodingMethod          enumCoding          = VariableCodingMethod.Effects;
        private              List<int>                     lstBYOExcludedAtts;
        /// <summary>
        /// Absolute stream positions of the written respondent records, index-aligned with
        /// lstRespondentIDs; EndBuild emits them as the RESPOFST table.
        /// </summary>
        private              List<uint>                    lstRespondentOffsets = new List<uint>();
        private              List<string>                  lstRespondentIDs     = new List<string>();
        private              EstimationMethod              enumEngine;
        private              byte[]                        abytEngineSettings;
        /// <summary>
        /// Position of the RESPDATA tag; EndBuild stores it in header slot 16 and patches the
        /// section size at +8 and the respondent count at +12.
        /// </summary>
        private              uint                          uiRespondentDataOffset;
        /// <summary>
        /// Coded parameter count for the chosen coding, used only as the variable count for
        /// DeficiencyTest.Run.
        /// </summary>
        private              int                           iNumVariables;
        private              int                           iRespondentsWritten;
        /// <summary>
        /// Sum of task counts over written respondents only; skipped respondents add nothing.
        /// </summary>
        private              int                           iExpandedTasksWritten;
        /// <summary>
        /// Position of the placeholder screener byte inside PROJDATA, patched by EndBuild.
        /// </summary>
        private              int                           iScreenerParameterOffset;
        /// <summary>
        /// Set only when EndBuild runs the deficiency test; GetReport reads it to add a warning.
        /// </summary>
        private              bool                          bDeficient;
        #endregion

        #region Constructor and destructor (3)
        /// <summary>
        /// Private so instances come only from Create, which also writes the leading sections.
        /// </summary>
        private ACBCBuildFileWriter()
        {
        }

        ///<summary>
        ///Finalizer
        ///</summary>
        ~ACBCBuildFileWriter()
        {
            // Releases the writer if neither Close, Dispose nor EndBuild did so.
            Close();
        }
        #endregion

        #region Static builder (1)
        #region Create (1)
        ///<summary>
        ///Create a new ACBC build file and write out a header
        ///</summary>
        ///<param name="strFile">The build file path.</param>
        ///<param name="attinfo">Attribute information.</param>
        ///<param name="omissions">Level omission settings.</param>
        ///<param name="iSummedAttribute">The attribute associated with utility summation for design balance</param>
        ///<param name="coding">Variable coding.</param>
        ///<param name="byoexcludedattributes">Attributes to exclude from Should/Should Not</param>
        ///<param name="dBYOLevelTaskWeight">Weight to apply for should/should not tasks</param>
        ///<param name="estmethod">Estimation method.</param>
        ///<param name="abytEngineSettings">Settings for estimation engine</param>
        ///<returns>A new ACBCBuildFileWriter object.</returns>
        public
        static
        ACBCBuildFileWriter Create(string                         strFile,
                                   IAttributeInfo                attinfo,
                                   IEnumerable<OmittedLevelOption>omissions,
                                   int                            iSummedAttribute,
                                   VariableCodingMethod           coding,
                                   IEnumerable<int>              byoexcludedattributes,
                                   double                         dBYOLevelTaskWeight,
                                   EstimationMethod               estmethod,
                                   byte[]                         abytEngineSettings)
        {
            ACBCBuildFileWriter obj = new ACBCBuildFileWriter();
            obj.strFileName          = strFile;
            // The 1 << 27 buffer is 134,217,728 bytes; RandomAccess fits the repeated seeks back
            // to header slots.
            obj.writer               = new BinaryWriter(File.Create(strFile, 1 << 27, FileOptions.RandomAccess));
            obj.AttributeInfo        = attinfo;
            // WriteProjectData reads this list by attribute index, so it needs at least
            // AttributeCount entries or the index throws.
            obj.lstOmissions         = omissions                .ToList();
            obj.iSummedAttribute     = iSummedAttribute;
            obj.enumCoding           = coding;
            obj.iNumVariables        = obj.AttributeInfo.GetCodedParameterCount(coding, false, false);
            obj.lstBYOExcludedAtts   = byoexcludedattributes    .ToList();
            obj.dBYOLevelTaskWeight  = dBYOLevelTaskWeight;
            obj.enumEngine           = estmethod;
            obj.abytEngineSettings   = abytEngineSettings;

            // Order matters: the header must come first so its slots sit at bytes 8 to 31, and
            // project data then begins at byte 32.
            obj.WriteFileHeader();
            obj.WriteProjectData();
            obj.WriteEngineSettings();

            return obj;
        }
        #endregion
        #endregion

        #region Public methods (5)
        #region AddRespondent (1)
        ///<summary>
        ///Add a respondent to the file.
        ///</summary>
        ///<param name="resp">A Respondent.</param>
        ///<param name="strResults">Errors or warnings encountered while processing respondent.</param>
        ///<returns>True, if the write was successful.</returns>
        public
        bool AddRespondent(Respondent  resp,
                       ref string  strResults)
        {
            try
            {
                // The OR keeps the flag set once any respondent has a screener task; the
                // cumulative value is also passed to ToBuildResp below.
                bScreenerParameter |= resp.Tasks.Any(t => t.Type == TaskType.Screener);
                // While nothing has been written yet, record the section start and write the
                // RESPDATA tag with zero size and count that EndBuild overwrites.
                if (iRespondentsWritten == 0)
                {
                    uiRespondentDataOffset = Convert.ToUInt32(writer.BaseStream.Position);
                    WriteSectionHeader("RESPDATA");
                    writer.Write(0); // Section size
                    writer.Write(0); // Number of respondents

                    lstRespondentOffsets.Clear();
                    lstRespondentIDs    .Clear();
                }

                ACBC.BuildRespondent buildresp =
                    resp.ToBuildResp(AttributeInfo,lstOmissions,enumCoding,iSummedAttribute,lstBYOExcludedAtts,dBYOLevelTaskWeight,bScreenerParameter,enumEngine, out strResults);

                // Only respondents with at least one eligible task are written; others leave both
                // lists and all counters unchanged and return false.
                if (buildresp.Tasks.Length > 0)
                {
                    lstRespondentIDs   .Add(buildresp.ID);
                    // Taken before the index int is written, so each table entry points at the
                    // record's leading number.
                    lstRespondentOffsets.Add(Convert.ToUInt32(writer.BaseStream.Position));
                    
                    iExpandedTasksWritten += buildresp.Tasks.Length;
                    // Pre-increment makes the stored numbers 1-based: the first record carries 1,
                    // the second 2.
                    writer.Write(++iRespondentsWritten);
                    buildresp.Serialize(writer);
                }
                else
                {// No eligible tasks exist for this respondent, skip them
                    strResults = String.Format("**Respondent '{0}' was skipped because there were no eligible tasks for estimation.", resp.ID);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported through strResults rather than thrown, so the caller can
                // continue with the next respondent.
                strResults = ex.Message;
                return false;
            }

            return true;
        }
        #endregion

        #region EndBuild (1)
        ///<summary>
        ///Finish the build file by rewriting header information.
        ///</summary>
        ///<param name="bRunDeficiencyTest">
        ///A value indicating whether or not to run the deficiency test.
        ///<para><b>True</b> if the deficiency test should be run.</para>
        ///<para><b>False</b> if not.</para>
        ///</param>
        ///<param name="iNumRespondentsBuilt">The number of respondents written to the file.</param>
        ///<param name="iTotalTasks">The total number of tasks written to the file.</param>
        ///<param name="strResults">Error or warning messages encountered while writing.</param>
        ///<returns>Result of the build</returns>
        public
        BuildResult EndBuild(bool            bRunDeficiencyTest,
                         ref int             iNumRespondentsBuilt,
                         ref int             iTotalTasks,
                         ref string          strResults)
        {
            BuildResult result = BuildResult.Success;
            StringBuilder sbResult = new StringBuilder();

            try
            {
                // The size excludes the 8-byte tag and the 4-byte size field but includes the
                // count and records; RESPDATA at 500 with the stream at 1,012 gives 500.
                uint uiRespSize = Convert.ToUInt32(writer.BaseStream.Position) - uiRespondentDataOffset - 12;
                
                // Header slot 16 holds the respondent data offset.
                writer.Seek(16, SeekOrigin.Begin);
                writer.Write(uiRespondentDataOffset);

                // Seek takes an int, hence the conversion; size goes at +8 and the count at +12.
                writer.Seek(Convert.ToInt32(uiRespondentDataOffset + 8), SeekOrigin.Begin);
                writer.Write(uiRespSize);
                writer.Write(iRespondentsWritten);

                writer.Seek(0, SeekOrigin.End);
                uint uiRespOffsOffset = Convert.ToUInt32(writer.BaseStream.Position);
                // RESPOFST carries no size or count; its length matches the count stored in
                // RESPDATA.
                WriteSectionHeader("RESPOFST");
                for (int i = 0; i < iRespondentsWritten; i++)
                {
                    writer.Write(lstRespondentOffsets[i]);
                }

                // Header slot 24 holds the offset table position.
                writer.Seek(24, SeekOrigin.Begin);
                writer.Write(uiRespOffsOffset);

                writer.Seek(0, SeekOrigin.End);
                uint uiRespIDOffset = Convert.ToUInt32(writer.BaseStream.Position);
                WriteSectionHeader("RESPDTID");
                for (int i = 0; i < iRespondentsWritten; i++)
                {
                    // Each ID is a length-prefixed UTF-8 string, in the same order as the offset
                    // table.
                    Write(lstRespondentIDs[i]);
                }
                                
                // Header slot 28 holds the ID table position.
                writer.Seek(28, SeekOrigin.Begin);
                writer.Write(uiRespIDOffset);

                // Overwrites the zero byte written in WriteProjectData with the final screener
                // flag.
                writer.Seek(iScreenerParameterOffset, SeekOrigin.Begin);
                writer.Write((byte)(bScreenerParameter ? 1 : 0));

                // Closing flushes the buffered data and releases the file before its name is
                // handed to DeficiencyTest.Run.
                Close();

                // The test runs only when at least one respondent and one task were written.
                if (iRespondentsWritten > 0 && iExpandedTasksWritten > 0)
                {
                    if (bRunDeficiencyTest)
                    {                        
                        bDeficient = DeficiencyTest.Run(strFileName, iNumVariables);
                    }
                }

                iNumRespondentsBuilt = iRespondentsWritten;
                iTotalTasks = iExpandedTasksWritten;
            
                // Zero respondents or zero tasks yield Error; otherwise the result stays Success,
                // as no path here returns Warn or Canceled.
                if (iRespondentsWritten == 0)
                {
                    result = BuildResult.Error;
                }
                else if (iExpandedTasksWritten == 0)
                {
                    result = BuildResult.Error;
                }
            }
            catch (Exception ex)
            {
                // An exception before the counts are assigned leaves the ref counts untouched.
                strResults = ex.Message;                
                result = BuildResult.Error;
            }
            
            return result;
        }
        #endregion

        #region GetReport (1)
        ///<summary>
        ///Appends task and eligibility statistics to a report grid.
        ///</summary>
        ///<param name="reportgrid">The grid to append statistics to.</param>
        public void GetReport(IReportGrid reportgrid)
        {
            // Exactly one message block is written: a full summary, or the reason nothing usable
            // was built.
            if (iRespondentsWritten > 0 && iExpandedTasksWritten > 0)
            {
                reportgrid.Write(String.Format("Build includes {0} respondents.", iRespondentsWritten), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(2);

                if (bDeficient)
                {
                    reportgrid.Write("**Warning: The design is deficient and will not converge.  Please check the model before continuing.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed(2);
                }

                double dMeanTasksPerRespondent = 0.0;
                if (iRespondentsWritten > 0)
                {
                    // For example 250 tasks over 20 respondents gives 12.5, printed as "12.5" by
                    // the F1 format.
                    dMeanTasksPerRespondent = (double)iExpandedTasksWritten / iRespondentsWritten;
                }
                reportgrid.Write(String.Format("There are {0} expanded tasks in total, or an average of {1:F1} tasks per respondent.", iExpandedTasksWritten, dMeanTasksPerRespondent), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(1);

                reportgrid.Write(String.Format("The build file '{0}' was built successfully.", strFileName), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(1);
            }
            else if (iRespondentsWritten == 0)
            {
                reportgrid.Write("There were no qualified respondents.  The data file may be corrupt, or all respondents were disqualified using respondent filters.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(1);
            }
            else if (iExpandedTasksWritten == 0)
            {
                reportgrid.Write("There were no tasks written for any of the respondents.  The data file may be corrupt, or all tasks were excluded using task filters.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(1);
            }
        }
        #endregion
        
        #region Close (1)

        /// <summary>
        /// Close the writer.
        /// </summary>
        public
        void Close()
        {
            // Nulling the field makes repeated calls from EndBuild, Dispose and the finalizer
            // harmless.
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
        #endregion
        #endregion

        #region Public enums (1)

        /// <summary>
        /// Possible results for the build process
        /// <para><b>Success</b>, <b>Canceled</b> = 1, <b>Warn</b> = 2, or <b>Error</b> = 3</para>
        /// </summary>
        public enum BuildResult : int { Success, Canceled, Warn, Error };
        #endregion

		#region Implemented interfaces (1)

		#region IDisposable (1)

		/// <summary>
		/// Same as Close, so a using block releases the file if EndBuild is never reached.
		/// </summary>
		public
			void Dispose()
		{
			this.Close();
		}
		#endregion
		#endregion

        #region Private methods (5)

        #region Write (1)

        private
        void Write(string str)
        {
            // The prefix is the UTF-8 byte count, not the character count: "Größe" has 5
            // characters but writes 7, then 7 bytes.
            byte[] bytStrBytes = System.Text.Encoding.UTF8.GetBytes(str);

            writer.Write(bytStrBytes.Length);
            writer.Write(bytStrBytes);
        }
        #endregion

        #region WriteSectionHeader (1)

        private
        void WriteSectionHeader(string str)
        {
            // Tags have no length prefix; every tag here is eight ASCII characters, so each takes
            // exactly 8 bytes.
            byte[] bytBytes = System.Text.Encoding.ASCII.GetBytes(str);

            writer.Write(bytBytes);
        }
        #endregion

        #region WriteFileHeader (1)

        private
        void WriteFileHeader()
        {
            // Layout: tag at 0, version at 8, then offset slots at 12, 16, 20, 24 and 28, all
            // patched later.
            WriteSectionHeader("ACBCBILD");
            
            writer.Write(0x00010100);                          // Version 
            
            writer.Write(0);                                   // Offset to project info
            writer.Write(0);                                   // Offset to respondent data
            writer.Write(0);                                   // Offset to engine settings
            writer.Write(0);                                   // Offset to respondent offsets
            writer.Write(0);                                   // Offset to respondent ids
        }
        #endregion

        #region WriteProjectData (1)
        
        private
        void WriteProjectData()
        {
            // Start of PROJDATA, stored in header slot 12 once the section is complete.
            uint uiProjectInfoOffset = Convert.ToUInt32(writer.BaseStream.Position);

            WriteSectionHeader("PROJDATA");

            writer.Write(0);        // Section size
            // Counts, rank orders, coding methods and omission options are written as Int16.
            writer.Write(Convert.ToInt16(AttributeInfo.AttributeCount));

            for (int i=0; i<AttributeInfo.AttributeCount; i++)
            {
                this.Write(AttributeInfo.GetAttributeLabel(i));

                // Rank order codes are 0 best-to-worst, 1 worst-to-best, 2 none.
                switch (AttributeInfo.GetAttributeRankOrder(i))
                {
                    case AttributeRankOrder.BestToWorst               :  writer.Write(Convert.ToInt16(0)); break;
                    case AttributeRankOrder.WorstToBest               :  writer.Write(Convert.ToInt16(1)); break;
                    case AttributeRankOrder.None                      :  writer.Write(Convert.ToInt16(2)); break;
                }
                switch (AttributeInfo.GetAttributeCodingMethod(i))
                {
                    case AttributeCodingMethod.Attribute           :   writer.Write((Int16)0); break;
                    case AttributeCodingMethod.Linear              :   writer.Write((Int16)1); break;
                    case AttributeCodingMethod.OneIn               :   writer.Write((Int16)2); break;
                    case AttributeCodingMethod.Piecewise           :   writer.Write((Int16)3); break;
                    case AttributeCodingMethod.Quadratic           :   writer.Write((Int16)4); break;
                    case AttributeCodingMethod.Square_Root         :   writer.Write((Int16)5); break;
                }
				// Omission codes are 0 none, 1 omitted, 2 worst omitted, 3 not available omitted.
				switch (lstOmissions[i])
				{
					case OmittedLevelOption.NoLevelsOmitted	 : writer.Write((Int16)0); break;
					case OmittedLevelOption.LevelsOmitted	 : writer.Write((Int16)1); break;
					case OmittedLevelOption.WorstLevelsOmitted: writer.Write((Int16)2); break;
				    case OmittedLevelOption.NotAvailableOmitted: writer.Write((Int16)3); break;
				}
                writer.Write(Convert.ToInt16(AttributeInfo.GetAttributeLevelCount(i)));

                // Each level is a length-prefixed label followed by its value.
                for (int j=0; j<AttributeInfo.GetAttributeLevelCount(i); j++)
                {
                    this.Write(AttributeInfo.GetAttributeLevelLabel(i,j));
                    writer.Write(AttributeInfo.GetAttributeLevelValue(i,j,false));
                }
            }

            // Each interaction is a pair of attribute indexes written as Int16.
            writer.Write(Convert.ToInt16(AttributeInfo.InteractionCount));
            for (int i=0; i<AttributeInfo.InteractionCount; i++)
            {
                int iAtt1=0; int iAtt2=0;
                AttributeInfo.GetInteraction(i, ref iAtt1, ref iAtt2);
                writer.Write(Convert.ToInt16(iAtt1));
                writer.Write(Convert.ToInt16(iAtt2));
            }
            
            // Remembered so EndBuild can seek here and set the flag after all respondents are
            // seen.
            iScreenerParameterOffset = Convert.ToInt32(writer.BaseStream.Position);
            writer.Write((byte)0);                       // Screener parameter

            writer.Write(iSummedAttribute);              // Summed attribute for balance

            // Size excludes the 12 bytes of tag and size field, matching the RESPDATA convention.
            uint uiProjectInfoSize = Convert.ToUInt32(writer.BaseStream.Position - uiProjectInfoOffset - 12);

            writer.Seek(12, SeekOrigin.Begin);
            writer.Write(uiProjectInfoOffset);

            writer.Seek(Convert.ToInt32(uiProjectInfoOffset + 8), SeekOrigin.Begin);
            writer.Write(uiProjectInfoSize);

            // Return to the end so the following section appends after PROJDATA.
            writer.Seek(0, SeekOrigin.End);
        }
        #endregion

        #region WriteEngineSettings (1)
        
        private
        void WriteEngineSettings()
        {
            // With null or empty settings no ENGNDATA section is written and header slot 20 stays
            // zero.
            if (abytEngineSettings != null && abytEngineSettings.Length > 0)
            {
                uint uiOffset = Convert.ToUInt32(writer.BaseStream.Position);

                WriteSectionHeader("ENGNDATA");
                // An int length prefix lets a reader skip or copy the settings without knowing
                // their format.
                writer.Write(abytEngineSettings.Length);
                writer.Write(abytEngineSettings);

                // Header slot 20 holds the engine settings offset.
                writer.Seek(20, SeekOrigin.Begin);
                writer.Write(uiOffset);

                writer.Seek(0, SeekOrigin.End);
            }
        }
        #endregion
        #endregion
    }
}
