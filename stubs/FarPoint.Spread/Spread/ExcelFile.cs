// Part of the stand-in for the outside spreadsheet grid library (FarPoint.Win.Spread, served by no
// registry): FpSpread.OpenExcel and SaveExcel, through the Open XML SDK.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Reads the sheets of an .xlsx/.xlsm workbook into an FpSpread and writes them back. A
    /// workbook that was opened is saved as a copy of itself, so that what the grid does not read
    /// (macros, styles, defined names, charts) is kept: its sheets keep their unchanged cells and
    /// only the cells written since are rewritten.
    /// </summary>
    internal static class ExcelFile
    {
        /// <summary>
        /// An Excel column width unit is the width of a digit of the default font, about 7
        /// pixels, to which Excel adds 5 pixels of padding.
        /// </summary>
        private const double PixelsPerCharacter = 7.0;
        private const double PaddingPixels = 5.0;

        /// <summary>
        /// Only Open XML packages are read: SpreadsheetDocument.Open throws on an .xls workbook,
        /// which Spread's OpenExcel also opens. Each cell keeps only its value, formula text and
        /// Excel style index, and columns keep only their widths. Unlike Spread, which turns cell
        /// formatting into grid styles and also reads row heights, this stub does neither.
        /// </summary>
        internal static void Open(FpSpread spread, string strFile)
        {
            byte[] abFile = File.ReadAllBytes(strFile);
            List<SheetView> lstSheets = new List<SheetView>();
            using (MemoryStream stream = new MemoryStream(abFile, false))
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                List<string> lstStrings = new List<string>();
                if (workbookPart.SharedStringTablePart != null)
                {
                    foreach (X.SharedStringItem item in workbookPart.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>())
                    {
                        lstStrings.Add(item.Text != null ? item.Text.Text : string.Concat(item.Elements<X.Run>().Select(r => r.Text != null ? r.Text.Text : string.Empty)));
                    }
                }

                foreach (X.Sheet xsheet in workbookPart.Workbook.Sheets.Elements<X.Sheet>())
                {
                    // Chart sheets are not shown; they stay in the file when it is saved.
                    WorksheetPart part = workbookPart.GetPartById(xsheet.Id) as WorksheetPart;
                    if (part != null)
                    {
                        lstSheets.Add(ReadSheet(part, xsheet, lstStrings));
                    }
                }
            }

            spread.Sheets.Clear();
            spread.Template = abFile;
            spread.Sheets.AddRange(lstSheets.ToArray());
            spread.ActiveSheetIndex = 0;
        }

        internal static void Save(FpSpread spread, string strFile, bool bNoFormulas)
        {
            SpreadsheetDocumentType type = string.Equals(Path.GetExtension(strFile), ".xlsm", StringComparison.OrdinalIgnoreCase)
                ? SpreadsheetDocumentType.MacroEnabledWorkbook : SpreadsheetDocumentType.Workbook;
            using (MemoryStream stream = new MemoryStream())
            {
                if (spread.Template != null)
                {
                    stream.Write(spread.Template, 0, spread.Template.Length);
                    stream.Position = 0;
                    using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, true))
                    {
                        if (document.DocumentType != type)
                        {
                            document.ChangeDocumentType(type);
                        }
                        WriteWorkbook(document.WorkbookPart, spread, bNoFormulas);
                    }
                }
                else
                {
                    using (SpreadsheetDocument document = SpreadsheetDocument.Create(stream, type))
                    {
                        WorkbookPart workbookPart = document.AddWorkbookPart();
                        workbookPart.Workbook = new X.Workbook(new X.Sheets());
                        WriteWorkbook(workbookPart, spread, bNoFormulas);
                    }
                }
                File.WriteAllBytes(strFile, stream.ToArray());
            }
        }

        private static SheetView ReadSheet(WorksheetPart part, X.Sheet xsheet, List<string> lstStrings)
        {
            SheetView sheet = new SheetView();
            sheet.SheetName = xsheet.Name;
            sheet.PartId = xsheet.Id;

            X.SheetData data = part.Worksheet.GetFirstChild<X.SheetData>();
            int iRow = -1;
            foreach (X.Row xrow in data != null ? data.Elements<X.Row>() : Enumerable.Empty<X.Row>())
            {
                iRow = xrow.RowIndex != null ? (int)xrow.RowIndex.Value - 1 : iRow + 1;
                int iColumn = -1;
                foreach (X.Cell xcell in xrow.Elements<X.Cell>())
                {
                    int iRefRow;
                    if (xcell.CellReference == null || !ParseReference(xcell.CellReference.Value, out iRefRow, out iColumn))
                    {
                        iColumn++;
                    }

                    Cell cell = sheet.Cells[iRow, iColumn];
                    cell.Value = ReadValue(xcell, lstStrings);
                    if (xcell.CellFormula != null && !string.IsNullOrEmpty(xcell.CellFormula.Text))
                    {
                        cell.Formula = xcell.CellFormula.Text;
                    }
                    cell.StyleIndex = xcell.StyleIndex != null ? xcell.StyleIndex.Value : (uint?)null;
                    cell.Dirty = false;
                }
            }

            X.Columns columns = part.Worksheet.GetFirstChild<X.Columns>();
            if (columns != null)
            {
                foreach (X.Column xcolumn in columns.Elements<X.Column>().Where(c => c.Width != null && c.Min != null && c.Max != null))
                {
                    // Ranges often run to the last Excel column; only the sheet's columns are kept.
                    for (int c = (int)xcolumn.Min.Value - 1; c < Math.Min((int)xcolumn.Max.Value, sheet.ColumnCount); c++)
                    {
                        sheet.Columns[c].Width = (float)Math.Round(xcolumn.Width.Value * PixelsPerCharacter + PaddingPixels);
                        sheet.Columns[c].WidthDirty = false;
                    }
                }
            }
            return sheet;
        }

        private static object ReadValue(X.Cell xcell, List<string> lstStrings)
        {
            if (xcell.DataType != null && xcell.DataType.Value == X.CellValues.InlineString)
            {
                return xcell.InlineString != null ? xcell.InlineString.InnerText : null;
            }

            string strRaw = xcell.CellValue != null ? xcell.CellValue.Text : null;
            if (strRaw == null)
            {
                return null;
            }
            if (xcell.DataType == null || xcell.DataType.Value == X.CellValues.Number)
            {
                double d;
                return double.TryParse(strRaw, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : strRaw;
            }
            if (xcell.DataType.Value == X.CellValues.SharedString)
            {
                return lstStrings[int.Parse(strRaw, CultureInfo.InvariantCulture)];
            }
            if (xcell.DataType.Value == X.CellValues.Boolean)
            {
                return strRaw == "1";
            }
            return strRaw;
        }

        private static void WriteWorkbook(WorkbookPart workbookPart, FpSpread spread, bool bNoFormulas)
        {
            X.Workbook workbook = workbookPart.Workbook;
            X.Sheets xsheets = workbook.Sheets;
            List<X.Sheet> lstOld = xsheets.Elements<X.Sheet>().ToList();
            List<X.Sheet> lstNew = new List<X.Sheet>();
            HashSet<string> setNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            ExcelStyles styles = new ExcelStyles(workbookPart);
            SharedStringTablePart stringPart = workbookPart.SharedStringTablePart ?? workbookPart.AddNewPart<SharedStringTablePart>();
            if (stringPart.SharedStringTable == null)
            {
                stringPart.SharedStringTable = new X.SharedStringTable();
            }
            Dictionary<string, int> dicStrings = new Dictionary<string, int>();
            int iString = 0;
            foreach (X.SharedStringItem item in stringPart.SharedStringTable.Elements<X.SharedStringItem>())
            {
                if (item.Text != null && !item.Elements<X.Run>().Any() && !dicStrings.ContainsKey(item.Text.Text))
                {
                    dicStrings[item.Text.Text] = iString;
                }
                iString++;
            }
            Func<string, int> addString = s =>
            {
                int i;
                if (!dicStrings.TryGetValue(s, out i))
                {
                    stringPart.SharedStringTable.Append(new X.SharedStringItem(new X.Text(s) { Space = SpaceProcessingModeValues.Preserve }));
                    i = dicStrings[s] = iString++;
                }
                return i;
            };

            uint iNextId = lstOld.Count == 0 ? 1 : lstOld.Max(s => s.SheetId.Value) + 1;
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
                SheetView sheet = spread.Sheets[i];
                X.Sheet xsheet = sheet.PartId == null ? null : lstOld.FirstOrDefault(s => s.Id == sheet.PartId && !lstNew.Contains(s));
                WorksheetPart part;
                if (xsheet != null)
                {
                    part = (WorksheetPart)workbookPart.GetPartById(xsheet.Id);
                }
                else
                {
                    part = workbookPart.AddNewPart<WorksheetPart>();
                    part.Worksheet = new X.Worksheet(new X.SheetData());
                    xsheet = new X.Sheet { SheetId = iNextId++, Id = workbookPart.GetIdOfPart(part) };
                }
                xsheet.Name = SheetName(sheet.SheetName, i, setNames);
                WriteSheet(part, sheet, lstOld.Contains(xsheet), bNoFormulas, styles, addString);
                lstNew.Add(xsheet);
            }

            // Worksheets no longer in the spread go; other sheets (charts) stay, after the rest.
            foreach (X.Sheet xsheet in lstOld.Where(s => !lstNew.Contains(s)))
            {
                OpenXmlPart part = workbookPart.GetPartById(xsheet.Id);
                if (part is WorksheetPart)
                {
                    workbookPart.DeletePart(part);
                }
                else
                {
                    lstNew.Add(xsheet);
                }
            }
            if (workbook.DefinedNames != null)
            {
                // Names that belong to one sheet follow it to its new place.
                foreach (X.DefinedName name in workbook.DefinedNames.Elements<X.DefinedName>().Where(n => n.LocalSheetId != null).ToList())
                {
                    int iOld = (int)name.LocalSheetId.Value;
                    int iNew = iOld < lstOld.Count ? lstNew.IndexOf(lstOld[iOld]) : -1;
                    if (iNew < 0)
                    {
                        name.Remove();
                    }
                    else
                    {
                        name.LocalSheetId = (uint)iNew;
                    }
                }
            }
            xsheets.RemoveAllChildren();
            foreach (X.Sheet xsheet in lstNew)
            {
                xsheets.Append(xsheet);
            }
            if (workbook.BookViews != null)
            {
                foreach (X.WorkbookView view in workbook.BookViews.Elements<X.WorkbookView>())
                {
                    view.ActiveTab = (uint)Math.Max(0, spread.ActiveSheetIndex);
                    view.FirstSheet = 0;
                }
            }

            // Nothing here calculates formulas: Excel does on opening the file, and the old
            // calculation chain would not match the new cells.
            if (workbookPart.CalculationChainPart != null)
            {
                workbookPart.DeletePart(workbookPart.CalculationChainPart);
            }
            if (workbook.CalculationProperties == null)
            {
                OpenXmlElement before = (OpenXmlElement)workbook.DefinedNames ?? (OpenXmlElement)workbook.GetFirstChild<X.ExternalReferences>() ?? (OpenXmlElement)workbook.GetFirstChild<X.FunctionGroups>() ?? xsheets;
                before.InsertAfterSelf(new X.CalculationProperties());
            }
            workbook.CalculationProperties.FullCalculationOnLoad = true;

            stringPart.SharedStringTable.Count = null;
            stringPart.SharedStringTable.UniqueCount = null;
        }

        /// <summary>
        /// Writes a sheet's cells and column widths into its worksheet. A worksheet of the opened
        /// file keeps its cells that were not written since, and loses those the sheet dropped.
        /// </summary>
        private static void WriteSheet(WorksheetPart part, SheetView sheet, bool bFromFile, bool bNoFormulas, ExcelStyles styles, Func<string, int> addString)
        {
            X.Worksheet worksheet = part.Worksheet;
            X.SheetData data = worksheet.GetFirstChild<X.SheetData>();
            X.SheetDimension dimension = worksheet.GetFirstChild<X.SheetDimension>();
            if (dimension != null)
            {
                dimension.Remove();
            }

            Dictionary<uint, X.Row> dicRows = new Dictionary<uint, X.Row>();
            foreach (X.Row xrow in data.Elements<X.Row>().Where(r => r.RowIndex != null))
            {
                dicRows[xrow.RowIndex.Value] = xrow;
                foreach (X.Cell xcell in xrow.Elements<X.Cell>().ToList())
                {
                    int iRow;
                    int iColumn;
                    if (xcell.CellReference != null && ParseReference(xcell.CellReference.Value, out iRow, out iColumn) && sheet.Data.FindCell(iRow, iColumn) == null)
                    {
                        xcell.Remove();
                    }
                }
            }
            uint iLastRow = dicRows.Count == 0 ? 0 : dicRows.Keys.Max();

            foreach (Cell cell in sheet.Data.Cells.OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex).ToList())
            {
                if (bFromFile ? !cell.Dirty : cell.IsBlank)
                {
                    continue;
                }

                uint iRowIndex = (uint)cell.RowIndex + 1;
                X.Row xrow;
                if (!dicRows.TryGetValue(iRowIndex, out xrow))
                {
                    xrow = new X.Row { RowIndex = iRowIndex };
                    if (iRowIndex > iLastRow)
                    {
                        data.Append(xrow);
                        iLastRow = iRowIndex;
                    }
                    else
                    {
                        data.InsertBefore(xrow, data.Elements<X.Row>().First(r => r.RowIndex != null && r.RowIndex.Value > iRowIndex));
                    }
                    dicRows[iRowIndex] = xrow;
                }

                string strReference = Reference(cell.RowIndex, cell.ColumnIndex);
                X.Cell xcell = xrow.Elements<X.Cell>().FirstOrDefault(c => c.CellReference != null && c.CellReference.Value == strReference);
                if (xcell == null)
                {
                    xcell = new X.Cell { CellReference = strReference };
                    X.Cell next = xrow.Elements<X.Cell>().FirstOrDefault(c => ColumnOf(c) > cell.ColumnIndex);
                    if (next != null)
                    {
                        xrow.InsertBefore(xcell, next);
                    }
                    else
                    {
                        xrow.Append(xcell);
                    }
                }
                WriteCell(xcell, cell, bNoFormulas, styles, addString);
            }

            List<Column> lstColumns = sheet.Data.ColumnsSet.Where(c => c.Index < sheet.ColumnCount && (bFromFile ? c.WidthDirty : c.WidthSet)).OrderBy(c => c.Index).ToList();
            if (lstColumns.Count > 0)
            {
                X.Columns columns = worksheet.GetFirstChild<X.Columns>();
                if (columns == null)
                {
                    columns = new X.Columns();
                    worksheet.InsertBefore(columns, data);
                }
                foreach (Column column in lstColumns)
                {
                    SetWidth(columns, (uint)column.Index + 1, Math.Round(Math.Max(0, (column.Width - PaddingPixels) / PixelsPerCharacter), 2));
                }
            }
        }

        private static void WriteCell(X.Cell xcell, Cell cell, bool bNoFormulas, ExcelStyles styles, Func<string, int> addString)
        {
            xcell.CellFormula = null;
            xcell.CellValue = null;
            xcell.InlineString = null;
            xcell.DataType = null;

            object value = cell.Value;
            if (!bNoFormulas && !string.IsNullOrEmpty(cell.Formula))
            {
                xcell.CellFormula = new X.CellFormula(cell.Formula.TrimStart('='));
            }
            else if (value is string)
            {
                xcell.DataType = X.CellValues.SharedString;
                xcell.CellValue = new X.CellValue(addString((string)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is bool)
            {
                xcell.DataType = X.CellValues.Boolean;
                xcell.CellValue = new X.CellValue((bool)value ? "1" : "0");
            }
            else if (value is DateTime)
            {
                xcell.CellValue = new X.CellValue(((DateTime)value).ToOADate().ToString("R", CultureInfo.InvariantCulture));
            }
            else if (IsNumber(value) && !double.IsNaN(Convert.ToDouble(value)) && !double.IsInfinity(Convert.ToDouble(value)))
            {
                xcell.CellValue = new X.CellValue(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value != null)
            {
                xcell.DataType = X.CellValues.SharedString;
                xcell.CellValue = new X.CellValue(addString(Convert.ToString(value, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture));
            }

            uint? iFormat = styles.FormatOf(cell);
            xcell.StyleIndex = iFormat.HasValue ? iFormat.Value : (UInt32Value)null;
        }

        /// <summary>
        /// Sets the width of one column, splitting a range of columns that shares one width.
        /// </summary>
        private static void SetWidth(X.Columns columns, uint iColumn, double dWidth)
        {
            X.Column xcolumn = columns.Elements<X.Column>().FirstOrDefault(c => c.Min <= iColumn && iColumn <= c.Max);
            if (xcolumn == null)
            {
                xcolumn = new X.Column { Min = iColumn, Max = iColumn };
                X.Column next = columns.Elements<X.Column>().FirstOrDefault(c => c.Min > iColumn);
                if (next != null)
                {
                    columns.InsertBefore(xcolumn, next);
                }
                else
                {
                    columns.Append(xcolumn);
                }
            }
            if (xcolumn.Min < iColumn)
            {
                X.Column before = (X.Column)xcolumn.CloneNode(true);
                before.Max = iColumn - 1;
                xcolumn.InsertBeforeSelf(before);
                xcolumn.Min = iColumn;
            }
            if (xcolumn.Max > iColumn)
            {
                X.Column after = (X.Column)xcolumn.CloneNode(true);
                after.Min = iColumn + 1;
                xcolumn.InsertAfterSelf(after);
                xcolumn.Max = iColumn;
            }
            xcolumn.Width = dWidth;
            xcolumn.CustomWidth = true;
        }

        /// <summary>
        /// A name Excel accepts: not empty, at most 31 characters, none of []:*?/\ and unique in
        /// the workbook.
        /// </summary>
        private static string SheetName(string strName, int index, HashSet<string> setNames)
        {
            string strBase = string.IsNullOrEmpty(strName) ? "Sheet" + (index + 1) : strName;
            foreach (char ch in "[]:*?/\\")
            {
                strBase = strBase.Replace(ch, '_');
            }
            if (strBase.Length > 31)
            {
                strBase = strBase.Substring(0, 31);
            }
            string strResult = strBase;
            for (int i = 2; setNames.Contains(strResult); i++)
            {
                string strSuffix = string.Format(" ({0})", i);
                strResult = strBase.Substring(0, Math.Min(strBase.Length, 31 - strSuffix.Length)) + strSuffix;
            }
            setNames.Add(strResult);
            return strResult;
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        private static int ColumnOf(X.Cell xcell)
        {
            int iRow;
            int iColumn;
            return xcell.CellReference != null && ParseReference(xcell.CellReference.Value, out iRow, out iColumn) ? iColumn : int.MaxValue;
        }

        /// <summary>
        /// "B3" gives row 2 and column 1.
        /// </summary>
        private static bool ParseReference(string strReference, out int iRow, out int iColumn)
        {
            iRow = 0;
            iColumn = 0;
            int i = 0;
            for (; i < strReference.Length && char.IsLetter(strReference[i]); i++)
            {
                iColumn = iColumn * 26 + (char.ToUpperInvariant(strReference[i]) - 'A' + 1);
            }
            iColumn--;
            return i > 0 && int.TryParse(strReference.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out iRow) && iRow-- > 0;
        }

        /// <summary>
        /// Row 2 and column 1 give "B3".
        /// </summary>
        private static string Reference(int iRow, int iColumn)
        {
            string strColumn = string.Empty;
            for (int i = iColumn + 1; i > 0; i = (i - 1) / 26)
            {
                strColumn = (char)('A' + (i - 1) % 26) + strColumn;
            }
            return strColumn + (iRow + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
