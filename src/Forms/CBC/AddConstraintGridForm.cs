/*
 * A dialog where the user types attribute and level constraints into a fixed grid of numbered
 * rows, one-based, and adds them to an IConstraintInfo. Initialize must supply the attribute and
 * constraint objects before the user edits the grid or presses Add, since both handlers read
 * AttributeInfo. Each cell change re-checks every row, tints bad cells and sets tooltips, and
 * enables Add only when at least one row is complete and no row has an error. On Add the rows are
 * read again and each accepted row becomes a level or sign constraint with zero-based indexes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.CBC;
using BRASATEC.Forms.Controls;

namespace BRASATEC.Forms.CBC {
	public class AddConstraintGridForm : Form {
		private Button btCancel;
		private Button btSave;
		private BRASATEC.Forms.Controls.DataGridView gridConstraints;
		private DataGridViewNumericTextBoxColumn colAtt;
		private DataGridViewNumericTextBoxColumn colLevel1;
		private DataGridViewNumericTextBoxColumn colLevel2;

		private IAttributeInfo AttributeInfo;
		private IConstraintInfo ConstraintInfo;

		/// <summary>
		/// True while the grid is being built or resized, so that CellValueChanged returns at once;
		/// in the constructor AttributeInfo is still null.
		/// </summary>
		private bool bInitializing = false;

		private Color colorError = Color.FromArgb(255, 238, 238);
		private Color colorNormal = Color.White;

		public AddConstraintGridForm() {
			bInitializing = true;
			InitializeComponent();
			bInitializing = false;

			// Error cells are reset to this colour, so taking the grid's own default keeps
			// corrected cells looking like untouched ones.
			colorNormal = gridConstraints.DefaultCellStyle.BackColor;
		}

		public void Initialize(IAttributeInfo attributes, IConstraintInfo constraints) {
			AttributeInfo = attributes;
			ConstraintInfo = constraints;
		}

		private void AddConstraintGridForm_Load(object sender, EventArgs e) {
			bInitializing = true;
			// Users cannot add or delete rows, so these 100 rows limit how many constraints one
			// dialog can add.
			gridConstraints.RowCount = 100;
			bInitializing = false;
		}

		/// <summary>
		/// Rows that fail a range check are skipped here without a message; validation keeps Add
		/// disabled while any row shows an error.
		/// </summary>
		private void btSave_Click(object sender, EventArgs e) {
			int notZero = AttributeInfo.AttributeCount;
			for(int i = 0; i < gridConstraints.RowCount; i++){
				int att = -1;
				int lvl1 = -1;
				int lvl2 = -1;

				// A blank or DBNull cell becomes int.MinValue, which marks the cell as empty in
				// the checks below.
				if(gridConstraints[0, i].Value != null && !DBNull.Value.Equals(gridConstraints[0, i].Value)) {
					att = Convert.ToInt32(gridConstraints[0, i].Value);
				}
				else {
					att = int.MinValue;
				}

				if(gridConstraints[1, i].Value != null && !DBNull.Value.Equals(gridConstraints[1, i].Value)) {
					lvl1 = Convert.ToInt32(gridConstraints[1, i].Value);
				}
				else {
					lvl1 = int.MinValue;
				}

				if(gridConstraints[2, i].Value != null && !DBNull.Value.Equals(gridConstraints[2, i].Value)) {
					lvl2 = Convert.ToInt32(gridConstraints[2, i].Value);
				}
				else {
					lvl2 = int.MinValue;
				}

				// Rows with all three cells empty are ignored.
				if(att != int.MinValue || lvl1 != int.MinValue || lvl2 != int.MinValue) {
					if(att >= 1 && att <= notZero) {
						AttributeCodingMethod cdMet = AttributeInfo.GetAttributeCodingMethod(att - 1);
						
						if(cdMet == AttributeCodingMethod.Categorical) {
							int numLevels = AttributeInfo.GetAttributeLevelCount(att - 1);
							// Example: attribute 2 is categorical with 4 levels and the row is 2,
							// 1, 3; this adds AddLevelConstraint(1, 0, 2).
							if(lvl1 >= 1 && lvl1 <= numLevels && lvl2 >= 1 && lvl2 <= numLevels) {
								ConstraintInfo.AddLevelConstraint(att - 1, lvl1 - 1, lvl2 - 1);
							}
						}
						else if(cdMet == AttributeCodingMethod.Monotone || cdMet == AttributeCodingMethod.Linear) {
							// Monotone and linear rows ignore the other level; only the sign of the
							// preferred level matters, so -1 asks for a negative effect and 0 or
							// any positive value asks for a positive one.
							if(lvl1 < 0) {
								ConstraintInfo.AddLinearZeroConstraint(att - 1, ConstraintComparator.LessThan);
							}
							else {
								ConstraintInfo.AddLinearZeroConstraint(att - 1, ConstraintComparator.GreaterThan);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Re-validates the whole grid on any edit, because a row's state does not depend on which
		/// cell changed and errors elsewhere must still block Add.
		/// </summary>
		private void gridConstraints_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			if(bInitializing) { return; }

			bool bSomething = false;
			bool bErrors = false;

			int notZero = AttributeInfo.AttributeCount;
			for(int i = 0; i < gridConstraints.RowCount; i++) {
				int att = -1;
				int lvl1 = -1;
				int lvl2 = -1;

				if(gridConstraints[0, i].Value != null && !DBNull.Value.Equals(gridConstraints[0, i].Value)) {
					att = Convert.ToInt32(gridConstraints[0, i].Value);
				}
				else {
					att = int.MinValue;
				}

				if(gridConstraints[1, i].Value != null && !DBNull.Value.Equals(gridConstraints[1, i].Value)) {
					lvl1 = Convert.ToInt32(gridConstraints[1, i].Value);
				}
				else {
					lvl1 = int.MinValue;
				}

				if(gridConstraints[2, i].Value != null && !DBNull.Value.Equals(gridConstraints[2, i].Value)) {
					lvl2 = Convert.ToInt32(gridConstraints[2, i].Value);
				}
				else {
					lvl2 = int.MinValue;
				}

				// Styles are cleared before checking so that an error the user has corrected does
				// not stay marked.
				gridConstraints[0, i].Style.BackColor = colorNormal;
				gridConstraints[0, i].ToolTipText = string.Empty;
				gridConstraints[1, i].Style.BackColor = colorNormal;
				gridConstraints[1, i].ToolTipText = string.Empty;
				gridConstraints[2, i].Style.BackColor = colorNormal;
				gridConstraints[2, i].ToolTipText = string.Empty;

				if(att != int.MinValue || lvl1 != int.MinValue || lvl2 != int.MinValue) {

					bool bThis = true;

					// With attributes numbered 1 to 5, an attribute of 9, or an empty attribute
					// when a level is filled in, marks column 0 as an error.
					if(att != int.MinValue) {
						if(att < 1 || att > notZero) {
							gridConstraints[0, i].Style.BackColor = colorError;
							gridConstraints[0, i].ToolTipText = string.Format("The attribute index should be between 1 and {0}", notZero);
							bErrors = true;
							bThis = false;
						}
					}
					else {
						if(lvl1 != int.MinValue || lvl2 != int.MinValue) {
							gridConstraints[0, i].Style.BackColor = colorError;
							gridConstraints[0, i].ToolTipText = "The attribute index cannot be empty.";
							bErrors = true;
							bThis = false;
						}
					}

					// Only categorical attributes limit the level range; for other coding methods
					// any number is accepted, including negatives for the sign.
					if(lvl1 != int.MinValue) {
						if(att >= 1 && att <= notZero) {
							AttributeCodingMethod cdMet = AttributeInfo.GetAttributeCodingMethod(att - 1);
							if(cdMet == AttributeCodingMethod.Categorical) {
								int numLevels = AttributeInfo.GetAttributeLevelCount(att - 1);
								if(lvl1 < 1 || lvl1 > numLevels) {
									gridConstraints[1, i].Style.BackColor = colorError;
									gridConstraints[1, i].ToolTipText = string.Format("The level index should be between 1 and {0}", numLevels);
									bErrors = true;
									bThis = false;
								}
							}
						}
					}
					else if(att >= 1 && att <= notZero) {
						gridConstraints[1, i].Style.BackColor = colorError;
						gridConstraints[1, i].ToolTipText = "The level index cannot be empty.";
						bErrors = true;
						bThis = false;
					}

					if(lvl2 != int.MinValue) {
						if(att >= 1 && att <= notZero) {
							AttributeCodingMethod cdMet = AttributeInfo.GetAttributeCodingMethod(att - 1);
							if(cdMet == AttributeCodingMethod.Categorical) {
								int numLevels = AttributeInfo.GetAttributeLevelCount(att - 1);
								if(lvl2 < 1 || lvl2 > numLevels) {
									gridConstraints[2, i].Style.BackColor = colorError;
									gridConstraints[2, i].ToolTipText = string.Format("The level index should be between 1 and {0}", numLevels);
									bErrors = true;
									bThis = false;
								}
							}
						}
					}
					else if(att >= 1 && att <= notZero) {
						AttributeCodingMethod cdMet = AttributeInfo.GetAttributeCodingMethod(att - 1);
						if(cdMet == AttributeCodingMethod.Categorical) {
							gridConstraints[2, i].Style.BackColor = colorError;
							gridConstraints[2, i].ToolTipText = "The level index cannot be empty.";
							bErrors = true;
							bThis = false;
						}
					}

					// A row counts as content only if it passed every check.
					bSomething |= bThis;
				}
			}

			// Example: one row 1, 2, 3 that passes and another row 9 with empty levels; bSomething
			// is true, but bErrors keeps Add disabled.
			btSave.Enabled = bSomething && !bErrors;
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets layout and wires the Add click, grid CellValueChanged and Load handlers; Add
		/// returns DialogResult.OK and Cancel returns DialogResult.Cancel. The preferred-level
		/// column is the only one not set AllowNegative = false, so -1 can be typed for a negative
		/// sign constraint.
		/// </summary>
		private void InitializeComponent() {
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.btCancel = new System.Windows.Forms.Button();
			this.btSave = new System.Windows.Forms.Button();
			this.gridConstraints = new BRASATEC.Forms.Controls.DataGridView();
			this.colAtt = new BRASATEC.Forms.Controls.DataGridViewNumericTextBoxColumn();
			this.colLevel1 = new BRASATEC.Forms.Controls.DataGridViewNumericTextBoxColumn();
			this.colLevel2 = new BRASATEC.Forms.Controls.DataGridViewNumericTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.gridConstraints)).BeginInit();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(301, 291);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(72, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// btSave
			// 
			this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btSave.Location = new System.Drawing.Point(223, 291);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(72, 23);
			this.btSave.TabIndex = 1;
			this.btSave.Text = "Add";
			this.btSave.UseVisualStyleBackColor = true;
			this.btSave.Click += new System.EventHandler(this.btSave_Click);
			// 
			// gridConstraints
			// 
			this.gridConstraints.AllowUserToAddRows = false;
			this.gridConstraints.AllowUserToDeleteRows = false;
			this.gridConstraints.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.gridConstraints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridConstraints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAtt,
            this.colLevel1,
            this.colLevel2});
			this.gridConstraints.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
			this.gridConstraints.EnableHeadersVisualStyles = false;
			this.gridConstraints.GridColor = System.Drawing.SystemColors.Control;
			this.gridConstraints.Location = new System.Drawing.Point(12, 12);
			this.gridConstraints.Name = "gridConstraints";
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridConstraints.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridConstraints.RowHeadersWidth = 50;
			this.gridConstraints.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.gridConstraints.ShowEditingIcon = false;
			this.gridConstraints.Size = new System.Drawing.Size(370, 265);
			this.gridConstraints.TabIndex = 0;
			this.gridConstraints.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridConstraints_CellValueChanged);
			// 
			// colAtt
			// 
			this.colAtt.AllowDecimal = false;
			this.colAtt.AllowNegative = false;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.colAtt.DefaultCellStyle = dataGridViewCellStyle2;
			this.colAtt.FillWeight = 1F;
			this.colAtt.HeaderText = "Attribute";
			this.colAtt.Locale = new System.Globalization.CultureInfo("en-US");
			this.colAtt.Name = "colAtt";
			this.colAtt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colLevel1
			// 
			this.colLevel1.AllowDecimal = false;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.colLevel1.DefaultCellStyle = dataGridViewCellStyle3;
			this.colLevel1.FillWeight = 1F;
			this.colLevel1.HeaderText = "Preferred Level";
			this.colLevel1.Locale = new System.Globalization.CultureInfo("en-US");
			this.colLevel1.Name = "colLevel1";
			this.colLevel1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colLevel2
			// 
			this.colLevel2.AllowDecimal = false;
			this.colLevel2.AllowNegative = false;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.colLevel2.DefaultCellStyle = dataGridViewCellStyle4;
			this.colLevel2.FillWeight = 1F;
			this.colLevel2.HeaderText = "Other Level";
			this.colLevel2.Locale = new System.Globalization.CultureInfo("en-US");
			this.colLevel2.Name = "colLevel2";
			this.colLevel2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// AddConstraintGridForm
			// 
			this.AcceptButton = this.btSave;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(394, 326);
			this.Controls.Add(this.gridConstraints);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btSave);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddConstraintGridForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Constraints";
			this.Load += new System.EventHandler(this.AddConstraintGridForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridConstraints)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
