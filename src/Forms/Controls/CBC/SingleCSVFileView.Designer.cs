using System;

namespace BRASATEC.Forms.Controls.CBC
{
    public class SingleCSVFileView : System.Windows.Forms.UserControl
    {
        // Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDataFile;
        private FileBrowser browserDataFile;
        private GroupPanel groupDataInfo;
        private System.Windows.Forms.Label lblNoneType;
        private System.Windows.Forms.Label lblResponseType;

        /// <summary>
        ///  Hook our FileNameChanged event into the underlying file browser event
        /// </summary>
        public event BRASATEC.Application.FileOperationHandler FileNameChanged
        {
            add { this.browserDataFile.FileNameChanged += value; }
            remove { this.browserDataFile.FileNameChanged -= value; }
        }

        /// <summary>
        /// Hook our MouseClick behaviour into all portions of the control
        /// </summary>
        public new event System.Windows.Forms.MouseEventHandler MouseClick
        {
            add
            {
                base.MouseClick += value;
                this.lblDataFile.MouseClick += value;
                this.browserDataFile.MouseClick += value;
            }
            remove
            {
                base.MouseClick -= value;
                this.lblDataFile.MouseClick -= value;
                this.browserDataFile.MouseClick -= value;
            }
        }

        /// <summary>
        /// Passthrough to the underlying filebrowser that hides the "FileName"
        /// property and exposes it as "DataFile" instead
        /// </summary>
        [
            System.ComponentModel.Browsable(false),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
        ]
        public string DataFile {
            get { return this.browserDataFile.FileName; }
            set { this.browserDataFile.FileName = value; }
        }

        /// <summary>
        /// Sets the default folder in the underlying filebrowser.
        /// </summary>
        [
            System.ComponentModel.Browsable(false),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
        ]
        public string DefaultFolder {
            get { return this.browserDataFile.DefaultFolder; }
            set { this.browserDataFile.DefaultFolder = value; }
        }

        /// <summary>
        /// Determines whether the filebrowser contains a valid file
        /// </summary>
        public bool IsValidDataFile {
            get { return this.browserDataFile.IsValid; }
        }

        /// <summary>
        /// Sets the label text that describes the type of data available in the file
        /// </summary>
        [
            System.ComponentModel.Browsable(false),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
        ]
        public BRASATEC.Data.CBC.ChoiceTaskResponseType ResponseType {
            set {
                switch (value) {
                    default: return;
                    case BRASATEC.Data.CBC.ChoiceTaskResponseType.PerTask:
                        throw new Exception("Single response per task is not a valid response type for single csv files");
                    case BRASATEC.Data.CBC.ChoiceTaskResponseType.PerConcept:
                        this.lblResponseType.Text = "The data file contains discrete choice (per task) or chip allocation (per concept) responses.";
                        break;
                    case BRASATEC.Data.CBC.ChoiceTaskResponseType.PerContext:
                        throw new NotImplementedException();
                    case BRASATEC.Data.CBC.ChoiceTaskResponseType.BestWorst:
                        this.lblResponseType.Text = "The data file contains best/worst (best && worst responses per task) responses.";
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the label text that describes the type of none responses available in the file
        /// </summary>
        [
            System.ComponentModel.Browsable(false),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
        ]
        public BRASATEC.Data.CBC.ChoiceTaskNoneOption NoneOption {
            set {
                switch (value) {
                    default: return;
                    case BRASATEC.Data.CBC.ChoiceTaskNoneOption.NotPresent:
                        this.lblNoneType.Text = "A 'none' option is not included";
                        break;
                    case BRASATEC.Data.CBC.ChoiceTaskNoneOption.Present:
                        this.lblNoneType.Text = "A 'none' option is included";
                        break;
                    case BRASATEC.Data.CBC.ChoiceTaskNoneOption.DualResponse:
                        throw new Exception("Dual response none is not a valid none option for single csv files");
                }
            }
        }
        #region Constructor / Destructor logic

        /// <summary>
        /// Constructor that initializes the control
        /// </summary>
        public SingleCSVFileView()
        {
            InitializeComponent();

            // Initialize the filter
            this.browserDataFile.FileFilter = BRASATEC.Data.IO.CSVFile.FileFilter;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblDataFile = new System.Windows.Forms.Label();
            this.browserDataFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupDataInfo = new BRASATEC.Forms.Controls.GroupPanel();
            this.lblNoneType = new System.Windows.Forms.Label();
            this.lblResponseType = new System.Windows.Forms.Label();
            this.groupDataInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDataFile
            // 
            this.lblDataFile.AutoSize = true;
            this.lblDataFile.Location = new System.Drawing.Point(-3, 0);
            this.lblDataFile.Name = "lblDataFile";
            this.lblDataFile.Size = new System.Drawing.Size(46, 13);
            this.lblDataFile.TabIndex = 2;
            this.lblDataFile.Text = "Data file";
            // 
            // browserDataFile
            // 
            this.browserDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDataFile.BrowseButtonText = "Browse...";
            this.browserDataFile.BrowseDialogTitle = "Select data file";
            this.browserDataFile.DefaultFolder = "";
            this.browserDataFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDataFile.FileFilter = "";
            this.browserDataFile.FileMustExist = true;
            this.browserDataFile.FileName = "";
            this.browserDataFile.FileNotFoundText = "The file does not exist.";
            this.browserDataFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserDataFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDataFile.Location = new System.Drawing.Point(0, 16);
            this.browserDataFile.Name = "browserDataFile";
            this.browserDataFile.Size = new System.Drawing.Size(600, 20);
            this.browserDataFile.TabIndex = 3;
            this.browserDataFile.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // groupDataInfo
            // 
            this.groupDataInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDataInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.Controls.Add(this.lblNoneType);
            this.groupDataInfo.Controls.Add(this.lblResponseType);
            this.groupDataInfo.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupDataInfo.Location = new System.Drawing.Point(0, 42);
            this.groupDataInfo.Name = "groupDataInfo";
            this.groupDataInfo.ShowClose = false;
            this.groupDataInfo.Size = new System.Drawing.Size(600, 80);
            this.groupDataInfo.StartColor = System.Drawing.SystemColors.Control;
            this.groupDataInfo.TabIndex = 9;
            this.groupDataInfo.TabStop = false;
            this.groupDataInfo.Text = "Data file information";
            // 
            // lblNoneType
            // 
            this.lblNoneType.AutoSize = true;
            this.lblNoneType.Location = new System.Drawing.Point(3, 53);
            this.lblNoneType.Name = "lblNoneType";
            this.lblNoneType.Size = new System.Drawing.Size(192, 13);
            this.lblNoneType.TabIndex = 12;
            this.lblNoneType.Text = "None option information is not available";
            // 
            // lblResponseType
            // 
            this.lblResponseType.AutoSize = true;
            this.lblResponseType.Location = new System.Drawing.Point(3, 26);
            this.lblResponseType.Name = "lblResponseType";
            this.lblResponseType.Size = new System.Drawing.Size(205, 13);
            this.lblResponseType.TabIndex = 11;
            this.lblResponseType.Text = "Response type information is not available";
            // 
            // SingleCSVFileView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupDataInfo);
            this.Controls.Add(this.browserDataFile);
            this.Controls.Add(this.lblDataFile);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SingleCSVFileView";
            this.Size = new System.Drawing.Size(600, 122);
            this.groupDataInfo.ResumeLayout(false);
            this.groupDataInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
