/*
 * Runs the program through TestFiles.Run with command-line arguments, then checks the written file
 * and the printed text. The checks cover the grid a conversion writes, the two dump files per page
 * that a fifth argument adds, the usage text for too few arguments, and the messages for bad
 * arguments or a file that is not a PDF. In each failing case the output file must not exist.
 */
namespace PdfToText.Tests
{
    using System.IO;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void ConvertsEachPageToAGridWithTextAtItsPosition()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakePdf(
                new[] { ("Name Qty", 72.0, 700.0), ("Total", 300.0, 700.0) },
                new[] { ("Second", 72.0, 100.0) });
            string sOut = files.PathOf("out.txt");

            TestFiles.Run(sPdf, sOut, "20", "60");

            byte[] bytes = File.ReadAllBytes(sOut);
            // FF FE is the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes[..2]);
            string[] sLines = File.ReadAllText(sOut).Split("\r\n");
            // Two pages of 20 rows give 40 lines, each ended by CRLF, so the split leaves an empty
            // 41st string after the last break.
            Assert.Equal(41, sLines.Length);
            Assert.Equal("", sLines[40]);
            // Every row is padded to the full 60 columns.
            Assert.All(sLines[..40], sLine => Assert.Equal(60, sLine.Length));
            // "Name Qty" stays one run, with its space kept, and starts in column 7 of row 2.
            Assert.Equal(7, sLines[2].IndexOf("Name Qty"));
            Assert.Equal(29, sLines[2].IndexOf("Total"));
            Assert.Equal(7, sLines[20 + 17].IndexOf("Second"));
        }

        [Fact]
        public void DumpWritesTwoDumpFilesPerPageBesideThePdf()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakePdf(new[] { ("First", 72.0, 700.0) }, new[] { ("Second", 72.0, 700.0) });

            TestFiles.Run(sPdf, files.PathOf("out.txt"), "20", "60", "dump");

            // The dump files are named after the PDF's path with the page number and dump number
            // appended, and they hold the page's text in quotes.
            Assert.Contains("\"First\"", File.ReadAllText(sPdf + "_PAGE_1.DUMP_1.txt"));
            Assert.Contains("\"First\"", File.ReadAllText(sPdf + "_PAGE_1.DUMP_2.txt"));
            Assert.Contains("\"Second\"", File.ReadAllText(sPdf + "_PAGE_2.DUMP_1.txt"));
            Assert.Contains("\"Second\"", File.ReadAllText(sPdf + "_PAGE_2.DUMP_2.txt"));
        }

        [Fact]
        public void TooFewArgumentsShowTheUsage()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.MakePdf(new[] { ("Text", 72.0, 700.0) });
            string sOut = files.PathOf("out.txt");

            // With no arguments at all, Run returns what the program printed.
            string sUsage = TestFiles.Run();
            Assert.Contains("Usage:", sUsage);
            Assert.Contains("FileInPdf FileOutTxt rows cols [dump]", sUsage);
            // Three arguments are still too few, and no output file may be created.
            Assert.Contains("Usage:", TestFiles.Run(sPdf, sOut, "20"));
            Assert.False(File.Exists(sOut));
        }

        [Theory]
        [InlineData("missing.pdf", "20", "60", "Please give in the correct path to the PDF file.")]
        [InlineData("in.pdf", "abc", "60", "Unable to parse 'abc'")]
        [InlineData("in.pdf", "4", "60", "Invalid row number '4'")]
        [InlineData("in.pdf", "20", "2001", "Invalid column number '2001'")]
        public void BadArgumentsAreNamedAndWriteNothing(string sPdfName, string sRows, string sCols, string sMessage)
        {
            TestFiles files = new TestFiles();
            files.MakePdf(new[] { ("Text", 72.0, 700.0) });
            string sOut = files.PathOf("out.txt");

            string sPrinted = TestFiles.Run(files.PathOf(sPdfName), sOut, sRows, sCols);

            Assert.Contains(sMessage, sPrinted);
            Assert.False(File.Exists(sOut));
        }

        [Fact]
        public void AFileThatIsNotAPdfIsAnError()
        {
            TestFiles files = new TestFiles();
            string sPdf = files.PathOf("notes.pdf");
            // A text file with a .pdf name must fail to open as a PDF and end in a message that
            // starts with ERROR:.
            File.WriteAllText(sPdf, "just some notes");
            string sOut = files.PathOf("out.txt");

            string sPrinted = TestFiles.Run(sPdf, sOut, "20", "60");

            Assert.StartsWith("ERROR:", sPrinted);
            Assert.False(File.Exists(sOut));
        }
    }
}
