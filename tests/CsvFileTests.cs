/*
 * Writes lines with CSVFile.FormatLine, which takes its field separator from the culture, and
 * reads them back with SimpleCSVFileReader.
 */
using CSVFile = BRASATEC.Data.IO.CSVFile;

namespace BRASATEC.Tests
{
    public class CsvFileTests
    {
        [Fact]
        public void FormatLineQuotesFieldsThatHoldTheCulturesSeparatorOrAQuote()
        {
            var de = CultureInfo.GetCultureInfo("de-DE");
            // The German separator is ';', so "b;c" is quoted, and the embedded quote is doubled.
            Assert.Equal("a;\"b;c\";\"x\"\"y\"", CSVFile.FormatLine(new[] { "a", "b;c", "x\"y" }, de));
            // With ',' as separator a ';' needs no quoting, and the line break becomes a space.
            Assert.Equal("b;c,d e", CSVFile.FormatLine(new[] { "b;c", "d\r\ne" }, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void TheDrawsReaderReadsBackAFieldThatEndsWithAQuote()
        {
            string strFile = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(strFile, new[] { CSVFile.FormatLine(new[] { "Size 12\"", "Price" }, CultureInfo.InvariantCulture), "1,2" });
                // The field ends with a quote character, and it must come back intact.
                Assert.Equal(new[] { "Size 12\"", "Price" }, BRASATEC.Data.IO.SimpleCSVFileReader.GetFirstRow(strFile, CultureInfo.InvariantCulture));
            }
            finally { File.Delete(strFile); }
        }
    }
}
