/*
 * A user control that lets the user choose a CSV data file for an IData object, stores the chosen
 * name back into it, and offers a context menu to browse, view or edit, summarize, or open the
 * file externally. Initialize supplies the IData and the starting file name. Each name change from
 * the browser is saved into that IData, raised as DataFileChanged, and re-evaluated to enable or
 * disable the menu actions. Edit and Summary do no work here: they are raised as events for the
 * parent to handle. The control's height follows the description label as it wraps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using BRASATEC.Forms.Controls;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
  public class DataFileView : UserControl
  {
    public DataFileView()
    {
      InitializeComponent();
      // The designer sets an empty filter, so the CSV filter must be applied after
      // InitializeComponent.
      browserDataFile.FileFilter = BRASATEC.Data.IO.CSVFile.FileFilter;
      // The browser sits 3 pixels below the label and the control ends 1 pixel below the browser;
      // lblDescription_SizeChanged repeats this whenever the label wraps.
      browserDataFile.Top = lblDescription.Bottom + 3;
      this.Height = browserDataFile.Bottom + 1;
    }

    // DATA INFO

    private IData DataInfo;

    // CHANGED DATAFILE EVENT

    public event FileOperationHandler DataFileChanged;

    /// <summary>
    /// File has been double-clicked or edited in another fashion
    /// </summary>
    public event FileOperationHandler EditDataFile;

    /// <summary>
    /// File Summary window should be opened
    /// </summary>
    public event FileOperationHandler SummaryDataFile;

    // PUBLIC METHODS

    public void Initialize(IData data, string defaultfolder)
    {
      this.DataInfo = data;
      this.browserDataFile.FileName = this.DataInfo.GetDataFile();
      this.browserDataFile.DefaultFolder = defaultfolder;
      // The three file actions are enabled only while the browser reports a valid name; the same
      // check runs again after every name change.
      menuActionEdit.Enabled = this.browserDataFile.IsValid;
      menuActionOpenExcel.Enabled = this.browserDataFile.IsValid;
      menuActionSummary.Enabled = this.browserDataFile.IsValid;
    }

    // CONTROL EVENTS

    private void browserDataFile_FileNameChanged(string strFileName)
    {
      // Save the file name to data info; the project reads a new file at once, and a file it
      // cannot read shows why.
      try
      {
        DataInfo.SetDataFile(strFileName);
      }
      catch (Exception ex)
      {
        // A failure is only reported, so the parent event and menu update below still run with the
        // new name.
        MessageBox.Show(this, ex.Message, "Data File", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      // Send event to parent
      if (DataFileChanged != null)
      {
        DataFileChanged(strFileName);
      }

      menuActionEdit.Enabled = this.browserDataFile.IsValid;
      menuActionOpenExcel.Enabled = this.browserDataFile.IsValid;
      menuActionSummary.Enabled = this.browserDataFile.IsValid;
    }

    private void menuActionBrowse_Click(object sender, EventArgs e)
    {
      this.browserDataFile.Browse();
    }

    private void menuActionEdit_Click(object sender, EventArgs e)
    {
      string fileName = this.browserDataFile.FileName;

      // The empty-name check comes first, so File.Exists is never asked about empty text; with no
      // subscriber the click does nothing.
      if ((fileName.Length > 0) &&
          (System.IO.File.Exists(fileName)) &&
          (EditDataFile != null))
      {
        EditDataFile(fileName);
      }
    }

    private void menuActionSummary_Click(object sender, EventArgs e)
    {
      string fileName = this.browserDataFile.FileName;

      if ((fileName.Length > 0) &&
          (System.IO.File.Exists(fileName)) &&
          (SummaryDataFile != null))
      {
        SummaryDataFile(fileName);
      }
    }

    private void menuActionOpenExcel_Click(object sender, EventArgs e)
    {
      string fileName = this.browserDataFile.FileName;

      if ((fileName.Length > 0) &&
          (System.IO.File.Exists(fileName)))
      {
        // Opening the path itself starts whatever program the shell associates with the file's
        // extension.
        Process.Start(fileName);
      }
    }

    private void lblDescription_SizeChanged(object sender, EventArgs e)
    {
      browserDataFile.Top = lblDescription.Bottom + 3;
      this.Height = browserDataFile.Bottom + 1;
    }

    // DESIGNER

    private System.ComponentModel.IContainer components;
    private AutoWrapLabel lblDescription;
    private FileBrowser browserDataFile;
    private ContextMenuStrip menuActions;
    private ToolStripMenuItem menuActionBrowse;
    private ToolStripMenuItem menuActionEdit;
    private ToolStripMenuItem menuActionSummary;
    private ToolStripMenuItem menuActionOpenExcel;

    protected override void Dispose(bool disposing)
    {
      // Disposes the container that owns menuActions before the base control is released.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lblDescription = new AutoWrapLabel();
      this.browserDataFile = new FileBrowser();
      this.menuActions = new ContextMenuStrip(this.components);
      this.menuActionBrowse = new ToolStripMenuItem();
      this.menuActionEdit = new ToolStripMenuItem();
      this.menuActionSummary = new ToolStripMenuItem();
      this.menuActionOpenExcel = new ToolStripMenuItem();
      this.menuActions.SuspendLayout();
      this.SuspendLayout();
      //
      // lblDescription
      //
      this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lblDescription.Location = new System.Drawing.Point(0, 0);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(500, 13);
      this.lblDescription.TabIndex = 0;
      this.lblDescription.Text = "The file should be in CSV format, with respondent ID in the first column.  A row of labels is allowed.";
      this.lblDescription.SizeChanged += new EventHandler(this.lblDescription_SizeChanged);
      //
      // browserDataFile
      //
      this.browserDataFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.browserDataFile.BrowseButtonText = "Browse...";
      this.browserDataFile.BrowseDialogTitle = "";
      this.browserDataFile.ContextMenuStrip = this.menuActions;
      this.browserDataFile.DefaultFolder = "";
      this.browserDataFile.ErrorColor = System.Drawing.Color.Red;
      this.browserDataFile.FileFilter = "";
      this.browserDataFile.FileMustExist = true;
      this.browserDataFile.FileName = "";
      this.browserDataFile.FileNotFoundText = "The file does not exist.";
      this.browserDataFile.InvalidCharactersText = "The filename has invalid characters.";
      this.browserDataFile.InvalidExtensionText = "The file does not have a correct extension.";
      this.browserDataFile.Location = new System.Drawing.Point(0, 29);
      this.browserDataFile.Name = "browserDataFile";
      this.browserDataFile.ShowContextMenuSplit = true;
      this.browserDataFile.Size = new System.Drawing.Size(500, 20);
      this.browserDataFile.TabIndex = 1;
      this.browserDataFile.TextColor = System.Drawing.SystemColors.WindowText;
      this.browserDataFile.FileNameChanged += new FileOperationHandler(this.browserDataFile_FileNameChanged);
      //
      // menuActions
      //
      this.menuActions.Items.AddRange(new ToolStripItem[] {
        this.menuActionBrowse,
        this.menuActionEdit,
        this.menuActionSummary,
        this.menuActionOpenExcel});
      this.menuActions.Name = "menuActions";
      this.menuActions.Size = new System.Drawing.Size(257, 114);
      //
      // menuActionBrowse
      //
      this.menuActionBrowse.Name = "menuActionBrowse";
      this.menuActionBrowse.Size = new System.Drawing.Size(256, 22);
      this.menuActionBrowse.Text = "&Browse...";
      this.menuActionBrowse.Click += new EventHandler(this.menuActionBrowse_Click);
      //
      // menuActionEdit
      //
      this.menuActionEdit.Name = "menuActionEdit";
      this.menuActionEdit.Size = new System.Drawing.Size(256, 22);
      this.menuActionEdit.Text = "&View/Edit...";
      this.menuActionEdit.Click += new EventHandler(this.menuActionEdit_Click);
      //
      // menuActionSummary
      //
      this.menuActionSummary.Name = "menuActionSummary";
      this.menuActionSummary.Size = new System.Drawing.Size(256, 22);
      this.menuActionSummary.Text = "&Summary...";
      this.menuActionSummary.Click += new EventHandler(this.menuActionSummary_Click);
      //
      // menuActionOpenExcel
      //
      this.menuActionOpenExcel.Name = "menuActionOpenExcel";
      this.menuActionOpenExcel.Size = new System.Drawing.Size(256, 22);
      this.menuActionOpenExcel.Text = "&Open in default spreadsheet editor";
      this.menuActionOpenExcel.Click += new EventHandler(this.menuActionOpenExcel_Click);
      //
      // DataFileView
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.browserDataFile);
      this.Name = "DataFileView";
      this.Size = new System.Drawing.Size(500, 50);
      this.menuActions.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
