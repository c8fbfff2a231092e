using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATEC.MBC.Counts;
using BRASATEC.Data.MBC;
using System.Drawing;
using System.IO;
using System.Diagnostics;

namespace BRASATEC.Forms.Controls.MBC
{
	/// <summary>
	/// A <see cref="UserControl"/> that allows a user to select input data types and
	/// calculate MBC counts, and then save or view calculation results.
	/// </summary>
	public partial class CountsView : UserControl, BRASATEC.Analysis.IReportGrid
	{
		/// <summary>
		/// The number of open popup windows that display counts results
		/// </summary>
		private int iPopupCount = 0;

		/// <summary>
		/// Occurs when the user indicated a desire to run MBC counts
		/// </summary>
		public event EventHandler RunCounts
		{
			// Handlers attach straight to the toolbar button, so the sender they receive is
			// tsbtRunCounts, not this control.
			add { this.tsbtRunCounts.Click += value; }
			remove { this.tsbtRunCounts.Click -= value; }
		}

		/// <summary>
		/// Occurs when the user indicated a desire to save results
		/// </summary>
		public event EventHandler SaveResultsClicked
		{
			// Handlers attach straight to tsbtSaveCounts, so the sender is that button, not this
			// control.
			add { this.tsbtSaveCounts.Click += value; }
			remove { this.tsbtSaveCounts.Click -= value; }
		}

		/// <summary>
		/// Gets the type of report the user has requested.
		/// </summary>
		public CountsReportType ReportType
		{
			get { return viewCountsSettings.ReportType; }
		}

		/// <summary>
		/// Gets the indices of the variables selected on the <see cref="CountsSettingsView"/>
		/// </summary>
		public IEnumerable<int> SelectedDependentVariables
		{
			get { return viewCountsSettings.SelectedDependentVariables; }
		}

		/// <summary>
		/// Gets or sets the number of decimal places of accuracy to display when displaying percentages
		/// </summary>
		[System.ComponentModel.DefaultValue(2)]
		public int Precision
		{
			// The report grid holds the value; this control stores no copy of its own.
			get { return viewCountsReport.Precision; }
			set
			{
				// No range check is done here. The menu offers only 0 to 10, so any other value
				// leaves no item checked.
				viewCountsReport.Precision = value;
				this.UpdatePrecisionMenu();
			}
		}

		/// <summary>
		/// Gets whether a report has any data in it eligible for saving.
		/// </summary>
		public bool ShowSaveResultsMenu
		{
			// Both saving and the popup depend on this, so they stay disabled until at least one
			// tab exists.
			get { return viewCountsReport.TabCount > 0; }
		}

		/// <summary>
		/// Creates a new <see cref="CountsView"/>
		/// </summary>
		public CountsView()
		{
			InitializeComponent();

			// This keeps the grid, the checked menu item and the DefaultValue of 2 in agreement
			// from the start.
			this.Precision = 2;
		}

		/// <summary>
		/// Must be called before anything else
		/// Initializes the <see cref="CountsView"/> with the given settings and variable information
		/// </summary>
		/// <param name="settings">Settings to initialize the user interface</param>
		/// <param name="varinfo">Variable information to initialize the user interface</param>
		public void Initialize(ICountsSettings settings, IVariableInfo varinfo)
		{
			// The settings view must be set up before any other member that reads ReportType or
			// SelectedDependentVariables.
			viewCountsSettings.Initialize(settings, varinfo);

			//Now update whether menu items are enabled
			tsbtSaveCounts.Enabled = this.ShowSaveResultsMenu;
			// The popup button needs data to show and no popup already open, so at most one popup
			// exists at a time.
			tsbtPopup.Enabled = this.ShowSaveResultsMenu && 
				(iPopupCount == 0);
		}

		/// <summary>
		/// Lets the user save the results to an Excel file, starting in the given folder
		/// </summary>
		/// <param name="strFolder">Folder the save dialog starts in</param>
		public void SaveResults(string strFolder)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = "Save as";
			dlg.Filter = "Microsoft Excel (*.xlsx)|*.xlsx";
			// There is no default branch, so any other report type leaves the suggested file name
			// blank.
			switch (this.ReportType)
			{
				case CountsReportType.OneWayFrequencies:
					dlg.FileName = "One Way Frequencies Report.xlsx";
					break;
				case CountsReportType.EffectsIVonDV:
					dlg.FileName = "IV Effects Report.xlsx";
					break;
				case CountsReportType.MostFreqCombo:
					dlg.FileName = "Most Frequent Combinations Report.xlsx";
					break;
			}
			dlg.InitialDirectory = strFolder;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				this.Cursor = Cursors.WaitCursor;
				viewCountsReport.SaveExcel(dlg.FileName);
				this.Cursor = Cursors.Default;

				//Ask if they'd like to view the file now
				if (File.Exists(dlg.FileName))
				{
					// The prompt appears only if the file is on disk after SaveExcel returns.
					if (MessageBox.Show("The file saved successfully.  Would you like to open it?",
						"Export successful",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// This opens the workbook with whatever program the shell associates with
						// .xlsx.
						Process.Start(dlg.FileName);
					}
				}
			}
		}

		/// <summary>
		/// Clears the reported results
		/// </summary>
		public void Clear()
		{
			// Button states are re-evaluated afterwards because the tab count may have changed.
			viewCountsReport.Clear();
			tsbtSaveCounts.Enabled = this.ShowSaveResultsMenu;
			tsbtPopup.Enabled = this.ShowSaveResultsMenu &&
				(iPopupCount == 0);
		}

		/// <summary>
		/// Prepares report results to be written to the grid.
		/// </summary>
		/// <param name="bAddTab">Whether to add a new tab to the report grid</param>
		/// <param name="strTabTitle">Title of the tab, if it's to be added</param>
		public void BeginWriting(bool bAddTab, string strTabTitle = "")
		{
			// Writing runs as BeginWriting, then Write, LineFeed and AddTab calls, then
			// FinishedWriting. Toolbar states are refreshed only at the end.
			viewCountsReport.BeginWriting(bAddTab, strTabTitle);
		}

		/// <summary>
		/// Writes an object along with its associated formatting
		/// </summary>
		/// <param name="obj">Object to write</param>
		/// <param name="alignment">Horizontal alignment, default = Near</param>
		/// <param name="fstyle">Font style, default = Regular</param>
		/// <param name="cstyle">Cell style information</param>
		public void Write(object obj, StringAlignment alignment = StringAlignment.Near, 
			FontStyle fstyle = FontStyle.Regular, BRASATEC.Analysis.ReportGridCellStyles cstyle = BRASATEC.Analysis.ReportGridCellStyles.None)
		{
			viewCountsReport.Write(obj, alignment, fstyle, cstyle);
		}

		/// <summary>
		/// Writes a single empty cell.
		/// </summary>
		public void Write()
		{
			viewCountsReport.Write();
		}

		/// <summary>
		/// Issues one or more line feeds.
		/// </summary>
		/// <param name="iNumLines">Number of lines to feed, default = 1</param>
		public void LineFeed(int iNumLines = 1)
		{
			viewCountsReport.LineFeed(iNumLines);
		}

		/// <summary>
		/// Adds a new tab to the report.
		/// </summary>
		/// <param name="strTitle">Title for the new tab</param>
		public void AddTab(string strTitle = "")
		{
			viewCountsReport.AddTab(strTitle);
		}

		/// <summary>
		/// Indicates that results writing has finished.
		/// </summary>
		public void FinishedWriting()
		{
			// Save and popup are enabled here rather than per cell, so they turn on only after a
			// whole run.
			viewCountsReport.FinishedWriting();

			//Now update whether menu items are enabled
			tsbtSaveCounts.Enabled = this.ShowSaveResultsMenu;
			tsbtPopup.Enabled = this.ShowSaveResultsMenu &&
				(iPopupCount == 0);
		}

		/// <summary>
		/// Fires when the user indicates a desire to see results in a popup window.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void tsbtPopup_Click(object sender, EventArgs e)
		{
			BRASATEC.Forms.MBC.CountsReportPopupForm f = 
				new BRASATEC.Forms.MBC.CountsReportPopupForm();
			// Closing the popup frees the single slot and re-enables the button if data is still
			// present.
			f.FormClosed += (s, fe) =>
			{
				iPopupCount -= 1;
				tsbtPopup.Enabled = this.ShowSaveResultsMenu &&
					(iPopupCount == 0);
			};
			// This guard keeps to one popup even if a click arrives while the button state is
			// stale.
			if (iPopupCount == 0)
			{
				// The count is raised before Show, so the button is disabled before the user can
				// click again.
				iPopupCount += 1;
				this.Cursor = Cursors.WaitCursor;
				// The popup fills its own ReportGrid once from the main grid at open time. Later
				// runs do not change it.
				f.Initialize(this.viewCountsReport);
				f.Show();
				this.Cursor = Cursors.Default;
			}
			tsbtPopup.Enabled = this.ShowSaveResultsMenu &&
				(iPopupCount == 0);
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show no decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision0_Click(object sender, EventArgs e)
		{
			// CheckOnClick has already toggled this item by now. Clicking the checked item would
			// uncheck it, and UpdatePrecisionMenu re-checks it.
			viewCountsReport.Precision = 0;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  1 decimal place of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision1_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 1;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  2 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision2_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 2;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  3 decimal place of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision3_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 3;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  4 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision4_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 4;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  5 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision5_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 5;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  6 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision6_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 6;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  7 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision7_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 7;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  8 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision8_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 8;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  9 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision9_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 9;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Fires when the user clicks the menu item to show  10 decimal places of accuracy.
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Event arguments</param>
		private void menuItemPrecision10_Click(object sender, EventArgs e)
		{
			viewCountsReport.Precision = 10;
			this.UpdatePrecisionMenu();
		}

		/// <summary>
		/// Updates the checked precision menu item
		/// </summary>
		private void UpdatePrecisionMenu()
		{
			// Exactly one item ends up checked when Precision is 0 to 10. With any other value,
			// none is.
			this.menuItemPrecision0.Checked = (viewCountsReport.Precision == 0);
			this.menuItemPrecision1.Checked = (viewCountsReport.Precision == 1);
			this.menuItemPrecision2.Checked = (viewCountsReport.Precision == 2);
			this.menuItemPrecision3.Checked = (viewCountsReport.Precision == 3);
			this.menuItemPrecision4.Checked = (viewCountsReport.Precision == 4);
			this.menuItemPrecision5.Checked = (viewCountsReport.Precision == 5);
			this.menuItemPrecision6.Checked = (viewCountsReport.Precision == 6);
			this.menuItemPrecision7.Checked = (viewCountsReport.Precision == 7);
			this.menuItemPrecision8.Checked = (viewCountsReport.Precision == 8);
			this.menuItemPrecision9.Checked = (viewCountsReport.Precision == 9);
			this.menuItemPrecision10.Checked = (viewCountsReport.Precision == 10);
		}
	}
}
