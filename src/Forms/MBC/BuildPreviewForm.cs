/*
 * Shows the design matrix for one respondent at a time, with Previous and Next buttons to move
 * between respondents. Initialize sets up one grid column per variable label, plus a trailing
 * Response column, and draws borders at group edges. It then opens a Build over the data and reads
 * the first respondent the filters accept. Build reads respondents forward only. Every accepted
 * respondent is cached by its position in two dictionaries, so Previous replays cached entries and
 * Next reads a new one only when moving past the cache. LoadData writes a cached matrix into the
 * grid, one row per alternative, with rows grouped into tasks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;

namespace BRASATEC.Forms.MBC
{
    public partial class BuildPreviewForm : Form
    {
        /// <summary>
        /// Both caches use the same key, the position in viewing order (0 is the first accepted
        /// respondent), and their keys always run from 0 with no gaps.
        /// </summary>
        Dictionary<int, string> dicRespIDs = new Dictionary<int, string>();
        Dictionary<int, double[,]> dicRespData = new Dictionary<int, double[,]>();

        IData Data;
        IVariableInfo VariableInfo;
        IModel Model;
        Build Build;

        /// <summary>
        /// Current position; it stays between 0 and the cache count minus one.
        /// </summary>
        int iRespondentIdx = 0;
        /// <summary>
        /// Upper bound on how many respondents may be cached, and so viewed.
        /// </summary>
        int iNumLicensedRespondents = 0;

        /// <summary>
        /// Rows per task, which equals the dependent variable's category count; LoadData uses it to
        /// turn a row index into a task number and an alternative label.
        /// </summary>
        int iItemsPerTask = 0;
        string[] astrDependentCategories;

        #region Constructor

        public BuildPreviewForm()
        {
            InitializeComponent();

            sheetData.GrayAreaBackColor = SystemColors.AppWorkspace;
            sheetData.SheetCorner.Cells[0, 0].Text = "Task/Alternative";
        }

        #endregion

        #region Methods

        public bool Initialize(ILicense license, IModel model, IData datainfo, IVariableInfo varinfo,
            IDemographicData demoinfo, ITaskListInfo taskfilter, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights)
        {
            try
            {
                this.Data = datainfo;
                this.VariableInfo = varinfo;
                this.Model = model;
                iNumLicensedRespondents = license.GetLimit("MaxRespondents");
                iItemsPerTask = VariableInfo.GetVariableCategoryCount(Model.DependentVariable);
                astrDependentCategories = VariableInfo.GetVariableCategoryLabels(Model.DependentVariable).ToArray();

                NumberCellType numberCellType = new NumberCellType();
                numberCellType.DecimalPlaces = 3;
                numberCellType.FixedPoint = false;

                // Initialize desired variable specs to be displayed in the matrix and apply formatting:
                string[] items = Build.CreateVariableLabelList(VariableInfo, Model);
                // One column per label, plus a final Response column. Each width is the preferred
                // width clamped to 100–150, so 80 becomes 100 and 200 becomes 150.
                sheetData.ColumnCount = items.Length + 1;
                for (int ii = 0; ii < items.Length; ii++)
                {
                    sheetData.Columns[ii].CellType = numberCellType;
                    sheetData.ColumnHeader.Cells.Get(0, ii).Value = items[ii];
                    sheetData.Columns[ii].Width = Math.Max(Math.Min(sheetData.Columns[ii].GetPreferredWidth(), 150F), 100F);
                }
                sheetData.Columns[items.Length].CellType = numberCellType;
                sheetData.ColumnHeader.Cells.Get(0, items.Length).Value = "Response";
                sheetData.Columns[items.Length].Width = Math.Max(Math.Min(sheetData.Columns[items.Length].GetPreferredWidth(), 150F), 100F);

                LineBorder lineborder1 = new LineBorder(Color.Black, 1, false, false, true, false);
                LineBorder lineborder2 = new LineBorder(Color.Black, 1, true, false, false, false);
                LineBorder lineborder3 = new LineBorder(Color.Black, 1, true, false, true, false);

                // Add variable specs' group headers to the variable specs and apply formatting
                int iIdx = 0;
                // iIdx is a running sum, so after each group it points at the first column of the
                // next group. For lengths {2, 1}: column 1 gets lineborder1 and column 2 gets
                // lineborder2; then column 2 is overwritten with lineborder3 and column 3 gets
                // lineborder2. The lengths must sum to no more than the label count, or iIdx goes
                // past the last column.
                foreach (int iLen in Build.CreateVariableGroupList(VariableInfo, Model))
                {
                    iIdx += iLen;
                    if (iLen > 1)
                    {
                        // On the last column of each group, specify a border on the right.
                        sheetData.Columns[iIdx - 1].Border = lineborder1;
                    }
                    else
                    {
                        // For a separately collapsed variable that is a group of 1, add a right border.
                        sheetData.Columns[iIdx - 1].Border = lineborder3;
                    }
                    // On the first column of each group, specify a border on the left.
                    sheetData.Columns[iIdx].Border = lineborder2;
                }

                // Open the Build:
                Build = Build.Open(Data, demoinfo, taskfilter, respfilters, respweights, null, VariableInfo, Model, null);
                // A null Build is turned into an exception so that the catch below reports it.
                if (Build == null)
                {
                    throw new Exception("The data file could not be opened.");
                }

                // Retrieve the first respondent
                string strRespID = string.Empty;
                double[,] aadData = null;
                // RejectedByRespFilter respondents are skipped. Only OK
                // means a whole respondent was returned.
                BuildRespondentResponse res = Build.GetNextRespondent(ref strRespID, ref aadData);
                // Any reply other than OK or a filter rejection ends the reading, and the check
                // below treats it as an empty file.
                while (res == BuildRespondentResponse.RejectedByRespFilter)
                {
                    res = Build.GetNextRespondent(ref strRespID, ref aadData);
                }
                // If it fails to retrieve a respondent -> no data!
                if (res != BuildRespondentResponse.OK)
                {
                    throw new Exception("The data file did not contain any respondents.");
                }

                // The first respondent is cached at position 0, so Previous starts disabled.
                dicRespIDs[0] = strRespID;
                dicRespData[0] = aadData;
                tsbtPrevious.Enabled = false;
                tsbtNext.Enabled = true;

                LoadData(strRespID, aadData);
                return true;

            }
            catch (Exception e)
            {
                // Any failure during setup is shown to the user, navigation is disabled and the
                // method returns false.
                MessageBox.Show(e.Message, "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                tslRespondent.Text = "No respondent selected";
                tsbtPrevious.Enabled = false;
                tsbtNext.Enabled = false;
                return false;
            }
        }

        /// <summary>
        /// With null or zero-row data, the sheet is emptied and the respondent is marked as having
        /// no qualifying data.
        /// </summary>
        private void LoadData(string strRespID, double[,] aadData)
        {
            if ((aadData != null) && (aadData.GetLength(0) > 0))
            {
                tslRespondent.Text = string.Format("Respondent: {0}", strRespID);

                sheetData.RowCount = aadData.GetLength(0);
                for (int ii = 0; ii < sheetData.RowCount; ii++)
                {
                    // With 3 items per task, row 4 is in task 4/3+1 = 2 and gets label index 4%3 =
                    // 1. Every second task (2, 4, …) is shaded.
                    if ((ii / iItemsPerTask) % 2 == 1)
                    {
                        sheetData.Rows[ii].BackColor = Color.Azure;
                    }
                    sheetData.RowHeader.Cells.Get(ii, 0).Value = string.Format("{0}", (ii / iItemsPerTask) + 1);
                    sheetData.RowHeader.Cells.Get(ii, 1).Value = astrDependentCategories[ii % iItemsPerTask];
                    for (int jj = 0; jj < aadData.GetLength(1); jj++)
                    {
                        // Expects the data to have no more columns than the sheet set up in
                        // Initialize.
                        sheetData.Cells[ii, jj].Value = aadData[ii, jj];
                    }
                }
            }
            else
            {
                tslRespondent.Text = string.Format("Respondent: {0} - No qualifying data found", strRespID);
                sheetData.RowCount = 0;
            }
        }
        #endregion

        private void tsbtPrevious_Click(object sender, EventArgs e)
        {
            // The button is enabled only when the position is above 0, so the position stays
            // within the cache.
            iRespondentIdx--;
            LoadData(dicRespIDs[iRespondentIdx], dicRespData[iRespondentIdx]);
            tsbtPrevious.Enabled = (iRespondentIdx > 0);
        }

        private void tsbtNext_Click(object sender, EventArgs e)
        {
            // The position moves past the cache by at most one, so a new entry is stored at key
            // dicRespIDs.Count.
            iRespondentIdx++;
            // There's already a record:
            if (dicRespIDs.ContainsKey(iRespondentIdx))
            {
                LoadData(dicRespIDs[iRespondentIdx], dicRespData[iRespondentIdx]);
            }
            else
            {
                // New respondents are read only while the cached count is below the licensed
                // limit.
                if (dicRespIDs.Count < iNumLicensedRespondents)
                {
                    try
                    {
                        string strRespID = string.Empty;
                        double[,] aadData = null;
                        BuildRespondentResponse res = Build.GetNextRespondent(ref strRespID, ref aadData);
                        while (res == BuildRespondentResponse.RejectedByRespFilter)
                        {
                            res = Build.GetNextRespondent(ref strRespID, ref aadData);
                        }
                        if (res == BuildRespondentResponse.OK)
                        {
                            dicRespIDs[iRespondentIdx] = strRespID;
                            dicRespData[iRespondentIdx] = aadData;
                            LoadData(strRespID, aadData);
                        }
                        else
                        {
                            MessageBox.Show("There are no more respondents.", "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // The position goes back on every failed read, so it keeps pointing at
                            // the respondent still shown.
                            iRespondentIdx--;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        iRespondentIdx--;
                    }
                }
                else
                {
                    MessageBox.Show("Your license does not allow the loading of additional respondents.", "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    iRespondentIdx--;
                }
            }
            // Next never disables itself; only Previous is switched here.
            tsbtPrevious.Enabled = (iRespondentIdx > 0);
        }

    }
}
