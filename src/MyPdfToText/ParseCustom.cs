/*
 * Turns the text of a PDF into a character grid, one block of lines per page. For each page,
 * PerformExtractText lets CustomFontFilter fill the static m_listMyTextChunk and merges
 * overlapping duplicates on a line. CreateOutput then gathers chunks into rows, joins touching
 * pieces, maps each row's center Y and each piece's first character to a grid row and column, and
 * writes the characters. In matrix-info mode it instead searches, per page, the smallest row and
 * column counts at which no pieces collide. Much state is static, so extractions must not overlap.
 */
namespace MyPdfToText
{
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf;
    using iText.Kernel.Pdf.Canvas.Parser;
    using iText.Kernel.Pdf.Canvas.Parser.Data;
    using iText.Kernel.Pdf.Canvas.Parser.Filter;
    using iText.Kernel.Pdf.Canvas.Parser.Listener;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Recovers text from a PDF file - optionally sorts in row/column order based on the location of the text.
    /// </summary>
    public partial class ParseCustom
    {
        /// <summary>
        /// Largest column index seen by DumpLocationResultOut; stays -1 until a chunk with a larger
        /// index is dumped.
        /// </summary>
        public int m_nColIndexMax = -1;
        /// <summary>
        /// Scratch line for CalculateCountCols, indexed up to m_nColsMax - 1, so m_nColsMax must
        /// not exceed its 2000 cells.
        /// </summary>
        public char[] m_charArrayLine = new char[2000];
        /// <summary>
        /// One-based number of the page being processed, set by PerformExtractText and read by
        /// CustomFontFilter and GetPathFileDump.
        /// </summary>
        public static int m_nCurrentPdfPage = -1;
        public float m_fPageWidth;
        public float m_fPageHeight;
        /// <summary>
        /// Coordinate range for GetRowIndex and GetColIndex; CustomFontFilter grows these values
        /// while parsing, and PerformExtractText then sets them to the page size.
        /// </summary>
        public static float m_fTextPageWidth = 0;   
        public static float m_fTextPageHeight = 0;   
        /// <summary>
        /// Suffixes that GetPathFileDump appends to the input path to name the dump files.
        /// </summary>
        public static string m_sDumpHintInitial = ".DUMP_0_INITIAL.txt";
        public static string m_sDumpHintAfterReduceDuplicates = ".DUMP_0_AFTER_REDUCE_DUPLICATES.txt";
        public static string m_sDumpHint0 = ".DUMP_0.txt";
        public static string m_sDumpHint1 = ".DUMP_1.txt";
        public static string m_sDumpHint2 = ".DUMP_2.txt";
        public static string m_sDumpHint3 = ".DUMP_3.txt";
        public static string m_sDumpHint4 = ".DUMP_4.txt";
        public static string m_sDumpHint5 = ".DUMP_5.txt";
        public static string m_sDumpHint6 = ".DUMP_6.txt";
        public static string m_sDumpHintObject = ".DUMP_OBJECT.txt";
        public static string m_sDumpHintMatrix = ".MatrixInfo.txt";
        public static string m_sDumpHintWarning = ".Warning.txt";
        /// <summary>
        /// Running chunk number shared by all filters; reset only by ExtractTextFromPdfFile.
        /// </summary>
        public static int m_nTextChunkItem = 0;
        /// <summary>
        /// Trace of text objects and runs; PerformExtractText resets it at the start of an
        /// extraction and again after each page is parsed.
        /// </summary>
        public static string m_sCollectTextCharAllPages = "";
        /// <summary>
        /// Log of rejected, non-horizontal runs, with one heading per page.
        /// </summary>
        public static string m_sCollectWarningVerticalTextAllPages = "";
        /// <summary>
        /// Chunks of the current page: filled by CustomFontFilter, cleared before each page and
        /// emptied by RenderTextChunksInRow.
        /// </summary>
        public static List<MyTextChunk> m_listMyTextChunk = new List<MyTextChunk>();
        public string m_sPathFileInputPDF = "";
        public string m_sPathFileOutputTXT = "";
        /// <summary>
        /// Grid size used for the text output. m_nRowsMin and m_nColsMin are where the minimum-size
        /// search starts; m_nRowsMax bounds the row search and m_nColsMax the column search.
        /// </summary>
        public int m_nRowsActual;
        public int m_nColsActual;
        public int m_nRowsMin;
        public int m_nRowsMax;
        public int m_nColsMin;
        public int m_nColsMax;
        public int m_nLineCount;
        public int m_nColumnCount;
        public float m_fLineHeight;
        public float m_fCharWidth;
        /// <summary>
        /// Smallest average character width of any row piece in the extraction; PerformExtractText
        /// resets it to float.MaxValue.
        /// </summary>
        public float m_fCharWidthMin = float.MaxValue;
        /// <summary>
        /// Right-aligns an integer in six characters, so 42 prints as four spaces followed by 42.
        /// </summary>
        static string m_sFormatInt = "{0,6}";
        /// <summary>
        /// Right-aligns a float in nine characters with three decimals. The '#' digits are
        /// optional, so 12.3456 prints as "   12.346" and 0.5 as "     .500".
        /// </summary>
        static string m_sFormatFloat = "{0,9:#####.000}";
        public bool m_bCreateDump = false;
        /// <summary>
        /// Chooses, in ExtractTextFromPdfFile, between the minimum-size search and the text output.
        /// </summary>
        public bool m_bCalculateMatrixRowsColsMin = false;
        public static bool m_bCalculateMatrixInfoOnly;
        public void TestStack()
        {
            int nZero = 0;
            int n = 0 / nZero;
        }
        /// <summary>
        /// Orders chunks by center Y, higher first, then by left edge and then right edge, smaller
        /// first; 0 is returned only when all three match, and null arguments throw.
        /// </summary>
        public Int32 CompareRows(object o1, object o2)
        {
            if (o1 == null)
            {
                throw (new System.ArgumentException("Object o1 is not a MyTextChunk"));
            }
            if (o2 == null)
            {
                throw (new System.ArgumentException("Object o2 is not a MyTextChunk"));
            }

            MyTextChunk mtc1 = o1 as MyTextChunk; //cast it to our datatype
            MyTextChunk mtc2 = o2 as MyTextChunk; //cast it to our datatype
            if (mtc1.m_fCenterY > mtc2.m_fCenterY)
                return (-1);
            if (mtc1.m_fCenterY == mtc2.m_fCenterY)
            {
                if (mtc1.m_fXMin < mtc2.m_fXMin)
                    return (-1);
                if (mtc1.m_fXMin == mtc2.m_fXMin)
                {
                    if (mtc1.m_fXMax < mtc2.m_fXMax)
                        return (-1);
                    if (mtc1.m_fXMax == mtc2.m_fXMax)
                        return (0);
                }
            }
            return (1);
        }
        /// <summary>
        /// Orders chunks by top edge, higher first, then by left edge, then by right edge. This is
        /// the reading order used when sorting the page list, so chunks on one line are adjacent
        /// and run left to right. Example: (top 700, x 50), (700, 20) and (690, 5) sort as (700,
        /// 20), (700, 50), (690, 5).
        /// </summary>
        public static Int32 CompareRowsColsMin(object o1, object o2)
        {
            if (o1 == null)
            {
                throw (new System.ArgumentException("Object o1 is not a MyTextChunk"));
            }
            if (o2 == null)
            {
                throw (new System.ArgumentException("Object o2 is not a MyTextChunk"));
            }

            MyTextChunk mtc1 = o1 as MyTextChunk; //cast it to our datatype
            MyTextChunk mtc2 = o2 as MyTextChunk; //cast it to our datatype
            if (mtc1.m_fYMax > mtc2.m_fYMax)
                return (-1);
            if (mtc1.m_fYMax == mtc2.m_fYMax)
            {
                if (mtc1.m_fXMin < mtc2.m_fXMin)
                    return (-1);
                if (mtc1.m_fXMin == mtc2.m_fXMin)
                {
                    if (mtc1.m_fXMax < mtc2.m_fXMax)
                        return (-1);
                    if (mtc1.m_fXMax == mtc2.m_fXMax)
                        return (0);
                }
            }
            return (1);
        }
        /// <summary>
        /// Orders row pieces left to right by left edge, then by right edge; CreateOutput sorts
        /// each row with it before joining touching pieces.
        /// </summary>
        public static Int32 CompareRowItemsFloat(object o1, object o2)
        {
            if (o1 == null)
            {
                throw (new System.ArgumentException("Object o1 is not a MyRowItem"));
            }
            if (o2 == null)
            {
                throw (new System.ArgumentException("Object o2 is not a MyRowItem"));
            }

            MyRowItem mri1 = o1 as MyRowItem; //cast it to our datatype
            MyRowItem mri2 = o2 as MyRowItem; //cast it to our datatype
            if (mri1.m_fXMin < mri2.m_fXMin)
                return (-1);
            if (mri1.m_fXMin == mri2.m_fXMin)
            {
                if (mri1.m_fXMax < mri2.m_fXMax)
                    return (-1);
                if (mri1.m_fXMax == mri2.m_fXMax)
                    return (0);
            }
            return (1);
        }
        /// <summary>
        /// Builds a dump path by appending an optional "_PAGE_&lt;page&gt;" and the hint to the
        /// input path. Example: "in.pdf" on page 3 with ".DUMP_1.txt" gives
        /// "in.pdf_PAGE_3.DUMP_1.txt".
        /// </summary>
        public string GetPathFileDump(string sDumpHint, bool bWithPage = true)
        {
            string sPage = "";
            if (bWithPage)
            {
                sPage = string.Format("{0,1}", m_nCurrentPdfPage);
                sPage = "_PAGE_" + sPage;
            }
            string sPathFile = m_sPathFileInputPDF+ sPage + sDumpHint;
            return (sPathFile);
        }
        /// <summary>
        /// Maps fx linearly from the range [fa, fb] onto [fm, fn] and rounds half up with Floor(x +
        /// 0.5). Example: fx 300 mapped from [0, 600] onto [0, 79] gives 39.5, which rounds to 40.
        /// If fa equals fb the slope is not finite, and converting a non-finite double to int gives
        /// an unspecified value in C#.
        /// </summary>
        public int TransformLinear(double fx, double fa, double fb, double fm, double fn)
        {
            double m = (fn - fm) / (fb - fa);
            double c = 0.5;
            return ((int)Math.Floor((fx - fa) * m + fm + c));
        }
        /// <summary>
        /// The same linear map without rounding, used to rescale coordinates.
        /// </summary>
        public float TransformLinearFloat(double fx, double fa, double fb, double fm, double fn)
        {
            double m = (fn - fm) / (fb - fa);
            return ((float)((fx - fa) * m + fm));
        }        
        /// <summary>
        /// Maps a Y coordinate to a grid row, with the top of the text page at row 0 and Y 0 at row
        /// nRows - 1; fY is first clamped into [0, m_fTextPageHeight]. Example: height 800, 50
        /// rows, fY 700: the slope is 49 / -800, (700 - 800) times that is 6.125, and adding 0.5
        /// floors to row 6.
        /// </summary>
        public int GetRowIndex(float fY, int nRows)
        {
            if (fY > m_fTextPageHeight)
            {
                fY = m_fTextPageHeight;
            }
            if (fY < 0)
            {
                fY = 0;
            }      
            // The range is given top to bottom, so a larger Y gives a smaller row index.
            int n = TransformLinear(fY, m_fTextPageHeight, 0, 0, nRows-1);
            double c = 0.5;
            double m = nRows / m_fTextPageHeight;
            int nIndex = (int)Math.Floor((fY * m) + c);
            nIndex = nRows - nIndex;
            if (nIndex < 0)
            {
                nIndex = 0;
            }
            if (nIndex > nRows - 1)
            {
                nIndex = nRows - 1;
            }
            // The returned value is clamped into [0, nRows - 1].
            if (n < 0)
            {
                n = 0;
            }
            if (n > nRows - 1)
            {
                n = nRows - 1;
            }
            return (n);
        }
        /// <summary>
        /// Maps an X coordinate to a grid column, X 0 to column 0 and m_fTextPageWidth to column
        /// nCols - 1, after clamping fX into that range. Example: width 600, 80 columns, fX 110:
        /// 110 times 79 / 600 is 14.48, and adding 0.5 floors to column 14.
        /// </summary>
        public int GetColIndex(float fX, int nCols)
        {
            if (fX < 0)
            {
                fX = 0;
            }
            if (fX > m_fTextPageWidth)
            {
                fX = m_fTextPageWidth;
            }
            int n = TransformLinear(fX, 0, m_fTextPageWidth, 0, nCols-1);
            double m = (nCols) / m_fTextPageWidth;
            double c = 0.5;
            int nIndex = (int)Math.Floor((fX * m) + c);
            if (nIndex < 0)
            {
                nIndex = 0;
            }
            if (nIndex > nCols - 1)
            {
                nIndex = nCols - 1;
            }
            if (n < 0)
            {
                n = 0;
            }
            if (n > nCols - 1)
            {
                n = nCols - 1;
            }
            return (n);
        }
        /// <summary>
        /// Writes one line per chunk to sPathFile in UTF-8, replacing any earlier file, and records
        /// the largest column index seen. With an empty list sOut stays null, which WriteLine
        /// writes as just a line break.
        /// </summary>
        public void DumpLocationResultOut(ref List<MyTextChunk> locationResultOut, string sPathFile)
        {
            int nItems = locationResultOut.Count;
            string sOut = null;
            for (int n = 0; n < nItems; n++)
            {
                MyTextChunk mtc = locationResultOut[n];
                string sMinX = string.Format(m_sFormatFloat, mtc.m_fXMin);
                string sMaxX = string.Format(m_sFormatFloat, mtc.m_fXMax);
                string sMinY = string.Format(m_sFormatFloat, mtc.m_fYMin);
                string sMaxY = string.Format(m_sFormatFloat, mtc.m_fYMax);
                string sRowIndex = string.Format(m_sFormatInt, mtc.m_nRowIndex);
                string sColIndex = string.Format(m_sFormatInt, mtc.m_nColIndex);
                string sCharWidth = string.Format(m_sFormatFloat, mtc.m_fCharWidth);
                string sCharHeight = string.Format(m_sFormatFloat, mtc.m_fCharHeight);
                // The number printed is the 1-based position in the list, not the chunk's own
                // m_sTextChunkItem.
                string sTextChunk = string.Format(m_sFormatInt, n + 1);
                string sCharSpacing = string.Format(m_sFormatFloat, mtc.m_fCharSpacing);
                string sSingleSpaceWidth = string.Format(m_sFormatFloat, mtc.m_fSingleSpaceWidth);

                sOut +=
                        string.Format
                        (
                            "tci {0}, xMinMax = [{1}, {2}] yMaxMin = [{3}, {4}], xWidth = {5}, yHeight = {6}, CharSpacing {7}, SingleSpaceWidth {8}, \"{9}\"\n",
                            sTextChunk, sMinX, sMaxX, sMaxY, sMinY, sCharWidth, sCharHeight, sCharSpacing, sSingleSpaceWidth, mtc.m_sTextChunk
                        );
                if (mtc.m_nColIndex > m_nColIndexMax)
                {
                    m_nColIndexMax = mtc.m_nColIndex;
                }
            }
            bool bAppend = false;
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(sPathFile, bAppend, Encoding.UTF8))
            {
                sw.WriteLine(sOut);
                sw.Close();
            }
        }
        /// <summary>
        /// Writes each row as a heading line with its list position, center Y and row index,
        /// followed by one line per piece and a blank line after the row's last piece; the file is
        /// overwritten.
        /// </summary>
        public void DumpListRows(ref List<MyRow> listMyRow, string sPathFile)
        {
            int nMyRow = listMyRow.Count;
            string sOut = "";
            for (int k = 0; k < nMyRow; k++)
            {
                MyRow mr = listMyRow[k];
                string sYCenterRow = string.Format(m_sFormatFloat, mr.m_fYCenterRow);
                string sRowIndex = string.Format(m_sFormatInt, mr.m_nRowIndex);
                string sDataIndex = string.Format(m_sFormatInt, k);
                sOut += string.Format("INDEX GROUP = {0}, yCenterRow = {1}, nRow {2}\r\n", sDataIndex, sYCenterRow, sRowIndex);
                int nMyRowItem = mr.m_listMyRowItem.Count;
                for (int n = 0; n < nMyRowItem; n++)
                {
                    MyRowItem mri = mr.m_listMyRowItem[n];
                    string sCharWidth = string.Format(m_sFormatFloat, mri.m_fCharWidth);
                    string sMinX = string.Format(m_sFormatFloat, mri.m_fXMin);
                    string sMaxX = string.Format(m_sFormatFloat, mri.m_fXMax);
                    string sMinY = string.Format(m_sFormatFloat, mri.m_fYMin);
                    string sMaxY = string.Format(m_sFormatFloat, mri.m_fYMax);
                    string syCenterTextChunk = string.Format(m_sFormatFloat, mri.m_fYCenterTextChunk);
                    string sColIndex = string.Format(m_sFormatInt, mri.m_nColIndex);
                    string sSingleSpaceWidth = string.Format(m_sFormatFloat, mri.m_fSingleSpaceWidth);
                    sOut += string.Format(
                        "xMinMax = [{0}, {1}], CharWidth = {2}, yMaxMin = [{3}, {4}], yCenter = {5}, col = {6}, SingleSpaceWidth = {7}, \"{8}\"\r\n",
                        sMinX, sMaxX, sCharWidth, sMaxY, sMinY, syCenterTextChunk, sColIndex, sSingleSpaceWidth, mri.m_sTextChunk);

                    if (n == (nMyRowItem - 1))
                    {
                        sOut += string.Format("\r\n");
                    }
                }
            }
            bool bAppend = false;
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(sPathFile, bAppend, Encoding.UTF8))
            {
                sw.WriteLine(sOut);
                sw.Close();
            }
        }
        bool IsCreateDumpFile()
        {
            if (m_bCreateDump)
            {
                return (true);
            }
            return (false);
        }
        /// <summary>
        /// Renders the rows into m_nRowsActual lines of exactly m_nColsActual characters and
        /// appends them to sOutput, each ending in CR LF; it also returns sOutput. Every row index
        /// must lie in [0, m_nRowsActual - 1] and every column index must be non-negative;
        /// GetRowIndex and GetColIndex clamp into these ranges.
        /// </summary>
        public string GenerateMatrixStreamOutput(ref List<MyRow> listMyRow, ref string sOutput)
        {
            string[] sArrayLine = new string[m_nRowsActual];
            string sLine = "";
            int n;
            int l;
            for (l = 0; l < m_nColsActual; l++)
            {
                sLine += " ";
            }
            // Lines that no row maps to stay blank.
            for (n = 0; n < m_nRowsActual; n++)
            {
                sArrayLine.SetValue(sLine, n);
            }
            int nMyRow = listMyRow.Count;
            n = 0;
            for (int k = 0; k < nMyRow; k++)
            {
                MyRow mr = listMyRow[k];
                n = mr.m_nRowIndex;
                sLine = "";
                for (l = 0; l < m_nColsActual; l++)
                {
                    sLine += " ";
                }
                int nMyRowItem = mr.m_listMyRowItem.Count;
                int nColIndex = 0;
                char[] charArrayLine = new char[m_nColsActual];
                for (l = 0; l < m_nColsActual; l++)
                {
                    charArrayLine[l] = ' ';
                }
                int m = 0;
                for (int j = 0; j < nMyRowItem; j++)
                {
                    MyRowItem mri = mr.m_listMyRowItem[j];
                    int nChars = mri.m_sTextChunk.Length;
                    nColIndex = mri.m_nColIndex;
                    int h = 0;
                    // A piece is written from its column onward, one character per cell. Text past
                    // the right edge is dropped, so "abc" at column 8 of 10 keeps only "ab". Where
                    // pieces overlap, the later one in the row wins.
                    for (m = nColIndex; m < nColIndex + nChars; m++)
                    {
                        if (m >= m_nColsActual)
                        {
                            break;
                        }
                        charArrayLine[m] = mri.m_sTextChunk[h];
                        h++;
                    }
                }
                sLine = "";
                for (l = 0; l < m_nColsActual; l++)
                {
                    sLine += charArrayLine[l].ToString();
                }
                // The whole line is replaced, so when two rows map to the same index only the
                // later one appears.
                sArrayLine.SetValue(sLine, n);
            }
            for (l = 0; l < m_nRowsActual; l++)
            {
                sLine = sArrayLine[l];
                sOutput += sLine + "\r\n";
            }
            return (sOutput);
        }
        /// <summary>
        /// Moves every unmarked chunk whose vertical span reaches the band tc0.m_fCenterY ± 1 into
        /// listMyRowItem, which is cleared first, and marks it so later rows skip it. Example: with
        /// a center of 695, a chunk spanning y [688, 698] is taken, but one spanning [670, 680] is
        /// not, since 694 lies above 680. tc0 is itself in the list and its own center lies within
        /// its span, so it is always taken while unmarked.
        /// </summary>
        public void IntersectTextChunk(ref MyTextChunk tc0, ref List<MyTextChunk> listMyTextChunk, ref List<MyRowItem> listMyRowItem)
        {          
            int nTextChunkItem = listMyTextChunk.Count;
            int n = 0;
            listMyRowItem.Clear();
            for (int k = 0; k < nTextChunkItem; k++)
            {
                MyTextChunk tc = listMyTextChunk[k];
                float fXMin = tc.m_fXMin;
                float fXMax = tc.m_fXMax;
                if (tc.m_bMarked == false)
                {
                    float fCenterY2 = tc0.m_fCenterY + 1;
                    bool IntersectTextChunk = !(
                        (tc0.m_fCenterY - 1) > tc.m_fYMax ||
                        fCenterY2 < tc.m_fYMin
                        );
                    if (IntersectTextChunk)
                    {       
                        fXMin = tc.m_fXMin;
                        fXMax = tc.m_fXMax;
                        {
                            string sOut = string.Format("\t {0} \n", tc.m_sTextChunk);
                            n++;
                        }
                        // RenderTextChunksInRow uses this mark to remove the taken chunks
                        // afterwards.
                        tc.m_bMarked = true;
                        listMyTextChunk[k] = tc;
                        MyRowItem mri = new MyRowItem(tc.m_fXMin, tc.m_fXMax, tc.m_fYMax, tc.m_fYMin, tc.m_fSingleSpaceWidth, tc.m_sTextChunk);
                        listMyRowItem.Add(mri);
                    }   
                }
            }
        }
        /// <summary>
        /// Sorts the list in place by CompareRowsColsMin and returns the first chunk: the one with
        /// the highest top edge, leftmost among equals. The list must be non-empty.
        /// </summary>
        public MyTextChunk GetTopLeftChunk(ref List<MyTextChunk> listMyTextChunk)
        {
            listMyTextChunk.Sort(CompareRowsColsMin);
            int nTextChunkItem = listMyTextChunk.Count;
            return (listMyTextChunk[0]);
        }
        /// <summary>
        /// Joins the pending group into one piece: the texts are concatenated in order with no
        /// separator, the right edge comes from the last piece and everything else from the first.
        /// The first piece object itself is changed and added, so its m_fCharWidth and
        /// m_fFirstCharColStart keep their old values. An empty group adds nothing; the group is
        /// cleared afterwards.
        /// </summary>
        public void CompactAddMyRowItems(ref List<MyRowItem> listMyRowItem, ref List<MyRowItem> listMyRowItemNew)
        {
            int nMyRowItem = listMyRowItem.Count;
            if (listMyRowItem.Count == 0)
            {
                return;
            }

            string sOut = "";
            for (int n = 0; n < nMyRowItem; n++)
            {
                MyRowItem mri = listMyRowItem[n];
                sOut += mri.m_sTextChunk;
            }
            MyRowItem mri0 = listMyRowItem[0];
            MyRowItem mri1 = listMyRowItem[nMyRowItem - 1];
            MyRowItem mriNew = mri0;
            mriNew.m_fXMax = mri1.m_fXMax;
            mriNew.m_sTextChunk = sOut;

            listMyRowItemNew.Add(mriNew);
            listMyRowItem.Clear();
            return;
        }
        /// <summary>
        /// Splits a left-to-right sorted row into groups of touching pieces and appends one joined
        /// piece per group to listMyRowItemNew. A gap larger than the piece's own single-space
        /// width starts a new group. Example: "Total" ending at 150 and "Due" starting at 152, with
        /// a space width of 3, give "TotalDue"; a piece starting at 200 then opens a new group.
        /// Since the gap is taken as an absolute value, an overlap no larger than that width also
        /// joins.
        /// </summary>
        public void CompactMyRowItems(ref List<MyRowItem> listMyRowItem, ref List<MyRowItem> listMyRowItemNew)
        {
            List<MyRowItem> ListMyRowItemCompact = new List<MyRowItem>();
            int nMyRowItem = listMyRowItem.Count;
            // float.MaxValue makes the first piece always look separated, which flushes the still
            // empty group and adds nothing.
            float fXMax_prev = float.MaxValue;
            for (int n = 0; n < nMyRowItem; n++)
            {
                MyRowItem mri = listMyRowItem[n];
                float fSingleSpaceWidth = mri.m_fSingleSpaceWidth;
                float fXMinNext_XMaxPrev_Delta = Math.Abs(fXMax_prev - mri.m_fXMin);
                if (fXMinNext_XMaxPrev_Delta > fSingleSpaceWidth)
                {
                    CompactAddMyRowItems(ref ListMyRowItemCompact, ref listMyRowItemNew);
                }
                ListMyRowItemCompact.Add(mri);
                fXMax_prev = mri.m_fXMax;
            }
            int nCount = ListMyRowItemCompact.Count;

            // Flushes the last group, which holds at least the last piece whenever the row is not
            // empty.
            CompactAddMyRowItems(ref ListMyRowItemCompact, ref listMyRowItemNew);
            return;
        }
        /// <summary>
        /// Searches, starting from nCountCols and adding one at a time, for the smallest column
        /// count at which each piece in the row gets a different column from the previous piece,
        /// its text plus one spare cell fits below both nCountCols and nColsMax, and it never lands
        /// on an occupied cell. On success it returns true with nCountCols holding that count; it
        /// returns false once nCountCols reaches m_nColsMax, or at once if it starts there.
        /// Example: width 600, "AB" at x 0 and "CD" at x 300. With 5 columns they get columns 0 and
        /// 2, and column 2 holds the space after "AB". With 6 columns "CD" gets column 3 and the
        /// row fits.
        /// </summary>
        public bool CalculateCountCols(ref List<MyRowItem> listMyRowItem, int nColsMax, ref int nCountCols)
        {
            string sCountCols = string.Format(m_sFormatInt, nCountCols);
            int nMyRowItem = listMyRowItem.Count;
            char fill_char = '\0';
            bool bCompleted = false;
            int nColIndexPREV = -2;
            // m_nColsMax bounds the counts searched, so a row needing that many columns or more
            // fails.
            while (nCountCols < m_nColsMax && bCompleted == false)
            {
                for (int k = 0; k < nColsMax; k++)
                {
                    m_charArrayLine[k] = fill_char;
                }
                bCompleted = true;
                nColIndexPREV = -2;
                for (int nr = 0; nr < nMyRowItem; nr++)
                {
                    MyRowItem mri = listMyRowItem[nr];
                    // All indices are reset before each attempt, so pieces not reached after an
                    // early break show -1 rather than a value from a failed attempt. CreateOutput
                    // later overwrites them with indices for m_nColsActual.
                    mri.m_nColIndex = -1;
                    listMyRowItem[nr] = mri;
                }
                for (int nr = 0; nr < nMyRowItem; nr++)
                {
                    MyRowItem mri = listMyRowItem[nr];
                    mri.m_nColIndex = GetColIndex(mri.m_fXMin, nCountCols);
                    // Only neighbouring pieces are compared; equal columns mean the count is too
                    // small to separate them.
                    if (mri.m_nColIndex != nColIndexPREV)
                    {
                        nColIndexPREV = mri.m_nColIndex;
                    }
                    else
                    {
                        bCompleted = false;
                        break;
                    }
                    int nCol = mri.m_nColIndex;
                    int nChars = mri.m_sTextChunk.Length;
                    // The loop covers the text and one cell after it. That cell must be free and
                    // receives a space, so pieces are kept at least one column apart.
                    for (int nLetter = nCol; nLetter < nCol + nChars + 1; nLetter++)
                    {
                        if (nLetter >= nColsMax)
                        {
                            bCompleted = false;
                            break;
                        }
                        else
                        {
                            // A piece running past the current count needs more columns.
                            if (nLetter >= nCountCols)
                            {
                                bCompleted = false;
                                break;
                            }
                            if (m_charArrayLine[nLetter] == fill_char)
                            {
                                int i = nLetter - nCol;
                                if (i < nChars)
                                {
                                    m_charArrayLine[nLetter] = mri.m_sTextChunk[i];
                                }
                                else if (i == nChars)
                                {
                                    if (m_charArrayLine[nLetter] == fill_char)
                                    {
                                        m_charArrayLine[nLetter] = ' ';
                                    }
                                    else
                                    {
                                        bCompleted = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bCompleted = false;
                                break;
                            }
                        }

                    }
                    if (bCompleted == false)
                    {
                        break;
                    }
                }
                if (bCompleted == false)
                {
                    // Retry with one more column.
                    nCountCols += 1;
                }
            }
            return (bCompleted);
        }
        /// <summary>
        /// Finds the smallest row count, starting from nCountRows, at which consecutive rows of
        /// listMyRow get different row indices, storing each row's index as it goes. Each rejected
        /// count recurses with one more row, and a count above m_nRowsMax throws instead. Example
        /// on an 800-high text page: centers 700 and 690 both get row 1 with anywhere from 6 to 11
        /// rows, and rows 1 and 2 with 12, so nCountRows ends at 12.
        /// </summary>
        public bool CalculateCountRows(ref List<MyRow> listMyRow, ref int nCountRows)
        {
            int nRowMax = m_nRowsMax;
            if (nCountRows > nRowMax)
            {
                throw (new System.Exception(string.Format("Internal error: row count > {0}", nCountRows)));
            }
            char[] charArrayRow = new char[nRowMax];
            char fill_char = '\0';
            for (int k = 0; k < nRowMax; k++)
            {
                charArrayRow[k] = fill_char;
            }

            int nMyRow = listMyRow.Count;
            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mrTest = listMyRow[nr];
                mrTest.m_nRowIndex = GetRowIndex(mrTest.m_fYCenterRow, nCountRows);
                listMyRow[nr] = mrTest;
            }
            int nRowIndexPrev = -100;
            bool bError = false;
            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mrTest = listMyRow[nr];
                // Rows arrive top to bottom from RenderTextChunksInRow, so their indices never
                // decrease and only neighbours can collide.
                if (mrTest.m_nRowIndex != nRowIndexPrev)
                {
                    nRowIndexPrev = mrTest.m_nRowIndex;
                }
                else
                {
                    bError = true;
                    break;
                }
            }
            if (bError == true)
            {
                nCountRows = nCountRows + 1;
                return (CalculateCountRows(ref listMyRow, ref nCountRows));
            }
            return (true);
        }
        /// <summary>
        /// Computes a page's minimum grid. Rows are searched from m_nRowsMin with
        /// CalculateCountRows, then each row's columns from m_nColsMin with CalculateCountCols, and
        /// nColsMin becomes the largest row result plus one. It returns false when some row cannot
        /// fit below m_nColsMax. nRowsMin is written once the row search succeeds, while nColsMin
        /// is written only when every row fits.
        /// </summary>
        public bool CalculateMatrixRowColMin(ref List<MyRow> listMyRow, ref int nRowsMin, ref int nColsMin)
        {
            int nRowsActual = m_nRowsActual;
            int nColsActual = m_nColsActual;
            int nMyRow = listMyRow.Count;
            int nRows = m_nRowsMin;
            int m_nCurrentPdfPage_Local = m_nCurrentPdfPage;
            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mr = listMyRow[nr];
                int nMyRowItem = mr.m_listMyRowItem.Count;
                float fXMaxPrev = -1;
                for (int j = 0; j < nMyRowItem; j++)
                {
                    MyRowItem mri = mr.m_listMyRowItem[j];
                    float fXMin = mri.m_fXMin;
                    float fXMax = mri.m_fXMax;
                    if (j == 0)
                    {
                        fXMaxPrev = mri.m_fXMax;
                    }
                    else
                    {
                        float fDelta = Math.Abs(fXMin - fXMaxPrev);
                    }
                }
            }
            if (CalculateCountRows(ref listMyRow, ref nRows) == false)
            {
                return (false);
            }
            nRowsMin = nRows;

            if (IsCreateDumpFile())
            {
                // The dump shows the row indices found for the minimum row count.
                DumpListRows(ref listMyRow, GetPathFileDump(m_sDumpHint5));
            }
            int nCols = m_nColsMin;
            int nColsMaxFound = int.MinValue;
            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mr = listMyRow[nr];
                // Each row starts its search afresh from m_nColsMin.
                nCols = m_nColsMin;
                if (CalculateCountCols(ref mr.m_listMyRowItem, m_nColsMax, ref nCols) == false)
                {
                    return (false);
                }
                if (nCols > nColsMaxFound)
                {
                    nColsMaxFound = nCols;
                }
            }
            // Example: if the widest row needs 6 columns, nColsMin becomes 7.
            nColsMin = (nColsMaxFound + 1);
            string sMsg = string.Format("Page {0}, nColsMin {1}", m_nCurrentPdfPage_Local, nColsMin);
            return (true);
        }
        /// <summary>
        /// Builds the rows of a page from top to bottom, one recursion level per row. The top-left
        /// chunk seeds a row, every chunk crossing its center band joins it, and the taken chunks
        /// are removed before the next call. The input list is empty when the recursion ends;
        /// nStackIteration counts the levels.
        /// </summary>
        public void RenderTextChunksInRow(ref List<MyTextChunk> listMyTextChunk, ref List<MyRow> listMyRow, ref int nStackIteration)
        {
            if (listMyTextChunk.Count == 0)
            {
                return;
            }
            {
                // Marks from an earlier call are cleared, so every remaining chunk is available
                // again.
                int n = listMyTextChunk.Count;
                for (int k = 0; k < n; k++)
                {
                    MyTextChunk tc = listMyTextChunk[k];
                    tc.m_bMarked = false;
                    listMyTextChunk[k] = tc;
                }
            }
            List<MyRowItem> listMyRowItem = new List<MyRowItem>();
            MyTextChunk tc0 = GetTopLeftChunk(ref listMyTextChunk);
            MyRow myRow = new MyRow();
            // The row's Y is the seed's center, which later decides its grid row.
            myRow.m_fYCenterRow = tc0.m_fCenterY;
            IntersectTextChunk(ref tc0, ref listMyTextChunk, ref listMyRowItem);
            for (int i = 0; i < listMyRowItem.Count; i++)
            {
                MyRowItem mri = listMyRowItem[i];
                myRow.m_listMyRowItem.Add(mri);
            }
            listMyRow.Add(myRow); // Store the rows
            bool bCompact = false;
            // Removes one marked chunk per pass and rescans until none is left. Because the seed
            // always marks itself, each level removes at least one chunk and the recursion ends.
            while (bCompact == false)
            {
                bCompact = true;
                for (int k = 0; k < listMyTextChunk.Count; k++)
                {
                    MyTextChunk tc = listMyTextChunk[k];
                    if (tc.m_bMarked == true)
                    {
                        listMyTextChunk.RemoveAt(k);
                        bCompact = false;
                        break;
                    }
                }
            }
            nStackIteration++;
            RenderTextChunksInRow(ref listMyTextChunk, ref listMyRow, ref nStackIteration);
        }
        /// <summary>
        /// For pieces sorted by left edge, moves each piece that starts at or before the previous
        /// piece's right edge so that it starts one unit after it, keeping its width. It then
        /// recomputes the piece's character width and first-character center. Example: a previous
        /// right edge of 100 and a current piece at [95, 130] give [101, 136]. A moved piece
        /// becomes the reference for the next, so shifts can cascade; the list must be non-empty.
        /// </summary>
        public void AdjustOverlappedMyRowItems(ref List<MyRowItem> listMyRowItem)
        {
            MyRowItem mriPrev = listMyRowItem[0];
            for (int j = 1; j < listMyRowItem.Count; j++)
            {
                MyRowItem mriCurrent = listMyRowItem[j];
                if (mriCurrent.m_fXMin <= mriPrev.m_fXMax)
                {
                    float fDelta = mriCurrent.m_fXMax - mriCurrent.m_fXMin;
                    mriCurrent.m_fXMin = mriPrev.m_fXMax + 1;
                    mriCurrent.m_fXMax = mriCurrent.m_fXMin + fDelta;
                    double n = mriCurrent.m_sTextChunk.Length;
                    mriCurrent.m_fCharWidth = (float)((mriCurrent.m_fXMax - mriCurrent.m_fXMin) / n);
                    mriCurrent.m_fFirstCharColStart = (float)(mriCurrent.m_fXMin + (mriCurrent.m_fCharWidth / 2.0));
                    listMyRowItem[j] = mriCurrent;
                }
                mriPrev = mriCurrent;
            }
            return;
        }
        public void CheckTextChunkIntersectionPerRow(MyRow mr)
        {
            int nMyRowItem = mr.m_listMyRowItem.Count;
            float fMinX = float.MaxValue;
            float fMaxY = float.MinValue;
            for (int j = 0; j < nMyRowItem; j++)
            {
                MyRowItem mri = mr.m_listMyRowItem[j];
                if (mri.m_fXMin < fMinX)
                {
                    fMinX = mri.m_fXMin;
                }
                if (mri.m_fYMax > fMaxY)
                {
                    fMaxY = mri.m_fYMax;
                }
            }
            return;
        }
        /// <summary>
        /// Processes one page's chunks into text. It sorts them and splits them into rows, sorts
        /// each row left to right, records the smallest character width and joins touching pieces.
        /// It then either records the page's minimum grid size, or maps rows and pieces to grid
        /// positions and appends the rendered page to sPdfTextOutAllPages. In matrix-info mode the
        /// grid positions are still computed, but no text is added.
        /// </summary>
        public void CreateOutput(ref string sPdfTextOutAllPages, ref bool bCalculateMatrixInfo)
        {
            string sPageWidth = string.Format(m_sFormatFloat, m_fPageWidth);
            string sPageHeight = string.Format(m_sFormatFloat, m_fPageHeight);
            
            m_listMyTextChunk.Sort(CompareRowsColsMin);
            if (IsCreateDumpFile())
            {
                DumpLocationResultOut(ref m_listMyTextChunk, GetPathFileDump(m_sDumpHint1));
            }
            List<MyRow> listMyRow = new List<MyRow>();
            int nStackIteration = 0;
            // This consumes m_listMyTextChunk; from here on the page's text lives only in
            // listMyRow.
            RenderTextChunksInRow(ref m_listMyTextChunk, ref listMyRow, ref nStackIteration);
            int nMyRow = listMyRow.Count;

            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mr = listMyRow[nr];
                // The joining step below relies on each row being ordered by left edge.
                mr.m_listMyRowItem.Sort(CompareRowItemsFloat);
                listMyRow[nr] = mr;
            }
            for (int nr = 0; nr < nMyRow; nr++)
            {
                MyRow mr = listMyRow[nr];
                CheckTextChunkIntersectionPerRow(mr);
            }
            for (int nr = 0; nr < listMyRow.Count; nr++)
            {
                MyRow mr = listMyRow[nr];
                for (int nri = 0; nri < mr.m_listMyRowItem.Count; nri++)
                {
                    MyRowItem mri = mr.m_listMyRowItem[nri];
                    float fDelta = mri.m_fXMax - mri.m_fXMin;
                    // The width is recomputed from the current box; m_fCharWidthMin keeps the
                    // smallest value over all pages of the extraction.
                    mri.m_fCharWidth = fDelta / mri.m_sTextChunk.Length;
                    if (mri.m_fCharWidth < m_fCharWidthMin)
                    {
                        m_fCharWidthMin = mri.m_fCharWidth;
                    }
                }
                listMyRow[nr] = mr;
            }

            if (IsCreateDumpFile())
            {
                DumpListRows(ref listMyRow, GetPathFileDump(m_sDumpHint2));
            }
            {
                // The same MyRow objects are kept; only each row's piece list is replaced with its
                // joined pieces.
                List<MyRow> listMyRowCompact = new List<MyRow>();
                for (int nr = 0; nr < listMyRow.Count; nr++)
                {
                    MyRow mr = listMyRow[nr];
                    listMyRowCompact.Add(mr);
                }
                listMyRow.Clear();
                List<MyRowItem> listMyRowItemCompact = new List<MyRowItem>();
                for (int nr = 0; nr < listMyRowCompact.Count; nr++)
                {
                    MyRow mr = listMyRowCompact[nr];
                    CompactMyRowItems(ref mr.m_listMyRowItem, ref listMyRowItemCompact);
                    mr.m_listMyRowItem.Clear();
                    for (int nri = 0; nri < listMyRowItemCompact.Count; nri++)
                    {
                        MyRowItem mri = listMyRowItemCompact[nri];
                        mr.m_listMyRowItem.Add(mri);
                    }
                    listMyRow.Add(mr);
                    // CompactMyRowItems only appends, so the shared scratch list is emptied for
                    // the next row.
                    listMyRowItemCompact.Clear();
                }
            }
            // In matrix-info mode, records this page's minimum grid size together with its page
            // size and the current grid size.
            if (bCalculateMatrixInfo)
            {
                int nRowsMin = 5;
                int nColsMin = 5;
                // 5 and 5 are placeholders that CalculateMatrixRowColMin overwrites on success. If
                // it returns false, a row does not fit and the page is an error.
                if (CalculateMatrixRowColMin(ref listMyRow, ref nRowsMin, ref nColsMin) == false)
                {
                    // The exception ends the extraction and is reported by ExtractTextFromPdfFile.
                    throw (new System.Exception(string.Format("Page {0}: a row does not fit within {1} columns", m_nCurrentPdfPage, m_nColsMax)));
                }
                MyPageInfo pageInfo = new MyPageInfo();
                pageInfo.m_nPageNumer = m_nCurrentPdfPage;
                pageInfo.m_fPageWidth = m_fPageWidth;
                pageInfo.m_fPageHeigth = m_fPageHeight;
                pageInfo.m_nRowsMin = nRowsMin;
                pageInfo.m_nColsMin = nColsMin;
                pageInfo.m_nRowsActual = m_nRowsActual;
                pageInfo.m_nColsActual = m_nColsActual;
                m_MatrixInfo.m_listMyPageInfo.Add(pageInfo);
            }
            for (int nr = 0; nr < listMyRow.Count; nr++)
            {
                MyRow mr = listMyRow[nr];
                // The row comes from the row's center Y and each column from the piece's
                // first-character center, both mapped for the output grid size.
                mr.m_nRowIndex = GetRowIndex(mr.m_fYCenterRow, m_nRowsActual);
                for (int nri = 0; nri < mr.m_listMyRowItem.Count; nri++)
                {
                    MyRowItem mri = mr.m_listMyRowItem[nri];
                    mri.m_nColIndex = GetColIndex(mri.m_fFirstCharColStart, m_nColsActual);
                    mr.m_listMyRowItem[nri] = mri;
                }
                listMyRow[nr] = mr;
            }
            // Matrix-info mode stops here, so no text is produced.
            if (bCalculateMatrixInfo == true)
            {
                return;
            }
            string sPdfTextOutOnePage = "";
            GenerateMatrixStreamOutput(ref listMyRow, ref sPdfTextOutOnePage);
            sPdfTextOutAllPages += sPdfTextOutOnePage;
            sPdfTextOutOnePage = "";
        }
        /// <summary>
        /// Rescales a page's chunks from the text-page extents to the page size: X edges and
        /// spacing values by width, Y edges by height. It then recomputes character size and center
        /// and appends one trace line per chunk to sCollectTextChunksPage. Example: a text width of
        /// 1200 and a page width of 600 map an XMin of 300 to 150.
        /// </summary>
        private void ScaleTextChunkCoordinatesToPageSize(ref List<MyTextChunk> listMyTextChunk, float fTextPageWidth, float fTextPageHeight, float fPageWidth, float fPageHeight,
            ref string sCollectTextChunksPage)
        {
            for (int k = 0; k < listMyTextChunk.Count; k++)
            {
                MyTextChunk tc = listMyTextChunk[k];
                tc.m_fXMin = TransformLinearFloat(tc.m_fXMin, 0, fTextPageWidth, 0, fPageWidth);
                tc.m_fXMax = TransformLinearFloat(tc.m_fXMax, 0, fTextPageWidth, 0, fPageWidth);
                tc.m_fYMax = TransformLinearFloat(tc.m_fYMax, 0, fTextPageHeight, 0, fPageHeight);
                tc.m_fYMin = TransformLinearFloat(tc.m_fYMin, 0, fTextPageHeight, 0, fPageHeight);
                tc.m_fCharSpacing = TransformLinearFloat(tc.m_fCharSpacing, 0, fTextPageWidth, 0, fPageWidth);
                tc.m_fSingleSpaceWidth = TransformLinearFloat(tc.m_fSingleSpaceWidth, 0, fTextPageWidth, 0, fPageWidth);

                int n = tc.m_sTextChunk.Length;
                tc.m_fCharWidth = (float)((tc.m_fXMax - tc.m_fXMin) / n);
                tc.m_fCharHeight = Math.Abs(tc.m_fYMin - tc.m_fYMax);
                tc.m_fCenterX = (tc.m_fXMin + tc.m_fXMax) / 2;
                tc.m_fCenterY = (tc.m_fYMin + tc.m_fYMax) / 2;
                string sk = string.Format(m_sFormatInt, k);
                string sMinX = string.Format(m_sFormatFloat, tc.m_fXMin);
                string sMaxX = string.Format(m_sFormatFloat, tc.m_fXMax);
                string sMinY = string.Format(m_sFormatFloat, tc.m_fYMin);
                string sMaxY = string.Format(m_sFormatFloat, tc.m_fYMax);
                float fdx = (tc.m_fXMax - tc.m_fXMin) / tc.m_sTextChunk.Length;
                float fdy = tc.m_fYMax - tc.m_fYMin;
                string sCharWidth = string.Format(m_sFormatFloat, fdx);
                string sCharHeight = string.Format(m_sFormatFloat, fdy);
                string sCharSpacing = string.Format(m_sFormatFloat, tc.m_fCharSpacing);
                string sSingleSpaceWidth = string.Format(m_sFormatFloat, tc.m_fSingleSpaceWidth);
                sCollectTextChunksPage +=
                        string.Format(
                            "TextChunkItem {0}, xMinMax = [{1}, {2}] yMaxMin = [{3}, {4}], xWidth = {5}, yHeight = {6}, CharSpacing {7}, SingleSpaceWidth {8},\"{9}\"\n",
                            sk, sMinX, sMaxX, sMaxY, sMinY, sCharWidth, sCharHeight, sCharSpacing, sSingleSpaceWidth,
                            tc.m_sTextChunk);
                listMyTextChunk[k] = tc;
            }
        }
        /// <summary>
        /// Reduces one line of chunks, sorted by left edge, to non-overlapping ones. When the next
        /// chunk starts inside the current one's X range, the current one is dropped and the next
        /// keeps its own box, taking the current text if its own is shorter; otherwise the current
        /// one is emitted. Example: "Total" at [10, 40] followed by "Total" at [11, 41] leaves only
        /// the second. An empty line emits nothing.
        /// </summary>
        private void AddTextChunkList(ref List<MyTextChunk> listMyTextChunkSameLine, ref List<MyTextChunk> listMyTextChunk)
        {
            if (listMyTextChunkSameLine.Count == 0)
            {
                return;
            }
            MyTextChunk tcCurrent = listMyTextChunkSameLine[0];
            for (int nItem = 1; nItem < listMyTextChunkSameLine.Count; nItem++)
            {
                MyTextChunk tcNext = listMyTextChunkSameLine[nItem];
                bool bSameEnd = false;
                if (tcNext.m_fXMin >= tcCurrent.m_fXMin && tcNext.m_fXMin <= tcCurrent.m_fXMax)
                {
                    bSameEnd = true;
                }
                if (bSameEnd)
                {
                    if (tcNext.m_sTextChunk.Length < tcCurrent.m_sTextChunk.Length)
                    {
                        tcNext.m_sTextChunk = tcCurrent.m_sTextChunk;
                    }
                    tcCurrent = tcNext;

                }
                else
                {
                    listMyTextChunk.Add(tcCurrent);
                    tcCurrent = tcNext;
                }

            }
            if (tcCurrent != null)
            {
                listMyTextChunk.Add(tcCurrent);
            }
            return;
        }
        /// <summary>
        /// Removes duplicated chunks line by line. The list is copied out and cleared, consecutive
        /// chunks with exactly equal m_fYMax form a line, and AddTextChunkList writes each line's
        /// survivors back into the same list. The list must already be sorted by
        /// CompareRowsColsMin, as PerformExtractText does, so that a line's chunks are adjacent and
        /// run left to right.
        /// </summary>
        private void ReduceDuplicateTextChunks(ref List<MyTextChunk> listMyTextChunk)
        {
            if (listMyTextChunk.Count == 0)
            {
                return;
            }
            List<MyTextChunk> ListMyTextChunkOne = new List<MyTextChunk>();
            MyTextChunk tc = null;
            for (int n = 0; n < listMyTextChunk.Count; n++)
            {
                tc = listMyTextChunk[n];
                ListMyTextChunkOne.Add(tc);
            }
            listMyTextChunk.Clear();
            List<MyTextChunk> listMyTextChunkSameLine = new List<MyTextChunk>();
            MyTextChunk mtcCurrent = ListMyTextChunkOne[0];
            listMyTextChunkSameLine.Add(mtcCurrent);
            for (int n = 1; n < ListMyTextChunkOne.Count; n++)
            {
                tc = ListMyTextChunkOne[n];
                if (tc.m_fYMax == mtcCurrent.m_fYMax)
                {
                    listMyTextChunkSameLine.Add(tc);
                }
                else
                {
                    AddTextChunkList(ref listMyTextChunkSameLine, ref listMyTextChunk);
                    listMyTextChunkSameLine.Clear();
                    mtcCurrent = tc;
                    listMyTextChunkSameLine.Add(mtcCurrent);
                }
            }
            if (listMyTextChunkSameLine.Count > 0)
            {
                AddTextChunkList(ref listMyTextChunkSameLine, ref listMyTextChunk);
            }
            return;
        }
        /// <summary>
        /// Runs the extraction over every page. It opens the PDF and routes parser events through
        /// CustomFontFilter into a LocationTextExtractionStrategy. For each page it parses the
        /// content, fixes the text-page extents to the page size, sorts and deduplicates the
        /// chunks, and calls CreateOutput. When not in matrix-info mode, it finally writes the text
        /// of all pages to m_sPathFileOutputTXT.
        /// </summary>
        private void PerformExtractText(bool bCalculateMatrixInfo)
        {
            m_listMyTextChunk.Clear();
            using PdfDocument pdfDoc = new PdfDocument(new PdfReader(m_sPathFileInputPDF));
            ParseCustom.CustomFontFilter customFontFilter
                = new ParseCustom.CustomFontFilter(new Rectangle(0, 0, 0, 0));
            FilteredEventListener listener = new FilteredEventListener();
            // The filter attached here is the instance that receives the parser's events and fills
            // m_listMyTextChunk.
            LocationTextExtractionStrategy extractionStrategy
                = listener.AttachEventListener(
                        new LocationTextExtractionStrategy()
                        , new ParseCustom.CustomFontFilter(new Rectangle(0, 0, 0, 0))
                        );
            PdfCanvasProcessor parser = new PdfCanvasProcessor(listener);
            int numberOfPages = pdfDoc.GetNumberOfPages();
            string sPdfTextOutAllPages = "";
            m_sCollectTextCharAllPages = "";
            m_fCharWidthMin = float.MaxValue;
            for (int pageNumber = 1; pageNumber <= numberOfPages; pageNumber++)
            {
                // Set before parsing, so the filter's warnings and the dump names carry this page.
                m_nCurrentPdfPage = pageNumber;
                PdfPage page = pdfDoc.GetPage(pageNumber);
                Rectangle pageSize = page.GetPageSize();
                PdfNumber pdfNumber = page.GetPdfObject().GetAsNumber(PdfName.UserUnit);
                float? fObject = pdfNumber?.FloatValue();
                m_fPageWidth = pageSize.GetWidth();
                m_fPageHeight = pageSize.GetHeight();
                // Reset clears parser state left over from the previous page.
                parser.Reset();
                m_listMyTextChunk.Clear();
                parser.ProcessPageContent(page);
                if (m_fTextPageWidth < m_fPageWidth)
                {
                    m_fTextPageWidth = m_fPageWidth;
                }
                if (m_fTextPageHeight < m_fPageHeight)
                {
                    m_fTextPageHeight = m_fPageHeight;
                }
                // Whatever extents the filter grew, the page size becomes the coordinate range
                // that GetRowIndex and GetColIndex use for this page.
                m_fTextPageWidth = m_fPageWidth;
                m_fTextPageHeight = m_fPageHeight;
                {
                    // This is the reading order that ReduceDuplicateTextChunks needs.
                    m_listMyTextChunk.Sort(CompareRowsColsMin);
                }

                m_sCollectTextCharAllPages = "";
                if (bCalculateMatrixInfo)
                {
                    string pageIndex1 = String.Format(m_sFormatInt, pageNumber);
                    String sMsg = string.Format("Page# {0}, Size [cx, cy] = [{1}, {2}]\n", pageIndex1, (int)m_fTextPageWidth, (int)m_fTextPageHeight);
                }
                else
                {
                    string pageIndex1 = String.Format(m_sFormatInt, pageNumber);
                    String sMsg = string.Format("Page# {0}, [rows, cols] = [{1}, {2}]\n",
                        pageIndex1, m_nRowsActual, m_nColsActual);
                }
                {
                    int ntf = m_listMyTextChunk.Count;
                    int nCount = m_listMyTextChunk.Count;
                    ReduceDuplicateTextChunks(ref m_listMyTextChunk);
                    nCount = m_listMyTextChunk.Count;
                    CreateOutput(ref sPdfTextOutAllPages, ref bCalculateMatrixInfo);
                }
            }
            pdfDoc.Close();
            float fCharWidthMin = m_fCharWidthMin;
            int nColIndexMax = m_nColIndexMax;
            bool bAppend = false;
            {
                if (bCalculateMatrixInfo == false)
                {
                    // Encoding.Unicode writes UTF-16 little-endian; the file is replaced, not
                    // appended to.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(m_sPathFileOutputTXT, bAppend, Encoding.Unicode))
                    {
                        sw.Write(sPdfTextOutAllPages);
                        sw.Close();
                        // After writing, the output path is cleared, so ExtractTextFromPdfFile
                        // later copies an empty path into m_MatrixInfo.
                        m_sPathFileOutputTXT = "";
                    }
                }
            }
        }
        public void ExtractTextFromPdfFile2()
        {
            return;
        }
        /// <summary>
        /// Entry point. It resets the chunk counter, runs PerformExtractText in the mode chosen by
        /// m_bCalculateMatrixRowsColsMin, and then computes the largest minimum row and column
        /// counts over the pages recorded in m_MatrixInfo. Any exception is reported on the
        /// console, after which it waits for Enter and returns without that last step.
        /// </summary>
        public void ExtractTextFromPdfFile()
        {
            m_nTextChunkItem = 0;
            try
            {
                if (m_bCalculateMatrixRowsColsMin == true)
                {
                    // The assignment sets the static flag and passes the same value as the
                    // argument.
                    PerformExtractText(m_bCalculateMatrixInfoOnly = true);    // Compute only min rows and min cols
                }
                else
                {
                    PerformExtractText(m_bCalculateMatrixInfoOnly = false);   // Compute with the current rows and cols settings
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: {0}. ", e.Message);
                Console.WriteLine("Press Enter to exit.");
                Console.Beep();
                string tts = Console.ReadLine();
                return;
            }

            // The warning log is emptied once extraction has finished.
            m_sCollectWarningVerticalTextAllPages = "";
            {
                // int.MinValue lets the first page's values win; with no pages recorded, as after
                // a text-output run, both stay at int.MinValue.
                int nRowsReq = int.MinValue;
                int nColsReq = int.MinValue;
                m_MatrixInfo.m_sPathFileInputPDF = m_sPathFileInputPDF;
                m_MatrixInfo.m_sPathFileOutputTXT = m_sPathFileOutputTXT;
                string sMsg1 = string.Format("PathFileInputPDF: {0} \r\nPathFileOutputTXT: {1}\r\n",
                    m_MatrixInfo.m_sPathFileInputPDF, m_MatrixInfo.m_sPathFileOutputTXT);
                for (int n = 0; n < m_MatrixInfo.m_listMyPageInfo.Count; n++)
                {
                    MyPageInfo pageInfo = m_MatrixInfo.m_listMyPageInfo[n];
                    if (pageInfo.m_nRowsMin > nRowsReq)
                    {
                        nRowsReq = pageInfo.m_nRowsMin;
                    }
                    if (pageInfo.m_nColsMin > nColsReq)
                    {
                        nColsReq = pageInfo.m_nColsMin;
                    }
                    string sMsg = string.Format(
                        "Page# {0}, Size [cx, cy] = [{1}, {2}], minimum [rows, cols] = [{3}, {4}]\r\n",
                        pageInfo.m_nPageNumer, pageInfo.m_fPageWidth, pageInfo.m_fPageHeigth,
                        pageInfo.m_nRowsMin, pageInfo.m_nColsMin);
                    sMsg1 += sMsg;
                }
            }
        }
    }
}
