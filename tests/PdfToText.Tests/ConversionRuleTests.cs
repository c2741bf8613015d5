/*
 * Checks rules of the conversion on small PDFs. Each test builds a PDF through TestFiles.MakePdf
 * or MakeRawPdf and converts it with a row and column count. It then checks the returned lines, or
 * it runs ParseCustom's minimum matrix search and checks what that printed to the console.
 */
namespace PdfToText.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using MyPdfToText;
    using Xunit;

    public class ConversionRuleTests
    {
        [Fact]
        public void TheSameTextDrawnTwiceAFractionOfAPointApartComesOutOnce()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakePdf(new[] { ("Dup", 72.0, 700.0), ("Dup", 72.5, 700.0) });

            // Row 2 is where text at y = 700 lands with 20 rows, as ProgramTests also expects.
            string sLine = files.Convert(sPdf, 20, 2000)[2];

            // Trim drops the grid's blank padding, so the line must hold the word exactly once,
            // with no second copy beside it.
            Assert.Equal("Dup", sLine.Trim());
        }

        [Fact]
        public void PiecesCloserThanASpaceJoinIntoOneRunAndWiderGapsStayApart()
        {
            // "AB" in Helvetica 12 ends at 72 + 16.008; a space is 3.336 wide.
            TestFiles files = new TestFiles();
            // CD starts 89.008 - 88.008 = 1.0 after AB ends, less than the 3.336 of a space, so
            // the two pieces must join.
            string sClose = files.MakePdf(new[] { ("AB", 72.0, 700.0), ("CD", 89.008, 700.0) });
            Assert.Equal("ABCD", files.Convert(sClose, 20, 200)[2].Trim());

            // Here the gap is 98.008 - 88.008 = 10.0, about three spaces, so the pieces must stay
            // two words.
            string sApart = files.MakePdf(new[] { ("AB", 72.0, 700.0), ("CD", 98.008, 700.0) });
            string sLine = files.Convert(sApart, 20, 200)[2];
            // Splitting with RemoveEmptyEntries checks the order and the separation of the words,
            // whatever number of blanks the grid puts between them.
            Assert.Equal(new[] { "AB", "CD" }, sLine.Split(' ', System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void TextTurnedByNinetyDegreesIsLeftOutOfTheGrid()
        {
            TestFiles files = new TestFiles();
            // Tm 0 1 -1 0 turns the baseline to point up the page and 0 -1 1 0 turns it to point
            // down. Only the flat text keeps a horizontal baseline.
            string sPdf = files.MakeRawPdf(
                "BT /F1 12 Tf 72 700 Td (Flat) Tj ET "
                + "BT /F1 12 Tf 0 1 -1 0 300 300 Tm (Up) Tj ET "
                + "BT /F1 12 Tf 0 -1 1 0 400 300 Tm (Down) Tj ET");

            string[] sLines = files.Convert(sPdf, 20, 60);

            Assert.Equal("Flat", sLines[2].Trim());
            Assert.All(sLines.Where((sLine, n) => n != 2), sLine => Assert.Equal("", sLine.Trim()));
        }

        [Fact]
        public void MatrixInfoRetriesEachColumnCountAfreshAndNamesARowThatDoesNotFit()
        {
            // With at most 10 columns, "Hello" at x = 72 fits in 7; "Hello world" fits in none.
            Assert.Equal("", RunMatrixInfo("Hello", 10));
            Assert.StartsWith("ERROR: Page 1: a row does not fit within 10 columns", RunMatrixInfo("Hello world", 10));
        }

        private static string RunMatrixInfo(string sText, int nColsMax)
        {
            TestFiles files = new TestFiles();
            ParseCustom parser = new ParseCustom();
            parser.m_sPathFileInputPDF = files.MakePdf(new[] { (sText, 72.0, 700.0) });
            parser.m_nRowsMin = 5;
            parser.m_nRowsMax = 2000;
            parser.m_nColsMin = 5;
            parser.m_nColsMax = nColsMax;
            parser.m_bCalculateMatrixRowsColsMin = true;
            TextWriter writerOut = Console.Out;
            StringWriter writer = new StringWriter();
            // An empty input makes any line the parser reads from the console end at once, so the
            // call doesn't wait.
            Console.SetIn(new StringReader(""));
            Console.SetOut(writer);
            try
            {
                parser.ExtractTextFromPdfFile();
            }
            finally
            {
                Console.SetOut(writerOut);
            }
            return (writer.ToString());
        }
    }
}
