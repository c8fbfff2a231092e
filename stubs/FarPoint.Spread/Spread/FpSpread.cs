// Stand-in for FarPoint.Win.Spread.FpSpread (outside spreadsheet grid library, served by no registry).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Excel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A spreadsheet control: shows the active sheet of Sheets as a grid of cells, with a tab per
    /// sheet below it when there is more than one. It reads and writes Excel workbooks.
    /// </summary>
    public class FpSpread : Control, ISupportInitialize
    {
        private readonly SpreadView m_view;
        private readonly ToolStrip m_tabs;
        private SheetView m_activeSheet;
        private bool m_bAllowCellOverflow;

        public FpSpread()
        {
            Sheets = new SheetViewCollection(this);
            m_view = new SpreadView(this);
            m_view.Dock = DockStyle.Fill;
            m_tabs = new ToolStrip();
            m_tabs.Dock = DockStyle.Bottom;
            m_tabs.GripStyle = ToolStripGripStyle.Hidden;
            m_tabs.Visible = false;
            Controls.Add(m_view);
            Controls.Add(m_tabs);
        }

        /// <summary>
        /// Raised after the user clicked a check box cell (its value already toggled) or the
        /// button of a combo box cell.
        /// </summary>
        public event EditorNotifyEventHandler ButtonClicked;
        /// <summary>
        /// Raised each time the user changes the content of a cell's editor; the cell already
        /// holds the new value.
        /// </summary>
        public event EditorNotifyEventHandler EditChange;

        public SheetViewCollection Sheets { get; }

        /// <summary>
        /// The sheet shown; null when there are no sheets.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SheetView ActiveSheet
        {
            get { return m_activeSheet; }
            set
            {
                m_activeSheet = value;
                m_view.Sheet = value;
                UpdateTabs();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveSheetIndex
        {
            get { return m_activeSheet == null ? -1 : Sheets.IndexOf(m_activeSheet); }
            set { ActiveSheet = value >= 0 && value < Sheets.Count ? Sheets[value] : null; }
        }

        /// <summary>
        /// Lets text run on into the empty cells to its right.
        /// </summary>
        public bool AllowCellOverflow
        {
            get { return m_bAllowCellOverflow; }
            set { m_bAllowCellOverflow = value; m_view.Invalidate(); }
        }

        public bool EnableCrossSheetReference { get; set; }
        public bool AllowUserZoom { get; set; }
        public SplitBoxPolicy ColumnSplitBoxPolicy { get; set; }
        public SplitBoxPolicy RowSplitBoxPolicy { get; set; }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public SpreadScrollBar HorizontalScrollBar { get; } = new SpreadScrollBar();
        public SpreadScrollBar VerticalScrollBar { get; } = new SpreadScrollBar();
        public DefaultFocusIndicatorRenderer FocusRenderer { get; set; }
        public SpreadSkin Skin { get; set; }
        public bool TabStripInsertTab { get; set; }
        public TabStripPolicy TabStripPolicy { get; set; }
        public TitleInfo TitleInfo { get; } = new TitleInfo();
        public VisualStyles VisualStyles { get; set; }
        public ClipboardOptions ClipboardOptions { get; set; }
        public NamedStyleCollection NamedStyles { get; } = new NamedStyleCollection();
        public SelectionBlockOptions SelectionBlockOptions { get; set; }

        /// <summary>
        /// The Excel file last opened; SaveExcel writes the sheets into a copy of it, so that
        /// what the grid does not read (macros, styles, names) is kept.
        /// </summary>
        internal byte[] Template { get; set; }

        /// <summary>
        /// Replaces the sheets with those of an .xlsx or .xlsm workbook: their names, cell values,
        /// formulas and column widths.
        /// </summary>
        public void OpenExcel(string fileName, ExcelOpenFlags openFlags)
        {
            ExcelFile.Open(this, fileName);
        }

        /// <summary>
        /// Writes the sheets to an .xlsx or .xlsm workbook (macro-enabled when the name ends in
        /// .xlsm): values, formulas unless NoFormulas is given, column widths, and the fonts,
        /// borders and alignments set on cells.
        /// </summary>
        public void SaveExcel(string fileName, ExcelSaveFlags saveFlags)
        {
            ExcelFile.Save(this, fileName, (saveFlags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas);
        }

        /// <summary>
        /// Scrolls the active sheet as little as needed to show its active cell.
        /// </summary>
        public void ShowActiveCell(VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            m_view.ShowActiveCell();
        }

        /// <summary>
        /// Kept for the designer; the stand-in has a single viewport.
        /// </summary>
        public void SetViewportLeftColumn(int rowViewportIndex, int columnViewportIndex, int column)
        {
        }

        /// <summary>
        /// Kept for the designer; the stand-in has a single viewport.
        /// </summary>
        public void SetActiveViewport(int rowViewportIndex, int columnViewportIndex, int index)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void OnButtonClicked(int row, int column)
        {
            ButtonClicked?.Invoke(this, new EditorNotifyEventArgs(row, column));
        }

        internal void OnEditChange(int row, int column)
        {
            EditChange?.Invoke(this, new EditorNotifyEventArgs(row, column));
        }

        /// <summary>
        /// Keeps the active sheet when it is still there, else makes the first sheet active.
        /// </summary>
        internal void OnSheetsChanged()
        {
            if (m_activeSheet == null || !Sheets.Contains(m_activeSheet))
            {
                ActiveSheet = Sheets.Count > 0 ? Sheets[0] : null;
            }
            else
            {
                UpdateTabs();
            }
        }

        internal void OnSheetNameChanged()
        {
            UpdateTabs();
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            m_view.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            m_view.Invalidate();
        }

        private void UpdateTabs()
        {
            m_tabs.Items.Clear();
            for (int i = 0; i < Sheets.Count; i++)
            {
                SheetView sheet = Sheets[i];
                // "&&" draws the name's "&" as it is, not as a shortcut marker.
                ToolStripButton button = new ToolStripButton(string.IsNullOrEmpty(sheet.SheetName) ? "Sheet" + (i + 1) : sheet.SheetName.Replace("&", "&&"));
                button.Checked = sheet == m_activeSheet;
                button.Click += (s, e) => ActiveSheet = sheet;
                m_tabs.Items.Add(button);
            }
            m_tabs.Visible = Sheets.Count > 1;
        }
    }
}
