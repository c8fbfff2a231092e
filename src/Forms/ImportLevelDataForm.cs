/*
 * Modal dialog that picks a values file and hands it back through ImportFile once it closes with
 * OK. A timer polls the file browser once a second and enables Import only while the browser
 * reports its file valid, so the button can lag a change by up to a second. Import starts
 * disabled, and Escape or Cancel close with Cancel.
 */
using System;
using System.Windows.Forms;

//
// Forms
namespace BRASATEC.Forms
{
	public class ImportLevelDataForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private BRASATEC.Forms.Controls.FileBrowser browserValuesFile;
		private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.Button btImport;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Timer timerCheck;

		public string ImportFile { get { return browserValuesFile.FileName; } }

		public ImportLevelDataForm()
		{
			InitializeComponent();
		}

		private void btImport_Click( object sender, EventArgs e )
		{
			// Callers are expected to read ImportFile after ShowDialog returns OK.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btCancel_Click( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void timerCheck_Tick( object sender, EventArgs e )
		{
			btImport.Enabled = browserValuesFile.IsValid;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ImportLevelDataForm ) );
			this.browserValuesFile = new BRASATEC.Forms.Controls.FileBrowser();
			this.lblIntro = new System.Windows.Forms.Label();
			this.btImport = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.timerCheck = new System.Windows.Forms.Timer( this.components );
			this.SuspendLayout();
			this.browserValuesFile.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
	| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.browserValuesFile.BrowseButtonText = "Browse...";
			this.browserValuesFile.BrowseDialogTitle = "";
			this.browserValuesFile.DefaultFolder = "";
			this.browserValuesFile.ErrorColor = System.Drawing.Color.Red;
			this.browserValuesFile.FileFilter = "";
			this.browserValuesFile.FileMustExist = true;
			this.browserValuesFile.FileName = "";
			this.browserValuesFile.FileNotFoundText = "The file does not exist.";
			this.browserValuesFile.InvalidCharactersText = "The filename has invalid characters.";
			this.browserValuesFile.InvalidExtensionText = "The file does not have a correct extension.";
			this.browserValuesFile.Location = new System.Drawing.Point( 12, 59 );
			this.browserValuesFile.Name = "browserValuesFile";
			this.browserValuesFile.Size = new System.Drawing.Size( 470, 20 );
			this.browserValuesFile.TabIndex = 2;
			this.browserValuesFile.TextColor = System.Drawing.SystemColors.WindowText;
			this.lblIntro.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
	| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblIntro.Location = new System.Drawing.Point( 12, 9 );
			this.lblIntro.Name = "lblIntro";
			this.lblIntro.Size = new System.Drawing.Size( 470, 47 );
			this.lblIntro.TabIndex = 3;
			this.lblIntro.Text = resources.GetString( "lblIntro.Text" );
			this.btImport.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btImport.Enabled = false;
			this.btImport.Location = new System.Drawing.Point( 318, 106 );
			this.btImport.Name = "btImport";
			this.btImport.Size = new System.Drawing.Size( 75, 23 );
			this.btImport.TabIndex = 4;
			this.btImport.Text = "Import";
			this.btImport.UseVisualStyleBackColor = true;
			this.btImport.Click += new System.EventHandler( this.btImport_Click );
			this.btCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point( 399, 106 );
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler( this.btCancel_Click );
			this.timerCheck.Enabled = true;
			this.timerCheck.Interval = 1000;
			this.timerCheck.Tick += new System.EventHandler( this.timerCheck_Tick );
			this.AcceptButton = this.btImport;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size( 494, 141 );
			this.Controls.Add( this.btCancel );
			this.Controls.Add( this.btImport );
			this.Controls.Add( this.lblIntro );
			this.Controls.Add( this.browserValuesFile );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImportLevelDataForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Level Information";
			this.ResumeLayout( false );
		}
	}
}
