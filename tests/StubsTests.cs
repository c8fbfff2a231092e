using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using LumenWorks.Framework.IO.Csv;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The stand-ins for the outside CSV reader and spreadsheet grid.
    /// </summary>
    public class StubsTests
    {
        [Fact]
        public void CsvReaderSplitsOnTheCulturesListSeparator()
        {
            CultureInfo de = CultureInfo.GetCultureInfo("de-DE");
            string strCsv = "ID;Fit;U1\n7;0,5;1,25\n\n8;0,75;\n";

            using (CsvReader reader = new CsvReader(new StringReader(strCsv), true, de))
            {
                Assert.Equal(3, reader.FieldCount);
                Assert.Equal(new[] { "ID", "Fit", "U1" }, reader.GetFieldHeaders());
                Assert.True(reader.ReadNextRecord());
                Assert.Equal(0, reader.CurrentRecordIndex);
                Assert.Equal("0,5", reader[1]);
                Assert.True(reader.ReadNextRecord());
                Assert.Equal(new[] { "8", "0,75", "" }, new[] { reader[0], reader[1], reader[2] });
                Assert.False(reader.ReadNextRecord());
            }

            // Without headers the field count is known before the first record, which is not lost.
            using (CsvReader reader = new CsvReader(new StringReader(strCsv), false, de))
            {
                Assert.Equal(3, reader.FieldCount);
                Assert.True(reader.ReadNextRecord());
                Assert.Equal("ID", reader[0]);
            }

            // Read with a comma culture the same file has a single field: the culture mismatch
            // the data file reports.
            using (CsvReader reader = new CsvReader(new StringReader(strCsv), false, CultureInfo.GetCultureInfo("en-US")))
            {
                Assert.True(reader.ReadNextRecord());
                Assert.Equal(1, reader.FieldCount);
            }
        }

        [Fact]
        public void CsvReaderReadsQuotedFieldsAndClosesItsReader()
        {
            string strCsv = "\"a,b\",\"say \"\"hi\"\"\",\"two\r\nlines\"\r\n,\"\",z\r\n1,2\r\n";
            StringReader text = new StringReader(strCsv);
            CsvReader reader = new CsvReader(text, false, CultureInfo.InvariantCulture);

            Assert.True(reader.ReadNextRecord());
            string[] astrFields = new string[reader.FieldCount];
            reader.CopyCurrentRecordTo(astrFields);
            Assert.Equal(new[] { "a,b", "say \"hi\"", "two\r\nlines" }, astrFields);
            Assert.True(reader.ReadNextRecord());
            Assert.Equal(new[] { "", "", "z" }, new[] { reader[0], reader[1], reader[2] });
            // A record with another number of fields is an error that names the record.
            FormatException ex = Assert.Throws<FormatException>(() => reader.ReadNextRecord());
            Assert.Contains("Record 3", ex.Message);

            reader.Dispose();
            Assert.Throws<ObjectDisposedException>(() => text.Peek());
        }

        [Fact]
        public void GridSheetsSavedToExcelOpenWithTheSameValues()
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                FpSpread spread = new FpSpread();
                SheetView sheet = new SheetView();
                sheet.SheetName = "Shares";
                spread.Sheets.Add(sheet);
                spread.Sheets.Insert(0, new SheetView { SheetName = "Front" });

                // Writing past the end grows the sheet.
                sheet.Cells[0, 0].Value = "Respondent";
                sheet.Cells[1, 0].Value = 1.25;
                sheet.Cells[2, 0].Value = 3;
                sheet.Cells[3, 2].Value = true;
                sheet.Cells[3, 1].Formula = "SUM(A2:A3)";
                sheet.Cells[0, 0].Font = new System.Drawing.Font(spread.Font, System.Drawing.FontStyle.Bold);
                Assert.Equal(4, sheet.RowCount);
                Assert.Equal(3, sheet.ColumnCount);
                spread.Sheets["Front"].Cells[0, 0].Value = "Options";

                // NoFormulas keeps the values only.
                spread.SaveExcel(strFile, ExcelSaveFlags.NoFormulas);
                FpSpread opened = new FpSpread();
                opened.OpenExcel(strFile, ExcelOpenFlags.ShowCalcProgress);
                Assert.Null(opened.Sheets["Shares"].Cells[3, 1].Formula);
                Assert.Equal(1.25, opened.Sheets["Shares"].Cells[1, 0].Value);

                spread.SaveExcel(strFile, (ExcelSaveFlags)2064);
                opened = new FpSpread();
                opened.OpenExcel(strFile, ExcelOpenFlags.ShowCalcProgress);
                Assert.Equal(new[] { "Front", "Shares" }, opened.Sheets.Cast<SheetView>().Select(s => s.SheetName));
                SheetView read = opened.Sheets["Shares"];
                Assert.Equal("Respondent", read.Cells[0, 0].Value);
                Assert.Equal(1.25, read.Cells[1, 0].Value);
                Assert.Equal(3.0, read.Cells[2, 0].Value);
                Assert.Equal(true, read.Cells[3, 2].Value);
                Assert.Equal("SUM(A2:A3)", read.Cells[3, 1].Formula);
                Assert.Equal("Options", opened.Sheets[0].Cells[0, 0].Value);
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void SavingAnOpenedMacroWorkbookKeepsItsMacrosAndUntouchedCells()
        {
            string strTemplate = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsm");
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsm");
            byte[] abMacros = { 1, 2, 3, 4 };
            try
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(strTemplate, DocumentFormat.OpenXml.SpreadsheetDocumentType.MacroEnabledWorkbook))
                {
                    WorkbookPart workbookPart = document.AddWorkbookPart();
                    WorksheetPart part = workbookPart.AddNewPart<WorksheetPart>();
                    part.Worksheet = new X.Worksheet(new X.SheetData(new X.Row(
                        new X.Cell { CellReference = "A1", CellFormula = new X.CellFormula("PartWorth(1,2)") },
                        new X.Cell { CellReference = "B1", CellValue = new X.CellValue("5") }) { RowIndex = 1 }));
                    workbookPart.Workbook = new X.Workbook(new X.Sheets(new X.Sheet { Name = "FrontPage", SheetId = 1, Id = workbookPart.GetIdOfPart(part) }));
                    VbaProjectPart vba = workbookPart.AddNewPart<VbaProjectPart>();
                    using (MemoryStream stream = new MemoryStream(abMacros))
                    {
                        vba.FeedData(stream);
                    }
                }

                FpSpread book = new FpSpread();
                book.OpenExcel(strTemplate, ExcelOpenFlags.ShowCalcProgress);
                book.Sheets["FrontPage"].Cells[0, 1].Value = 6;
                SheetView added = new SheetView { SheetName = "Codes" };
                book.Sheets.Insert(0, added);
                added.Cells[0, 0].Formula = "FrontPage!B1";
                book.SaveExcel(strFile, (ExcelSaveFlags)2064);

                using (SpreadsheetDocument document = SpreadsheetDocument.Open(strFile, false))
                {
                    WorkbookPart workbookPart = document.WorkbookPart;
                    using (Stream stream = workbookPart.VbaProjectPart.GetStream())
                    using (MemoryStream copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        Assert.Equal(abMacros, copy.ToArray());
                    }
                    Assert.Equal(new[] { "Codes", "FrontPage" }, workbookPart.Workbook.Sheets.Elements<X.Sheet>().Select(s => s.Name.Value));
                }
                FpSpread opened = new FpSpread();
                opened.OpenExcel(strFile, ExcelOpenFlags.ShowCalcProgress);
                Assert.Equal("PartWorth(1,2)", opened.Sheets["FrontPage"].Cells[0, 0].Formula);
                Assert.Equal(6.0, opened.Sheets["FrontPage"].Cells[0, 1].Value);
                Assert.Equal("FrontPage!B1", opened.Sheets["Codes"].Cells[0, 0].Formula);
            }
            finally
            {
                File.Delete(strTemplate);
                File.Delete(strFile);
            }
        }
    }
}
