namespace BRASATEC.Forms.Controls.MBC
{
	partial class SubModelGrid
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private FarPoint.Win.Spread.FpSpread gridModel;
		private FarPoint.Win.Spread.SheetView sheetModel;
		private System.Windows.Forms.Label lblNote;
		private System.Windows.Forms.ContextMenuStrip menuCoding;
		private System.Windows.Forms.ToolStrip toolStripActions;
		private System.Windows.Forms.ToolStripSplitButton tsbtAdd;
		private System.Windows.Forms.ToolStripMenuItem menuAddAllLinear;
		private System.Windows.Forms.ToolStripMenuItem menuAddAllPartWorth;
		private System.Windows.Forms.ToolStripButton tsbtCollapse;
		private System.Windows.Forms.ToolStripButton tsbtPreview;
		private System.Windows.Forms.ToolStripButton tsbtExport;
		private System.Windows.Forms.ToolStripButton tsbtUp;
		private System.Windows.Forms.ToolStripButton tsbtDown;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton tsbtCheckAll;
		private System.Windows.Forms.ToolStripButton tsbtUncheckAll;
		private System.Windows.Forms.ToolStripSplitButton tsbtRemove;
		private System.Windows.Forms.ToolStripMenuItem menuItemRemoveAllRows;
		private System.Windows.Forms.ToolStripMenuItem menuItemRemoveEmptyRows;
		private System.Windows.Forms.TableLayoutPanel table;
		private System.Windows.Forms.ToolStripMenuItem menuPartWorth;
		private System.Windows.Forms.ToolStripMenuItem menuLinear;
		private System.Windows.Forms.ToolStripMenuItem menuLoglinear;
		private System.Windows.Forms.ToolStripMenuItem menuExcluded;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer2 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer2 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer3 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer3 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer1 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer1 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer6 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer6 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer7 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer7 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer4 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer4 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer5 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer5 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer8 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer8 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer9 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer9 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer10 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer10 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer11 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
			FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer11 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
			FarPoint.Win.Spread.DefaultFocusIndicatorRenderer defaultFocusIndicatorRenderer = new FarPoint.Win.Spread.DefaultFocusIndicatorRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle = new FarPoint.Win.Spread.NamedStyle("HeaderDefault");
			FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle("RowHeaderDefault");
			FarPoint.Win.Spread.NamedStyle namedStyle3 = new FarPoint.Win.Spread.NamedStyle("CornerDefault");
			FarPoint.Win.Spread.CellType.CornerRenderer cornerRenderer = new FarPoint.Win.Spread.CellType.CornerRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle4 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
			FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
			FarPoint.Win.Spread.SpreadSkin Skin1 = new FarPoint.Win.Spread.SpreadSkin();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer2 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer3 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType1 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType2 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCellType1 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubModelGrid));
			this.gridModel = new FarPoint.Win.Spread.FpSpread();
			this.menuCoding = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuPartWorth = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLinear = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLoglinear = new System.Windows.Forms.ToolStripMenuItem();
			this.menuExcluded = new System.Windows.Forms.ToolStripMenuItem();
			this.sheetModel = new FarPoint.Win.Spread.SheetView();
			this.lblNote = new System.Windows.Forms.Label();
			this.toolStripActions = new System.Windows.Forms.ToolStrip();
			this.tsbtAdd = new System.Windows.Forms.ToolStripSplitButton();
			this.menuAddAllLinear = new System.Windows.Forms.ToolStripMenuItem();
			this.menuAddAllPartWorth = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtRemove = new System.Windows.Forms.ToolStripSplitButton();
			this.menuItemRemoveAllRows = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemRemoveEmptyRows = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtUp = new System.Windows.Forms.ToolStripButton();
			this.tsbtDown = new System.Windows.Forms.ToolStripButton();
			this.tsbtCheckAll = new System.Windows.Forms.ToolStripButton();
			this.tsbtUncheckAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbtCollapse = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbtPreview = new System.Windows.Forms.ToolStripButton();
			this.tsbtExport = new System.Windows.Forms.ToolStripButton();
			this.table = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.gridModel)).BeginInit();
			this.menuCoding.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sheetModel)).BeginInit();
			this.toolStripActions.SuspendLayout();
			this.table.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnHeaderRenderer2
			// 
			columnHeaderRenderer2.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderRenderer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeaderRenderer2.ForeColor = System.Drawing.SystemColors.ControlText;
			columnHeaderRenderer2.Name = "columnHeaderRenderer2";
			columnHeaderRenderer2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			columnHeaderRenderer2.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer2
			// 
			rowHeaderRenderer2.BackColor = System.Drawing.SystemColors.Control;
			rowHeaderRenderer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeaderRenderer2.ForeColor = System.Drawing.SystemColors.ControlText;
			rowHeaderRenderer2.Name = "rowHeaderRenderer2";
			rowHeaderRenderer2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			rowHeaderRenderer2.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer3
			// 
			columnHeaderRenderer3.Name = "columnHeaderRenderer3";
			columnHeaderRenderer3.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer3
			// 
			rowHeaderRenderer3.Name = "rowHeaderRenderer3";
			rowHeaderRenderer3.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer1
			// 
			columnHeaderRenderer1.Name = "columnHeaderRenderer1";
			columnHeaderRenderer1.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer1
			// 
			rowHeaderRenderer1.Name = "rowHeaderRenderer1";
			rowHeaderRenderer1.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer6
			// 
			columnHeaderRenderer6.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderRenderer6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeaderRenderer6.ForeColor = System.Drawing.SystemColors.ControlText;
			columnHeaderRenderer6.Name = "columnHeaderRenderer6";
			columnHeaderRenderer6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			columnHeaderRenderer6.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer6
			// 
			rowHeaderRenderer6.BackColor = System.Drawing.SystemColors.Control;
			rowHeaderRenderer6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeaderRenderer6.ForeColor = System.Drawing.SystemColors.ControlText;
			rowHeaderRenderer6.Name = "rowHeaderRenderer6";
			rowHeaderRenderer6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			rowHeaderRenderer6.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer7
			// 
			columnHeaderRenderer7.Name = "columnHeaderRenderer7";
			columnHeaderRenderer7.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer7
			// 
			rowHeaderRenderer7.Name = "rowHeaderRenderer7";
			rowHeaderRenderer7.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer4
			// 
			columnHeaderRenderer4.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderRenderer4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeaderRenderer4.ForeColor = System.Drawing.SystemColors.ControlText;
			columnHeaderRenderer4.Name = "columnHeaderRenderer4";
			columnHeaderRenderer4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			columnHeaderRenderer4.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer4
			// 
			rowHeaderRenderer4.BackColor = System.Drawing.SystemColors.Control;
			rowHeaderRenderer4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeaderRenderer4.ForeColor = System.Drawing.SystemColors.ControlText;
			rowHeaderRenderer4.Name = "rowHeaderRenderer4";
			rowHeaderRenderer4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			rowHeaderRenderer4.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer5
			// 
			columnHeaderRenderer5.Name = "columnHeaderRenderer5";
			columnHeaderRenderer5.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer5
			// 
			rowHeaderRenderer5.Name = "rowHeaderRenderer5";
			rowHeaderRenderer5.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer8
			// 
			columnHeaderRenderer8.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderRenderer8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeaderRenderer8.ForeColor = System.Drawing.SystemColors.ControlText;
			columnHeaderRenderer8.Name = "columnHeaderRenderer8";
			columnHeaderRenderer8.RightToLeft = System.Windows.Forms.RightToLeft.No;
			columnHeaderRenderer8.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer8
			// 
			rowHeaderRenderer8.BackColor = System.Drawing.SystemColors.Control;
			rowHeaderRenderer8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeaderRenderer8.ForeColor = System.Drawing.SystemColors.ControlText;
			rowHeaderRenderer8.Name = "rowHeaderRenderer8";
			rowHeaderRenderer8.RightToLeft = System.Windows.Forms.RightToLeft.No;
			rowHeaderRenderer8.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer9
			// 
			columnHeaderRenderer9.Name = "columnHeaderRenderer9";
			columnHeaderRenderer9.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer9
			// 
			rowHeaderRenderer9.Name = "rowHeaderRenderer9";
			rowHeaderRenderer9.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer10
			// 
			columnHeaderRenderer10.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderRenderer10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeaderRenderer10.ForeColor = System.Drawing.SystemColors.ControlText;
			columnHeaderRenderer10.Name = "columnHeaderRenderer10";
			columnHeaderRenderer10.RightToLeft = System.Windows.Forms.RightToLeft.No;
			columnHeaderRenderer10.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer10
			// 
			rowHeaderRenderer10.BackColor = System.Drawing.SystemColors.Control;
			rowHeaderRenderer10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeaderRenderer10.ForeColor = System.Drawing.SystemColors.ControlText;
			rowHeaderRenderer10.Name = "rowHeaderRenderer10";
			rowHeaderRenderer10.RightToLeft = System.Windows.Forms.RightToLeft.No;
			rowHeaderRenderer10.TextRotationAngle = 0;
			// 
			// columnHeaderRenderer11
			// 
			columnHeaderRenderer11.Name = "columnHeaderRenderer11";
			columnHeaderRenderer11.TextRotationAngle = 0;
			// 
			// rowHeaderRenderer11
			// 
			rowHeaderRenderer11.Name = "rowHeaderRenderer11";
			rowHeaderRenderer11.TextRotationAngle = 0;
			// 
			// gridModel
			// 
			this.gridModel.AccessibleDescription = "gridModel, Sheet1, Row 0, Column 0, ";
			this.gridModel.AllowUserZoom = false;
			this.gridModel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.gridModel.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.gridModel.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.gridModel.ContextMenuStrip = this.menuCoding;
			this.gridModel.FocusRenderer = defaultFocusIndicatorRenderer;
			this.gridModel.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.gridModel.HorizontalScrollBar.Name = "";
			this.gridModel.HorizontalScrollBar.Renderer = defaultScrollBarRenderer;
			this.gridModel.HorizontalScrollBar.TabIndex = 30;
			this.gridModel.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.gridModel.Location = new System.Drawing.Point(0, 0);
			this.gridModel.Margin = new System.Windows.Forms.Padding(0);
			this.gridModel.Name = "gridModel";
			namedStyle.BackColor = System.Drawing.SystemColors.Control;
			namedStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			namedStyle.Renderer = columnHeaderRenderer11;
			namedStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle2.BackColor = System.Drawing.SystemColors.Control;
			namedStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle2.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle2.NoteIndicatorColor = System.Drawing.Color.Red;
			namedStyle2.Renderer = rowHeaderRenderer11;
			namedStyle2.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle3.BackColor = System.Drawing.SystemColors.Control;
			namedStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle3.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle3.NoteIndicatorColor = System.Drawing.Color.Red;
			namedStyle3.Renderer = cornerRenderer;
			namedStyle3.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle4.BackColor = System.Drawing.SystemColors.Window;
			namedStyle4.CellType = generalCellType;
			namedStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			namedStyle4.NoteIndicatorColor = System.Drawing.Color.Red;
			namedStyle4.Renderer = generalCellType;
			this.gridModel.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
            namedStyle,
            namedStyle2,
            namedStyle3,
            namedStyle4});
			this.gridModel.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.gridModel.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Rows;
			this.gridModel.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sheetModel});
			this.gridModel.Size = new System.Drawing.Size(800, 456);
			Skin1.ColumnFooterDefaultStyle = namedStyle;
			Skin1.ColumnHeaderDefaultStyle = namedStyle;
			Skin1.CornerDefaultStyle = namedStyle3;
			Skin1.DefaultStyle = namedStyle4;
			Skin1.FocusRenderer = defaultFocusIndicatorRenderer;
			Skin1.Name = "CustomSkin1";
			Skin1.RowHeaderDefaultStyle = namedStyle2;
			Skin1.ScrollBarRenderer = defaultScrollBarRenderer2;
			Skin1.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
			this.gridModel.Skin = Skin1;
			this.gridModel.TabIndex = 3;
			this.gridModel.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.gridModel.VerticalScrollBar.Name = "";
			this.gridModel.VerticalScrollBar.Renderer = defaultScrollBarRenderer3;
			this.gridModel.VerticalScrollBar.TabIndex = 31;
			this.gridModel.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.gridModel.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.gridModel_ButtonClicked);
			this.gridModel.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.gridModel_EditChange);
			this.gridModel.SetViewportLeftColumn(0, 0, 3);
			this.gridModel.SetActiveViewport(0, 0, -1);
			// 
			// menuCoding
			// 
			this.menuCoding.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPartWorth,
            this.menuLinear,
            this.menuLoglinear,
            this.menuExcluded});
			this.menuCoding.Name = "menuCoding";
			this.menuCoding.Size = new System.Drawing.Size(239, 92);
			// 
			// menuPartWorth
			// 
			this.menuPartWorth.Name = "menuPartWorth";
			this.menuPartWorth.Size = new System.Drawing.Size(238, 22);
			this.menuPartWorth.Text = "Set selected rows to Part Worth";
			this.menuPartWorth.Click += new System.EventHandler(this.menuPartWorth_Click);
			// 
			// menuLinear
			// 
			this.menuLinear.Name = "menuLinear";
			this.menuLinear.Size = new System.Drawing.Size(238, 22);
			this.menuLinear.Text = "Set selected rows to Linear";
			this.menuLinear.Click += new System.EventHandler(this.menuLinear_Click);
			// 
			// menuLoglinear
			// 
			this.menuLoglinear.Name = "menuLoglinear";
			this.menuLoglinear.Size = new System.Drawing.Size(238, 22);
			this.menuLoglinear.Text = "Set selected rows to Log-linear";
			this.menuLoglinear.Click += new System.EventHandler(this.menuLoglinear_Click);
			// 
			// menuExcluded
			// 
			this.menuExcluded.Name = "menuExcluded";
			this.menuExcluded.Size = new System.Drawing.Size(238, 22);
			this.menuExcluded.Text = "Set selected rows to Excluded";
			this.menuExcluded.Click += new System.EventHandler(this.menuExcluded_Click);
			// 
			// sheetModel
			// 
			this.sheetModel.Reset();
			this.sheetModel.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			this.sheetModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sheetModel.ColumnCount = 4;
			this.sheetModel.ColumnHeader.RowCount = 2;
			this.sheetModel.RowCount = 1;
			this.sheetModel.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Classic;
			this.sheetModel.AutoCalculation = false;
			this.sheetModel.Cells.Get(0, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sheetModel.Cells.Get(0, 1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.Cells.Get(0, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sheetModel.Cells.Get(0, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.Cells.Get(0, 3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sheetModel.Cells.Get(0, 3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.ColumnFooter.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sheetModel.ColumnFooter.DefaultStyle.Parent = "HeaderDefault";
			this.sheetModel.ColumnFooter.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sheetModel.ColumnFooterSheetCornerStyle.Parent = "HeaderDefault";
			this.sheetModel.ColumnHeader.AutoText = FarPoint.Win.Spread.HeaderAutoText.Blank;
			this.sheetModel.ColumnHeader.Cells.Get(0, 1).ColumnSpan = 2;
			this.sheetModel.ColumnHeader.Cells.Get(0, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sheetModel.ColumnHeader.Cells.Get(0, 1).Value = "Select Independent Variables";
			this.sheetModel.ColumnHeader.Cells.Get(0, 1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.ColumnHeader.Cells.Get(0, 3).Value = "Predicting Categories of Dependent Variable";
			this.sheetModel.ColumnHeader.Cells.Get(1, 1).Value = "Independent Variables";
			this.sheetModel.ColumnHeader.Cells.Get(1, 2).Value = "Coding";
			this.sheetModel.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sheetModel.ColumnHeader.DefaultStyle.Parent = "HeaderDefault";
			this.sheetModel.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.ColumnHeader.Rows.Get(1).Height = 35F;
			this.sheetModel.Columns.Get(0).Visible = false;
			comboBoxCellType1.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			this.sheetModel.Columns.Get(1).CellType = comboBoxCellType1;
			this.sheetModel.Columns.Get(1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sheetModel.Columns.Get(1).Label = "Independent Variables";
			this.sheetModel.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.Columns.Get(1).Width = 148F;
			this.sheetModel.Columns.Get(2).BackColor = System.Drawing.SystemColors.Window;
			comboBoxCellType2.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			comboBoxCellType2.Items = new string[] {
        "Part Worth",
        "Linear",
        "Log-linear"};
			this.sheetModel.Columns.Get(2).CellType = comboBoxCellType2;
			this.sheetModel.Columns.Get(2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sheetModel.Columns.Get(2).Label = "Coding";
			this.sheetModel.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.Columns.Get(2).Width = 100F;
			this.sheetModel.Columns.Get(3).CellType = checkBoxCellType1;
			this.sheetModel.Columns.Get(3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sheetModel.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sheetModel.Columns.Get(3).Width = 218F;
			this.sheetModel.FrozenColumnCount = 3;
			this.sheetModel.RowHeader.Columns.Default.Resizable = false;
			this.sheetModel.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sheetModel.RowHeader.DefaultStyle.Parent = "HeaderDefault";
			this.sheetModel.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.sheetModel.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sheetModel.SheetCornerStyle.Parent = "HeaderDefault";
			this.sheetModel.ShowRowSelector = true;
			this.sheetModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// lblNote
			// 
			this.lblNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNote.AutoSize = true;
			this.lblNote.ForeColor = System.Drawing.Color.Blue;
			this.lblNote.Location = new System.Drawing.Point(3, 459);
			this.lblNote.Margin = new System.Windows.Forms.Padding(3);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(569, 13);
			this.lblNote.TabIndex = 5;
			this.lblNote.Text = "Note: Select multiple categories per row for generic effects.  Check one category" +
    " per row for alternative-specific effects.";
			// 
			// toolStripActions
			// 
			this.toolStripActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtAdd,
            this.tsbtRemove,
            this.tsbtUp,
            this.tsbtDown,
            this.tsbtCheckAll,
            this.tsbtUncheckAll,
            this.toolStripSeparator1,
            this.tsbtCollapse,
            this.toolStripSeparator2,
            this.tsbtPreview,
            this.tsbtExport});
			this.toolStripActions.Location = new System.Drawing.Point(0, 0);
			this.toolStripActions.Name = "toolStripActions";
			this.toolStripActions.Size = new System.Drawing.Size(800, 25);
			this.toolStripActions.TabIndex = 7;
			this.toolStripActions.Text = "toolStrip1";
			// 
			// tsbtAdd
			// 
			this.tsbtAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddAllLinear,
            this.menuAddAllPartWorth});
			this.tsbtAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAdd.Image")));
			this.tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtAdd.Name = "tsbtAdd";
			this.tsbtAdd.Size = new System.Drawing.Size(32, 22);
			this.tsbtAdd.Text = "Add";
			this.tsbtAdd.ToolTipText = "Add a row";
			this.tsbtAdd.ButtonClick += new System.EventHandler(this.tsbtAdd_ButtonClick);
			// 
			// menuAddAllLinear
			// 
			this.menuAddAllLinear.Name = "menuAddAllLinear";
			this.menuAddAllLinear.Size = new System.Drawing.Size(298, 22);
			this.menuAddAllLinear.Text = "Add all independent variables (Linear)";
			this.menuAddAllLinear.Click += new System.EventHandler(this.menuAddAllLinear_Click);
			// 
			// menuAddAllPartWorth
			// 
			this.menuAddAllPartWorth.Name = "menuAddAllPartWorth";
			this.menuAddAllPartWorth.Size = new System.Drawing.Size(298, 22);
			this.menuAddAllPartWorth.Text = "Add all independent variables (Part Worth)";
			this.menuAddAllPartWorth.Click += new System.EventHandler(this.menuAddAllPartWorth_Click);
			// 
			// tsbtRemove
			// 
			this.tsbtRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtRemove.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRemoveAllRows,
            this.menuItemRemoveEmptyRows});
			this.tsbtRemove.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemove.Image")));
			this.tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtRemove.Name = "tsbtRemove";
			this.tsbtRemove.Size = new System.Drawing.Size(32, 22);
			this.tsbtRemove.Text = "Remove";
			this.tsbtRemove.ToolTipText = "Remove selected rows";
			this.tsbtRemove.ButtonClick += new System.EventHandler(this.tsbtRemove_Click);
			// 
			// menuItemRemoveAllRows
			// 
			this.menuItemRemoveAllRows.Name = "menuItemRemoveAllRows";
			this.menuItemRemoveAllRows.Size = new System.Drawing.Size(191, 22);
			this.menuItemRemoveAllRows.Text = "Remove all rows...";
			this.menuItemRemoveAllRows.Click += new System.EventHandler(this.menuItemRemoveAllRows_Click);
			// 
			// menuItemRemoveEmptyRows
			// 
			this.menuItemRemoveEmptyRows.Name = "menuItemRemoveEmptyRows";
			this.menuItemRemoveEmptyRows.Size = new System.Drawing.Size(191, 22);
			this.menuItemRemoveEmptyRows.Text = "Remove empty rows...";
			this.menuItemRemoveEmptyRows.Click += new System.EventHandler(this.menuItemRemoveEmptyRows_Click);
			// 
			// tsbtUp
			// 
			this.tsbtUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtUp.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUp.Image")));
			this.tsbtUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtUp.Name = "tsbtUp";
			this.tsbtUp.Size = new System.Drawing.Size(23, 22);
			this.tsbtUp.Text = "Move the selected row or group up";
			this.tsbtUp.Click += new System.EventHandler(this.tsbtUp_Click);
			// 
			// tsbtDown
			// 
			this.tsbtDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtDown.Image = ((System.Drawing.Image)(resources.GetObject("tsbtDown.Image")));
			this.tsbtDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtDown.Name = "tsbtDown";
			this.tsbtDown.Size = new System.Drawing.Size(23, 22);
			this.tsbtDown.Text = "Move the selected row or group down";
			this.tsbtDown.Click += new System.EventHandler(this.tsbtDown_Click);
			// 
			// tsbtCheckAll
			// 
			this.tsbtCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtCheckAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbtCheckAll.Image")));
			this.tsbtCheckAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtCheckAll.Name = "tsbtCheckAll";
			this.tsbtCheckAll.Size = new System.Drawing.Size(23, 22);
			this.tsbtCheckAll.Text = "Check all categories for selected rows";
			this.tsbtCheckAll.Click += new System.EventHandler(this.tsbtCheckAll_Click);
			// 
			// tsbtUncheckAll
			// 
			this.tsbtUncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtUncheckAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUncheckAll.Image")));
			this.tsbtUncheckAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtUncheckAll.Name = "tsbtUncheckAll";
			this.tsbtUncheckAll.Size = new System.Drawing.Size(23, 22);
			this.tsbtUncheckAll.Text = "Uncheck all categories for selected rows";
			this.tsbtUncheckAll.Click += new System.EventHandler(this.tsbtUncheckAll_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbtCollapse
			// 
			this.tsbtCollapse.Image = ((System.Drawing.Image)(resources.GetObject("tsbtCollapse.Image")));
			this.tsbtCollapse.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtCollapse.Name = "tsbtCollapse";
			this.tsbtCollapse.Size = new System.Drawing.Size(130, 22);
			this.tsbtCollapse.Text = "Group && Collapse...";
			this.tsbtCollapse.ToolTipText = "Group & collapse variables";
			this.tsbtCollapse.Click += new System.EventHandler(this.tsbtCollapse_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbtPreview
			// 
			this.tsbtPreview.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPreview.Image")));
			this.tsbtPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtPreview.Name = "tsbtPreview";
			this.tsbtPreview.Size = new System.Drawing.Size(77, 22);
			this.tsbtPreview.Text = "Preview...";
			this.tsbtPreview.ToolTipText = "Preview the design matrix";
			this.tsbtPreview.Click += new System.EventHandler(this.tsbtPreview_Click);
			// 
			// tsbtExport
			// 
			this.tsbtExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbtExport.Image")));
			this.tsbtExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtExport.Name = "tsbtExport";
			this.tsbtExport.Size = new System.Drawing.Size(69, 22);
			this.tsbtExport.Text = "Export...";
			this.tsbtExport.ToolTipText = "Export the design matrix";
			this.tsbtExport.Click += new System.EventHandler(this.tsbtExport_Click);
			// 
			// table
			// 
			this.table.ColumnCount = 1;
			this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.table.Controls.Add(this.lblNote, 0, 1);
			this.table.Controls.Add(this.gridModel, 0, 0);
			this.table.Dock = System.Windows.Forms.DockStyle.Fill;
			this.table.Location = new System.Drawing.Point(0, 25);
			this.table.Margin = new System.Windows.Forms.Padding(0);
			this.table.Name = "table";
			this.table.RowCount = 2;
			this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.table.Size = new System.Drawing.Size(800, 475);
			this.table.TabIndex = 8;
			// 
			// SubModelGrid
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.table);
			this.Controls.Add(this.toolStripActions);
			this.Name = "SubModelGrid";
			this.Size = new System.Drawing.Size(800, 500);
			((System.ComponentModel.ISupportInitialize)(this.gridModel)).EndInit();
			this.menuCoding.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sheetModel)).EndInit();
			this.toolStripActions.ResumeLayout(false);
			this.toolStripActions.PerformLayout();
			this.table.ResumeLayout(false);
			this.table.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
