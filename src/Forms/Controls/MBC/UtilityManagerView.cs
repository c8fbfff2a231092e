/*
 * Lists the current project's utility runs from an IUtilityManager and shows the selected run's
 * settings as HTML in an embedded browser. A toolbar lets the user refresh, rename, delete and
 * export a run's CSV data. Initialize must be called before anything else: it stores the manager,
 * subscribes to its UtilitiesChanged event and fills the list. Every later change event rebuilds
 * the list unless a label edit is in progress. Selecting exactly one run fetches its HTML through
 * the ViewSettings event, and scroll offsets kept per run label are restored once each page
 * finishes loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using BRASATEC.MBC.Utilities;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace BRASATEC.Forms.Controls.MBC
{
	public class UtilityManagerView : UserControl
	{
		/// <summary>
		/// Receives a run label and returns the HTML that is placed in the browser for that run.
		/// </summary>
		public delegate string ViewSettingsHandler(string strArchive);
		public event ViewSettingsHandler ViewSettings;
		
		/// <summary>
		/// True from BeforeLabelEdit until AfterLabelEdit finishes; while set, the Delete key and
		/// change-driven reloads are ignored.
		/// </summary>
		bool bEditingLabel = false;
		/// <summary>
		/// Culture used for the Created column and as the target culture of exported CSV files.
		/// </summary>
		CultureInfo locale = CultureInfo.CurrentCulture;
		/// <summary>
		/// Label of the run whose page is shown, or empty when none is; used as the key when saving
		/// its scroll offset.
		/// </summary>
		private string strLastSelected = string.Empty;
		/// <summary>
		/// Browser scroll offsets keyed by run label; this control never removes entries.
		/// </summary>
		private Dictionary<string, int> dicScrollPositions = new Dictionary<string, int>();

		private IContainer components = null;
		private SortableListView lvRuns;
		private ImageList listIcons;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private SplitContainer splitContainer1;
		private WebBrowser browserReport;
		private ToolStrip toolbar;
		private ToolStripButton tsbtRefresh;
		private ToolStripButton tsbtRename;
		private ToolStripButton tsbtDelete;
		private ToolStripButton tsbtExportLogit;
		private ToolStripDropDownButton tsbtExportHB;
		private ToolStripMenuItem menuItemExportDraws;
		private ToolStripMenuItem menuItemExportPointEstimates;

		/// <summary>
		/// Set only by Initialize, so every handler that touches it requires Initialize to have
		/// run.
		/// </summary>
		private IUtilityManager UtilityManager { get; set; }

		public UtilityManagerView()
		{
			InitializeComponent();

			// Marks column 1 (Created) with the DATETIME column type so it sorts by date rather
			// than as text.
			lvRuns[1] = SortableListView.ColumnType.DATETIME;
		}

		public void Initialize(IUtilityManager manager, CultureInfo locale)
		{
			this.UtilityManager = manager;
			UtilityManager.UtilitiesChanged += new EventHandler(UtilityManager_UtilitiesChanged);
			this.locale = locale;
			LoadRuns();
		}

		/// <summary>
		/// Rebuilds the list from scratch and skips runs whose info cannot be read. The icon is
		/// index 0 for a Logit generator and 1 otherwise, and Created uses the "g" format of the
		/// view's culture. The final call resets the buttons and browser for the now empty
		/// selection.
		/// </summary>
		private void LoadRuns()
		{
			lvRuns.Items.Clear();
			foreach (string strUtil in UtilityManager.ArchiveList)
			{
				UtilityArchiveInfo info = UtilityManager.GetArchiveInfo(strUtil);

				if (info == null)
					continue;

				ListViewItem item = new ListViewItem(strUtil, info.Generator == "Logit"?0:1);
				item.SubItems.Add(info.Created.ToString("g", locale));
				lvRuns.Items.Add(item);
			}
			lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Delete acts as the Delete button only outside label editing, so inside the edit box the
		/// key still deletes text; the key is passed on to the base in both cases.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Delete && !bEditingLabel)
			{
				tsbtDelete.PerformClick();
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		void UtilityManager_UtilitiesChanged(object sender, EventArgs e)
		{
			// Invoke runs the reload on the UI thread whatever thread raised the event. When the
			// event comes from a rename inside AfterLabelEdit, the flag is still set, so no reload
			// happens and the edited item text stays.
			this.Invoke((MethodInvoker)(() =>
				{
                    if (!bEditingLabel)
                    {
                        LoadRuns();
                    }
				}));
		}

		private void lvRuns_SelectedIndexChanged(object sender, EventArgs e)
		{
			tsbtRename.Enabled = lvRuns.SelectedItems.Count == 1;
			tsbtDelete.Enabled = lvRuns.SelectedItems.Count > 0;

			// Saves the outgoing run's scroll position before its page is replaced. A browser with
			// no page engine (Mono) has no Document.
			if (!string.IsNullOrEmpty(strLastSelected) && browserReport.Document != null)
			{
				dicScrollPositions[strLastSelected] = browserReport.Document.Body.ScrollTop;
			}


			// Only a single selection shows a settings page and the export button that matches the
			// run's generator.
			if (lvRuns.SelectedItems.Count == 1)
			{

				if (ViewSettings != null)
				{
					this.Invoke((MethodInvoker)(() =>
						{
							browserReport.DocumentText = ViewSettings(lvRuns.SelectedItems[0].Text);
							// The shown label is recorded only when ViewSettings has subscribers,
							// so without them no scroll offsets are saved.
							strLastSelected = lvRuns.SelectedItems[0].Text;
						}));
				}	

				bool isLogit = UtilityManager.GetArchiveInfo(lvRuns.SelectedItems[0].Text).Generator == "Logit";
				tsbtExportLogit.Visible = isLogit;
				tsbtExportLogit.Enabled = isLogit;
				tsbtExportHB.Visible = !isLogit;
				tsbtExportHB.Enabled = !isLogit;
			}
			else
			{
				// With no selection or several, the HB drop-down is hidden and the Logit button is
				// shown disabled.
				tsbtExportHB.Visible = false;
				tsbtExportLogit.Visible = true;
				tsbtExportLogit.Enabled = false;
				browserReport.DocumentText = "<html><body><p style='font-family:arial'>Select a run to view settings</p></body></html>";
				strLastSelected = string.Empty;
			}
		}

		/// <summary>
		/// Runs once a page has loaded, because scrolling before then would act on the old page;
		/// runs viewed for the first time keep the top position.
		/// </summary>
		private void browserReport_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (lvRuns.SelectedItems.Count == 1 &&
				dicScrollPositions.ContainsKey(lvRuns.SelectedItems[0].Text))
			{
				browserReport.Document.Body.ScrollTop = dicScrollPositions[lvRuns.SelectedItems[0].Text];
			}
		}

		private void tsbtRename_Click(object sender, EventArgs e)
		{
			if (lvRuns.SelectedItems.Count == 1)
			{
				lvRuns.SelectedItems[0].BeginEdit();
			}
		}

		/// <summary>
		/// After confirmation, each selected run is removed through the manager; an exception ends
		/// the loop and its message is shown.
		/// </summary>
		private void tsbtDelete_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Are you sure you want to delete the selected utility runs?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return;

			try
			{
				foreach (ListViewItem item in lvRuns.SelectedItems)
				{
					string strUtil = item.Text;
					UtilityManager.RemoveArchive(strUtil);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Delete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void tsbtExportLogit_Click(object sender, EventArgs e)
		{
			// Logit and HB draws both export the utilities.csv entry; only the file name offered
			// in the dialog differs.
			ExportFile(UtilityManager.DefaultUtilitiesFile, "Logit Utilities.csv");
		}

		private void menuItemExportDraws_Click(object sender, EventArgs e)
		{
			ExportFile(UtilityManager.DefaultUtilitiesFile, "Draws.csv");
		}

		private void menuItemExportPointEstimates_Click(object sender, EventArgs e)
		{
			// Point estimates come from the points.csv entry of the archive.
			ExportFile("points.csv", "Point Estimates.csv");
		}


		private void tsbtRefresh_Click(object sender, EventArgs e)
		{
			this.Invoke((MethodInvoker) (() => LoadRuns()));
		}

		private void lvRuns_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			bEditingLabel = true;
		}

		/// <summary>
		/// A null e.Label means the edit produced no new text. The comparison is case-sensitive, so
		/// a change of case alone still goes to RenameArchive. Any failure shows a message and sets
		/// CancelEdit, which restores the old text, and finally always clears the editing flag.
		/// </summary>
		private void lvRuns_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			try
			{
				string strOldLabel = lvRuns.Items[e.Item].Text;
				
				if(e.Label != null && string.Compare(strOldLabel, e.Label) != 0)
				{
					if (e.Label.Trim().Length == 0)
						throw new Exception("The label cannot be empty.");
					
					// The label becomes the run's file name in the manager, so both the file-name
					// and the path invalid-character sets are checked.
					if (e.Label.Where(c => Path.GetInvalidFileNameChars().Contains(c) || Path.GetInvalidPathChars().Contains(c)).Count() > 0)
					{
						List<char> invalidC = new List<char>();
						invalidC.AddRange(Path.GetInvalidFileNameChars());
						invalidC.AddRange(Path.GetInvalidPathChars());
						throw new Exception("The label cannot contain any of the following characters:\n   " + string.Join(" ", invalidC) + "\n\nLabels follow the same naming rules as files.");
					}

					// False means a run file with that label already exists.
					if (!UtilityManager.RenameArchive(strOldLabel, e.Label))
					{
						throw new Exception("A utility run with this label already exists in the utilities folder.");
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.CancelEdit = true;
			}
			finally
			{
				bEditingLabel = false;
			}
		}

		private void lvRuns_Resize(object sender, EventArgs e)
		{
			// The Title column takes the width left over after Created and a 20-pixel margin, e.g.
			// a list 500 wide with Created at 150 gives 330.
			lvRuns.Columns[0].Width = lvRuns.Width - lvRuns.Columns[1].Width - 20;
		}

		/// <summary>
		/// Does nothing unless exactly one run is selected. The archive stays open while the dialog
		/// is shown and is disposed after conversion. The CSV entry is rewritten from invariant
		/// culture into the view's culture, so separators follow the user's locale.
		/// </summary>
		private void ExportFile(string strSource, string strDest)
		{
			if (lvRuns.SelectedItems.Count == 1)
			{
				try
				{
					string strUtil = lvRuns.SelectedItems[0].Text;

					using (BRASATECArchive arch = UtilityManager.OpenArchive(strUtil))
					{
						SaveFileDialog sfd = new SaveFileDialog();
						sfd.Filter = CSVFile.FileFilter;
						sfd.DefaultExt = CSVFile.FileExtension;
						sfd.OverwritePrompt = true;
						sfd.Title = "Save Utilities";
						sfd.FileName = strDest;
						// TrimEnd drops a trailing separator so that GetParent of
						// "...\Project\Utilities\" gives "...\Project" rather than the Utilities
						// folder itself.
						sfd.InitialDirectory = Directory.GetParent(UtilityManager.WorkingFolder.TrimEnd(Path.DirectorySeparatorChar)).FullName;
						if (sfd.ShowDialog(this) == DialogResult.OK)
						{
							this.Cursor = Cursors.WaitCursor;
							CSVCultureConverter.Convert(arch.GetWorkingPath(strSource), CultureInfo.InvariantCulture, sfd.FileName, locale);
							this.Cursor = Cursors.Default;
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the list sits in the fixed left panel of the split, the browser fills
		/// the right panel, and the image list holds icons 0 and 1 used by LoadRuns.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UtilityManagerView));
			this.lvRuns = new SortableListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.listIcons = new ImageList(this.components);
			this.splitContainer1 = new SplitContainer();
			this.browserReport = new WebBrowser();
			this.toolbar = new ToolStrip();
			this.tsbtRefresh = new ToolStripButton();
			this.tsbtRename = new ToolStripButton();
			this.tsbtDelete = new ToolStripButton();
			this.tsbtExportLogit = new ToolStripButton();
			this.tsbtExportHB = new ToolStripDropDownButton();
			this.menuItemExportDraws = new ToolStripMenuItem();
			this.menuItemExportPointEstimates = new ToolStripMenuItem();
			((ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.toolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvRuns
			// 
			this.lvRuns.Columns.AddRange(new ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.lvRuns.Dock = DockStyle.Fill;
			this.lvRuns.FullRowSelect = true;
			this.lvRuns.HideSelection = false;
			this.lvRuns.LabelEdit = true;
			this.lvRuns.LargeImageList = this.listIcons;
			this.lvRuns.Location = new Point(0, 0);
			this.lvRuns.Name = "lvRuns";
			this.lvRuns.OwnerDraw = true;
			this.lvRuns.Size = new Size(500, 475);
			this.lvRuns.SmallImageList = this.listIcons;
			this.lvRuns.SortColumn = 1;
			this.lvRuns.Sorting = SortOrder.Ascending;
			this.lvRuns.TabIndex = 0;
			this.lvRuns.TileSize = new Size(300, 50);
			this.lvRuns.UseCompatibleStateImageBehavior = false;
			this.lvRuns.View = View.Details;
			this.lvRuns.AfterLabelEdit += new LabelEditEventHandler(this.lvRuns_AfterLabelEdit);
			this.lvRuns.BeforeLabelEdit += new LabelEditEventHandler(this.lvRuns_BeforeLabelEdit);
			this.lvRuns.SelectedIndexChanged += new EventHandler(this.lvRuns_SelectedIndexChanged);
			this.lvRuns.Resize += new EventHandler(this.lvRuns_Resize);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Title";
			this.columnHeader1.Width = 300;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Created";
			this.columnHeader2.Width = 150;
			// 
			// listIcons
			// 
			this.listIcons.ImageStream = ((ImageListStreamer)(resources.GetObject("listIcons.ImageStream")));
			this.listIcons.TransparentColor = Color.Transparent;
			this.listIcons.Images.SetKeyName(0, "logit.ico");
			this.listIcons.Images.SetKeyName(1, "hb.ico");
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.FixedPanel = FixedPanel.Panel1;
			this.splitContainer1.Location = new Point(0, 25);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.lvRuns);
			this.splitContainer1.Panel2.Controls.Add(this.browserReport);
			this.splitContainer1.Size = new Size(700, 475);
			this.splitContainer1.SplitterDistance = 500;
			this.splitContainer1.TabIndex = 5;
			// 
			// browserReport
			// 
			this.browserReport.AllowWebBrowserDrop = false;
			this.browserReport.Dock = DockStyle.Fill;
			this.browserReport.IsWebBrowserContextMenuEnabled = false;
			this.browserReport.Location = new Point(0, 0);
			this.browserReport.MinimumSize = new Size(20, 20);
			this.browserReport.Name = "browserReport";
			this.browserReport.Size = new Size(196, 475);
			this.browserReport.TabIndex = 1;
			this.browserReport.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.browserReport_DocumentCompleted);
			// 
			// toolbar
			// 
			this.toolbar.GripStyle = ToolStripGripStyle.Hidden;
			this.toolbar.Items.AddRange(new ToolStripItem[] {
				this.tsbtRefresh,
				this.tsbtRename,
				this.tsbtDelete,
				this.tsbtExportLogit,
				this.tsbtExportHB});
			this.toolbar.Location = new Point(0, 0);
			this.toolbar.Name = "toolbar";
			this.toolbar.Size = new Size(700, 25);
			this.toolbar.TabIndex = 6;
			this.toolbar.Text = "toolStrip1";
			// 
			// tsbtRefresh
			// 
			this.tsbtRefresh.Image = ((Image)(resources.GetObject("tsbtRefresh.Image")));
			this.tsbtRefresh.ImageTransparentColor = Color.Magenta;
			this.tsbtRefresh.Name = "tsbtRefresh";
			this.tsbtRefresh.Size = new Size(84, 22);
			this.tsbtRefresh.Text = "Refresh list";
			this.tsbtRefresh.Click += new EventHandler(this.tsbtRefresh_Click);
			// 
			// tsbtRename
			// 
			this.tsbtRename.Image = ((Image)(resources.GetObject("tsbtRename.Image")));
			this.tsbtRename.ImageTransparentColor = Color.Magenta;
			this.tsbtRename.Name = "tsbtRename";
			this.tsbtRename.Size = new Size(70, 22);
			this.tsbtRename.Text = "Rename";
			this.tsbtRename.Click += new EventHandler(this.tsbtRename_Click);
			// 
			// tsbtDelete
			// 
			this.tsbtDelete.Image = ((Image)(resources.GetObject("tsbtDelete.Image")));
			this.tsbtDelete.ImageTransparentColor = Color.Magenta;
			this.tsbtDelete.Name = "tsbtDelete";
			this.tsbtDelete.Size = new Size(69, 22);
			this.tsbtDelete.Text = "Delete...";
			this.tsbtDelete.Click += new EventHandler(this.tsbtDelete_Click);
			// 
			// tsbtExportLogit
			// 
			this.tsbtExportLogit.Image = ((Image)(resources.GetObject("tsbtExportLogit.Image")));
			this.tsbtExportLogit.ImageTransparentColor = Color.Magenta;
			this.tsbtExportLogit.Name = "tsbtExportLogit";
			this.tsbtExportLogit.Size = new Size(111, 22);
			this.tsbtExportLogit.Text = "Export Utilities...";
			this.tsbtExportLogit.Click += new EventHandler(this.tsbtExportLogit_Click);
			// 
			// tsbtExportHB
			// 
			this.tsbtExportHB.DropDownItems.AddRange(new ToolStripItem[] {
				this.menuItemExportDraws,
				this.menuItemExportPointEstimates});
			this.tsbtExportHB.Image = ((Image)(resources.GetObject("tsbtExportHB.Image")));
			this.tsbtExportHB.ImageTransparentColor = Color.Magenta;
			this.tsbtExportHB.Name = "tsbtExportHB";
			this.tsbtExportHB.Size = new Size(111, 22);
			this.tsbtExportHB.Text = "Export Utilities";
			// 
			// menuItemExportDraws
			// 
			this.menuItemExportDraws.Name = "menuItemExportDraws";
			this.menuItemExportDraws.Size = new Size(164, 22);
			this.menuItemExportDraws.Text = "Draws...";
			this.menuItemExportDraws.Click += new EventHandler(this.menuItemExportDraws_Click);
			// 
			// menuItemExportPointEstimates
			// 
			this.menuItemExportPointEstimates.Name = "menuItemExportPointEstimates";
			this.menuItemExportPointEstimates.Size = new Size(164, 22);
			this.menuItemExportPointEstimates.Text = "Point Estimates...";
			this.menuItemExportPointEstimates.Click += new EventHandler(this.menuItemExportPointEstimates_Click);
			// 
			// UtilityManagerView
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolbar);
			this.Name = "UtilityManagerView";
			this.Size = new Size(700, 500);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.toolbar.ResumeLayout(false);
			this.toolbar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
