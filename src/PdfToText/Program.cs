/*
 * Validates the command-line arguments for a PDF-to-text conversion, copies them into a
 * MyPdfToText.ParseCustom instance and runs its ExtractTextFromPdfFile on a new thread. The
 * arguments are the input PDF path, the output text path, a row count and a column count, plus an
 * optional "dump" word. Each rejected input prints a message or the usage text, then waits for
 * Enter before Main returns, so the console window stays readable.
 */
using System;
using System.IO;
using System.Threading;

namespace PdfToText
{
    class Program
    {
        /////////////////////////////////////////////////////////////////////////////////
        //
        //	entry of application 
        //	
        //	parameters - x2xPdf.exe <FileInPdf> <FileOutTxt> <row> <cols> [dump]
        // 
        ////////////////////////////////////////////////////////////////////////////////

    
        static void Main(string [] args)
        {
            // Inclusive limits for the row and column counts; they are checked here and also
            // handed to the parser.
            int nRowsMin = 5;
            int nRowsMax = 2000;
            int nColsMin = 5;
            int nColsMax = 2000;


            try
            {
                if (args.Length == 0)
                {
                    Program.DisplayUsage();
                    return;
                }

                string strPathFileInputPDF = "";
                if (1 <= args.Length)
                {
                    strPathFileInputPDF = args[0];

                    // If the path is not found as given, it is retried as an absolute path; if
                    // that also fails, nothing is started.
                    if (File.Exists(strPathFileInputPDF) == false)
                    {
                        strPathFileInputPDF = Path.GetFullPath( strPathFileInputPDF );
                        if (File.Exists(strPathFileInputPDF) == false)
                        {
                            System.Console.WriteLine("Please give in the correct path to the PDF file.");
                            System.Console.Beep();
                            System.Console.ReadLine();
                            return;
                        }
                    }
                }

                // An output path that is left empty here is rejected later by the length check.
                string strPathFileOutputTXT = "";
                if (2 <= args.Length)
                {
                    strPathFileOutputTXT = args[1];
                }

                bool bCreateDump = false;
                bool bCalculateMatrixRowsColsMin = false;

                // cut off any trailing <CR> or <LF>
                for (int i = 0; i < args.Length; ++i)
                {
                    // Remove(nPos) drops everything from the first CR or LF onward, so "dump\r\n"
                    // becomes "dump". The trimmed copy is only used for the dump test; args itself
                    // is unchanged.
                    string sArg = args[i];

                    int nPos = -1;
                    int nPos2 = -1;
                    do
                    {
                        nPos = sArg.IndexOf('\r');
                        if (-1 != nPos)
                        {
                            sArg = sArg.Remove(nPos);
                        }
                        nPos2 = sArg.IndexOf('\n');
                        if (-1 != nPos2)
                        {
                            sArg = sArg.Remove(nPos2);
                        }
                    } while (-1 != nPos || -1 != nPos2);

                    // The match is exact and case-sensitive, and "dump" is accepted at any
                    // position.
                    if (sArg == "dump")
                    {
                        bCreateDump = true;
                    }
                }

                string sRows = "";
                string sCols = "";
                int nRows = -1;
                int nCols = -1;


                // Rows and columns are only read when at least four arguments exist; otherwise
                // both stay -1.
                if (!bCalculateMatrixRowsColsMin && 4 <= args.Length)
                {

                    sRows = args[2];
                    sCols = args[3];


                    try
                    {
                        // Int32.Parse also throws OverflowException for a value outside the int
                        // range; only FormatException is caught here, so an overflow reaches the
                        // outer catch.
                        nRows = Int32.Parse(sRows);
                    }
                    catch (System.FormatException )
                    {
                        System.Console.WriteLine("Unable to parse '" + sRows + "'");
                        System.Console.WriteLine("Press Enter to exit.");
                        System.Console.Beep();
                        System.Console.ReadLine();
                        return;
                    }

                    try
                    {
                        nCols = Int32.Parse(sCols);
                    }
                    catch (System.FormatException )
                    {
                        System.Console.WriteLine("Unable to parse '" + sCols + "'");
                        System.Console.WriteLine("Press Enter to exit.");
                        System.Console.Beep();
                        System.Console.ReadLine();
                        return;
                    }


                    // A count such as "3" parses but is refused, because it is below 5.
                    if (nRows < nRowsMin || nRows > nRowsMax)
                    {
                        System.Console.WriteLine("Invalid row number '" + sRows + "'");
                        System.Console.WriteLine("Press Enter to exit.");
                        System.Console.Beep();
                        System.Console.ReadLine();
                        return;
                    }

                    if (nCols < nColsMin || nCols > nColsMax)
                    {
                        System.Console.WriteLine("Invalid column number '" + sCols + "'");
                        System.Console.WriteLine("Press Enter to exit.");
                        System.Console.Beep();
                        System.Console.ReadLine();
                        return;
                    }
                }


                // With two or three arguments, both paths are set but nRows and nCols are still
                // -1, so the range check below shows the usage text.
                if (strPathFileInputPDF.Length == 0 || strPathFileOutputTXT.Length == 0)
                {
                    Program.DisplayUsage();
                    return;
                }

                if (false == bCalculateMatrixRowsColsMin)
                {
                    if (nRows < nRowsMin || nRows > nRowsMax || nCols < nColsMin || nCols > nColsMax)
                    {
                        Program.DisplayUsage();
                        return;
                    }
                }
                

                // All fields must be assigned before the thread starts, because the worker reads
                // them from this shared instance.
                MyPdfToText.ParseCustom customParser = new MyPdfToText.ParseCustom();

                customParser.m_sPathFileInputPDF = strPathFileInputPDF;
                customParser.m_sPathFileOutputTXT = strPathFileOutputTXT;
                customParser.m_nRowsActual = nRows;
                customParser.m_nColsActual = nCols;
                customParser.m_nRowsMin = nRowsMin;
                customParser.m_nRowsMax = nRowsMax;
                customParser.m_nColsMin = nColsMin;
                customParser.m_nColsMax = nColsMax;
                customParser.m_bCreateDump = bCreateDump;
                customParser.m_bCalculateMatrixRowsColsMin = bCalculateMatrixRowsColsMin;
                
                // 8 * 1024 * 1024 = 8,388,608 bytes, requested as the maximum stack size of the
                // worker thread.
                int n1024 = 1024 * 1024;
                int nThreadStackSize = 8 * n1024;


                Thread thread = new Thread(customParser.ExtractTextFromPdfFile, nThreadStackSize);
                // Main returns right after Start. The new thread is a foreground thread by
                // default, so the process keeps running until extraction ends, and exceptions
                // inside it are not caught by the catch below.
                thread.Start();
            }


            catch (Exception ex)
            {
                // This catch only covers argument handling and thread creation.
                System.Console.WriteLine( "ERROR: {0}. ", ex.Message );
                System.Console.WriteLine("Press Enter to exit.");
                System.Console.Beep();
                System.Console.ReadLine();
            }

        }

        /// <summary>
        /// Prints the expected argument layout and then waits for Enter.
        /// </summary>
        private static void DisplayUsage()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Usage:\tx2xPdf FileInPdf FileOutTxt rows cols [dump]");
            System.Console.WriteLine();
            System.Console.WriteLine("\tFileInPdf\t - path to the PDF file");
            System.Console.WriteLine("\tFileOutTxt\t - path to the TXT file");
            System.Console.WriteLine("\tRows\t\t - number of rows in output TXT matrix file");
            System.Console.WriteLine("\tColumns\t\t - number of columns in output TXT matrix file");
            System.Console.WriteLine("\tdump\t - if parameter is present is created TXT file with extracted pdf raw data");
            System.Console.WriteLine();

            System.Console.ReadLine();
        }
    }
}
