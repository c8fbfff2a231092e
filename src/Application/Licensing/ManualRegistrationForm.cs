/*
 * Dialog for registering by hand. The caller puts the request text into RegistrationData, and the
 * user copies it to the registration web page, pastes the returned unlock code into the lower box
 * and presses OK. After the dialog closes, the caller reads Response. Response parses the pasted
 * text with RegistrationRequestResponse.FromZippedXml, and when that throws it returns an
 * unsuccessful response carrying the message instead. Cancel returns DialogResult.Cancel through
 * the CancelButton wiring, while OK sets DialogResult.OK in its click handler.
 */
namespace BRASATEC.Application.Licensing
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using BRASATEC.Forms;

    public class ManualRegistrationForm : Form
    {
        /// <summary>
        /// Owns the tooltip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label lblSteps;
        private Button btOK;
        private Button btCancel;
        private TableLayoutPanel tableData;
        private LinkLabel lnkWebsite;
        private LinkLabel lnkCopy;
        private Label lblStep2;
        private LinkLabel lnkPaste;
        private Label lblStep4;
        private Label lblStep3;
        private TextBox txtRegData;
        private TextBox txtUnlockCode;
        private ToolTip tooltip;
        private TableLayoutPanel tableMain;

        /// <summary>
        /// Write-only; the text appears in the read-only txtRegData box, where the user can select
        /// it or copy it with the link.
        /// </summary>
        public string RegistrationData
        {
            set
            {
                this.txtRegData.Text = value;
            }
        }

        /// <summary>
        /// Parsed afresh on each read from the current box text; surrounding whitespace from
        /// pasting is trimmed first.
        /// </summary>
        public RegistrationRequestResponse Response
        {
            get
            {
                string msg;
                try
                {
                    return RegistrationRequestResponse.FromZippedXml(this.txtUnlockCode.Text.Trim());
                }
                catch (Exception ex)
                {
                    // One handler covers Base64, gzip, missing-header and XML errors alike,
                    // because FromZippedXml lets all of them propagate; the exception text is
                    // appended to help the user.
                    msg = string.Format(
                        "The text used does not seem to be a valid registration response.  Please check to make sure all data was entered exactly as shown.\n\nMore info: {0}",
                        ex.Message);

                    return new RegistrationRequestResponse { Success = false, FailureResponse = msg };
                }
            }
        }

        public ManualRegistrationForm()
        {
            this.InitializeComponent();
        }

        private void lnkWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the page address in the default browser; on any failure the user is shown
                // the address to type in by hand.
                Process.Start(LicensingServicesLocator.ManualRegistrationPage);
            }
            catch
            {
                string msg =
                    "We could not automatically launch the browser window.  Please open your web browser to the " +
                    "following address:\n\nhttp://www.registration.example/userregistration.aspx";

                MessageBox.Show(msg, "Manual registration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void lnkCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Clipboard.SetText(this.txtRegData.Text, TextDataFormat.UnicodeText);
        }

        private void lnkPaste_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Leaves the unlock box unchanged when the clipboard holds no text.
            if (Clipboard.ContainsText())
            {
                this.txtUnlockCode.Text = Clipboard.GetText();
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // btOK has no DialogResult of its own, so the result is set here before closing;
            // btCancel relies on its DialogResult property instead.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-level layout. tableMain puts tableData across both columns above the
        /// OK/Cancel row, and tableData stacks the step labels over the two text boxes, whose 50%
        /// rows split the spare height. Suspend/ResumeLayout make layout run once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ManualRegistrationForm));
            this.lblSteps = new Label();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.tableData = new TableLayoutPanel();
            this.lnkPaste = new LinkLabel();
            this.lblStep4 = new Label();
            this.lnkWebsite = new LinkLabel();
            this.lnkCopy = new LinkLabel();
            this.lblStep2 = new Label();
            this.lblStep3 = new Label();
            this.txtRegData = new TextBox();
            this.txtUnlockCode = new TextBox();
            this.tooltip = new ToolTip(this.components);
            this.tableMain = new TableLayoutPanel();
            this.tableData.SuspendLayout();
            this.tableMain.SuspendLayout();
            this.SuspendLayout();

            // lblSteps
            this.lblSteps.AutoSize = true;
            this.lblSteps.Location = new Point(3, 0);
            this.lblSteps.Margin = new Padding(3, 0, 3, 15);
            this.lblSteps.Name = "lblSteps";
            this.lblSteps.Size = new Size(277, 13);
            this.lblSteps.TabIndex = 2;
            this.lblSteps.Text = "Please follow the following steps to register your software:";

            // btOK
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.AutoSize = true;
            this.btOK.Location = new Point(410, 525);
            this.btOK.Margin = new Padding(0, 10, 6, 0);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);

            // btCancel
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.AutoSize = true;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(491, 525);
            this.btCancel.Margin = new Padding(0, 10, 0, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;

            // tableData
            this.tableData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableData.ColumnCount = 2;
            this.tableMain.SetColumnSpan(this.tableData, 2);
            this.tableData.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableData.ColumnStyles.Add(new ColumnStyle());
            this.tableData.Controls.Add(this.lblStep4, 0, 5);
            this.tableData.Controls.Add(this.lblStep2, 0, 2);
            this.tableData.Controls.Add(this.lblSteps, 0, 0);
            this.tableData.Controls.Add(this.lnkWebsite, 0, 1);
            this.tableData.Controls.Add(this.lblStep3, 0, 4);
            this.tableData.Controls.Add(this.txtRegData, 0, 3);
            this.tableData.Controls.Add(this.txtUnlockCode, 0, 6);
            this.tableData.Controls.Add(this.lnkCopy, 1, 2);
            this.tableData.Controls.Add(this.lnkPaste, 1, 5);
            this.tableData.Location = new Point(0, 0);
            this.tableData.Margin = new Padding(0);
            this.tableData.Name = "tableData";
            this.tableData.RowCount = 7;
            this.tableData.RowStyles.Add(new RowStyle());
            this.tableData.RowStyles.Add(new RowStyle());
            this.tableData.RowStyles.Add(new RowStyle());
            this.tableData.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableData.RowStyles.Add(new RowStyle());
            this.tableData.RowStyles.Add(new RowStyle());
            this.tableData.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableData.Size = new Size(566, 515);
            this.tableData.TabIndex = 3;

            // lnkPaste
            this.lnkPaste.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkPaste.AutoSize = true;
            this.lnkPaste.Location = new Point(460, 293);
            this.lnkPaste.Margin = new Padding(3);
            this.lnkPaste.Name = "lnkPaste";
            this.lnkPaste.Size = new Size(103, 13);
            this.lnkPaste.TabIndex = 1;
            this.lnkPaste.TabStop = true;
            this.lnkPaste.Text = "Paste from clipboard";
            this.lnkPaste.TextAlign = ContentAlignment.TopRight;
            this.lnkPaste.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkPaste_LinkClicked);

            // lblStep4
            this.lblStep4.AutoSize = true;
            this.lblStep4.Location = new Point(3, 293);
            this.lblStep4.Margin = new Padding(3);
            this.lblStep4.Name = "lblStep4";
            this.lblStep4.Size = new Size(404, 13);
            this.lblStep4.TabIndex = 0;
            this.lblStep4.Text = "Step 4: Copy and paste the unlock code from the registration page to the box below.";

            // lnkWebsite
            this.lnkWebsite.AutoSize = true;
            this.tableData.SetColumnSpan(this.lnkWebsite, 2);
            this.lnkWebsite.Location = new Point(3, 31);
            this.lnkWebsite.Margin = new Padding(3);
            this.lnkWebsite.Name = "lnkWebsite";
            this.lnkWebsite.Size = new Size(323, 13);
            this.lnkWebsite.TabIndex = 0;
            this.lnkWebsite.TabStop = true;
            this.lnkWebsite.Text = "Step 1: Click here to visit the registration page in your web browser.";
            this.tooltip.SetToolTip(this.lnkWebsite, resources.GetString("lnkWebsite.ToolTip"));
            this.lnkWebsite.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);

            // lnkCopy
            this.lnkCopy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkCopy.AutoSize = true;
            this.lnkCopy.Location = new Point(474, 50);
            this.lnkCopy.Margin = new Padding(3);
            this.lnkCopy.Name = "lnkCopy";
            this.lnkCopy.Size = new Size(89, 13);
            this.lnkCopy.TabIndex = 1;
            this.lnkCopy.TabStop = true;
            this.lnkCopy.Text = "Copy to clipboard";
            this.lnkCopy.TextAlign = ContentAlignment.TopRight;
            this.lnkCopy.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCopy_LinkClicked);

            // lblStep2
            this.lblStep2.AutoSize = true;
            this.lblStep2.Location = new Point(3, 50);
            this.lblStep2.Margin = new Padding(3);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new Size(354, 13);
            this.lblStep2.TabIndex = 0;
            this.lblStep2.Text = "Step 2: Copy and paste the text below to the box on the registration page.";

            // lblStep3
            this.lblStep3.AutoSize = true;
            this.tableData.SetColumnSpan(this.lblStep3, 2);
            this.lblStep3.Location = new Point(3, 274);
            this.lblStep3.Margin = new Padding(3);
            this.lblStep3.Name = "lblStep3";
            this.lblStep3.Size = new Size(265, 13);
            this.lblStep3.TabIndex = 1;
            this.lblStep3.Text = "Step 3: Follow the instructions on the registration page.";

            // txtRegData
            this.txtRegData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtRegData.BackColor = SystemColors.Window;
            this.tableData.SetColumnSpan(this.txtRegData, 2);
            this.txtRegData.Location = new Point(10, 69);
            this.txtRegData.Margin = new Padding(10, 3, 3, 3);
            this.txtRegData.Multiline = true;
            this.txtRegData.Name = "txtRegData";
            this.txtRegData.ReadOnly = true;
            this.txtRegData.Size = new Size(553, 199);
            this.txtRegData.TabIndex = 4;

            // txtUnlockCode
            this.txtUnlockCode.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtUnlockCode.BackColor = SystemColors.Window;
            this.tableData.SetColumnSpan(this.txtUnlockCode, 2);
            this.txtUnlockCode.Location = new Point(10, 312);
            this.txtUnlockCode.Margin = new Padding(10, 3, 3, 3);
            this.txtUnlockCode.Multiline = true;
            this.txtUnlockCode.Name = "txtUnlockCode";
            this.txtUnlockCode.Size = new Size(553, 200);
            this.txtUnlockCode.TabIndex = 5;

            // tooltip
            this.tooltip.AutoPopDelay = 8000;
            this.tooltip.InitialDelay = 500;
            this.tooltip.ReshowDelay = 100;

            // tableMain
            this.tableMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableMain.ColumnCount = 2;
            this.tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableMain.ColumnStyles.Add(new ColumnStyle());
            this.tableMain.Controls.Add(this.btCancel, 1, 1);
            this.tableMain.Controls.Add(this.tableData, 0, 0);
            this.tableMain.Controls.Add(this.btOK, 0, 1);
            this.tableMain.Location = new Point(9, 9);
            this.tableMain.Margin = new Padding(0);
            this.tableMain.Name = "tableMain";
            this.tableMain.RowCount = 2;
            this.tableMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableMain.RowStyles.Add(new RowStyle());
            this.tableMain.Size = new Size(566, 548);
            this.tableMain.TabIndex = 4;

            // ManualRegistrationForm
            this.AcceptButton = this.btOK;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = SystemColors.Window;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(584, 566);
            this.Controls.Add(this.tableMain);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new Size(600, 600);
            this.Name = "ManualRegistrationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.tableData.ResumeLayout(false);
            this.tableData.PerformLayout();
            this.tableMain.ResumeLayout(false);
            this.tableMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
