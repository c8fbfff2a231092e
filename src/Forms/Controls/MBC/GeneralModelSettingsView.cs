using System;
using System.Windows.Forms;
using BRASATEC.MBC.Models;
using BRASATEC.Data.MBC;
using BRASATEC.Application;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class GeneralModelSettingsView : UserControl   
    {
        IModel Model = null;

        /// <summary>
        /// public constructor that instantiates the class
        /// </summary>
        public GeneralModelSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// initializes the settings
        /// </summary>
        /// <param name="model">the current model</param>
        /// <param name="varinfo">the current variable info</param>
        /// <param name="appsettings">the current application setting</param>
        public void Initialize(IModel model, IVariableInfo varinfo, IApplicationSettings appsettings)
        {
            this.Model = model;

            // Model is stored before the design-mode check, but the boxes are only loaded at run
            // time.
            if (DesignMode) return;

            ckpIncludeASC.Checked = Model.IncludeAlternativeSpecificConstant;
            ckpUseConstraints.Checked = Model.ConstraintInfo.Enabled;
            // The constraints view is usable only while constraints are switched on.
            viewConstraints.Enabled = ckpUseConstraints.Checked;
            this.viewConstraints.Initialize(model.ConstraintInfo, model, varinfo, appsettings);
        }

        /// <summary>
        /// restores this panel back to the default settings
        /// </summary>
        public void RestoreDefaultSettings(bool bWarn)
        {
            if (bWarn && MessageBox.Show("This will restore the default settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Defaults are to include the constants and leave constraints off.
            this.ckpIncludeASC.Checked = true;
            this.ckpUseConstraints.Checked = false;
        }

        /// <summary>
        /// catches the include alternative specific constant check changed event
        /// and sets the property IncludeAlternativeSpecificConstant in the model
        /// to true or false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckpIncludeASC_CheckedChanged(object sender, EventArgs e)
        {
            // Initialize must run before either box changes, since Model is null until then.
            this.Model.IncludeAlternativeSpecificConstant = ckpIncludeASC.Checked;
        }

        private void ckpUseConstraints_CheckedChanged(object sender, EventArgs e)
        {
            // The model flag and the view's enabled state change together, so they stay in step.
            this.Model.ConstraintInfo.Enabled = ckpUseConstraints.Checked;
            viewConstraints.Enabled = ckpUseConstraints.Checked;
        }


    }
}
