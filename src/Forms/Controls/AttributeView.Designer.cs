namespace BRASATEC.Forms.Controls
{
    partial class AttributeView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.Windows.Forms.SplitContainer splitContainerAttInt;
        private System.Windows.Forms.SplitContainer splitContainerAttLev;
        private System.Windows.Forms.ToolStrip toolStripAttTasks;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLevLabel;
        private DataGridViewNumericTextBoxColumn colValue;
        private System.Windows.Forms.ToolStripButton tsbtCopyAttLabels;
        private System.Windows.Forms.ToolStripButton tsbtPasteAttLabels;
        private System.Windows.Forms.ToolStripButton tsbtCopyLevLabels;
        private System.Windows.Forms.ToolStripDropDownButton tsbtOtherTasks;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllCodings;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllPartWorth;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllLinear;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllUserSpecified;
        private System.Windows.Forms.ToolStripDropDownButton tsbtPasteLev;
        private System.Windows.Forms.ToolStripMenuItem menuPasteLevelLabels;
        private System.Windows.Forms.ToolStripMenuItem menuPasteLevelValues;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtEditInteraction;
        private System.Windows.Forms.ToolStripButton tsbtAddInteraction;
        private System.Windows.Forms.ToolStripButton tsbtRemoveInteraction;
        private System.Windows.Forms.ToolStrip toolStripIntTasks;
        private System.Windows.Forms.ToolStripLabel tslblInteractions;
        private System.Windows.Forms.ToolStripButton tsbtShowHideInteractions;
        private System.Windows.Forms.ToolStripLabel toolStripLabelAtt;
        private System.Windows.Forms.ToolStrip toolStripLevels;
        private System.Windows.Forms.ToolStripLabel toolStripLabelLevel;
        private System.Windows.Forms.ListView lvInteractions;
        private System.Windows.Forms.ColumnHeader columnIntAtt1;
        private System.Windows.Forms.ColumnHeader columnIntAtt2;
        private System.Windows.Forms.ColumnHeader columnParameters;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllLogLinear;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllPiecewise;
        private System.Windows.Forms.ToolStripMenuItem menuChangeAllExcluded;
        private System.Windows.Forms.ToolStripButton tsbtImportLevels;
        private DataGridView gridAttributes;
        private DataGridView gridLevels;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAttLabel;
        private System.Windows.Forms.DataGridViewComboBoxColumn colCoding;
        private System.Windows.Forms.DataGridViewComboBoxColumn colOrder;
        private System.Windows.Forms.ToolStripLabel tslblInteractionTotals;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerAttInt = new System.Windows.Forms.SplitContainer();
            this.splitContainerAttLev = new System.Windows.Forms.SplitContainer();
            this.toolStripAttTasks = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelAtt = new System.Windows.Forms.ToolStripLabel();
            this.tsbtOtherTasks = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuChangeAllCodings = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllPartWorth = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllLinear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllUserSpecified = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllLogLinear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllPiecewise = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeAllExcluded = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtPasteAttLabels = new System.Windows.Forms.ToolStripButton();
            this.tsbtCopyAttLabels = new System.Windows.Forms.ToolStripButton();
            this.toolStripLevels = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelLevel = new System.Windows.Forms.ToolStripLabel();
            this.tsbtPasteLev = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuPasteLevelLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPasteLevelValues = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtCopyLevLabels = new System.Windows.Forms.ToolStripButton();
            this.tsbtImportLevels = new System.Windows.Forms.ToolStripButton();
            this.lvInteractions = new System.Windows.Forms.ListView();
            this.columnIntAtt1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnIntAtt2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnParameters = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.toolStripIntTasks = new System.Windows.Forms.ToolStrip();
            this.tsbtShowHideInteractions = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtRemoveInteraction = new System.Windows.Forms.ToolStripButton();
            this.tsbtEditInteraction = new System.Windows.Forms.ToolStripButton();
            this.tsbtAddInteraction = new System.Windows.Forms.ToolStripButton();
            this.tslblInteractions = new System.Windows.Forms.ToolStripLabel();
            this.tslblInteractionTotals = new System.Windows.Forms.ToolStripLabel();
            this.gridAttributes = new BRASATEC.Forms.Controls.DataGridView();
            this.colAttLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCoding = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colOrder = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.gridLevels = new BRASATEC.Forms.Controls.DataGridView();
            this.colLevLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new DataGridViewNumericTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttInt)).BeginInit();
            this.splitContainerAttInt.Panel1.SuspendLayout();
            this.splitContainerAttInt.Panel2.SuspendLayout();
            this.splitContainerAttInt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttLev)).BeginInit();
            this.splitContainerAttLev.Panel1.SuspendLayout();
            this.splitContainerAttLev.Panel2.SuspendLayout();
            this.splitContainerAttLev.SuspendLayout();
            this.toolStripAttTasks.SuspendLayout();
            this.toolStripLevels.SuspendLayout();
            this.toolStripIntTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridAttributes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLevels)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerAttInt
            // 
            this.splitContainerAttInt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerAttInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAttInt.Location = new System.Drawing.Point(0, 0);
            this.splitContainerAttInt.Name = "splitContainerAttInt";
            this.splitContainerAttInt.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerAttInt.Panel1
            // 
            this.splitContainerAttInt.Panel1.Controls.Add(this.splitContainerAttLev);
            // 
            // splitContainerAttInt.Panel2
            // 
            this.splitContainerAttInt.Panel2.Controls.Add(this.lvInteractions);
            this.splitContainerAttInt.Panel2.Controls.Add(this.toolStripIntTasks);
            this.splitContainerAttInt.Size = new System.Drawing.Size(800, 600);
            this.splitContainerAttInt.SplitterDistance = 450;
            this.splitContainerAttInt.TabIndex = 1;
            // 
            // splitContainerAttLev
            // 
            this.splitContainerAttLev.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerAttLev.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAttLev.Location = new System.Drawing.Point(0, 0);
            this.splitContainerAttLev.Name = "splitContainerAttLev";
            // 
            // splitContainerAttLev.Panel1
            // 
            this.splitContainerAttLev.Panel1.Controls.Add(this.toolStripAttTasks);
            this.splitContainerAttLev.Panel1.Controls.Add(this.gridAttributes);
            // 
            // splitContainerAttLev.Panel2
            // 
            this.splitContainerAttLev.Panel2.Controls.Add(this.toolStripLevels);
            this.splitContainerAttLev.Panel2.Controls.Add(this.gridLevels);
            this.splitContainerAttLev.Size = new System.Drawing.Size(800, 450);
            this.splitContainerAttLev.SplitterDistance = 400;
            this.splitContainerAttLev.TabIndex = 0;
            // 
            // toolStripAttTasks
            // 
            this.toolStripAttTasks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripAttTasks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelAtt,
            this.tsbtOtherTasks,
            this.tsbtPasteAttLabels,
            this.tsbtCopyAttLabels});
            this.toolStripAttTasks.Location = new System.Drawing.Point(0, 0);
            this.toolStripAttTasks.Name = "toolStripAttTasks";
            this.toolStripAttTasks.Size = new System.Drawing.Size(398, 25);
            this.toolStripAttTasks.TabIndex = 0;
            this.toolStripAttTasks.Text = "toolStrip1";
            // 
            // toolStripLabelAtt
            // 
            this.toolStripLabelAtt.Name = "toolStripLabelAtt";
            this.toolStripLabelAtt.Size = new System.Drawing.Size(59, 22);
            this.toolStripLabelAtt.Text = "Attributes";
            // 
            // tsbtOtherTasks
            // 
            this.tsbtOtherTasks.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtOtherTasks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtOtherTasks.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuChangeAllCodings});
            this.tsbtOtherTasks.Image = ((System.Drawing.Image)(resources.GetObject("tsbtOtherTasks.Image")));
            this.tsbtOtherTasks.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtOtherTasks.Name = "tsbtOtherTasks";
            this.tsbtOtherTasks.Size = new System.Drawing.Size(82, 22);
            this.tsbtOtherTasks.Text = "Other Tasks";
            this.tsbtOtherTasks.ToolTipText = "Perform common tasks";
            // 
            // menuChangeAllCodings
            // 
            this.menuChangeAllCodings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuChangeAllPartWorth,
            this.menuChangeAllLinear,
            this.menuChangeAllUserSpecified,
            this.menuChangeAllLogLinear,
            this.menuChangeAllPiecewise,
            this.menuChangeAllExcluded});
            this.menuChangeAllCodings.Name = "menuChangeAllCodings";
            this.menuChangeAllCodings.Size = new System.Drawing.Size(220, 22);
            this.menuChangeAllCodings.Text = "Change all coding methods";
            // 
            // menuChangeAllPartWorth
            // 
            this.menuChangeAllPartWorth.Name = "menuChangeAllPartWorth";
            this.menuChangeAllPartWorth.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllPartWorth.Text = "Part Worth";
            this.menuChangeAllPartWorth.Click += new System.EventHandler(this.menuChangeAllPartWorth_Click);
            // 
            // menuChangeAllLinear
            // 
            this.menuChangeAllLinear.Name = "menuChangeAllLinear";
            this.menuChangeAllLinear.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllLinear.Text = "Linear";
            this.menuChangeAllLinear.Click += new System.EventHandler(this.menuChangeAllLinear_Click);
            // 
            // menuChangeAllUserSpecified
            // 
            this.menuChangeAllUserSpecified.Name = "menuChangeAllUserSpecified";
            this.menuChangeAllUserSpecified.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllUserSpecified.Text = "User-specified";
            this.menuChangeAllUserSpecified.Click += new System.EventHandler(this.menuChangeAllUserSpecified_Click);
            // 
            // menuChangeAllLogLinear
            // 
            this.menuChangeAllLogLinear.Name = "menuChangeAllLogLinear";
            this.menuChangeAllLogLinear.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllLogLinear.Text = "Log-linear";
            this.menuChangeAllLogLinear.Click += new System.EventHandler(this.menuChangeAllLogLinear_Click);
            // 
            // menuChangeAllPiecewise
            // 
            this.menuChangeAllPiecewise.Name = "menuChangeAllPiecewise";
            this.menuChangeAllPiecewise.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllPiecewise.Text = "Piecewise";
            this.menuChangeAllPiecewise.Click += new System.EventHandler(this.menuChangeAllPiecewise_Click);
            // 
            // menuChangeAllExcluded
            // 
            this.menuChangeAllExcluded.Name = "menuChangeAllExcluded";
            this.menuChangeAllExcluded.Size = new System.Drawing.Size(149, 22);
            this.menuChangeAllExcluded.Text = "Excluded";
            this.menuChangeAllExcluded.Click += new System.EventHandler(this.menuChangeAllExcluded_Click);
            // 
            // tsbtPasteAttLabels
            // 
            this.tsbtPasteAttLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtPasteAttLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtPasteAttLabels.Image = global::BRASATEC.Data.Properties.Resources.Paste;
            this.tsbtPasteAttLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtPasteAttLabels.Name = "tsbtPasteAttLabels";
            this.tsbtPasteAttLabels.Size = new System.Drawing.Size(23, 22);
            this.tsbtPasteAttLabels.Text = "toolStripButton1";
            this.tsbtPasteAttLabels.ToolTipText = "Paste labels from clipboard";
            this.tsbtPasteAttLabels.Click += new System.EventHandler(this.btPasteAttLabels_Click);
            // 
            // tsbtCopyAttLabels
            // 
            this.tsbtCopyAttLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtCopyAttLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtCopyAttLabels.Image = global::BRASATEC.Data.Properties.Resources.Copy;
            this.tsbtCopyAttLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtCopyAttLabels.Name = "tsbtCopyAttLabels";
            this.tsbtCopyAttLabels.Size = new System.Drawing.Size(23, 22);
            this.tsbtCopyAttLabels.Text = "toolStripButton1";
            this.tsbtCopyAttLabels.ToolTipText = "Copy labels to clipboard";
            this.tsbtCopyAttLabels.Click += new System.EventHandler(this.btCopyAttLabels_Click);
            // 
            // toolStripLevels
            // 
            this.toolStripLevels.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripLevels.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelLevel,
            this.tsbtPasteLev,
            this.tsbtCopyLevLabels,
            this.tsbtImportLevels});
            this.toolStripLevels.Location = new System.Drawing.Point(0, 0);
            this.toolStripLevels.Name = "toolStripLevels";
            this.toolStripLevels.Size = new System.Drawing.Size(394, 25);
            this.toolStripLevels.TabIndex = 0;
            this.toolStripLevels.Text = "toolStrip1";
            // 
            // toolStripLabelLevel
            // 
            this.toolStripLabelLevel.Name = "toolStripLabelLevel";
            this.toolStripLabelLevel.Size = new System.Drawing.Size(39, 22);
            this.toolStripLabelLevel.Text = "Levels";
            // 
            // tsbtPasteLev
            // 
            this.tsbtPasteLev.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtPasteLev.AutoToolTip = false;
            this.tsbtPasteLev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtPasteLev.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPasteLevelLabels,
            this.menuPasteLevelValues});
            this.tsbtPasteLev.Image = global::BRASATEC.Data.Properties.Resources.Paste;
            this.tsbtPasteLev.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtPasteLev.Name = "tsbtPasteLev";
            this.tsbtPasteLev.Size = new System.Drawing.Size(29, 22);
            this.tsbtPasteLev.Text = "toolStripDropDownButton1";
            // 
            // menuPasteLevelLabels
            // 
            this.menuPasteLevelLabels.Name = "menuPasteLevelLabels";
            this.menuPasteLevelLabels.Size = new System.Drawing.Size(247, 22);
            this.menuPasteLevelLabels.Text = "Paste labels from clipboard";
            this.menuPasteLevelLabels.Click += new System.EventHandler(this.menuPasteLevelLabels_Click);
            // 
            // menuPasteLevelValues
            // 
            this.menuPasteLevelValues.Name = "menuPasteLevelValues";
            this.menuPasteLevelValues.Size = new System.Drawing.Size(247, 22);
            this.menuPasteLevelValues.Text = "Paste level values from clipboard";
            this.menuPasteLevelValues.Click += new System.EventHandler(this.menuPasteLevelValues_Click);
            // 
            // tsbtCopyLevLabels
            // 
            this.tsbtCopyLevLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtCopyLevLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtCopyLevLabels.Image = global::BRASATEC.Data.Properties.Resources.Copy;
            this.tsbtCopyLevLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtCopyLevLabels.Name = "tsbtCopyLevLabels";
            this.tsbtCopyLevLabels.Size = new System.Drawing.Size(23, 22);
            this.tsbtCopyLevLabels.Text = "toolStripButton1";
            this.tsbtCopyLevLabels.ToolTipText = "Copy labels to clipboard";
            this.tsbtCopyLevLabels.Click += new System.EventHandler(this.btCopyLevLabels_Click);
            // 
            // tsbtImportLevels
            // 
            this.tsbtImportLevels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtImportLevels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtImportLevels.Image = ((System.Drawing.Image)(resources.GetObject("tsbtImportLevels.Image")));
            this.tsbtImportLevels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtImportLevels.Name = "tsbtImportLevels";
            this.tsbtImportLevels.Size = new System.Drawing.Size(23, 22);
            this.tsbtImportLevels.Text = "Import level info...";
            this.tsbtImportLevels.ToolTipText = "Import level labels and values from file";
            // 
            // lvInteractions
            // 
            this.lvInteractions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnIntAtt1,
            this.columnIntAtt2,
            this.columnParameters});
            this.lvInteractions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvInteractions.FullRowSelect = true;
            this.lvInteractions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvInteractions.HideSelection = false;
            this.lvInteractions.LabelWrap = false;
            this.lvInteractions.Location = new System.Drawing.Point(0, 25);
            this.lvInteractions.Name = "lvInteractions";
            this.lvInteractions.Size = new System.Drawing.Size(798, 119);
            this.lvInteractions.TabIndex = 3;
            this.lvInteractions.UseCompatibleStateImageBehavior = false;
            this.lvInteractions.View = System.Windows.Forms.View.Details;
            this.lvInteractions.SelectedIndexChanged += new System.EventHandler(this.lvInteractions_SelectedIndexChanged);
            this.lvInteractions.SizeChanged += new System.EventHandler(this.lvInteractions_SizeChanged);
            this.lvInteractions.DoubleClick += new System.EventHandler(this.lvInteractions_DoubleClick);
            // 
            // columnIntAtt1
            // 
            this.columnIntAtt1.Text = "Attribute";
            this.columnIntAtt1.Width = 200;
            // 
            // columnIntAtt2
            // 
            this.columnIntAtt2.Text = "Interacts with";
            this.columnIntAtt2.Width = 200;
            // 
            // columnParameters
            // 
            this.columnParameters.Text = "Expanded Parameters";
            this.columnParameters.Width = 120;
            // 
            // toolStripIntTasks
            // 
            this.toolStripIntTasks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripIntTasks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtShowHideInteractions,
            this.toolStripSeparator1,
            this.tsbtRemoveInteraction,
            this.tsbtEditInteraction,
            this.tsbtAddInteraction,
            this.tslblInteractions,
            this.tslblInteractionTotals});
            this.toolStripIntTasks.Location = new System.Drawing.Point(0, 0);
            this.toolStripIntTasks.Name = "toolStripIntTasks";
            this.toolStripIntTasks.Size = new System.Drawing.Size(798, 25);
            this.toolStripIntTasks.TabIndex = 0;
            this.toolStripIntTasks.Text = "toolStrip2";
            // 
            // tsbtShowHideInteractions
            // 
            this.tsbtShowHideInteractions.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtShowHideInteractions.Checked = true;
            this.tsbtShowHideInteractions.CheckOnClick = true;
            this.tsbtShowHideInteractions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbtShowHideInteractions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtShowHideInteractions.Image = global::BRASATEC.Data.Properties.Resources.HideInteractions;
            this.tsbtShowHideInteractions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtShowHideInteractions.Name = "tsbtShowHideInteractions";
            this.tsbtShowHideInteractions.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbtShowHideInteractions.Size = new System.Drawing.Size(23, 22);
            this.tsbtShowHideInteractions.Text = "Show";
            this.tsbtShowHideInteractions.ToolTipText = "Show or hide the interactions";
            this.tsbtShowHideInteractions.Click += new System.EventHandler(this.btShowHideInteractions_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtRemoveInteraction
            // 
            this.tsbtRemoveInteraction.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtRemoveInteraction.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtRemoveInteraction.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemoveInteraction.Image")));
            this.tsbtRemoveInteraction.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemoveInteraction.Name = "tsbtRemoveInteraction";
            this.tsbtRemoveInteraction.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbtRemoveInteraction.Size = new System.Drawing.Size(23, 22);
            this.tsbtRemoveInteraction.Text = "Remove";
            this.tsbtRemoveInteraction.ToolTipText = "Remove the selected interactions";
            this.tsbtRemoveInteraction.Click += new System.EventHandler(this.tsbtRemoveInteraction_Click);
            // 
            // tsbtEditInteraction
            // 
            this.tsbtEditInteraction.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtEditInteraction.Image = ((System.Drawing.Image)(resources.GetObject("tsbtEditInteraction.Image")));
            this.tsbtEditInteraction.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtEditInteraction.Name = "tsbtEditInteraction";
            this.tsbtEditInteraction.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbtEditInteraction.Size = new System.Drawing.Size(56, 22);
            this.tsbtEditInteraction.Text = "Edit...";
            this.tsbtEditInteraction.ToolTipText = "Edit an existing interaction";
            this.tsbtEditInteraction.Click += new System.EventHandler(this.tsbtEditInteraction_Click);
            // 
            // tsbtAddInteraction
            // 
            this.tsbtAddInteraction.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtAddInteraction.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAddInteraction.Image")));
            this.tsbtAddInteraction.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAddInteraction.Name = "tsbtAddInteraction";
            this.tsbtAddInteraction.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbtAddInteraction.Size = new System.Drawing.Size(58, 22);
            this.tsbtAddInteraction.Text = "Add...";
            this.tsbtAddInteraction.ToolTipText = "Add an interaction between two attributes";
            this.tsbtAddInteraction.Click += new System.EventHandler(this.tsbtAddInteraction_Click);
            // 
            // tslblInteractions
            // 
            this.tslblInteractions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tslblInteractions.Name = "tslblInteractions";
            this.tslblInteractions.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tslblInteractions.Size = new System.Drawing.Size(69, 22);
            this.tslblInteractions.Text = "Interactions";
            // 
            // tslblInteractionTotals
            // 
            this.tslblInteractionTotals.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tslblInteractionTotals.Name = "tslblInteractionTotals";
            this.tslblInteractionTotals.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tslblInteractionTotals.Size = new System.Drawing.Size(0, 22);
            // 
            // gridAttributes
            // 
            this.gridAttributes.AllowSpacesToParseColumns = false;
            this.gridAttributes.AllowUserToAddRows = false;
            this.gridAttributes.AllowUserToDeleteRows = false;
            this.gridAttributes.AllowUserToResizeRows = false;
            this.gridAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridAttributes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridAttributes.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridAttributes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAttLabel,
            this.colCoding,
            this.colOrder});
            this.gridAttributes.EnableHeadersVisualStyles = false;
            this.gridAttributes.GridColor = System.Drawing.SystemColors.Control;
            this.gridAttributes.Location = new System.Drawing.Point(0, 25);
            this.gridAttributes.MultiSelect = false;
            this.gridAttributes.Name = "gridAttributes";
            this.gridAttributes.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gridAttributes.ShowCellToolTips = false;
            this.gridAttributes.ShowEditingIcon = false;
            this.gridAttributes.Size = new System.Drawing.Size(398, 423);
            this.gridAttributes.TabIndex = 1;
            this.gridAttributes.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridAttributes_CellValueChanged);
            this.gridAttributes.CurrentCellChanged += new System.EventHandler(this.gridAttributes_CurrentCellChanged);
            this.gridAttributes.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridAttributes_CurrentCellDirtyStateChanged);
            // 
            // colAttLabel
            // 
            this.colAttLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAttLabel.HeaderText = "Label";
            this.colAttLabel.Name = "colAttLabel";
            this.colAttLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colCoding
            // 
            this.colCoding.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colCoding.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colCoding.HeaderText = "Coding";
            this.colCoding.Name = "colCoding";
            this.colCoding.Width = 46;
            // 
            // colOrder
            // 
            this.colOrder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colOrder.HeaderText = "Order";
            this.colOrder.Name = "colOrder";
            this.colOrder.Width = 39;
            // 
            // gridLevels
            // 
            this.gridLevels.AllowSpacesToParseColumns = false;
            this.gridLevels.AllowUserToAddRows = false;
            this.gridLevels.AllowUserToDeleteRows = false;
            this.gridLevels.AllowUserToResizeRows = false;
            this.gridLevels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLevels.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridLevels.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridLevels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridLevels.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLevLabel,
            this.colValue});
            this.gridLevels.EnableHeadersVisualStyles = false;
            this.gridLevels.GridColor = System.Drawing.SystemColors.Control;
            this.gridLevels.Location = new System.Drawing.Point(0, 25);
            this.gridLevels.MultiSelect = false;
            this.gridLevels.Name = "gridLevels";
            this.gridLevels.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gridLevels.ShowCellToolTips = false;
            this.gridLevels.ShowEditingIcon = false;
            this.gridLevels.Size = new System.Drawing.Size(394, 423);
            this.gridLevels.TabIndex = 1;
            this.gridLevels.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridLevels_CellValueChanged);
            this.gridLevels.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridLevels_CurrentCellDirtyStateChanged);
            this.gridLevels.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridLevels_DataError);
            // 
            // colLevLabel
            // 
            this.colLevLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLevLabel.HeaderText = "Label";
            this.colLevLabel.Name = "colLevLabel";
            this.colLevLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colValue
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colValue.DefaultCellStyle = dataGridViewCellStyle2;
            this.colValue.FillWeight = 1F;
            this.colValue.HeaderText = "Value";
            this.colValue.Locale = new System.Globalization.CultureInfo("en-US");
            this.colValue.Name = "colValue";
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // AttributeView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainerAttInt);
            this.Name = "AttributeView";
            this.Size = new System.Drawing.Size(800, 600);
            this.splitContainerAttInt.Panel1.ResumeLayout(false);
            this.splitContainerAttInt.Panel2.ResumeLayout(false);
            this.splitContainerAttInt.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttInt)).EndInit();
            this.splitContainerAttInt.ResumeLayout(false);
            this.splitContainerAttLev.Panel1.ResumeLayout(false);
            this.splitContainerAttLev.Panel1.PerformLayout();
            this.splitContainerAttLev.Panel2.ResumeLayout(false);
            this.splitContainerAttLev.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttLev)).EndInit();
            this.splitContainerAttLev.ResumeLayout(false);
            this.toolStripAttTasks.ResumeLayout(false);
            this.toolStripAttTasks.PerformLayout();
            this.toolStripLevels.ResumeLayout(false);
            this.toolStripLevels.PerformLayout();
            this.toolStripIntTasks.ResumeLayout(false);
            this.toolStripIntTasks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridAttributes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLevels)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
