namespace PdfToText.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using UglyToad.PdfPig.Core;
    using UglyToad.PdfPig.Fonts.Standard14Fonts;
    using UglyToad.PdfPig.Writer;

    /// <summary>
    /// Makes the PDFs the tests read, in a folder of each test's own, and runs the built program on
    /// them as a user does.
    /// </summary>
    internal class TestFiles
    {
        public string m_sFolder = Path.Combine(Path.GetTempPath(), "PdfToText.Tests." + Guid.NewGuid().ToString("N"));
        public TestFiles()
        {
            Directory.CreateDirectory(m_sFolder);
        }
        public string PathOf(string sName)
        {
            return (Path.Combine(m_sFolder, sName));
        }
        /// <summary>
        /// One 612 x 792 page per array, each text drawn on its own in Helvetica 12 at (x, y).
        /// </summary>
        public string MakePdf(params (string sText, double dX, double dY)[][] pages)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach ((string sText, double dX, double dY)[] page in pages)
            {
                PdfPageBuilder pageBuilder = builder.AddPage(612, 792);
                foreach ((string sText, double dX, double dY) text in page)
                {
                    pageBuilder.AddText(text.sText, 12, new PdfPoint(text.dX, text.dY), font);
                }
            }
            string sPath = PathOf("in.pdf");
            File.WriteAllBytes(sPath, builder.Build());
            return (sPath);
        }
        /// <summary>
        /// A one-page PDF written out by hand around the given content stream, with Helvetica as /F1.
        /// </summary>
        public string MakeRawPdf(string sContent)
        {
            List<string> listObject = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + sContent.Length + " >>\nstream\n" + sContent + "\nendstream",
            };
            StringBuilder sb = new StringBuilder("%PDF-1.4\n");
            List<int> listOffset = new List<int>();
            for (int n = 0; n < listObject.Count; n++)
            {
                listOffset.Add(sb.Length);
                sb.Append((n + 1) + " 0 obj\n" + listObject[n] + "\nendobj\n");
            }
            int nXref = sb.Length;
            sb.Append("xref\n0 " + (listObject.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int nOffset in listOffset)
            {
                sb.Append(nOffset.ToString("D10") + " 00000 n \n");
            }
            sb.Append("trailer\n<< /Size " + (listObject.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + nXref + "\n%%EOF\n");
            string sPath = PathOf("raw.pdf");
            File.WriteAllText(sPath, sb.ToString(), Encoding.ASCII);
            return (sPath);
        }
        /// <summary>
        /// Runs the program with an empty standard input and returns what it printed.
        /// </summary>
        public static string Run(params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PdfToText.dll"));
            foreach (string sArg in args)
            {
                info.ArgumentList.Add(sArg);
            }
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Close();
                string sOut = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (sOut);
            }
        }
        /// <summary>
        /// Converts the PDF to a grid and returns its lines, without the empty one after the last CRLF.
        /// </summary>
        public string[] Convert(string sPdf, int nRows, int nCols)
        {
            string sOut = PathOf("out.txt");
            Run(sPdf, sOut, nRows.ToString(), nCols.ToString());
            string[] sLines = File.ReadAllText(sOut).Split("\r\n");
            return (sLines[..^1]);
        }
    }
}
