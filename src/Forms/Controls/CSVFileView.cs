/*
 * Presents a caption label above a file browser for choosing a CSV data file. Its events and
 * properties pass straight through to those two child controls, and it keeps the browser just
 * below the label and the control's height fitted to the browser whenever the label resizes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.IO;


namespace BRASATEC.Forms.Controls
{
    public partial class CSVFileView : UserControl
    {

        /// <summary>
        /// Handlers are attached to the browser itself, so the browser raises them and this view
        /// never raises the event on its own.
        /// </summary>
        public event FileOperationHandler FileNameChanged
        {
            add
            {
                browserDataFile.FileNameChanged += value;
            }
            remove
            {
                browserDataFile.FileNameChanged -= value;
            }
        }

        /// <summary>
        /// Mouse clicks on the view and on its child controls.
        /// </summary>
        public new event MouseEventHandler MouseClick
        {
            // Each handler goes onto the view and both children so a click anywhere reaches it;
            // remove must detach from the same three.
            add
            {
                base.MouseClick += value;
                lblDescription.MouseClick += value;
                browserDataFile.MouseClick += value;
            }
            remove
            {
                base.MouseClick -= value;
                lblDescription.MouseClick -= value;
                browserDataFile.MouseClick -= value;
            }
        }


        /// <summary>
        /// The caption lives in the label, and these attributes let the designer show and save it.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return lblDescription.Text;
            }
            set
            {
                lblDescription.Text = value;
            }
        }


        /// <summary>
        /// Set and get the Data filename, and controls state.
        /// </summary>
        public string DataFile
        {
            get
            {
                return browserDataFile.FileName;
            }
            set
            {
                browserDataFile.FileName = value;
            }
        }

        public string DefaultFolder
        {
            get
            {
                return browserDataFile.DefaultFolder;
            }
            set
            {
                browserDataFile.DefaultFolder = value;
            }
        }

        /// <summary>
        /// Determines if the control contains a valid filename for the data file.
        /// </summary>
        public bool IsValidDataFile
        {
            get
            {
                return browserDataFile.IsValid;
            }
        }

        /// <summary>
        /// Constructor for the CSV data file view (label through data filename).
        /// </summary>
        public CSVFileView()
        {
            InitializeComponent();

            // Set after InitializeComponent, which leaves the filter empty.
            browserDataFile.FileFilter = CSVFile.FileFilter;

            // With the label Bottom at 13, the browser Top becomes 16; its height of 20 gives
            // Bottom 36, so the control Height is 37.
            browserDataFile.Top = lblDescription.Bottom + 3;
            this.Height = browserDataFile.Bottom + 1;

            lblDescription.SizeChanged += lblDescription_SizeChanged;
        }


        /// <summary>
        /// Repeats the constructor's layout so a wrapped, taller label pushes the browser down;
        /// keep both copies alike.
        /// </summary>
        private void lblDescription_SizeChanged(object sender, EventArgs e)
        {
            browserDataFile.Top = lblDescription.Bottom + 3;
            this.Height = browserDataFile.Bottom + 1;
        }

    }
}
