// Part of the stand-in for the outside spreadsheet grid library (FarPoint.Win.Spread, served by no
// registry): the cell formats FpSpread.SaveExcel writes for cells with a font, border or alignment.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Adds cell formats to a workbook's style sheet: each is the cell's format from the file it
    /// was read from (or the workbook default) with the cell's bold/italic, border and
    /// horizontal alignment applied.
    /// </summary>
    internal sealed class ExcelStyles
    {
        private readonly X.Stylesheet m_stylesheet;
        private readonly Dictionary<string, uint> m_dicFormats = new Dictionary<string, uint>();

        internal ExcelStyles(WorkbookPart workbookPart)
        {
            WorkbookStylesPart part = workbookPart.WorkbookStylesPart ?? workbookPart.AddNewPart<WorkbookStylesPart>();
            if (part.Stylesheet == null)
            {
                part.Stylesheet = NewStylesheet();
            }
            m_stylesheet = part.Stylesheet;
        }

        /// <summary>
        /// The cell format index for the cell; null for the default format.
        /// </summary>
        internal uint? FormatOf(Cell cell)
        {
            if (cell.Font == null && cell.Border == null && cell.HorizontalAlignment == CellHorizontalAlignment.General)
            {
                return cell.StyleIndex;
            }

            uint iBase = cell.StyleIndex ?? 0;
            LineBorder border = cell.Border;
            string strKey = string.Format("{0}|{1}|{2}|{3}", iBase, cell.Font == null ? "" : cell.Font.Style.ToString(),
                border == null ? "" : string.Format("{0}{1}{2}{3}{4}{5}", border.Color.ToArgb(), border.Thickness, border.Left, border.Top, border.Right, border.Bottom), cell.HorizontalAlignment);
            uint iFormat;
            if (m_dicFormats.TryGetValue(strKey, out iFormat))
            {
                return iFormat;
            }

            X.CellFormats formats = m_stylesheet.CellFormats;
            X.CellFormat baseFormat = formats.Elements<X.CellFormat>().ElementAtOrDefault((int)iBase);
            X.CellFormat format = baseFormat != null ? (X.CellFormat)baseFormat.CloneNode(true) : new X.CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 };
            if (cell.Font != null)
            {
                format.FontId = AddFont(format.FontId != null ? format.FontId.Value : 0, cell.Font.Bold, cell.Font.Italic);
                format.ApplyFont = true;
            }
            if (border != null)
            {
                format.BorderId = AddBorder(border);
                format.ApplyBorder = true;
            }
            if (cell.HorizontalAlignment != CellHorizontalAlignment.General)
            {
                X.Alignment alignment = format.Alignment ?? new X.Alignment();
                alignment.Horizontal = cell.HorizontalAlignment == CellHorizontalAlignment.Left ? X.HorizontalAlignmentValues.Left
                    : (cell.HorizontalAlignment == CellHorizontalAlignment.Center ? X.HorizontalAlignmentValues.Center : X.HorizontalAlignmentValues.Right);
                format.Alignment = alignment;
                format.ApplyAlignment = true;
            }

            iFormat = Append(formats, format);
            m_dicFormats[strKey] = iFormat;
            return iFormat;
        }

        /// <summary>
        /// A copy of font iBase (the workbook's face and size) made bold and/or italic as asked.
        /// </summary>
        private uint AddFont(uint iBase, bool bBold, bool bItalic)
        {
            X.Fonts fonts = m_stylesheet.Fonts;
            X.Font baseFont = fonts.Elements<X.Font>().ElementAtOrDefault((int)iBase);
            X.Font font = baseFont != null ? (X.Font)baseFont.CloneNode(true) : new X.Font();
            font.RemoveAllChildren<X.Bold>();
            font.RemoveAllChildren<X.Italic>();
            if (bItalic)
            {
                font.PrependChild(new X.Italic());
            }
            if (bBold)
            {
                font.PrependChild(new X.Bold());
            }
            return Append(fonts, font);
        }

        private uint AddBorder(LineBorder border)
        {
            X.Border xborder = new X.Border(Side<X.LeftBorder>(border, border.Left), Side<X.RightBorder>(border, border.Right),
                Side<X.TopBorder>(border, border.Top), Side<X.BottomBorder>(border, border.Bottom), new X.DiagonalBorder());
            return Append(m_stylesheet.Borders, xborder);
        }

        private static T Side<T>(LineBorder border, bool bOn) where T : X.BorderPropertiesType, new()
        {
            T side = new T();
            if (bOn)
            {
                side.Style = X.BorderStyleValues.Thin;
                side.Color = new X.Color { Rgb = border.Color.ToArgb().ToString("X8") };
            }
            return side;
        }

        /// <summary>
        /// Appends item to a list of the style sheet, updates the list's count and returns the
        /// item's index.
        /// </summary>
        private static uint Append(DocumentFormat.OpenXml.OpenXmlCompositeElement list, DocumentFormat.OpenXml.OpenXmlElement item)
        {
            list.Append(item);
            uint iCount = (uint)list.ChildElements.Count;
            list.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("count", string.Empty, iCount.ToString()));
            return iCount - 1;
        }

        /// <summary>
        /// The smallest style sheet Excel accepts: one font, the two required fills, one border
        /// and one cell format.
        /// </summary>
        private static X.Stylesheet NewStylesheet()
        {
            return new X.Stylesheet(
                new X.Fonts(new X.Font(new X.FontSize { Val = 11 }, new X.FontName { Val = "Calibri" })) { Count = 1 },
                new X.Fills(new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None }), new X.Fill(new X.PatternFill { PatternType = X.PatternValues.Gray125 })) { Count = 2 },
                new X.Borders(new X.Border(new X.LeftBorder(), new X.RightBorder(), new X.TopBorder(), new X.BottomBorder(), new X.DiagonalBorder())) { Count = 1 },
                new X.CellStyleFormats(new X.CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 }) { Count = 1 },
                new X.CellFormats(new X.CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 }) { Count = 1 },
                new X.CellStyles(new X.CellStyle { Name = "Normal", FormatId = 0, BuiltinId = 0 }) { Count = 1 });
        }
    }
}
