/*
 * Shows a one-row drop-down for choosing which demographic variable weights respondents.
 * Initialize stores both data sources, subscribes to the demographic file's change event and fills
 * the list at once. Each later file change rebuilds the list, and each selection writes the chosen
 * index back to the weight info. Index 0 is always the none entry, so the zero-based demographic
 * label k sits at list index k + 1.
 */
namespace BRASATEC.Forms.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BRASATEC.Data;

    public class RespondentWeightMiniView : UserControl
    {
        #region --- Properties ---

        private IDemographicData DemographicData { get; set; }

        private IRespondentWeightInfo RespondentWeightInfo { get; set; }

        /// <summary>
        /// Text of the first list entry; set it before Initialize, because it is only read when the
        /// list is rebuilt.
        /// </summary>
        public string NoneText { get; set; }

        #endregion


        #region --- Constructors ---

        public RespondentWeightMiniView()
        {
            this.InitializeComponent();
            this.NoneText = "Do not weight respondents";
        }

        #endregion


        #region --- Public Methods ---

        /// <summary>
        /// demographics must not be null, since its event is subscribed first; the direct call at
        /// the end fills the list without waiting for a file change.
        /// </summary>
        public void Initialize(IDemographicData demographics, IRespondentWeightInfo respweights)
        {
            this.DemographicData = demographics;
            this.DemographicData.DemographicFileChanged += DemographicFileChanged;
            this.RespondentWeightInfo = respweights;
            this.DemographicFileChanged(this, EventArgs.Empty);
        }

        #endregion


        #region --- Event Handlers ---

        /// <summary>
        /// Every bounds change, including anchoring or designer resizing, keeps the height at 21
        /// pixels to match the combo box.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // force height to 21 px
            base.SetBoundsCore(x, y, width, 21, specified);
        }

        private void cbVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes are skipped until Initialize has supplied the weight info; the combo index,
            // with the none entry as 0, is passed on unchanged.
            if (this.RespondentWeightInfo != null)
            {
                this.RespondentWeightInfo.SetRespondentWeightingVariable(this.cbVariable.SelectedIndex);
            }
        }

        private void DemographicFileChanged(object sender, EventArgs e)
        {
            try
            {
                // clear list if we didn't get valid demographics
                this.cbVariable.Items.Clear();
                // When no data is available the list stays empty, and the control is disabled
                // below.
                if (this.DemographicData.IsDemographicDataAvailable)
                {
                    // add labels to the drop down list
                    this.cbVariable.Items.Add(this.NoneText);
                    this.cbVariable.Items.AddRange(this.DemographicData.DemographicLabels.ToArray<string>());

                    // set the combo box's index to the appropriate value
                    int index = this.RespondentWeightInfo.GetRespondentWeightingVariable();
                    // A stored index outside the list, e.g. 5 when 3 labels give 4 entries, falls
                    // back to 0, the none entry.
                    if (index >= 0 && index < this.cbVariable.Items.Count)
                    {
                        this.cbVariable.SelectedIndex = index;
                    }
                    else
                    {
                        this.cbVariable.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
                // Any exception while filling, such as from a null weight info, leaves an empty
                // list, which disables the control.
                this.cbVariable.Items.Clear();
            }

            // if there are no demographics in the ComboBox, set the control as disabled
            this.Enabled = this.cbVariable.Items.Count > 0;
        }

        #endregion


        #region --- Windows Form Designer generated code ---

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblVariable = new System.Windows.Forms.Label();
            this.cbVariable = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();

            // lblVariable
            this.lblVariable.AutoSize = true;
            this.lblVariable.Location = new System.Drawing.Point(3, 3);
            this.lblVariable.Name = "lblVariable";
            this.lblVariable.Size = new System.Drawing.Size(95, 13);
            this.lblVariable.TabIndex = 0;
            this.lblVariable.Text = "Weighting variable";

            // cbVariable
            this.cbVariable.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVariable.FormattingEnabled = true;
            this.cbVariable.Location = new System.Drawing.Point(104, 0);
            this.cbVariable.Name = "cbVariable";
            this.cbVariable.Size = new System.Drawing.Size(296, 21);
            this.cbVariable.TabIndex = 1;
            this.cbVariable.SelectedIndexChanged += new EventHandler(this.cbVariable_SelectedIndexChanged);

            // RespondentWeightMiniView
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbVariable);
            this.Controls.Add(this.lblVariable);
            this.Name = "RespondentWeightMiniView";
            this.Size = new System.Drawing.Size(400, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        // user controls
        private System.Windows.Forms.Label lblVariable;
        private System.Windows.Forms.ComboBox cbVariable;

        // other stuff
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
