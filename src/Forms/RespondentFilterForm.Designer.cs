namespace BRASATEC.Forms
{
    partial class RespondentFilterForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.viewFilters = new BRASATEC.Forms.Controls.RespondentFilterView();
            this.btClose = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // viewFilters
            // 
            this.viewFilters.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.viewFilters.Location = new System.Drawing.Point( 12, 70 );
            this.viewFilters.Name = "viewFilters";
            this.viewFilters.ReadOnly = false;
            this.viewFilters.Size = new System.Drawing.Size( 420, 185 );
            this.viewFilters.TabIndex = 0;
            // 
            // btClose
            // 
            this.btClose.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btClose.Location = new System.Drawing.Point( 344, 261 );
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size( 75, 23 );
            this.btClose.TabIndex = 1;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler( this.btClose_Click );
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point( 9, 9 );
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size( 343, 58 );
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Filters are specified using the index of the demographic variable to filter, followed by an operator and filtering value.\r\n\r\nTo remove a filter, select a row with the mouse and right click.";
            // 
            // RespondentFilterForm
            // 
            this.AcceptButton = this.btClose;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size( 444, 296 );
            this.Controls.Add( this.lblDescription );
            this.Controls.Add( this.btClose );
            this.Controls.Add( this.viewFilters );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RespondentFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Respondent Filters";
            this.ResumeLayout( false );
        }

        #endregion

        private BRASATEC.Forms.Controls.RespondentFilterView viewFilters;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label lblDescription;
    }
}
