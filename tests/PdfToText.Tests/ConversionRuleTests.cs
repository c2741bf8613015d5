namespace PdfToText.Tests
{
    using System.Linq;
    using Xunit;

    public class ConversionRuleTests
    {
        [Fact]
        public void TheSameTextDrawnTwiceAFractionOfAPointApartComesOutOnce()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakePdf(new[] { ("Dup", 72.0, 700.0), ("Dup", 72.5, 700.0) });

            string sLine = files.Convert(sPdf, 20, 2000)[2];

            Assert.Equal("Dup", sLine.Trim());
        }

        [Fact]
        public void PiecesCloserThanASpaceJoinIntoOneRunAndWiderGapsStayApart()
        {
            // "AB" in Helvetica 12 ends at 72 + 16.008; a space is 3.336 wide.
            TestFiles files = new TestFiles();
            string sClose = files.MakePdf(new[] { ("AB", 72.0, 700.0), ("CD", 89.008, 700.0) });
            Assert.Equal("ABCD", files.Convert(sClose, 20, 200)[2].Trim());

            string sApart = files.MakePdf(new[] { ("AB", 72.0, 700.0), ("CD", 98.008, 700.0) });
            string sLine = files.Convert(sApart, 20, 200)[2];
            Assert.Equal(new[] { "AB", "CD" }, sLine.Split(' ', System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void TextTurnedByNinetyDegreesIsLeftOutOfTheGrid()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakeRawPdf(
                "BT /F1 12 Tf 72 700 Td (Flat) Tj ET "
                + "BT /F1 12 Tf 0 1 -1 0 300 300 Tm (Up) Tj ET "
                + "BT /F1 12 Tf 0 -1 1 0 400 300 Tm (Down) Tj ET");

            string[] sLines = files.Convert(sPdf, 20, 60);

            Assert.Equal("Flat", sLines[2].Trim());
            Assert.All(sLines.Where((sLine, n) => n != 2), sLine => Assert.Equal("", sLine.Trim()));
        }
    }
}
