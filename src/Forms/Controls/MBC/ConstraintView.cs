using System;
using System.Windows.Forms;

using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
	public partial class ConstraintView : UserControl
	{
		#region Member Variables

		/// <summary>
		/// The constraint information for the data file.
		/// </summary>
		private IConstraintInfo ConstraintInfo;

		/// <summary>
		/// The model provider.
		/// </summary>
		private IConstraintDataProvider DataProvider;

		/// <summary>
		/// The variable information for the data file.
		/// </summary>
		private IVariableInfo VariableInfo;

		/// <summary>
		/// Global Application settings
		/// </summary>
		private BRASATEC.Application.IApplicationSettings AppSettings;

		#endregion

		#region Creation and Destruction
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ConstraintView"/> class.
		/// </summary>
		public ConstraintView()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Initializes the specified constraint component.
		/// </summary>
		/// <param name="constraints">The constraint information.</param>
		/// <param name="dataprovider">The constraint data provider.</param>
		/// <param name="varinfo">The variable information.</param>
		/// <param name="appsettings">The application settings.</param>
		public void Initialize(IConstraintInfo constraints, IConstraintDataProvider dataprovider, IVariableInfo varinfo, BRASATEC.Application.IApplicationSettings appsettings)
		{
			try
			{
				// Save pointers
				ConstraintInfo = constraints;
				// The fields are set before PopulateConstraints, which reads them.
				DataProvider = dataprovider;
				DataProvider.ModelChanged += DataProvider_ModelChanged;
				VariableInfo = varinfo;
				AppSettings = appsettings;

				// Populate the list of constraints
				PopulateConstraints();
			}
			catch { }
		}
		
		#endregion

		#region Event Handling

		/// <summary>
		/// Occurs when the online help is requested.
		/// </summary>
		public event EventHandler OnlineHelpRequested;

		#endregion

		#region Page Controls

		/// <summary>
		/// Handles the SelectedIndexChanged event of the listBoxConstraints control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void listBoxConstraints_SelectedIndexChanged(object sender, EventArgs e)
		{ tsbtRemove.Enabled = (listBoxConstraints.SelectedIndices.Count > 0); }

		/// <summary>
		/// Handles the Click event of the tsbtAdd control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void tsbtAdd_Click(object sender, EventArgs e)
		{
			BRASATEC.Forms.MBC.AddConstraintForm frmAdd = new BRASATEC.Forms.MBC.AddConstraintForm();
			AppSettings.FormStateManager.Attach(frmAdd);
			frmAdd.Initialize(ConstraintInfo, DataProvider, VariableInfo);
			// The handler is attached to this dialog only, so the list refreshes after each
			// constraint added there.
			frmAdd.ConstraintAdded += (o, arg) => { PopulateConstraints(); };
			frmAdd.ShowDialog(this);
		}

		/// <summary>
		/// Handles the Click event of the tsbtRemove control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void tsbtRemove_Click(object sender, EventArgs e)
		{
			if (listBoxConstraints.SelectedIndices.Count > 0)
			{
				// Answering No leaves every constraint in place.
				if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the selected constraint(s)?", "Remove Constraints", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) { return; }
				// SelectedIndices is ascending, so removal runs from the last selected index down.
				// Removing lower ones first would shift the later ones: with 1 and 3 selected,
				// removing 1 first would move the constraint at 3 to 2. The list box is not
				// refreshed until afterwards, so the selection stays stable meanwhile.
				for (int c = listBoxConstraints.SelectedIndices.Count - 1; c >= 0; c--) { ConstraintInfo.RemoveConstraint(listBoxConstraints.SelectedIndices[c]); }
				PopulateConstraints();
			}
		}

		/// <summary>
		/// Handles the ModelChanged event of the DataProvider control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void DataProvider_ModelChanged(object sender, EventArgs e)
		{
			bool bUpdate = false;

			// Walks backwards so that RemoveConstraint(c) only shifts constraints already checked.
			for (int c = ConstraintInfo.ConstraintCount - 1; c >= 0; c--)
			{
				bool bRemoveConstraint = false;
				Constraint cur = ConstraintInfo.GetConstraint(c);
				
				// Check for an invalid part-worth constraints
				if (cur is PartWorthConstraint)
				{ 
					PartWorthConstraint pwc = cur as PartWorthConstraint;
					// A part-worth constraint is kept only if its variable is in the model and
					// coded part-worth.
					if (!DataProvider.ContainsVariableSpec(pwc.Variable)) { bRemoveConstraint = true; }
					else { if (DataProvider.GetVariableSpecCoding(pwc.Variable) != AttributeCodingMethod.PartWorth) { bRemoveConstraint = true; } }
				}

				// Check for an invalid zero linear constraints
				if (cur is LinearZeroConstraint)
				{
					LinearZeroConstraint lzc = cur as LinearZeroConstraint;
					// A linear constraint is dropped when its variable has left the model or is
					// now part-worth.
					if (!DataProvider.ContainsVariableSpec(lzc.Variable)) { bRemoveConstraint = true; }
					else if ((DataProvider.GetVariableSpecCoding(lzc.Variable) == AttributeCodingMethod.PartWorth)) { bRemoveConstraint = true; }
				}
				
				// Check for an invalid two linear constraints
				if (cur is TwoLinearsConstraint)
				{
					TwoLinearsConstraint tlc = cur as TwoLinearsConstraint;
					// A two-linears constraint is dropped if either variable fails that same test.
					if (!DataProvider.ContainsVariableSpec(tlc.Variable1)) { bRemoveConstraint = true; }
					else if ((DataProvider.GetVariableSpecCoding(tlc.Variable1) == AttributeCodingMethod.PartWorth)) { bRemoveConstraint = true; }
					if (!DataProvider.ContainsVariableSpec(tlc.Variable2)) { bRemoveConstraint = true; }
					else if ((DataProvider.GetVariableSpecCoding(tlc.Variable2) == AttributeCodingMethod.PartWorth)) { bRemoveConstraint = true; }
				}

				// Remove the constraint if it needs to be
				if (bRemoveConstraint)
				{
					ConstraintInfo.RemoveConstraint(c);
					bUpdate = true;
				}
			}

			// The list is rebuilt only when something was removed.
			if (bUpdate)
			{
				PopulateConstraints();
			}
		}

		/// <summary>
		/// Populates the list of constraints.
		/// </summary>
		private void PopulateConstraints()
		{
			listBoxConstraints.Items.Clear();
			for (int iCon = 0; iCon < ConstraintInfo.ConstraintCount; iCon++) { Constraint cur = ConstraintInfo.GetConstraint(iCon); listBoxConstraints.Items.Add(cur.ToString(VariableInfo, DataProvider)); }
			// Clearing the items leaves nothing selected, and calling the handler disables the
			// Remove button to match.
			listBoxConstraints_SelectedIndexChanged(this, EventArgs.Empty);
		}
		
		#endregion      

		#region Keyboard Handlers

		/// <summary>
		/// Handles the KeyUp event of the ConstraintView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
		private void ConstraintView_KeyUp(object sender, KeyEventArgs e)
		{
			// F1 is marked handled even when nobody subscribes to OnlineHelpRequested.
			if (e.KeyCode == Keys.F1) { if (OnlineHelpRequested != null) { OnlineHelpRequested(this, EventArgs.Empty); } e.Handled = true; }
		}
		
		#endregion
	}
}
