/*
 * Builds a macro-enabled Excel choice simulator from a project's estimated utility runs. Export
 * shows an options form whose Create event calls DoExport. DoExport opens a template workbook and
 * writes a Categories listing, a Codes sheet that turns front-page entries into level codes,
 * optional Demographics and Segments_Weights sheets, and for each dependent variable a Utilities,
 * a Model and a Shares sheet. It then fills FrontPage with input cells and result formulas and
 * saves the book. The sheets are linked only through address strings built by ToCellRef, so a row
 * layout fixed in one place must match the formulas written elsewhere. Dependent variables are
 * handled in ComputeModelCalculationOrder's order, so each conditional variable's parent Shares
 * sheet exists before its formulas are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;
using BRASATEC.Application;
using System.Diagnostics;
using System.Data;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using FarPoint.Win.Spread;
using FarPoint.Excel;
using BRASATEC.Analysis;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Holds only static members. All working state for an export lives in the locals of DoExport,
    /// so nothing carries over between exports.
    /// </summary>
    public class ExcelExporter
    {
        /// <summary>
        /// Entry point. Shows the export form modally and runs the actual export from the form's
        /// Create event. Errors raised while the form is built or shown are reported in a message
        /// box instead of being thrown to the caller.
        /// </summary>
        public static void Export(IWin32Window wnd, string strProjectFolder, IData data, IVariableInfo varinfo, IUtilityManager utilmgr, IDemographicData demographics, HelpEventHandler help, IProgressMeter progress)
        {
            try
            {
                // The same scenario instance goes to the form and later to DoExport. DoExport
                // reads its Settings for the utility run of each dependent variable and for the
                // respondent weight variable.
                MBCScenario scenario = new MBCScenario();
                ExcelExportForm frmExport = new ExcelExportForm();
                frmExport.HelpRequested += help;
                frmExport.Initialize(scenario, varinfo, utilmgr, demographics);
                // The handler runs while the modal dialog is still open. The form itself is passed
                // as the owner window, so the save dialog and DoExport's message boxes appear over
                // it. The segmentation variable indices chosen on the form arrive as the lambda
                // argument.
                frmExport.Create += segmentationvariables =>
                    {
                        DoExport(frmExport, strProjectFolder, scenario, segmentationvariables, data, varinfo, utilmgr, demographics, progress);
                    };
                frmExport.ShowDialog(wnd);
            }
            catch (Exception err)
            {
                // Only failures in building or showing the form end up here. DoExport catches its
                // own exceptions and shows them itself.
                MessageBox.Show("The following error occurred:\n\n" + err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }


        }

        /// <summary>
        /// Produces the workbook in a fixed order: Categories, Codes, Demographics and
        /// Segments_Weights, then the Utilities, Model and Shares sheets for each dependent
        /// variable, then FrontPage. Later formulas name cells on earlier sheets. A cancel raises
        /// OperationCanceledException and ends the export without a message. Any other exception is
        /// shown to the user and is not rethrown.
        /// </summary>
        private static void DoExport(IWin32Window wnd, string strProjectFolder, IMBCScenario scenario, IEnumerable<int> segmentationvariables, IData data, IVariableInfo varinfo, IUtilityManager utilmgr, IDemographicData demographics, IProgressMeter progress)
        {
            // Stays null when the save dialog is cancelled, which is why the finally block checks
            // it before calling Finish.
            TraceTimer tt = null;
            try
            {
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.FileName = "Simulator.xlsm";
                dlgSave.Filter = "Microsoft Excel (*.xlsm)|*.xlsm";
                dlgSave.InitialDirectory = strProjectFolder;
                // Cancelling the save dialog leaves through the try block, so the finally block
                // still runs.
                if (dlgSave.ShowDialog(wnd) == DialogResult.Cancel)
                    return;

                tt = new TraceTimer("ChoiceProbabilitySimulator.Simulate");

                // Maps every dependent variable to its selected utility run name. An empty name
                // means the variable is excluded, but its key is kept, so every later loop over
                // Keys has to skip empty entries itself.
                Dictionary<int, string> dictUtilityArchive = new Dictionary<int, string>();
                foreach (int intDependent in varinfo.DependentVariables)
                    dictUtilityArchive[intDependent] = scenario.Settings.GetUtilitySet(intDependent);
                // The export needs at least one run. When every entry is null or empty, the
                // message surfaces through the general catch below.
                if (dictUtilityArchive.Values.All(x => string.IsNullOrEmpty(x)))
                    throw new Exception("No utility runs were selected.");

                // Treated as a 1-based index into the demographic columns. A value of zero or less
                // means no weighting, which is why every use is guarded by "> 0" and indexes with
                // "- 1".
                int intRespondentWeightVariable = scenario.Settings.RespondentWeightInfo.GetRespondentWeightingVariable();
                int[] intSegmentationVariables = segmentationvariables.ToArray();

                // The template sits next to the application's executable. It must contain a sheet
                // named FrontPage, which is later fetched by name and filled in.
                string strXLSFile = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Template.xlsm");
                FpSpread book = new FpSpread();
                book.OpenExcel(strXLSFile, ExcelOpenFlags.ShowCalcProgress);
                book.EnableCrossSheetReference = true;
                book.AllowCellOverflow = false;

                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                // Add sorted variable listing
                SheetView svSort = new SheetView();
                svSort.SheetName = "Categories";
                svSort.Protect = false;
                svSort.AutoCalculation = false;
                book.Sheets.Add(svSort);

                // Maps variable, then category, to the A1 address of that category's value cell in
                // column D of Categories. Codes and Model formulas use the first and last of these
                // addresses as a lookup range.
                Dictionary<int, Dictionary<int, string>> dictCategoryRefs = new Dictionary<int, Dictionary<int, string>>();

                // Add categories and utilities to the sorted variable listing
                {
                    // Rows run on across variables, so each variable's categories form one
                    // contiguous block. Example: independent variable 0 with 3 categories takes
                    // D1:D3, and the next independent variable with 2 categories takes D4:D5.
                    int intRow = 0;
                    for (int intVariable = 0; intVariable < varinfo.VariableCount; intVariable++)
                    {
                        if (varinfo.GetVariableType(intVariable) != VariableType.Independent)
                            continue;

                        dictCategoryRefs[intVariable] = new Dictionary<int, string>();

                        for (int intCategory = 0; intCategory < varinfo.GetVariableCategoryCount(intVariable); intCategory++)
                        {
                            // The sheet grows one row at a time, so RowCount always equals the
                            // number of category rows written so far.
                            svSort.RowCount = intRow + 1;
                            // Variable and category numbers are stored 1-based for display. The
                            // value in column D is what the lookups compare against.
                            svSort.Cells[intRow, 0].Value = intVariable + 1;
                            svSort.Cells[intRow, 1].Value = intCategory + 1;
                            svSort.Cells[intRow, 2].Value = varinfo.GetVariableCategoryLabel(intVariable, intCategory);
                            svSort.Cells[intRow, 3].Value = varinfo.GetVariableCategoryValue(intVariable, intCategory);
                            dictCategoryRefs[intVariable][intCategory] = ToCellRef(intRow, 3);
                            intRow++;
                        }
                    }
                }

                // Add codings to the sorted variable listing
                SheetView svCodes = new SheetView();
                svCodes.SheetName = "Codes";
                // Inserted at position 1 rather than appended, so Codes comes right after the
                // template's first sheet. Categories was appended earlier.
                book.Sheets.Insert(1, svCodes);
                svCodes.Protect = false;
                svCodes.AutoCalculation = false;

                // The number of FrontPage rows above the first scenario input: the header row, the
                // exponent row and the blank and heading rows make 3. Two more come for
                // segmentation and one for weighting, counted only when demographic data is
                // available, just as on the front page. Example: with both segmentation and
                // weighting the value is 6, so Codes row 0 reads FrontPage!B8.
                int intAddlRows = 3;
                if (demographics.IsDemographicDataAvailable)
                {
                    if (intSegmentationVariables.Length > 0)
                        intAddlRows += 2;
                    if (intRespondentWeightVariable > 0)
                        intAddlRows += 1;
                }

                // Records which Codes row holds each independent or continuous variable. Model
                // formulas read the code from column C of that row.
                Dictionary<int, int> dictVariableRows = new Dictionary<int, int>();
                {
                    int intRow = 0;
                    for (int intVariable = 0; intVariable < varinfo.VariableCount; intVariable++)
                    {
                        if (varinfo.GetVariableType(intVariable) == VariableType.Independent)
                        {
                            dictVariableRows[intVariable] = intRow;
                            svCodes.Cells[intRow, 0].Value = varinfo.GetVariableLabel(intVariable);
                            // Column B mirrors the value the user enters on FrontPage. Example:
                            // without demographics, Codes row 0 gives ToCellRef(0 + 3 + 1, 1) =
                            // "B5", the first scenario input cell that the front-page code places
                            // in row index 4.
                            svCodes.Cells[intRow, 1].Formula = string.Format("FrontPage!{0}", ToCellRef(intRow + intAddlRows + 1, 1));
                            // An entry of "N/A" or "NA" yields NotAvailable(). Anything else is
                            // matched against the variable's value range in Categories by
                            // ToLevelCode_Range. Example: for values in Categories!D1:D3 the
                            // formula reads ToLevelCode_Range(B1, Categories!D1:D3).
                            svCodes.Cells[intRow, 2].Formula = string.Format("IF(OR({0}=\"N/A\", {0}=\"NA\"),NotAvailable(),ToLevelCode_Range({0}, Categories!{1}:{2}))", ToCellRef(intRow, 1), dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1]);
                            intRow++;
                        }
                        else if (varinfo.GetVariableType(intVariable) == VariableType.IndependentContinuous)
                        {
                            dictVariableRows[intVariable] = intRow;
                            svCodes.Cells[intRow, 0].Value = varinfo.GetVariableLabel(intVariable);
                            svCodes.Cells[intRow, 1].Formula = string.Format("FrontPage!{0}", ToCellRef(intRow + intAddlRows + 1, 1));
                            // A continuous variable's entered value is passed through unchanged as its
                            // code.
                            svCodes.Cells[intRow, 2].Formula = ToCellRef(intRow, 1);
                            intRow++;
                        }
                    }
                }

                // Add utilities and models for all the dependent variables
                List<string> sortedrespondents = new List<string>();
                // Collects respondent IDs in data-file order. This list fixes the row order of
                // Utilities, Demographics, Segments_Weights and the respondent-level Shares
                // sheets.
                using (IDataFile datafile = data.OpenDataFile())
                {
                    progress.EnableCancel(true);
                    progress.EnableVisualProgress(false);
                    progress.SetPosition(0, "Reading respondent data...");
                    Respondent respondent = null;
                    while (datafile.ReadNextRespondent(out respondent))
                        sortedrespondents.Add(respondent.RespondentID);
                }

                // Demographics are read and written only when a segmentation or weight variable is
                // in use. Segments_Weights exists only under this exact condition, and later code
                // that reads it repeats the same test.
                if (demographics.IsDemographicDataAvailable && (intSegmentationVariables.Length > 0 || intRespondentWeightVariable > 0))
                {
                    demographics.ReadDemographicFile(progress);
                    string[] demographicsIDs = demographics.RespondentIDs.ToArray();
                    foreach (string strRespondent in sortedrespondents)
                    {
                        // Every respondent in the data file must have a demographics record, or
                        // the export stops with this message.
                        if (!demographicsIDs.Contains(strRespondent))
                            throw new Exception(string.Format("The demographics file does not contain demographics for respondent {0}.", strRespondent));
                    }

                    SheetView svDemos = new SheetView();
                    svDemos.SheetName = "Demographics";
                    svDemos.Protect = false;
                    svDemos.AutoCalculation = false;
                    book.Sheets.Add(svDemos);

                    // One header row plus one row per demographics ID. The data rows are then
                    // filled in data-file order, not in demographics-file order.
                    svDemos.RowCount = demographicsIDs.Length + 1;
                    svDemos.Cells[0, 0].Value = "Respondent";
                    string[] labels = demographics.DemographicLabels.ToArray();
                    int intCol = 1;
                    // Headers match the data columns written below: column B holds the weight if
                    // there is one, and the chosen segmentation variables follow in the order
                    // selected. The weight index is 1-based, while the segmentation indices are
                    // used directly.
                    if (intRespondentWeightVariable > 0)
                        svDemos.Cells[0, intCol++].Value = labels[intRespondentWeightVariable - 1];
                    foreach (int intDemo in intSegmentationVariables)
                        svDemos.Cells[0, intCol++].Value = labels[intDemo];

                    // Per respondent: A is the ID, B the active segment value, C the raw weight, D
                    // the weight actually applied, and E the inclusion flag times D. G1 and I1
                    // hold the totals that FrontPage shows.
                    SheetView svSegWts = new SheetView();
                    svSegWts.SheetName = "Segments_Weights";
                    svSegWts.Protect = false;
                    svSegWts.AutoCalculation = false;
                    book.Sheets.Add(svSegWts);
                    svSegWts.RowCount = demographicsIDs.Length + 1;
                    svSegWts.Cells[0, 0].Value = "Respondent";
                    svSegWts.Cells[0, 1].Value = "Segment";
                    svSegWts.Cells[0, 2].Value = "Weight";
                    svSegWts.Cells[0, 3].Value = "Weights_On_Flag";
                    svSegWts.Cells[0, 4].Value = "Seg*Wt";
                    svSegWts.Cells[0, 5].Value = "Sum_Wts:";
                    // G1 sums column E, the weights of included respondents. FrontPage divides by
                    // this total to get weighted mean shares.
                    svSegWts.Cells[0, 6].Formula = string.Format("SUM(E2:{0})", ToCellRef(svSegWts.RowCount, 4));
                    svSegWts.Cells[0, 7].Value = "RespCount:";
                    // I1 counts the rows of column E above zero, the respondents who take part.
                    // FrontPage uses this count in the standard-error formulas.
                    svSegWts.Cells[0, 8].Formula = string.Format("COUNTIF(E2:{0}, \"> 0\")", ToCellRef(svSegWts.RowCount, 4));

                    int intRow = 1;
                    foreach (string strRespondent in sortedrespondents)
                    {
                        double[] dblDemos = null;
                        // dblDemos is indexed like the demographic labels: the weight at
                        // intRespondentWeightVariable - 1 and each segmentation variable at its
                        // own index.
                        demographics.GetRespondent(strRespondent, out dblDemos);
                        if (!demographicsIDs.Contains(strRespondent))
                            continue;

                        svDemos.Cells[intRow, 0].Value = strRespondent;
                        intCol = 1;
                        if (intRespondentWeightVariable > 0)
                            svDemos.Cells[intRow, intCol++].Value = dblDemos[intRespondentWeightVariable - 1];
                        foreach (int intDemo in intSegmentationVariables)
                            svDemos.Cells[intRow, intCol++].Value = dblDemos[intDemo];

                        svSegWts.Cells[intRow, 0].Value = strRespondent;
                        if (intRespondentWeightVariable > 0)
                            svSegWts.Cells[intRow, 2].Formula = string.Format("Demographics!{0}", ToCellRef(intRow, 1));
                        else
                            svSegWts.Cells[intRow, 2].Value = 1.0;
                        // Column D applies the weight only while the FrontPage weighting cell
                        // reads "on". That cell is B4 when the two segmentation rows sit above it
                        // and B2 otherwise. Any other text gives a weight of 1.
                        svSegWts.Cells[intRow, 3].Formula = string.Format("IF(FrontPage!{0}=\"on\",{1},1)", ToCellRef(intSegmentationVariables.Length > 0 ? 3 : 1, 1), ToCellRef(intRow, 2));
                        if (intSegmentationVariables.Length > 0)
                        {
                            // FrontPage!B2 holds the chosen segmentation variable number, and 0
                            // puts everyone in segment 1. Otherwise ADDRESS picks Demographics
                            // column number entry + 2 when a weight column exists, or entry + 1
                            // when it doesn't. Example: with a weight, entry 2 gives column 4 (D),
                            // the second segmentation column after A (ID), B (weight) and C (first
                            // segmentation variable).
                            svSegWts.Cells[intRow, 1].Formula = string.Format("IF(FrontPage!{0}=0,1,INDIRECT(CONCATENATE(\"Demographics!\", ADDRESS({1},FrontPage!{0} + {2},3))))", ToCellRef(1, 1), intRow + 1, intRespondentWeightVariable > 0 ? 2 : 1);
                            // A respondent is included when no segmentation variable is chosen (B2
                            // = 0), when no segment is chosen (B3 = 0), or when its segment in
                            // column B equals B3. Inclusion of 1 or 0 is multiplied by the applied
                            // weight in column D.
                            svSegWts.Cells[intRow, 4].Formula = string.Format("IF(OR(FrontPage!{0}=0, FrontPage!{1}=0, FrontPage!{1}={2}),1,0)*{3}", ToCellRef(1, 1), ToCellRef(2, 1), ToCellRef(intRow, 1), ToCellRef(intRow, 3));
                        }
                        else
                        {
                            // Without segmentation, every respondent is in segment 1 and E is just
                            // the applied weight.
                            svSegWts.Cells[intRow, 1].Value = 1;
                            svSegWts.Cells[intRow, 4].Formula = string.Format("{0}", ToCellRef(intRow, 3));
                        }

                        intRow++;
                    }
                }

                progress.EnableVisualProgress(true);
                // One progress step per dependent variable, excluded ones included, since the
                // position is advanced before the empty-run check.
                progress.SetParameters(0, dictUtilityArchive.Keys.Count, 1);
                progress.SetPosition(0, "");
                // The order puts unconditional variables first, then each variable only after its
                // parent dependent variable. The dependency code below looks up the parent's
                // Shares sheet by name, so that sheet must already exist.
                foreach (int intDependentVar in ComputeModelCalculationOrder(varinfo, dictUtilityArchive.Keys).ToList())
                {
                    progress.IncrementPosition(string.Format("Adding utilities and model for {0}...", varinfo.GetVariableLabel(intDependentVar)));
                    if (string.IsNullOrEmpty(dictUtilityArchive[intDependentVar]))
                        continue;

                    // A run can be named in the settings yet be absent from the utility manager,
                    // so existence and type information are checked before the archive is opened.
                    if (!utilmgr.DoesArchiveExist(dictUtilityArchive[intDependentVar]))
                        throw new Exception(string.Format("The utility run {0} does not exist.", dictUtilityArchive[intDependentVar]));
                    UtilityArchiveInfo archiveinfo = utilmgr.GetArchiveInfo(dictUtilityArchive[intDependentVar]);
                    if (archiveinfo == null)
                        throw new Exception("The utility run does not contain type information.");

                    // True for Logit runs. Their utilities are one aggregate row, and Shares is
                    // built in summary form with no respondent column. Otherwise Shares gets one
                    // row per respondent.
                    bool hasCons = false;                       
                    int intRows = 0;
                    int intCols = 0;
                    SheetView svUtils = new SheetView();
                    // Sheet names use the 1-based variable number, so dependent variable index 0
                    // produces DV1_Utilities, DV1_Model and DV1_Shares. Formulas elsewhere rebuild
                    // these names the same way.
                    svUtils.SheetName = string.Format("DV{0}_Utilities", intDependentVar + 1);                        
                    svUtils.Protect = false;
                    svUtils.AutoCalculation = false;
                    book.Sheets.Add(svUtils);
                    using (BRASATECArchive archive = utilmgr.OpenArchive(dictUtilityArchive[intDependentVar]))
                    {
                        // Both branches extract into this temporary file, and it is deleted once
                        // the branch finishes reading it.
                        string tempFile = Path.GetTempFileName();

                        if (archiveinfo.Generator == "Logit")
                        {
                            hasCons = true;
                            archive.ExtractFile(utilmgr.DefaultUtilitiesFile, tempFile, str => true);
                            using (CsvReader reader = new CsvReader(new StreamReader(tempFile), true, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                string[] strHeaders = reader.GetFieldHeaders();
                                for (int intCol0 = 0; intCol0 < strHeaders.Length; intCol0++)
                                    svUtils.Cells[0, intCol0].Value = strHeaders[intCol0];

                                // For Logit, every header column is a utility. intCols is the
                                // width that the SUMPRODUCT ranges and Model rows use.
                                intCols = strHeaders.Length;
                                intRows = 1;

                                svUtils.RowCount = 2;
                                // Only the first data record is read. The sheet keeps a single
                                // value row, and intRows stays 1.
                                reader.ReadNextRecord();
                                for (int intCol1 = 0; intCol1 < reader.FieldCount; intCol1++)
                                    svUtils.Cells[1, intCol1].Value = Convert.ToDouble(reader[intCol1], System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            // The mean utilities fill the rows of respondents who are in the data
                            // file but not in points.csv.
                            double[] dblMeanUtilities = null;
                            try
                            {
                                string tempMeanFile = Path.GetTempFileName();
                                archive.ExtractFile("meanbeta.csv", tempMeanFile, str => true);
                                dblMeanUtilities = CSVAggregateUtilityProvider.Open(tempMeanFile, System.Globalization.CultureInfo.InvariantCulture).Utilities;
                                try { File.Delete(tempMeanFile); }
                                catch { }
                            }
                            catch
                            {
                                // Any failure to extract or parse the mean file is reported with
                                // this one message, and the original exception is dropped.
                                throw new Exception("Could not open the mean constrained betas file.");
                            }

                            // Add points estimates
                            archive.ExtractFile("points.csv", tempFile, str => true);
                            using (CsvReader reader = new CsvReader(new StreamReader(tempFile), true, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                string[] strHeaders = reader.GetFieldHeaders();
                                for (int intCol0 = 0; intCol0 < strHeaders.Length; intCol0++)
                                    svUtils.Cells[0, intCol0].Value = strHeaders[intCol0];

                                // The first two columns of points.csv are not utilities, so the
                                // SUMPRODUCT width excludes them. Mean-filled rows write their
                                // utilities from column index 2.
                                intCols = strHeaders.Length - 2;
                                intRows = 1;

                                int intRow0 = 1;
                                int intSortIndex = 0;

                                // Walks points.csv and the data-file ID list in step. The records
                                // must appear in the same relative order as the data file.
                                // Respondents skipped by the file are filled with mean utilities,
                                // so every data respondent gets exactly one row.
                                while (reader.ReadNextRecord())
                                {
                                    // A respondent in the utilities that the data file doesn't
                                    // have stops the export.
                                    if (!sortedrespondents.Contains(reader[0]))
                                        throw new Exception(string.Format("A respondent ({0}) in the utility run was not found in the data file.", reader[0]));

                                    // Example: data order A, B, C, D and points.csv rows A, C. A
                                    // is written, B is filled with means before C is written, and
                                    // D is filled by the tail loop below.
                                    while (string.Compare(reader[0], sortedrespondents[intSortIndex]) != 0) // No utility for that respondent.
                                    {
                                        svUtils.RowCount = intRow0 + 1;
                                        svUtils.Cells[intRow0, 0].Value = sortedrespondents[intSortIndex];
                                        for (int intMean = 0; intMean < dblMeanUtilities.Length; intMean++)
                                            svUtils.Cells[intRow0, intMean + 2].Value = dblMeanUtilities[intMean];
                                        intRow0++;
                                        intSortIndex++;
                                    }

                                    svUtils.RowCount = intRow0 + 1;
                                    svUtils.Cells[intRow0, 0].Value = reader[0];
                                    // Column 0 keeps the ID as text. Every other field, including
                                    // column 1, is parsed as an invariant-culture double.
                                    for (int intCol1 = 1; intCol1 < reader.FieldCount; intCol1++)
                                        svUtils.Cells[intRow0, intCol1].Value = Convert.ToDouble(reader[intCol1], System.Globalization.CultureInfo.InvariantCulture);

                                    intRow0++;
                                    intSortIndex++;
                                }

                                // Some respondents without utilities at the end of the list
                                while (intSortIndex < sortedrespondents.Count)
                                {
                                    svUtils.RowCount = intRow0 + 1;
                                    svUtils.Cells[intRow0, 0].Value = sortedrespondents[intSortIndex];
                                    for (int intMean = 0; intMean < dblMeanUtilities.Length; intMean++)
                                        svUtils.Cells[intRow0, intMean + 2].Value = dblMeanUtilities[intMean];
                                    intRow0++;
                                    intSortIndex++;
                                }

                                // The number of respondent rows written, excluding the header. The
                                // Shares sheet uses it for its size and for its per-row formulas.
                                intRows = intRow0 - 1;
                            }
                        }

                        try { File.Delete(tempFile); }
                        catch { }
                    }

                    // The export can be cancelled here and again after the Model sheet is built.
                    // Sheets added so far are dropped along with the unsaved book.
                    if (progress.CheckForCancel())
                        throw new OperationCanceledException();

                    // Read the model and create the columns in the DV model
                    IModel model = ReadModel(utilmgr, dictUtilityArchive[intDependentVar]);
                    // One row per dependent-variable category and one column per design column,
                    // laid out in order. Row c, multiplied against a utility row by SUMPRODUCT,
                    // gives category c's utility.
                    SheetView svModel = new SheetView();
                    svModel.SheetName = string.Format("DV{0}_Model", intDependentVar + 1);
                    svModel.Protect = false;
                    svModel.AutoCalculation = false;
                    book.Sheets.Add(svModel);

                    int intCategories = varinfo.GetVariableCategoryCount(intDependentVar);
                    // A negative off-state means the variable has none. Otherwise that category's
                    // Model row is zeroed at the end, which makes its exponentiated utility EXP(0)
                    // = 1.
                    int intOffState = varinfo.GetVariableCategoryOffstate(intDependentVar);
                    int intCol = 0;

                    if (model.IncludeAlternativeSpecificConstant)
                    {
                        // The constant block comes first in the column layout. It occupies as many
                        // columns as the coding matrix returns, with one row per dependent
                        // category.
                        double[,] dblASC = AlternativeSpecificConstant.Code(intCategories, intOffState);
                        for (int intRow = 0; intRow < intCategories; intRow++)
                        {
                            for (int intCol0 = 0; intCol0 < dblASC.GetLength(1); intCol0++)
                            {
                                svModel.Cells[intRow, intCol0 + intCol].Value = dblASC[intRow, intCol0];
                            }
                        }
                        // intCol is the next free design column, and each coding advances it by
                        // the number of columns it uses.
                        intCol += dblASC.GetLength(1);
                    }

                    for (int intSpec = 0; intSpec < model.NumVariableSpecs; intSpec++)
                    {
                        if (!model.IsGroup(intSpec))
                        {
                            int intVariable = -1;
                            AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                            int[] intLevels = null;

                            // For a single spec, intLevels lists the dependent-variable categories
                            // that the effect applies to. Rows for other categories get zeros.
                            model.GetVariableSpec(intSpec, ref intVariable, ref coding, ref intLevels);

                            // A spec with no variable adds no column here.
                            if (intVariable == -1) // Constant
                                continue;

                            switch (coding)
                            {
                                case AttributeCodingMethod.Excluded:
                                    break;
                                // Dummy coding takes one column per category of the independent
                                // variable minus one. Example: an attribute with 4 categories uses
                                // 3 columns filled with PartWorth(Codes!C{row}, 4, 1) to
                                // PartWorth(..., 4, 3). Rows for categories outside intLevels get
                                // zeros in those columns.
                                case AttributeCodingMethod.PartWorth:
                                    // Part-worth, linear and log-linear codings need a categorical
                                    // variable, and user-specified coding needs a continuous one.
                                    // A mismatch means the variable definitions changed after
                                    // estimation.
                                    if (varinfo.GetVariableType(intVariable) != VariableType.Independent)
                                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(intVariable)));
                                    int intCategories0 = varinfo.GetVariableCategoryCount(intVariable);
                                    // The loop runs over the dependent variable's categories, the
                                    // Model rows, while intCategories0 sets the width of the
                                    // block.
                                    for (int intCategory0 = 0; intCategory0 < intCategories; intCategory0++)
                                    {
                                        if (intCategory0 != intOffState)
                                        {
                                            if (intLevels.Contains(intCategory0))
                                            {
                                                for (int intCategory1 = 0; intCategory1 < intCategories0 - 1; intCategory1++)
                                                    svModel.Cells[intCategory0, intCategory1 + intCol].Formula = string.Format("PartWorth(Codes!{0}, {1}, {2})", ToCellRef(dictVariableRows[intVariable], 2), intCategories0, intCategory1 + 1);

                                            }
                                            else
                                            {
                                                for (int intCategory1 = 0; intCategory1 < intCategories0 - 1; intCategory1++)
                                                    svModel.Cells[intCategory0, intCategory1 + intCol].Value = 0;
                                            }
                                        }
                                    }
                                    intCol += intCategories0 - 1;
                                    break;
                                // One column holding the entered level's value from the Categories
                                // range. The LogLinear case below has the same layout.
                                case AttributeCodingMethod.Linear:
                                    if (varinfo.GetVariableType(intVariable) != VariableType.Independent)
                                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(intVariable)));
                                    for (int intCategory0 = 0; intCategory0 < intCategories; intCategory0++)
                                    {
                                        if (intCategory0 != intOffState)
                                        {
                                            if (intLevels.Contains(intCategory0))
                                                svModel.Cells[intCategory0, intCol].Formula = string.Format("Linear(Codes!{0}, Categories!{1}:{2})", ToCellRef(dictVariableRows[intVariable], 2), dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1]);
                                            else
                                                svModel.Cells[intCategory0, intCol].Value = 0;
                                        }
                                    }
                                    intCol += 1;
                                    break;
                                case AttributeCodingMethod.LogLinear:
                                    if (varinfo.GetVariableType(intVariable) != VariableType.Independent)
                                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(intVariable)));
                                    for (int intCategory0 = 0; intCategory0 < intCategories; intCategory0++)
                                    {
                                        if (intCategory0 != intOffState)
                                        {
                                            if (intLevels.Contains(intCategory0))
                                                svModel.Cells[intCategory0, intCol].Formula = string.Format("LogLinear(Codes!{0}, Categories!{1}:{2})", ToCellRef(dictVariableRows[intVariable], 2), dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1]);
                                            else
                                                svModel.Cells[intCategory0, intCol].Value = 0;
                                        }
                                    }
                                    intCol += 1;
                                    break;
                                // The continuous variable's code from Codes column C, which equals
                                // the entered value, is used directly as the single design column.
                                case AttributeCodingMethod.UserSpecified:
                                    if (varinfo.GetVariableType(intVariable) != VariableType.IndependentContinuous)
                                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(intVariable)));
                                    for (int intCategory0 = 0; intCategory0 < intCategories; intCategory0++)
                                    {
                                        if (intCategory0 != intOffState)
                                        {
                                            if (intLevels.Contains(intCategory0))
                                                svModel.Cells[intCategory0, intCol].Formula = string.Format("Codes!{0}", ToCellRef(dictVariableRows[intVariable], 2));
                                            else
                                                svModel.Cells[intCategory0, intCol].Value = 0;
                                        }
                                    }
                                    intCol += 1;
                                    break;
                                default:
                                    throw new Exception("Invalid coding");
                            }
                        }
                        else
                        {
                            string strSubGroup = string.Empty;
                            int[] intVariables = null;
                            AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                            int[] intLevels = null;

                            // A group spec assigns each variable in intVariables to one
                            // dependent-variable category, given at the same index in intLevels,
                            // and all of them share the same columns.
                            model.GetVariableSpec(intSpec, ref strSubGroup, ref intVariables, ref coding, ref intLevels);

                            switch (coding)
                            {
                                case AttributeCodingMethod.Excluded:
                                    break;
                                // The width comes from the first variable in the group. Each
                                // member fills those columns only in its own category's row.
                                case AttributeCodingMethod.PartWorth:
                                    // There is always 1 level (0) for any variable in a categorical variable-level group.
                                    int intCategories0 = varinfo.GetVariableCategoryCount(intVariables[0]);
                                    for (int intVarIndex = 0; intVarIndex < intVariables.Length; intVarIndex++)
                                    {
                                        int intVariable = intVariables[intVarIndex];
                                        int intCategory = intLevels[intVarIndex];
                                        for (int intCategory0 = 0; intCategory0 < intCategories0 - 1; intCategory0++)
                                            svModel.Cells[intCategory, intCol + intCategory0].Formula = string.Format("PartWorth(Codes!{0}, {1}, {2})", ToCellRef(dictVariableRows[intVariable], 2), intCategories0, intCategory0 + 1);
                                    }
                                    intCol += intCategories0 - 1;
                                    break;
                                case AttributeCodingMethod.Linear:
                                    {
                                        // Lists every member's Categories range, joined by commas,
                                        // so LinearGroup receives all of them. Example: members
                                        // with values in D1:D3 and D4:D5 give
                                        // "Categories!D1:D3,Categories!D4:D5".
                                        string strRanges = string.Empty;
                                        foreach (int intVariable in intVariables)
                                        {
                                            if (!string.IsNullOrEmpty(strRanges))
                                                strRanges += ",";
                                            strRanges += string.Format("Categories!{0}:{1}", dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1]);
                                        }
                                        for (int intVarIndex = 0; intVarIndex < intVariables.Length; intVarIndex++)
                                        {
                                            int intVariable = intVariables[intVarIndex];
                                            int intCategory = intLevels[intVarIndex];
                                            svModel.Cells[intCategory, intCol].Formula = string.Format("LinearGroup(Codes!{0}, Categories!{1}:{2}, {3})", ToCellRef(dictVariableRows[intVariable], 2), dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1], strRanges);
                                        }
                                    }
                                    intCol++;
                                    break;
                                case AttributeCodingMethod.LogLinear:
                                    {
                                        string strRanges = string.Empty;
                                        foreach (int intVariable in intVariables)
                                        {
                                            if (!string.IsNullOrEmpty(strRanges))
                                                strRanges += ",";
                                            strRanges += string.Format("Categories!{0}:{1}", dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1]);
                                        }
                                        for (int intVarIndex = 0; intVarIndex < intVariables.Length; intVarIndex++)
                                        {
                                            int intVariable = intVariables[intVarIndex];
                                            int intCategory = intLevels[intVarIndex];
                                            svModel.Cells[intCategory, intCol].Formula = string.Format("LogLinearGroup(Codes!{0}, Categories!{1}:{2}, {3})", ToCellRef(dictVariableRows[intVariable], 2), dictCategoryRefs[intVariable][0], dictCategoryRefs[intVariable][varinfo.GetVariableCategoryCount(intVariable) - 1], strRanges);
                                        }
                                    }
                                    intCol++;
                                    break;
                                case AttributeCodingMethod.UserSpecified:
                                    // Each member's continuous code goes into its own category's
                                    // row of one shared column.
                                    for (int intVarIndex = 0; intVarIndex < intVariables.Length; intVarIndex++)
                                    {
                                        int intVariable = intVariables[intVarIndex];
                                        int intCategory = intLevels[intVarIndex];
                                        svModel.Cells[intCategory, intCol].Formula = string.Format("Codes!{0}", ToCellRef(dictVariableRows[intVariable], 2));
                                    }
                                    intCol++;
                                    break;
                                default:
                                    throw new Exception("Invalid coding");
                            }
                        }
                    }

                    // Runs after every coding, so the off-state row is cleared across all intCol
                    // columns, constant columns included.
                    if (intOffState >= 0)
                    {
                        for (int intCol0 = 0; intCol0 < intCol; intCol0++)
                            svModel.Cells[intOffState, intCol0].Value = 0;
                    }

                    if (progress.CheckForCancel())
                        throw new OperationCanceledException();

                    // Create shares on the DV shares worksheet
                    {
                        // Raw shares are exponentiated utilities. Rescaled shares are the raw
                        // shares divided by their row sum, and for a conditional variable they are
                        // then multiplied by the parent's share.
                        SheetView svShares = new SheetView();
                        svShares.SheetName = string.Format("DV{0}_Shares", intDependentVar + 1);
                        svShares.Protect = false;
                        svShares.AutoCalculation = false;
                        book.Sheets.Add(svShares);
                        svShares.RowCount = intRows + 1;

                        // Finds the FrontPage exponent cell in the same way as the option rows: B2
                        // plus two rows for segmentation and one for weighting. Example: with
                        // both, the exponent is B5.
                        int intRow = 1;
                        if (demographics.IsDemographicDataAvailable)
                        {
                            if (intSegmentationVariables.Length > 0)
                                intRow += 2;
                            if (intRespondentWeightVariable > 0)
                                intRow += 1;
                        }
                        string strExponentCell = ToCellRef(intRow, 1);

                        // Summary layout: row 1 holds raw shares in columns 0 to n-1 and rescaled
                        // shares in n to 2n-1. With no ID column, A1 is a share header rather than
                        // "Respondent", and other code uses A1 to tell the two layouts apart.
                        if (hasCons)
                        {
                            for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                svShares.Cells[0, intCategory].Value = string.Format("Share{0}_raw", intCategory + 1);

                            for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                svShares.Cells[0, intCategories + intCategory].Value = string.Format("Share{0}_rescaled", intCategory + 1);

                            // Example: DV1 with 5 utility columns, category 1 gives
                            // EXP(SUMPRODUCT(DV1_Utilities!A2:E2,DV1_Model!A2:E2)*FrontPage!{exponent}).
                            for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                svShares.Cells[1, intCategory].Formula = string.Format("EXP(SUMPRODUCT(DV{0}_Utilities!A2:{1},DV{0}_Model!{2}:{3})*FrontPage!{4})", intDependentVar + 1, ToCellRef(1, intCols - 1), ToCellRef(intCategory, 0), ToCellRef(intCategory, intCols - 1), strExponentCell);

                            bool bDependentDepedencyVariable = false;
                            string strDependentDependencySum = string.Empty;
                            // For a variable conditional on another dependent variable, the
                            // rescaled shares are scaled by the sum of the parent's shares over
                            // the categories it depends on.
                            if (varinfo.DoesDependencyExist(intDependentVar))
                            {
                                int intDependentVariable = 0;
                                int[] intDependentCategories = null;
                                varinfo.GetDependency(intDependentVar, ref intDependentVariable, ref intDependentCategories);
                                if (varinfo.GetVariableType(intDependentVariable) == VariableType.Dependent)
                                {
                                    bDependentDepedencyVariable = true;
                                    string strDependentSharesSheet = string.Format("DV{0}_Shares", intDependentVariable + 1);
                                    SheetView svDependentShare = book.Sheets[strDependentSharesSheet];
                                    // Summary parent: refers to its single row of rescaled shares
                                    // directly.
                                    if (string.Compare((string)svDependentShare.Cells[0, 0].Value, "Respondent") != 0) // Summary levels
                                    {
                                        List<string> refs = new List<string>();
                                        foreach (int intCategory in intDependentCategories)
                                            refs.Add(string.Format("DV{0}_Shares!{1}", intDependentVariable + 1, ToCellRef(1, intCategory + varinfo.GetVariableCategoryCount(intDependentVariable))));
                                        strDependentDependencySum = string.Join("+", refs);
                                    }
                                    else
                                    {
                                        int intRows0 = svDependentShare.RowCount;
                                        List<string> refs = new List<string>();
                                        // Respondent-level parent: a summary child has only one
                                        // row, so the parent's rescaled column is averaged over
                                        // all respondent rows.
                                        foreach (int intCategory in intDependentCategories)
                                            refs.Add(string.Format("AVERAGE(DV{0}_Shares!{1}:{2})", intDependentVariable + 1, ToCellRef(1, intCategory + varinfo.GetVariableCategoryCount(intDependentVariable) + 1), ToCellRef(intRows0 - 1, intCategory + varinfo.GetVariableCategoryCount(intDependentVariable) + 1)));
                                        strDependentDependencySum = string.Join("+", refs);
                                    }
                                }
                            }

                            if (bDependentDepedencyVariable)
                            {
                                for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                    svShares.Cells[1, intCategories + intCategory].Formula = string.Format("{0}/sum({1}:{2})*({3})", ToCellRef(1, intCategory), ToCellRef(1, 0), ToCellRef(1, intCategories - 1), strDependentDependencySum);
                            }
                            else
                            {
                                for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                    svShares.Cells[1, intCategories + intCategory].Formula = string.Format("{0}/sum({1}:{2})", ToCellRef(1, intCategory), ToCellRef(1, 0), ToCellRef(1, intCategories - 1));
                            }
                        }
                        else
                        {
                            // Respondent layout with n categories: A is the ID, B onward the raw
                            // shares, then rescaled, weighted and squared-weighted blocks of n
                            // columns each. The last two blocks exist only when weights or
                            // segments are in use.
                            svShares.Cells[0, 0].Value = "Respondent";

                            for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                svShares.Cells[0, intCategory + 1].Value = string.Format("Share{0}_raw", intCategory + 1);

                            for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                svShares.Cells[0, intCategories + intCategory + 1].Value = string.Format("Share{0}_rescaled", intCategory + 1);

                            if (demographics.IsDemographicDataAvailable)
                            {
                                if (intSegmentationVariables.Length > 0 || intRespondentWeightVariable > 0)
                                {
                                    for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                        svShares.Cells[0, intCategories * 2 + intCategory + 1].Value = string.Format("Share{0}_weighted", intCategory + 1);

                                    for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                        svShares.Cells[0, intCategories * 3 + intCategory + 1].Value = string.Format("Share{0}_sq_weighted", intCategory + 1);
                                }
                            }

                            // A cursor into Segments_Weights. It only moves forward, which works
                            // because both sheets list respondents in data-file order.
                            int intRowAdjustment = 1;

                            bool bDependentDepedencyVariable = false;
                            string strDependentDependencySum = string.Empty;
                            if (varinfo.DoesDependencyExist(intDependentVar))
                            {
                                int intDependentVariable = 0;
                                int[] intDependentCategories = null;
                                varinfo.GetDependency(intDependentVar, ref intDependentVariable, ref intDependentCategories);
                                if (varinfo.GetVariableType(intDependentVariable) == VariableType.Dependent)
                                {
                                    bDependentDepedencyVariable = true;
                                    string strDependentSharesSheet = string.Format("DV{0}_Shares", intDependentVariable + 1);
                                    SheetView svDependentShare = book.Sheets[strDependentSharesSheet];
                                    if (string.Compare((string)svDependentShare.Cells[0, 0].Value, "Respondent") != 0) // Summary levels
                                    {
                                        List<string> refs = new List<string>();
                                        foreach (int intCategory in intDependentCategories)
                                            refs.Add(string.Format("DV{0}_Shares!{1}", intDependentVariable + 1, ToCellRef(1, intCategory + varinfo.GetVariableCategoryCount(intDependentVariable))));
                                        strDependentDependencySum = string.Join("+", refs);
                                    }
                                    else
                                    {
                                        int intRows0 = svDependentShare.RowCount;
                                        // Covers the parent's ID column through its rescaled
                                        // block, so VLOOKUP can match this row's respondent ID in
                                        // the first column.
                                        string strDependentSharesRange = string.Format("DV{0}_Shares!{1}:{2}", intDependentVariable + 1, ToCellRef(1, 0), ToCellRef(intRows0 - 1, varinfo.GetVariableCategoryCount(intDependentVariable) * 2));
                                        List<string> refs = new List<string>();
                                        foreach (int intCategory in intDependentCategories)
                                            refs.Add(string.Format("VLOOKUP(A{{0}},{0},{1},FALSE)", strDependentSharesRange, intCategory + varinfo.GetVariableCategoryCount(intDependentVariable) + 2));

                                        strDependentDependencySum = string.Join("+", refs);
                                    }
                                }
                            }

                            // Calculate results
                            for (int intRow0 = 0; intRow0 < intRows; intRow0++)
                            {
                                // The ID is copied from Utilities row by row. VLOOKUP in child
                                // sheets and the Segments_Weights alignment both match on it.
                                svShares.Cells[intRow0 + 1, 0].Value = svUtils.Cells[intRow0 + 1, 0].Value; // Copy the respondent number

                                for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                    svShares.Cells[intRow0 + 1, intCategory + 1].Formula = string.Format("EXP(SUMPRODUCT(DV{0}_Utilities!{1}:{2},DV{0}_Model!{3}:{4})*FrontPage!{5})", intDependentVar + 1, ToCellRef(intRow0 + 1, 2), ToCellRef(intRow0 + 1, intCols + 1), ToCellRef(intCategory, 0), ToCellRef(intCategory, intCols - 1), strExponentCell);

                                if (bDependentDepedencyVariable)
                                {
                                    // intRow0 + 2 is the 1-based Excel row of this respondent,
                                    // which completes each VLOOKUP(A{row}, ...) in the parent sum.
                                    string strDependentCells = string.Format(strDependentDependencySum, intRow0 + 2);
                                    for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                        svShares.Cells[intRow0 + 1, intCategories + intCategory + 1].Formula = string.Format("{0}/sum({1}:{2})*({3})", ToCellRef(intRow0 + 1, intCategory + 1), ToCellRef(intRow0 + 1, 1), ToCellRef(intRow0 + 1, intCategories), strDependentCells);
                                }
                                else
                                {
                                    for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                        svShares.Cells[intRow0 + 1, intCategories + intCategory + 1].Formula = string.Format("{0}/sum({1}:{2})", ToCellRef(intRow0 + 1, intCategory + 1), ToCellRef(intRow0 + 1, 1), ToCellRef(intRow0 + 1, intCategories));
                                }

                                if (demographics.IsDemographicDataAvailable)
                                {
                                    if (intSegmentationVariables.Length > 0 || intRespondentWeightVariable > 0)
                                    {
                                        // Moves the cursor to this respondent's row in
                                        // Segments_Weights. The loop keeps going until the ID
                                        // matches, so every respondent here must appear there.
                                        while (string.Compare((string)svShares.Cells[intRow0 + 1, 0].Value, (string)book.Sheets["Segments_Weights"].Cells[intRowAdjustment, 0].Value) != 0)
                                            intRowAdjustment++;

                                        // The weighted share is the rescaled share times the
                                        // respondent's Seg*Wt value. It is left blank when the
                                        // rescaled shares sum to zero, which happens when a
                                        // conditional parent share is zero, so such rows drop out
                                        // of SUM. Example: 3 categories on row 2 gives
                                        // IF(SUM(E2:G2)>0,E2*Segments_Weights!E{k},"").
                                        for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                            svShares.Cells[intRow0 + 1, intCategories * 2 + intCategory + 1].Formula = string.Format("IF(SUM({0}:{1})>0,{2}*Segments_Weights!E{3},\"\")", ToCellRef(intRow0 + 1, intCategories + 1), ToCellRef(intRow0 + 1, intCategories * 2), ToCellRef(intRow0 + 1, intCategories + intCategory + 1), intRowAdjustment + 1);

                                        // Squared rescaled share times weight. FrontPage uses it
                                        // for the variance term of the standard error.
                                        for (int intCategory = 0; intCategory < intCategories; intCategory++)
                                            svShares.Cells[intRow0 + 1, intCategories * 3 + intCategory + 1].Formula = string.Format("IF(SUM({0}:{1})>0,{2}^2*Segments_Weights!E{3},\"\")", ToCellRef(intRow0 + 1, intCategories + 1), ToCellRef(intRow0 + 1, intCategories * 2), ToCellRef(intRow0 + 1, intCategories + intCategory + 1), intRowAdjustment + 1);
                                    }
                                }
                            }
                        }
                    }
                }

                // Setup the front page
                progress.EnableVisualProgress(false);
                progress.SetPosition(0, "Creating front page and updating cell references, please wait...");
                // FrontPage comes from the template. The layout must match the offsets already
                // baked into the Codes, Segments_Weights and Shares formulas.
                SheetView svFront = book.Sheets["FrontPage"];
                svFront.Cells[0, 0].Value = "Simulation Options:";
                svFront.Cells[0, 0].Font = new System.Drawing.Font(book.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                {
                    // Option rows start at row 1. The segmentation pair takes B2:B3 and weighting
                    // takes the next row; both appear only under the same conditions used for
                    // intAddlRows.
                    int intRow = 1;
                    if (demographics.IsDemographicDataAvailable)
                    {
                        if (intSegmentationVariables.Length > 0)
                        {
                            svFront.Cells[intRow, 0].Value = "Segmentation Variable (enter # or 0='none'):";
                            svFront.Cells[intRow, 1].Value = 0;
                            intRow++;
                            svFront.Cells[intRow, 0].Value = "Segment to Include (enter #):";
                            svFront.Cells[intRow, 1].Value = 0;
                            intRow++;
                        }
                        if (intRespondentWeightVariable > 0)
                        {
                            svFront.Cells[intRow, 0].Value = "Weighting (enter 'on' or 'off'):";
                            svFront.Cells[intRow, 1].Value = "off";
                            intRow++;
                        }
                    }
                    svFront.Cells[intRow, 0].Value = "Exponent (Scale Factor):";
                    svFront.Cells[intRow, 1].Value = 1;
                    // Frames the option input cells in column B from row 1 through the exponent
                    // row.
                    svFront.SetOutlineBorder(new FarPoint.Win.Spread.Model.CellRange(1, 1, intRow, 1), new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));

                    // One blank row, then the scenario heading. The inputs start one row further
                    // down, which is the "+ 3" in intAddlRows.
                    int intRow0 = intRow + 2;
                    svFront.Cells[intRow0, 0].Value = "Specify Menu Scenario Here:";
                    svFront.Cells[intRow0, 0].Font = new System.Drawing.Font(book.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);

                    Dictionary<int, int> dictVariableOptionCell = new Dictionary<int, int>();

                    {
                        // Every independent and continuous variable gets one input row here, in
                        // variable order. This is the same order and count as the Codes rows, and
                        // Codes column B depends on that.
                        int intRow1 = intRow0 + 1;
                        for (int intVariable = 0; intVariable < varinfo.VariableCount; intVariable++)
                        {
                            if (varinfo.GetVariableType(intVariable) == VariableType.Independent)
                            {
                                svFront.Cells[intRow1, 0].Value = varinfo.GetVariableLabel(intVariable);
                                // Independent variables start at their first category's value and
                                // continuous variables at 1.
                                svFront.Cells[intRow1, 1].Value = varinfo.GetVariableCategoryValue(intVariable, 0);
                                dictVariableOptionCell[intVariable] = intRow1;
                                intRow1++;
                            }
                            else if (varinfo.GetVariableType(intVariable) == VariableType.IndependentContinuous)
                            {
                                svFront.Cells[intRow1, 0].Value = varinfo.GetVariableLabel(intVariable);
                                svFront.Cells[intRow1, 1].Value = 1;
                                dictVariableOptionCell[intVariable] = intRow1;
                                intRow1++;
                            }
                        }
                        // Frames the scenario input cells in column B, starting at the first input
                        // row and spanning one row per variable.
                        svFront.SetOutlineBorder(new FarPoint.Win.Spread.Model.CellRange(dictVariableOptionCell.Values.Min(), 1, dictVariableOptionCell.Values.Count, 1), new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));
                        // The results table starts two rows below the heading, in columns D to G
                        // beside the inputs.
                        intRow0 += 2;
                    }

                    string strTotalRespWt = string.Empty;
                    string strTotalRespWt2 = string.Empty;

                    svFront.Cells[intRow0, 3].Value = "Results Shown Here:";
                    svFront.Cells[intRow0, 3].Font = new System.Drawing.Font(book.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                    if (demographics.IsDemographicDataAvailable)
                    {
                        if (intSegmentationVariables.Length > 0 || intRespondentWeightVariable > 0)
                        {
                            intRow0++;
                            svFront.Cells[intRow0, 3].Value = "Respondents Included:";
                            // These cells show the respondent count (I1) and the weight total (G1)
                            // from Segments_Weights. Their addresses are kept for the share and
                            // standard-error formulas.
                            svFront.Cells[intRow0, 4].Formula = "Segments_Weights!I1";
                            strTotalRespWt = ToCellRef(intRow0, 4);
                            intRow0++;
                            svFront.Cells[intRow0, 3].Value = "Sum of respondent weights:";
                            svFront.Cells[intRow0, 4].Formula = "Segments_Weights!G1";
                            strTotalRespWt2 = ToCellRef(intRow0, 4);
                        }
                    }

                    intRow0 += 1;
                    svFront.Cells[intRow0, 3].Value = "Dependent Variable";
                    svFront.Cells[intRow0, 4].Value = "Category";
                    svFront.Cells[intRow0, 5].Value = "Share";
                    svFront.Cells[intRow0, 6].Value = "Std Error";

                    // Maps each dependent variable whose dependency chain ends at an independent
                    // variable to that variable. Its results are shown only when the scenario
                    // picks one of the required categories.
                    Dictionary<int, int> dictIndepConditionals = ComputeIndependentConditionals(varinfo);

                    progress.EnableVisualProgress(true);
                    progress.SetParameters(0, dictUtilityArchive.Keys.Count, 1);
                    // Loops in dictionary key order, not calculation order. That is fine here,
                    // since every Shares sheet exists by now.
                    foreach (int intDependent in dictUtilityArchive.Keys)
                    {
                        progress.IncrementPosition(string.Format("Adding front page results for for {0}...", varinfo.GetVariableLabel(intDependent)));
                        if (string.IsNullOrEmpty(dictUtilityArchive[intDependent]))
                            continue;

                        SheetView svShares = book.Sheets[string.Format("DV{0}_Shares", intDependent + 1)];
                        // The same A1 test as above tells summary Shares sheets, which hold a
                        // single row, from respondent-level ones.
                        bool isSummarySharesSheet = string.Compare((string)svShares.Cells[0, 0].Value, "Respondent") != 0;

                        string strCondStart = string.Empty, strCondEnd = string.Empty;
                        if (dictIndepConditionals.ContainsKey(intDependent))
                        {
                            int intConditionalVariable = dictIndepConditionals[intDependent];
                            double[] dblRequiredConditionalValues = GetIndependentConditionalCategories(varinfo, intDependent).Select(c => varinfo.GetVariableCategoryValue(intConditionalVariable, c)).ToArray();
                            // Example: a condition variable whose input is in B7 and required
                            // category values 2 and 3 wraps each result as
                            // IF(IsOneOf(B7,2,3),...,"N/A").
                            strCondStart = string.Format("IF(IsOneOf({0},{1}),", ToCellRef(dictVariableOptionCell[intConditionalVariable], 1), string.Join(",", dblRequiredConditionalValues));
                            strCondEnd = ",\"N/A\")";
                        }

                        int intCategories = varinfo.GetVariableCategoryCount(intDependent);
                        // Frames this variable's result rows, one per category, across columns D
                        // to G.
                        svFront.SetOutlineBorder(new FarPoint.Win.Spread.Model.CellRange(intRow0 + 1, 3, intCategories, 4), new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));
                        for (int intCategory = 0; intCategory < intCategories; intCategory++)
                        {
                            intRow0++;
                            svFront.Cells[intRow0, 3].Value = varinfo.GetVariableLabel(intDependent);
                            svFront.Cells[intRow0, 4].Value = varinfo.GetVariableCategoryLabel(intDependent, intCategory);
                            if (isSummarySharesSheet)
                            {
                                // Summary results read the single rescaled share directly. No
                                // standard error can be computed from one row, so "N/A" is shown.
                                svFront.Cells[intRow0, 5].Formula = strCondStart + string.Format("DV{0}_Shares!{1}", intDependent + 1, ToCellRef(1, intCategories + intCategory)) + strCondEnd;
                                svFront.Cells[intRow0, 6].Value = "N/A";
                            }
                            else
                            {
                                if (demographics.IsDemographicDataAvailable)
                                {
                                    if (intSegmentationVariables.Length > 0 || intRespondentWeightVariable > 0)
                                    {
                                        // Weighted mean share: the sum of the weighted column
                                        // divided by the total weight in G1. Excluded and blank
                                        // rows add nothing.
                                        svFront.Cells[intRow0, 5].Formula = strCondStart + string.Format("SUM(DV{0}_Shares!{1}:{2})/{3}", intDependent + 1, ToCellRef(1, intCategories * 2 + intCategory + 1), ToCellRef(svShares.RowCount - 1, intCategories * 2 + intCategory + 1), strTotalRespWt2) + strCondEnd;
                                        // Standard error: the square root of (Σw·s²/W − (Σw·s/W)²)
                                        // / N, where N is the count from I1. Example: two weight-1
                                        // respondents with shares 0.2 and 0.6 give (0.40/2 −
                                        // 0.4²)/2 = 0.02, about 0.141.
                                        svFront.Cells[intRow0, 6].Formula = strCondStart + string.Format("SQRT((SUM(DV{0}_Shares!{3}:{4})/{1}-(SUM(DV{0}_Shares!{5}:{6})/{1})^2)/{2})", intDependent + 1, strTotalRespWt2, strTotalRespWt, ToCellRef(1, intCategories * 3 + intCategory + 1), ToCellRef(svShares.RowCount - 1, intCategories * 3 + intCategory + 1), ToCellRef(1, intCategories * 2 + intCategory + 1), ToCellRef(svShares.RowCount - 1, intCategories * 2 + intCategory + 1)) + strCondEnd;
                                        // Skips the unweighted formulas below, which would
                                        // otherwise overwrite these cells.
                                        continue;
                                    }
                                }
                                // Unweighted mean of the rescaled shares over all respondent rows.
                                svFront.Cells[intRow0, 5].Formula = strCondStart + string.Format("AVERAGE(DV{0}_Shares!{1}:{2})", intDependent + 1, ToCellRef(1, intCategories + intCategory + 1), ToCellRef(svShares.RowCount - 1, intCategories + intCategory + 1)) + strCondEnd;
                                // The same standard error with unit weights: the square root of
                                // (mean of squares − square of mean) / count.
                                svFront.Cells[intRow0, 6].Formula = strCondStart + string.Format("SQRT((SUMSQ(DV{0}_Shares!{1}:{2})/COUNT(DV{0}_Shares!{1}:{2})-(SUM(DV{0}_Shares!{1}:{2})/COUNT(DV{0}_Shares!{1}:{2}))^2)/COUNT(DV{0}_Shares!{1}:{2}))", intDependent + 1, ToCellRef(1, intCategories + intCategory + 1), ToCellRef(svShares.RowCount - 1, intCategories + intCategory + 1)) + strCondEnd;
                            }
                        }
                    }


                    // Sizes the sheet to whichever ends lower, the input list or the results
                    // table, plus a margin row.
                    svFront.RowCount = System.Math.Max(dictVariableOptionCell.Values.Max(), intRow0) + 2;

                    // Resize columns
                    svFront.Columns[0].Width = svFront.Columns[0].GetPreferredWidth();
                    svFront.Columns[3].Width = svFront.Columns[3].GetPreferredWidth();
                    svFront.Columns[4].Width = svFront.Columns[4].GetPreferredWidth();

                    // Cell overflow was turned off at the start and is turned back on before
                    // saving.
                    book.AllowCellOverflow = true;
                }

                progress.SetParameters(0, 1, 1);
                progress.SetPosition(1, "Saving Workbook...");
                book.SaveExcel(dlgSave.FileName, (ExcelSaveFlags)2064);

                // The offer to open the file appears only if a file exists at the chosen path
                // after saving. Process.Start then opens it with the associated application.
                if (File.Exists(dlgSave.FileName) && MessageBox.Show(wnd, "The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Process.Start(dlgSave.FileName);

            }
            catch (OperationCanceledException)
            {
                // A cancel from the progress meter ends the export quietly, with no file saved.
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("The following error occurred:\n\n" + ex.Message, "Excel Simulator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            finally
            {
                // Runs on every exit path, the early return from the save dialog included.
                progress.SetPosition(1, "Finished");
                progress.End();

                if (tt != null)
                    tt.Finish(false);
            }


        }

        /// <summary>
        /// Converts zero-based row and column indices to an A1 address. Example: (1, 4) gives "E2".
        /// </summary>
        static string ToCellRef(int row, int col)
        {
            return string.Format("{0}{1}", GetExcelColumnName(col + 1), row + 1);
        }

        /// <summary>
        /// Takes a 1-based column number and returns letters in bijective base 26. Example: 28
        /// gives remainder (27 % 26) = 1, 'B', then (28 − 1) / 26 = 1, 'A', so the result is "AB".
        /// An input of 0 or less returns an empty string.
        /// </summary>
        static string GetExcelColumnName(int col)
        {
            int intCol = col;
            string strName = string.Empty;
            while (intCol > 0)
            {
                int intChar = (intCol - 1) % 26;
                strName = Convert.ToChar(intChar + 65).ToString() + strName;
                intCol = (intCol - intChar) / 26;
            }

            return strName;
        }

        /// <summary>
        /// Repeats the existence and type-information checks, then deserializes the Model stored in
        /// the archive's settings file.
        /// </summary>
        static IModel ReadModel(IUtilityManager utilinfo, string strArchive)
        {
            if (!utilinfo.DoesArchiveExist(strArchive))
                throw new Exception(string.Format("The utility run {0} does not exist.", strArchive));
            UtilityArchiveInfo archiveinfo = utilinfo.GetArchiveInfo(strArchive);
            if (archiveinfo == null)
                throw new Exception("The utility run does not contain type information.");

            using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
                return BRASATEC.Data.XmlSerializer<BRASATEC.MBC.Models.Model>.ReadFromString(archive.ExtractFile(utilinfo.DefaultSettingsFile), "");
        }

        /// <summary>
        /// Follows each dependent variable's chain of dependencies up to its root. The variable is
        /// recorded only when that root is an independent variable. Example: DV3 depends on DV2,
        /// which depends on independent X, so DV3 maps to X.
        /// </summary>
        static Dictionary<int, int> ComputeIndependentConditionals(IVariableInfo varinfo)
        {
            Dictionary<int, int> intDependentToIndependent = new Dictionary<int, int>();
            foreach (int dependentVariable in varinfo.DependentVariables)
            {
                if (varinfo.DoesDependencyExist(dependentVariable))
                {
                    int parentVariable = varinfo.GetDependencyVariable(dependentVariable);
                    while (varinfo.DoesDependencyExist(parentVariable))
                        parentVariable = varinfo.GetDependencyVariable(parentVariable);

                    if (varinfo.GetVariableType(parentVariable) == VariableType.Independent)
                        intDependentToIndependent[dependentVariable] = parentVariable;
                }
            }

            return intDependentToIndependent;
        }

        /// <summary>
        /// Walks the same chain and returns the categories of the last link, the one that depends
        /// on the root independent variable. Example: DV3 needs DV2 category 0, and DV2 needs X
        /// categories {1, 2}, so the result is {1, 2}. Throws when the root isn't independent.
        /// </summary>
        static IEnumerable<int> GetIndependentConditionalCategories(IVariableInfo varinfo, int dv)
        {
            if (varinfo.DoesDependencyExist(dv))
            {
                int parentVariable = varinfo.GetDependencyVariable(dv);
                int[] intCategories = varinfo.GetDependencyCategories(dv);
                while (varinfo.DoesDependencyExist(parentVariable))
                {
                    intCategories = varinfo.GetDependencyCategories(parentVariable);
                    parentVariable = varinfo.GetDependencyVariable(parentVariable);
                }

                if (varinfo.GetVariableType(parentVariable) == VariableType.Independent)
                    return intCategories;
            }

            throw new Exception("There is no dependency on an independent variable in this dependent variables chain.");
        }


        /// <summary>
        /// Orders the selected dependent variables in rounds. First come those with no dependency,
        /// then those conditional on an independent variable, then, round by round, each variable
        /// whose parent is already placed. Example: if 1 depends on X and 2 depends on 1, the order
        /// is [0], [1], [2].
        /// </summary>
        static IEnumerable<int> ComputeModelCalculationOrder(IVariableInfo varinfo, IEnumerable<int> colAvailableVariables)
        {
            List<int> lstAvailableVariables = colAvailableVariables.ToList();
            List<int> lstVariablesWithDependencies = lstAvailableVariables.Where(v => varinfo.DoesDependencyExist(v)).ToList();
            List<int> returnlist = new List<int>();

            // Get and add all variables without dependencies
            returnlist.AddRange(lstAvailableVariables.Where(v => !lstVariablesWithDependencies.Contains(v)));

            // Get all variables with dependencies to independent variables
            List<int> lstToAdd = new List<int>();
            foreach (int intVariable in lstVariablesWithDependencies)
            {
                int intParentVariable = 0;
                int[] intParentCategories = null;
                // In this first pass, only dependencies on independent variables are taken.
                // Variables conditional on another dependent variable wait for the later rounds.
                varinfo.GetDependency(intVariable, ref intParentVariable, ref intParentCategories);
                if (varinfo.GetVariableType(intParentVariable) == VariableType.Independent)
                    lstToAdd.Add(intVariable);
            }

            // Variables placed in the same round keep their relative order from the input.
            returnlist.AddRange(lstToAdd);   // Add in rounds.
            lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));

            // Now loop through all dependent variables until all are added.
            while (lstVariablesWithDependencies.Count > 0)
            {
                lstToAdd.Clear();
                foreach (int intVariable in lstVariablesWithDependencies)
                {
                    int intParentVariable = 0;
                    int[] intParentCategories = null;
                    varinfo.GetDependency(intVariable, ref intParentVariable, ref intParentCategories);
                    // A parent that is not among the selected variables could never be placed, so
                    // the export stops with this message.
                    if (!lstAvailableVariables.Contains(intParentVariable))
                        throw new Exception(string.Format("A dependent variable included in the simulation is conditional on a dependent variable not included in the simulation.", intVariable, intParentVariable));
                    // A variable becomes eligible once its parent is in the result list from an
                    // earlier round. Parents placed in this same round are not yet in the list, so
                    // their children wait one more round.
                    if (returnlist.Contains(intParentVariable))                                                                                         
                        lstToAdd.Add(intVariable);
                }

                // A round that places nothing means the remaining variables can never be placed,
                // so looping would never end.
                if (lstToAdd.Count == 0)
                    throw new Exception("There is a cycle in the conditional variables.");

                returnlist.AddRange(lstToAdd);   // Add in rounds.
                lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));
            }

            return returnlist;
        }
    }
}
