/*
 * Tests the custom WinForms controls: a group panel that collapses, a file picker's validity,
 * radio panels that exclude their siblings, and a numeric grid column. Each event handler records
 * state at the moment it runs. This shows whether a control updates itself before or after it
 * notifies.
 */
using BRASATEC.Forms.Controls;

namespace BRASATEC.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void ClosingAGroupPanelResizesItFirstThenReportsTheSignedChange()
        {
            // Top 10 and height 200 put the bottom at 210.
            using (var parent = new Panel())
            using (var group = new GroupPanel { Top = 10, Height = 200 })
            {
                parent.Controls.Add(group);
                var seen = new List<int[]>();
                // Bottom is read inside the handler, so it shows whether the resize has already
                // happened.
                group.HeightChanged += (s, iNumPixels) => seen.Add(new[] { iNumPixels, group.Bottom });

                group.Closed = true;
                group.Closed = false;

                // Closing leaves a height of 20 (bottom 30 minus top 10), so the change is 20 -
                // 200 = -180.
                Assert.Equal(new[] { -180, 30 }, seen[0]);
                // Opening restores the full 200, so the change is +180 and the bottom returns to
                // 210.
                Assert.Equal(new[] { 180, 210 }, seen[1]);
            }
        }

        [Fact]
        public void FileBrowserIsValidOnlyForAnExistingFileWithAFilteredExtension()
        {
            string strFolder = Study.NewFolder();
            try
            {
                string strCsv = Study.Write(strFolder, "data.csv", "1");
                string strTxt = Study.Write(strFolder, "data.txt", "1");
                // Only .csv passes the filter, and the file has to exist.
                using (var browser = new FileBrowser { FileFilter = "CSV Files (*.csv)|*.csv", FileMustExist = true })
                {
                    var validAtEvent = new List<bool>();
                    // IsValid is read inside the handler, so validity must already be updated when
                    // the event fires.
                    browser.FileNameChanged += s => validAtEvent.Add(browser.IsValid);

                    browser.FileName = strCsv;
                    browser.FileName = Path.Combine(strFolder, "missing.csv");
                    browser.FileName = strTxt;

                    // The existing .csv is valid, the missing .csv fails the existence check, and
                    // the existing .txt fails the filter.
                    Assert.Equal(new[] { true, false, false }, validAtEvent);
                }
            }
            finally
            {
                Directory.Delete(strFolder, true);
            }
        }

        [Fact]
        public void CheckingARadioPanelUnchecksItsSiblingsOnly()
        {
            using (var parent = new Panel())
            using (var other = new Panel())
            {
                var a = new RadioPanel();
                var b = new RadioPanel();
                // This panel sits under another parent, so checking a or b must not touch it.
                var elsewhere = new RadioPanel();
                parent.Controls.Add(a);
                parent.Controls.Add(b);
                other.Controls.Add(elsewhere);
                var changed = new List<object>();
                a.CheckedChanged += (s, e) => changed.Add(s);
                b.CheckedChanged += (s, e) => changed.Add(s);

                elsewhere.Checked = true;
                a.Checked = true;
                b.Checked = true;

                Assert.False(a.Checked);
                Assert.True(b.Checked);
                Assert.True(elsewhere.Checked);
                // a fires twice, once when checked and once when b unchecks it. a's unchecking is
                // recorded before b's own event.
                Assert.Equal(new object[] { a, a, b }, changed);
            }
        }

        [Fact]
        public void NumericColumnCellsHoldADoubleParsedWithTheColumnLocale()
        {
            using (var grid = new BRASATEC.Forms.Controls.DataGridView())
            {
                // The German culture reads ',' as the decimal mark.
                grid.Columns.Add(new DataGridViewNumericTextBoxColumn { Locale = new CultureInfo("de-DE") });
                grid.RowCount = 1;
                DataGridViewCell cell = grid[0, 0];

                object value = cell.ParseFormattedValue("1,5", cell.InheritedStyle, null, null);

                Assert.IsType<double>(value);
                Assert.Equal(1.5, (double)value);
                // Empty text is expected to become DBNull, not zero.
                Assert.Equal(DBNull.Value, cell.ParseFormattedValue("", cell.InheritedStyle, null, null));
            }
        }
    }
}
