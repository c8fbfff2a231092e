/*
 * Edits one model's settings across four tabs (variable codings, general, logit and HB) above a
 * bottom toolbar whose buttons follow the selected tab. Initialize binds the model to each editor;
 * with a null model the control is disabled and only the codings grid is initialized. Restore
 * buttons reset the current tab's editor to defaults. Apply buttons ask for confirmation, then
 * raise ApplyLogit or ApplyHB with the model's dependent variable so the owner can copy the
 * settings to the other models. BuildPreview and ExportBuild subscriptions are passed through to
 * the codings grid.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.MBC;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;

namespace BRASATEC.Forms.Controls.MBC {
    public partial class ModelSettingsView : UserControl {
        /// <summary>
        /// dv carries the DependentVariable of the model being shown.
        /// </summary>
        public delegate void ApplySettingsHandler( Int32 dv );

        private IModel Model;

        private event ApplySettingsHandler eventApplyLogit;
        /// <summary>
        /// Adding a delegate that is already in the invocation list does nothing, so it is called
        /// once per click; removing one that is absent is also ignored.
        /// </summary>
        public event ApplySettingsHandler ApplyLogit {
            remove {
                if ( eventApplyLogit != null && eventApplyLogit.GetInvocationList().Contains( value ) == true ) {
                    eventApplyLogit -= value;
                }
            }
            add {
                if ( eventApplyLogit == null || eventApplyLogit.GetInvocationList().Contains( value ) == false ) {
                    eventApplyLogit += value;
                }
            }
        }

        private event ApplySettingsHandler eventApplyHB;
        /// <summary>
        /// Uses the same duplicate rules as ApplyLogit.
        /// </summary>
        public event ApplySettingsHandler ApplyHB {
            remove {
                if ( eventApplyHB != null && eventApplyHB.GetInvocationList().Contains( value ) == true ) {
                    eventApplyHB -= value;
                }
            }
            add {
                if ( eventApplyHB == null || eventApplyHB.GetInvocationList().Contains( value ) == false ) {
                    eventApplyHB += value;
                }
            }
        }

        public event ModelEventHandler BuildPreview {
            add {
                viewModel.BuildPreview += value;
            }
            remove {
                viewModel.BuildPreview -= value;
            }
        }

        public event ModelEventHandler ExportBuild {
            add {
                viewModel.ExportBuild += value;
            }
            remove {
                viewModel.ExportBuild -= value;
            }
        }

        /// <summary>
        /// Returns the Name of the selected tab item, such as "tabHBSettings", rather than its
        /// title.
        /// </summary>
        public String CurrentTab {
            get {
                return this.tabStripModelSettings.SelectedItem.Name;
            }
        }


        public ModelSettingsView() {
            InitializeComponent();
        }


        /// <summary>
        /// Every new model opens on the codings tab.
        /// </summary>
        public void Initialize( IModel model, 
                                IVariableInfo varinfo,
                                ICovariateInfoProvider covariateinfo,
                                BRASATEC.Application.IApplicationSettings appsettings ) {
            Model = model;
            this.Enabled = Model != null;
            this.tabStripModelSettings.SelectedItem = this.tabModels;
            viewModel.Initialize( Model, varinfo, appsettings );
            // With a null model the general, logit and HB editors keep their earlier binding, but
            // the whole control is disabled.
            if ( Model != null ) {
                viewGeneralSettings.Initialize( Model, varinfo, appsettings );
                viewLogitSettings.Initialize( Model.LogitSettings );
                viewHBSettings.Initialize( Model.HBSettings, covariateinfo );
            }
        }


        /// <summary>
        /// The toolbar is hidden on the codings tab. Each other tab shows only its own buttons: the
        /// general tab shows just Restore, while the logit and HB tabs show Restore and Apply.
        /// </summary>
        private void tabStripModelSettings_SelectedItemChanged( object sender, EventArgs e ) {
            this.toolsGeneral.Visible = this.tabStripModelSettings.SelectedItem != this.tabModels;
            this.tsbtRestoreGeneral.Visible = this.tabStripModelSettings.SelectedItem == this.tabGeneral;
            this.tsbtRestoreLogit.Visible = this.tabStripModelSettings.SelectedItem == this.tabLogitSettings;
            this.tsbtApplyLogit.Visible = this.tabStripModelSettings.SelectedItem == this.tabLogitSettings;
            this.tsbtRestoreHB.Visible = this.tabStripModelSettings.SelectedItem == this.tabHBSettings;
            this.tsbtApplyHB.Visible = this.tabStripModelSettings.SelectedItem == this.tabHBSettings;
        }


        private void tsbtRestoreGeneral_Click( object sender, EventArgs e ) {
            viewGeneralSettings.RestoreDefaultSettings( true );
        }

        private void tsbtRestoreLogit_Click( object sender, EventArgs e ) {
            viewLogitSettings.RestoreDefaultSettings( true );
        }

        private void tsbtApplyLogit_Click( object sender, EventArgs e ) {
            // Answering No returns before the event; on Yes it is raised only when a handler is
            // attached.
            if ( MessageBox.Show( "This will apply these settings to the other models.  Do you want to continue?", "Apply to all", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No )
                return;
            if ( eventApplyLogit != null ) eventApplyLogit( Model.DependentVariable );
        }

        private void tsbtRestoreHB_Click( object sender, EventArgs e ) {
            viewHBSettings.RestoreDefaultSettings( true );
        }

        private void tsbtApplyHB_Click( object sender, EventArgs e ) {
            if ( MessageBox.Show( "This will apply these settings to the other models.  Do you want to continue?", "Apply to all", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No )
                return;
            if ( eventApplyHB != null ) eventApplyHB( Model.DependentVariable );
        }
    }
}
