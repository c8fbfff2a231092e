/*
 * Binds numeric editors and an alpha matrix sub-view to an HB project settings object, and writes
 * every edit back to that object through ValueChanged handlers. Initialize must be called before
 * the control is used. It copies each setting's current value, default and range into its editor,
 * subscribes the handlers, builds the iteration summary, fills in covariates and hands the alpha
 * matrix info to the sub-view. The four group panels are stacked vertically, and their SizeChanged
 * handlers move every group below the one that changed, then set the control's height to the
 * bottom of the last group. RestoreDefaultSettings resets the editors and relies on those same
 * handlers to update the settings.
 */
#region Using

using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Forms;
using BRASATEC.Data.HB;
using BRASATEC.MBC.HB;

#endregion

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Control used to view/edit HB estimation settings
    /// </summary>
    public partial class HBSettingsView : System.Windows.Forms.UserControl
    {
        #region Constants

        /// <summary>
        /// Placeholders: {0} is the burn-in count, {1} is saved draws times the skip factor, {2} is
        /// the skip factor, and {3} is the sum of {1} and burn-in.
        /// </summary>
        private const string strSaveDrawsIterationSummary = "Estimation will run {0} iterations before assuming convergence, " +
            "and then {1} iterations while saving each {2} iteration(s), for a total of {3} iterations.";
        /// <summary>
        /// Shown instead of the summary whenever any of the three editors that feed it fails its
        /// IsValid check.
        /// </summary>
        private const string strSummaryError = "The summary cannot be shown while some settings are invalid.";
        
        #endregion

        #region Fields

        /// <summary>
        /// Captured in Initialize from the alpha matrix info, so that RestoreDefaultSettings can
        /// hand it back to the sub-view later.
        /// </summary>
        private AlphaMatrixType enumDefaultAlpha;
        
        #endregion

        #region Properties

        /// <summary>
        /// Settings object containing HB estimation settings
        /// </summary>
        private IHBProjectSettings EstimationSettings { get; set; }

        /// <summary>
        /// Object containing information related to the data file columns containing covariate information.
        /// </summary>
        private ICovariateInfoProvider CovariateInfo { get; set; }

        /// <summary>
        /// Gets or sets whether the iteration settings section is collased.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IterationSettingsCollapsed
        {
            get
            {
                return groupIterations.Closed;
            }
            set
            {
                groupIterations.Closed = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the covariates list is closed.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool CovariatesClosed
        {
            get
            {
                // Stored only in the sub-view; this control keeps no copy of its own.
                return viewAlphaMatrix.CovariatesClosed;
            }
            set
            {
                viewAlphaMatrix.CovariatesClosed = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the "other setting" section is collased.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool OtherSettingsCollapsed
        {
            get
            {
                return groupOther.Closed;
            }
            set
            {
                groupOther.Closed = value;
            }
        }

        /// <summary>
        /// Read by the panel-centering formulas in the SizeChanged handlers. It is nonzero only
        /// while this AutoScroll control is showing its vertical scroll bar.
        /// </summary>
        private int ScrollBarWidth
        {
            get
            {
                if (VerticalScroll.Visible)
                    return SystemInformation.VerticalScrollBarWidth;
                else
                    return 0;
            }
        }
        
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HBSettingsView"/> class.
        /// </summary>
        public HBSettingsView()
        {
            // The Min, Max and Default values set by the designer are replaced in Initialize with
            // the ranges supplied by the settings object.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="settings">HB Estimation settings.</param>
        /// <param name="covariateinfo">Covariate info object.</param>
        public void Initialize(IHBProjectSettings settings, ICovariateInfoProvider covariateinfo)
        {
            //HB settings
            EstimationSettings = settings;
            // Kept for later use by the CovariateDataChanged handler and by
            // viewAlphaMatrix_RefreshCovariates.
            CovariateInfo = covariateinfo;

            //Iteration Settings
            numBurnInIterations.Value = EstimationSettings.BurnInIterations;
            // Value is assigned before the handlers are subscribed, so loading the editor does not
            // write the value back into the settings.
            numBurnInIterations.Default = EstimationSettings.BurnInIterationsDefaults.Value;
            numBurnInIterations.Min = EstimationSettings.BurnInIterationsDefaults.Min;
            numBurnInIterations.Max = EstimationSettings.BurnInIterationsDefaults.Max;
            numBurnInIterations.ValueChanged += numBurnInIterations_ValueChanged;
            // Two handlers share this event: the first stores the setting and the second redraws
            // the summary from the editors' current values.
            numBurnInIterations.ValueChanged += UpdateIterationSummary;

            numSavedDraws.Value = EstimationSettings.SavedDraws;
            numSavedDraws.Default = EstimationSettings.SavedDrawsDefaults.Value;
            numSavedDraws.Min = EstimationSettings.SavedDrawsDefaults.Min;
            numSavedDraws.Max = EstimationSettings.SavedDrawsDefaults.Max;
            numSavedDraws.ValueChanged += numSavedDraws_ValueChanged;
            // Saved draws is one of the three inputs to the summary, so it gets the summary
            // handler too.
            numSavedDraws.ValueChanged += UpdateIterationSummary;

            numSkipDraws.Value = EstimationSettings.SkipDraws;
            numSkipDraws.Default = EstimationSettings.SkipDrawsDefaults.Value;
            numSkipDraws.Min = EstimationSettings.SkipDrawsDefaults.Min;
            numSkipDraws.Max = EstimationSettings.SkipDrawsDefaults.Max;
            numSkipDraws.ValueChanged += numSkipDraws_ValueChanged;
            // The skip factor multiplies saved draws in the summary, so it is also hooked to the
            // summary handler.
            numSkipDraws.ValueChanged += UpdateIterationSummary;

            numSkipGraph.Value = EstimationSettings.SkipGraph;
            numSkipGraph.Default = EstimationSettings.SkipGraphDefaults.Value;
            numSkipGraph.Min = EstimationSettings.SkipGraphDefaults.Min;
            numSkipGraph.Max = EstimationSettings.SkipGraphDefaults.Max;
            // Skip graph and skip log play no part in the summary, so they get only a write-back
            // handler.
            numSkipGraph.ValueChanged += numSkipGraph_ValueChanged;

            numSkipLog.Value = EstimationSettings.SkipLog;
            numSkipLog.Default = EstimationSettings.SkipLogDefaults.Value;
            numSkipLog.Min = EstimationSettings.SkipLogDefaults.Min;
            numSkipLog.Max = EstimationSettings.SkipLogDefaults.Max;
            numSkipLog.ValueChanged += numSkipLog_ValueChanged;

            // Called once directly, because the summary handlers fire only on later changes.
            UpdateIterationSummary(this, new EventArgs());

            //Covariance Matrix
            numPriorDegreesOfFreedom.Value = EstimationSettings.PriorDegreesOfFreedom;
            // Degrees of freedom is stored as an integer, while prior variance below is stored as
            // a double.
            numPriorDegreesOfFreedom.Default = EstimationSettings.PriorDegreesOfFreedomDefaults.Value;
            numPriorDegreesOfFreedom.Min = EstimationSettings.PriorDegreesOfFreedomDefaults.Min;
            numPriorDegreesOfFreedom.Max = EstimationSettings.PriorDegreesOfFreedomDefaults.Max;
            numPriorDegreesOfFreedom.ValueChanged += numPriorDegreesOfFreedom_ValueChanged;

            numPriorVariance.Value = EstimationSettings.PriorVariance;
            numPriorVariance.Default = EstimationSettings.PriorVarianceDefaults.Value;
            numPriorVariance.Min = EstimationSettings.PriorVarianceDefaults.Min;
            numPriorVariance.Max = EstimationSettings.PriorVarianceDefaults.Max;
            numPriorVariance.ValueChanged += numPriorVariance_ValueChanged;

            // Create the covariates
            if (EstimationSettings.AlphaMatrixInfo.NumCovariates == 0 &&
                CovariateInfo.IsCovariateDataAvailable)
            {
                // Covariates are filled in only when the alpha matrix has none and covariate data
                // is available, so an existing covariate list is kept.
                try
                {
                    EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
                }
                catch (Exception ex)
                {
                    // A failure is shown to the user and Initialize continues, so the remaining
                    // editors and the sub-view still get set up.
                    MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", ex.Message),
                        "Error creating covariates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // Update the alpha matrix when a new set of covariates is generated
            CovariateInfo.CovariateDataChanged += delegate(object sender, EventArgs e)
            {
                // Runs on each covariate data change. It replaces the alpha matrix's covariate
                // list and redraws the sub-view, using the settings captured above.
                try
                {
                    EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
                    viewAlphaMatrix.RefreshDisplay();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", ex.Message),
                        "Error creating covariates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            };

            //Alpha Matrix
            enumDefaultAlpha = EstimationSettings.AlphaMatrixInfo.DefaultType;
            // Called after the covariate assignment above, so the sub-view starts with the current
            // covariate list.
            viewAlphaMatrix.Initialize(EstimationSettings.AlphaMatrixInfo);

            //Other
            numTargetAcceptance.Value = EstimationSettings.TargetAcceptance;
            // Target acceptance keeps its decimal value and is not converted to an integer.
            numTargetAcceptance.Default = EstimationSettings.TargetAcceptanceDefaults.Value;
            numTargetAcceptance.Min = EstimationSettings.TargetAcceptanceDefaults.Min;
            numTargetAcceptance.Max = EstimationSettings.TargetAcceptanceDefaults.Max;
            numTargetAcceptance.ValueChanged += numTargetAcceptance_ValueChanged;

            numRandomSeed.Value = EstimationSettings.RandomSeed;
            numRandomSeed.Default = EstimationSettings.RandomSeedDefaults.Value;
            numRandomSeed.Min = EstimationSettings.RandomSeedDefaults.Min;
            numRandomSeed.Max = EstimationSettings.RandomSeedDefaults.Max;
            numRandomSeed.ValueChanged += numRandomSeed_ValueChanged;
        }

        /// <summary>
        /// Restores all of the settings to their defaults.
        /// </summary>
        /// <param name="bWarn">Whether to warn the user before changing values.</param>
        public void RestoreDefaultSettings(bool bWarn)
        {
            // With bWarn false the reset happens without asking. Answering No leaves every editor
            // and setting unchanged.
            if (bWarn && MessageBox.Show("This will restore the default estimation settings.  Do you want to continue?",
                "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // The reset is done on the editors, not on EstimationSettings, so their ValueChanged
            // handlers from Initialize carry the new values into the settings and the summary.
            numBurnInIterations.Value = numBurnInIterations.Default;
            numSavedDraws.Value = numSavedDraws.Default;
            numSkipDraws.Value = numSkipDraws.Default;
            numSkipGraph.Value = numSkipGraph.Default;
            numSkipLog.Value = numSkipLog.Default;
            numPriorDegreesOfFreedom.Value = numPriorDegreesOfFreedom.Default;
            numPriorVariance.Value = numPriorVariance.Default;
            // Uses the default alpha type captured during Initialize.
            viewAlphaMatrix.RestoreDefaults(enumDefaultAlpha);
            numTargetAcceptance.Value = numTargetAcceptance.Default;
            numRandomSeed.Value = numRandomSeed.Default;
        }

        #region Layout

        private void groupIterations_SizeChanged(object sender, EventArgs e)
        {
            // Centers the panel, counting the scroll bar. For example, a 500 px group, a 400 px
            // panel and a 17 px scroll bar give (500 - 400 + 17) / 2 = 58. A group narrower than
            // the panel is clamped to 0.
            panelIterations.Left = Math.Max((groupIterations.Width - panelIterations.Width + ScrollBarWidth) / 2, 0);

            // Each group is placed 5 px below the one above it, matching the designer's top
            // margins. Because this is the top group, every group below it is moved.
            groupCovMatrix.Top = groupIterations.Bottom + 5;
            groupAlpha.Top = groupCovMatrix.Bottom + 5;
            groupOther.Top = groupAlpha.Bottom + 5;
            // The control's height follows the last group, so the AutoScroll parent can scroll the
            // whole stack.
            Height = groupOther.Bottom;

            Invalidate();
        }

        #endregion

        #region Iterations

        private void numBurnInIterations_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.BurnInIterations = SafeConvert.ToInt32(numBurnInIterations.Value, 0);
        }
        private void numSavedDraws_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.SavedDraws = SafeConvert.ToInt32(numSavedDraws.Value, 0);
        }
        private void numSkipDraws_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.SkipDraws = SafeConvert.ToInt32(numSkipDraws.Value, 0);
        }
        private void numSkipGraph_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.SkipGraph = SafeConvert.ToInt32(numSkipGraph.Value, 0);
        }
        private void numSkipLog_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.SkipLog = SafeConvert.ToInt32(numSkipLog.Value, 0);
        }
        /// <summary>
        /// Shared handler for burn-in, saved draws and skip draws. It reads all three editors
        /// rather than the sender.
        /// </summary>
        private void UpdateIterationSummary(object sender, EventArgs e)
        {
            if (numBurnInIterations.IsValid() && numSavedDraws.IsValid() && numSkipDraws.IsValid())
            {
                int iBurnIn = SafeConvert.ToInt32(numBurnInIterations.Value, 0);
                int iSaveSkip = SafeConvert.ToInt32(numSavedDraws.Value, 0);
                int iDrawSkip = SafeConvert.ToInt32(numSkipDraws.Value, 0);
                // For example, burn-in 10000, saved draws 1000 and skip 10 give 10000 iterations
                // saving every 10th, for a total of 20000.
                lblIterSummary.Text = string.Format(strSaveDrawsIterationSummary, iBurnIn, iSaveSkip * iDrawSkip, iDrawSkip, iSaveSkip * iDrawSkip + iBurnIn);
            }
            else
                lblIterSummary.Text = strSummaryError;
        }
        #endregion

        #region Covariance Matrix

        /// <summary>
        /// Starts the cascade at the covariance group, so only the groups below it move.
        /// </summary>
        private void groupCovMatrix_SizeChanged(object sender, EventArgs e)
        {
            panelCovMatrix.Left = Math.Max((groupCovMatrix.Width - panelCovMatrix.Width + ScrollBarWidth) / 2, 0);

            groupAlpha.Top = groupCovMatrix.Bottom + 5;
            groupOther.Top = groupAlpha.Bottom + 5;
            Height = groupOther.Bottom;

            Invalidate();
        }
        private void numPriorDegreesOfFreedom_ValueChanged(object sender, EventArgs e)
        {
            EstimationSettings.PriorDegreesOfFreedom = SafeConvert.ToInt32(numPriorDegreesOfFreedom.Value, 0);
        }
        private void numPriorVariance_ValueChanged(object sender, EventArgs e)
        {
            // Stored as the editor's double value with no integer conversion, because this editor
            // allows decimals.
            EstimationSettings.PriorVariance = numPriorVariance.Value;
        }

        #endregion

        #region Alpha Matrix

        /// <summary>
        /// Only groupOther lies below the alpha group, so it is the only one moved.
        /// </summary>
        private void groupAlpha_SizeChanged(object sender, EventArgs e)
        {
            groupOther.Top = groupAlpha.Bottom + 5;
            Height = groupOther.Bottom;
            Invalidate();
        }
        private void viewAlphaMatrix_HeightChanged(object sender, int iNumPixels)
        {
            // The sub-view reports a height change in pixels. Growing the group by that amount
            // raises groupAlpha_SizeChanged, which moves groupOther and resizes the control.
            groupAlpha.Height += iNumPixels;
        }
        /// <summary>
        /// Called when the sub-view asks for covariates to be refreshed. It takes the same path as
        /// the CovariateDataChanged handler, including showing the error dialog.
        /// </summary>
        private void viewAlphaMatrix_RefreshCovariates(object sender, EventArgs e)
        {
            try
            {
                EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
                viewAlphaMatrix.RefreshDisplay();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", ex.Message),
                    "Error creating covariates", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region Other

        private void groupOther_SizeChanged(object sender, EventArgs e)
        {
            // groupOther is the last group, so after centering its panel only the control's height
            // needs updating.
            panelOther.Left = Math.Max((groupOther.Width - panelOther.Width + ScrollBarWidth) / 2, 0);

            Height = groupOther.Bottom;

            Invalidate();
        }
        private void numTargetAcceptance_ValueChanged(object sender, EventArgs e)
        {
            // Stored as a double. Its range comes from TargetAcceptanceDefaults, set in
            // Initialize.
            EstimationSettings.TargetAcceptance = numTargetAcceptance.Value;
        }
        private void numRandomSeed_ValueChanged(object sender, EventArgs e)
        {
            // Converted to an integer like the iteration counts. The editor's label describes 0 as
            // meaning a random seed.
            EstimationSettings.RandomSeed = SafeConvert.ToInt32(numRandomSeed.Value, 0);
        }

        #endregion
    }
}
