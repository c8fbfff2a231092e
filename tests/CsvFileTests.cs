using CSVFile = BRASATEC.Data.IO.CSVFile;

namespace BRASATEC.Tests
{
    public class CsvFileTests
    {
        [Fact]
        public void FormatLineQuotesFieldsThatHoldTheCulturesSeparatorOrAQuote()
        {
            var de = CultureInfo.GetCultureInfo("de-DE");
            Assert.Equal("a;\"b;c\";\"x\"\"y\"", CSVFile.FormatLine(new[] { "a", "b;c", "x\"y" }, de));
            Assert.Equal("b;c,d e", CSVFile.FormatLine(new[] { "b;c", "d\r\ne" }, CultureInfo.InvariantCulture));
        }
    }
}
