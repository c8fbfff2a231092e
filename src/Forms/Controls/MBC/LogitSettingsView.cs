/*
 * Binds the logit estimation controls to an ILogitProjectSettings object. Initialize copies the
 * current values and their ranges into the controls, and after that each change in a control is
 * written straight back to the settings. RestoreDefaultSettings resets the controls to their
 * stored defaults. Initialize must run before a value or the check box is changed, because those
 * handlers write through Settings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data;
using BRASATEC.MBC.Logit;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class LogitSettingsView : UserControl
    {
        #region Properties
        private BRASATEC.MBC.Logit.ILogitProjectSettings Settings { get; set; }

        /// <summary>
        /// True if the General settings group should be collapsed.
        /// </summary>
        [DefaultValue(false)]
        public bool GeneralSettingsCollapsed
        {
            get { return groupGeneral.Closed; }
            set { groupGeneral.Closed = value; }
        }
        private int ScrollBarWidth
        {
            // Zero while the vertical scroll bar is hidden, so the centering in
            // groupGeneral_SizeChanged counts the bar only when it is shown.
            get { return VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0; }
        }
        #endregion

        #region Constructor
        public LogitSettingsView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        public void Initialize(BRASATEC.MBC.Logit.ILogitProjectSettings ISettings)
        {
            // Settings is assigned first because the designer has already wired the check box's
            // CheckedChanged handler, and the Checked assignment below can fire it.
            Settings = ISettings;

            numStepValue.Value = Settings.StepValue;
            numStepValue.Default = Settings.StepValueDefaults.Value;
            numStepValue.Min = Settings.StepValueDefaults.Min;
            numStepValue.Max = Settings.StepValueDefaults.Max;
            // The handler is attached only after Value and range are loaded, so loading the
            // control does not write the value back into Settings.
            numStepValue.ValueChanged += numStepValue_ValueChanged;

            numMaxIterations.Value = Settings.MaxIterations;
            numMaxIterations.Default = Settings.MaxIterationsDefaults.Value;
            numMaxIterations.Min = Settings.MaxIterationsDefaults.Min;
            numMaxIterations.Max = Settings.MaxIterationsDefaults.Max;
            numMaxIterations.ValueChanged += numMaxIterations_ValueChanged;

            numConvergence.Value = Settings.ConvergenceLimit;
            numConvergence.Default = Settings.ConvergenceLimitDefaults.Value;
            numConvergence.Min = Settings.ConvergenceLimitDefaults.Min;
            numConvergence.Max = Settings.ConvergenceLimitDefaults.Max;
            numConvergence.ValueChanged += numConvergence_ValueChanged;

            ckUseRespondentWeights.Checked = Settings.UseRespondentWeights;
        }

        public void RestoreDefaultSettings(bool bWarn)
        {
            if (bWarn && MessageBox.Show("This will restore the default settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // These defaults were loaded from the settings' Defaults objects in Initialize.
            numStepValue.Value = numStepValue.Default;
            numMaxIterations.Value = numMaxIterations.Default;
            numConvergence.Value = numConvergence.Default;
            ckUseRespondentWeights.Checked = Settings.UseRespondentWeightsDefault;
        }

        #endregion

        #region Event Handlers

        private void groupGeneral_SizeChanged(object sender, EventArgs e)
        {
            // Centers panelGeneral with the scroll bar width added and clamps at 0 so the panel
            // never starts left of the group; e.g. group 500, panel 400, no bar gives Left = (500
            // - 400 + 0) / 2 = 50.
            panelGeneral.Left = Math.Max((groupGeneral.Width - panelGeneral.Width + ScrollBarWidth) / 2, 0);
        }
        private void numStepValue_ValueChanged(object sender, EventArgs e)
        {
            Settings.StepValue = numStepValue.Value;
        }
        private void numMaxIterations_ValueChanged(object sender, EventArgs e)
        {
            // The designer sets this control to disallow decimals, and the value is converted to
            // the int that MaxIterations holds.
            Settings.MaxIterations = SafeConvert.ToInt32(numMaxIterations.Value, 0);
        }
        private void numConvergence_ValueChanged(object sender, EventArgs e)
        {
            Settings.ConvergenceLimit = numConvergence.Value;
        }
        private void ckUseRespondentWeights_CheckedChanged(object sender, EventArgs e)
        {
            Settings.UseRespondentWeights = ckUseRespondentWeights.Checked;
        }

        #endregion

    }
}
