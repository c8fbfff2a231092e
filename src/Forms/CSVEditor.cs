/*
 * Shows a delimited text file in an editable grid and writes it back when the window closes.
 * LoadFile decides from the first row whether the file has column labels and fills the grid
 * through the LumenWorks CsvReader. It also remembers the path and culture that SaveFile later
 * writes with. Grid events set a shared dirty flag, a timer shows that flag in the title, and the
 * closing handler asks whether to save. LoadFile clears the flag last, because filling the grid
 * raises the same events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using LumenWorks.Framework.IO.Csv;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Forms
{
    public partial class CSVEditor : Form
    {
        /// <summary>
        /// Culture used to parse numbers on load and to format fields and separators on save;
        /// LoadFile sets it.
        /// </summary>
        private CultureInfo locale;
        /// <summary>
        /// DefaultValue only informs the designer; the constructor assigns the actual starting
        /// values.
        /// </summary>
        [DefaultValue(true)]
        public bool ParseNumericData { get; set; }
        [DefaultValue(false)]
        public bool AllowColumnSort { get; set; }

        /// <summary>
        /// Path that SaveFile writes to and the timer shows as the title; it stays empty until
        /// LoadFile completes.
        /// </summary>
        private string strDataFile = String.Empty;
        /// <summary>
        /// True when the first row was taken as labels, in which case SaveFile writes the column
        /// names as the first line.
        /// </summary>
        private bool bContainsLabels = false;
        /// <summary>
        /// Encoding for SaveFile; nothing in this class assigns it another value.
        /// </summary>
        private Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Set by every grid change handler and cleared by LoadFile and the Shown event; it drives
        /// the save prompt and the title marker.
        /// </summary>
        private bool bNeedsSave = false;

        public CSVEditor()
        {
            InitializeComponent();
            ParseNumericData = true;
            AllowColumnSort = false;
            // Creating the grid's window removes and re-adds its new-row line (RowsRemoved under
            // Mono), which is no change to the file.
            Shown += delegate { bNeedsSave = false; };
        }

        public bool LoadFile(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            TraceTimer timer = new TraceTimer("Load CSV File");

            // The first row counts as labels when any non-blank item, the first one included, does
            // not parse as a number in the locale. Name,Value gives labels, while 1.5,2 does not.
            // A blank first row gives null and no labels.
            string[] items = CSVFileReader.GetFirstRow(strFile, locale);
            bContainsLabels = false;
            if (items != null)
            {
                double val = 0;
                foreach (string item in items)
                {
                    val = 0;
                    if ((item.Trim().Length > 0) && !double.TryParse(item, NumberStyles.Float | NumberStyles.AllowThousands, locale, out val))
                    {
                        bContainsLabels = true;
                        break;
                    }
                }
            }

            if (progress != null)
            {
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();
            }

            using (CsvReader reader = new CsvReader(new StreamReader(strFile), bContainsLabels, locale))
            {
                if (bContainsLabels)
                {
                    items = reader.GetFieldHeaders();
                    this.viewData.ColumnCount = items.Length;
                    for (int i = 0; i < items.Length; ++i)
                    {
                        this.viewData.Columns[i].Name = items[i];
                        this.viewData.Columns[i].SortMode = AllowColumnSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                    }
                }
                else
                {
                    // Without labels, columns are named Variable0, Variable1 and so on, one per
                    // field of the reader. A FieldCount of zero leaves the grid without columns.
                    if (reader.FieldCount > 0)
                    {
                        this.viewData.ColumnCount = reader.FieldCount;
                        for (int i = 0; i < this.viewData.ColumnCount; ++i)
                        {
                            this.viewData.Columns[i].Name = String.Format("Variable{0}", i);
                            this.viewData.Columns[i].SortMode = AllowColumnSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                }

                // Each field that parses as a number is stored as a double, so the grid holds
                // numbers that SaveFile writes back in the culture's number format. Empty and
                // other fields stay strings. Example: in a culture with a comma decimal mark, 1,5
                // becomes the double 1.5.
                if (ParseNumericData)
                {
                    while (reader.ReadNextRecord())
                    {
                        List<object> values = new List<object>();
                        double val = 0;
                        for (int i = 0; i < reader.FieldCount; ++i)
                        {
                            string str = reader[i];
                            if (!String.IsNullOrEmpty(str) && Double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, locale, out val))
                            {
                                values.Add(val);
                            }
                            else
                            {
                                values.Add(str);
                            }
                        }
                        this.viewData.Rows.Add(values.ToArray());

                        // check for cancel
                        if ((progress != null) && progress.CheckForCancel())
                        {
                            // On cancel the method returns false before the path, locale and dirty
                            // flag are set; rows already added stay in the grid.
                            progress.End();
                            return false;
                        }
                    }
                }
                else
                {
                    while (reader.ReadNextRecord())
                    {
                        string[] strs = new string[reader.FieldCount];
                        reader.CopyCurrentRecordTo(strs);
                        this.viewData.Rows.Add(strs);

                        // check for cancel
                        if ((progress != null) && progress.CheckForCancel())
                        {
                            progress.End();
                            return false;
                        }
                    }
                }
            }
            if (progress != null)
            {
                progress.End();
            }
            timer.Finish(false);

            this.strDataFile = strFile;
            this.locale = locale;
            // Setting the columns and adding rows above raised the events that mark the file
            // dirty, so the flag is cleared only after loading.
            bNeedsSave = false;
            return true;
        }

        private void SaveFile()
        {
            // Nothing is written unless something changed since loading.
            if (!bNeedsSave)
            {
                return;
            }

            using (StreamWriter writer = new StreamWriter(strDataFile, false, encoding))
            {
                if (bContainsLabels && (viewData.ColumnCount >= 1))
                {
                    writer.Write(CSVFile.FormatField(viewData.Columns[0].Name, locale));
                    for (int c = 1; c < viewData.ColumnCount; ++c)
                    {
                        writer.Write("{0}{1}", locale.TextInfo.ListSeparator, CSVFile.FormatField(viewData.Columns[c].Name, locale));
                    }
                    writer.WriteLine();
                }

                if ((viewData.RowCount >= 1) && (viewData.ColumnCount >= 1))
                {
                    // Trailing rows whose cells are all null or DBNull are left out, counting up
                    // from the bottom until a row holds a value; empty rows between filled ones
                    // are still written. Example: with 5 rows where rows 3 and 4 are empty and row
                    // 2 holds a value, count ends at 3 and rows 0 to 2 are written.
                    int count = viewData.RowCount;
                    for (int r = viewData.RowCount - 1; r >= 0; --r)
                    {
                        bool bNonEmpty = false;
                        for (int i = 0; i < viewData.ColumnCount; ++i)
                        {
                            bNonEmpty |= (viewData[i, r].Value != DBNull.Value) && (viewData[i, r].Value != null);
                        }
                        if (bNonEmpty)
                        {
                            break;
                        }

                        --count;
                    }

                    for (int r = 0; r < count; ++r)
                    {
                        // Numbers are written in the file's culture and text is quoted where it
                        // holds the separator or a quote, so the program reads the file back.
                        writer.Write(CSVFile.FormatField(viewData[0, r].Value ?? string.Empty, locale));
                        for (int c = 1; c < viewData.ColumnCount; ++c)
                        {
                            writer.Write("{0}{1}", locale.TextInfo.ListSeparator, CSVFile.FormatField(viewData[c, r].Value ?? string.Empty, locale));
                        }
                        writer.WriteLine();
                    }
                }
            }
        }

        private void CSVEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Committing a pending cell edit first raises CellValueChanged for it, so an edit
            // still in progress counts as a change before the flag is checked.
            viewData.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (bNeedsSave)
            {
                // Yes saves and closes, No closes without saving, and Cancel keeps the window
                // open.
                DialogResult result = MessageBox.Show(String.Format("The file '{0}' has changed.  Would you like to save your changes?", strDataFile), "Save Data File", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        SaveFile();
                    }
                    catch (Exception ex)
                    {
                        // A failed save shows the error and keeps the window open, so the edits
                        // are not lost.
                        MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Cancel = true;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    // cancel event
                    e.Cancel = true;
                }
            }
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            // The title is the file path, with " *" appended while there are unsaved changes.
            string strTitle = strDataFile;
            if (bNeedsSave)
            {
                strTitle += " *";
            }
            this.Text = strTitle;
        }

        private void viewData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // This and the handlers below all mark the file dirty. Loading raises them too, which
            // is why LoadFile clears the flag at its end.
            bNeedsSave = true;
        }

        private void viewData_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            bNeedsSave = true;
        }

        private void viewData_ColumnRemoved(object sender, DataGridViewColumnEventArgs e)
        {
            bNeedsSave = true;
        }

        private void viewData_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            bNeedsSave = true;
        }

        private void viewData_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            bNeedsSave = true;
        }
    }
}
