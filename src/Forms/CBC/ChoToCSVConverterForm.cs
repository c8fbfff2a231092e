/*
 * Lets the user pick a .cho file and writes a CSV version of it next to the source through
 * ChoToCSVConverter. The form also serves as the progress meter that the converter drives. Begin
 * stays disabled until the file browser reports a valid, non-empty name. Clicking Begin locks the
 * browser, switches the bar to marquee mode with Cancel hidden, and runs the conversion
 * synchronously on the UI thread. It then raises ReportToUser once with either a success or an
 * error line and closes the form in both cases.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.CBC
{
    /// <summary>
    /// dialog for converting CBC text files
    /// </summary>
    public partial class ChoToCSVConverterForm : Form, IProgressMeter
    {
        /// <summary>
        /// text reporting event
        /// </summary>
        /// <param name="strReport">text report</param>
        public delegate void TextReportHandler(string strReport);

        /// <summary>
        /// overriden report events
        /// </summary>
        public event TextReportHandler ReportToUser;

        /// <summary>
        /// Flag that CheckForCancel hands back to the converter on each poll.
        /// </summary>
        private bool bCanceled;
        /// <summary>
        /// Stored cancel preference: Begin reads it to decide whether the Cancel link appears, and
        /// EnableCancel returns the previous value so a caller can restore it.
        /// </summary>
        private bool bCancelEnabled = true;

        public ChoToCSVConverterForm()
        {
            this.InitializeComponent();

            // Starts the file chooser in the process working directory; callers can point it
            // elsewhere through DefaultFolder after construction.
            this.DefaultFolder          = Directory.GetCurrentDirectory();
            // Culture passed to the converter on each conversion; it defaults to the thread's
            // current culture and can be replaced before Begin is clicked.
            this.CurrentCulture         = CultureInfo.CurrentCulture;
            this.browserCho.FileFilter = LegacyChoiceFileReader.ChoFileFilter;
        }

        /// <summary>
        /// sets the initial directory that any file choosers should search in
        /// </summary>
        public string DefaultFolder
        {
            set
            {
                this.browserCho.DefaultFolder = value;
            }
        }

        public CultureInfo CurrentCulture
        {
            get;
            set;
        }

        private void browser_FileNameChanged(string strFileName)
        {
            // Begin is enabled only when the name is non-empty and the browser also reports it
            // valid, so with FileMustExist set a missing or wrongly extended file keeps it greyed
            // out.
            this.toolStripLabelBegin.Enabled = !string.IsNullOrEmpty(this.browserCho.FileName) && this.browserCho.IsValid;
        }

        private void toolStripLabelBegin_Click(object sender, EventArgs e)
        {
            string strMessage = string.Empty;
            try
            {
                // The target keeps the source folder and base name and only swaps the extension,
                // so the CSV is written beside the .cho file.
                string strSourceCho = this.browserCho.FileName;

                // create output name from source name
                string strTargetCsv = Path.ChangeExtension(strSourceCho, BRASATEC.Data.IO.CSVFile.FileExtension);

                //disable controls showing progress
                this.browserCho.Enabled = false;
                ((IProgressMeter)this).EnableCancel(false);
                ((IProgressMeter)this).EnableVisualProgress(false);
                ((IProgressMeter)this).Begin();

                // convert
                if (!ChoToCSVConverter.Convert(strTargetCsv, strSourceCho, CurrentCulture, this, ref strMessage))
                {
                    // A false return is turned into an exception so that converter failures and
                    // unexpected errors share the single error-message path below.
                    throw new Exception(strMessage);
                }
                
                // show something to the user
                strMessage = string.Format("The file '{0}' has been written successfully.", strTargetCsv);
            }
            catch (Exception ex)
            {
                strMessage = string.Format("The following error occurred: {0}", ex.Message);
            }
            finally
            {
                //let everyone else now about our results
                if (this.ReportToUser != null)
                {
                    // Running this in finally means subscribers hear exactly one message, success
                    // or error, and the form closes either way.
                    this.ReportToUser(strMessage);
                }
                
                //close ourselves
                this.Close();
            }
        }

        #region Events For ProgressMeter

        void IProgressMeter.Begin()
        {
            this.toolStripProgress.Visible    = true;
            this.toolStripLabelBegin.Visible  = false;
            // The Cancel link follows the stored preference; the Begin click sets it to false
            // first, so the link stays hidden during conversions started here.
            this.toolStripLabelCancel.Visible = this.bCancelEnabled;
        }

        void IProgressMeter.End()
        {
            this.toolStripProgress.Visible    = false;
            this.toolStripLabelBegin.Visible  = true;
            this.toolStripLabelCancel.Visible = false;
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
            if (bEnable)
            {
                this.toolStripProgress.Style = ProgressBarStyle.Continuous;
            }
            else
            {
                // Marquee animates without a value and suits work with no measurable position; the
                // Begin click selects this mode.
                this.toolStripProgress.Style = ProgressBarStyle.Marquee;
            }
        }

        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            // save old setting
            bool bOld = this.bCancelEnabled;

            // update settting
            this.bCancelEnabled = bEnable;
            // The link is only touched while the bar is showing; otherwise Begin applies the
            // stored setting when progress starts.
            if (this.toolStripProgress.Visible)
            {
                this.toolStripLabelCancel.Visible = this.bCancelEnabled;
            }

            //return old setting
            return bOld;
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
            this.toolStripProgress.Minimum = iMin;
            this.toolStripProgress.Maximum = iMax;
            this.toolStripProgress.Step    = iIncrement;
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            // The value must lie between the Minimum and Maximum given to SetParameters, or the
            // progress bar throws; DoEvents then lets the form repaint, since the conversion runs
            // on the UI thread inside the Begin click.
            this.toolStripProgress.Value = iPosition;
            System.Windows.Forms.Application.DoEvents();
        }

        void IProgressMeter.IncrementPosition(string strMsg)
        {
            // Advances by the Step set in SetParameters, which starts at 1 from the designer.
            this.toolStripProgress.PerformStep();
            System.Windows.Forms.Application.DoEvents();
        }

        bool IProgressMeter.CheckForCancel()
        {
            // Pumping messages first lets pending input be processed before the flag is read.
            System.Windows.Forms.Application.DoEvents();
            return this.bCanceled;
        }

        #endregion
    }
}
