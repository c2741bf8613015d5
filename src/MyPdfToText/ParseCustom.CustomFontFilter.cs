/*
 * Collects positioned text from iText parser events and turns it into line-level MyTextChunk
 * entries. Accept buffers each upright RENDER_TEXT run as a MyText between BEGIN_TEXT and
 * END_TEXT. At END_TEXT the buffer is sorted top to bottom and left to right, runs with exactly
 * equal top edges are merged by ReduceTextToTextChunk, and the resulting chunks are appended to
 * the static ParseCustom.m_listMyTextChunk. Runs that are mirrored or whose box is inverted go to
 * the static warning string instead. Along the way it appends a trace to
 * m_sCollectTextCharAllPages and numbers chunks with the static m_nTextChunkItem counter.
 */
namespace MyPdfToText
{
    using iText.Kernel.Colors;
    using iText.Kernel.Font;
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf.Canvas.Parser;
    using iText.Kernel.Pdf.Canvas.Parser.Data;
    using iText.Kernel.Pdf.Canvas.Parser.Filter;
    using System;
    using System.Collections.Generic;

    public partial class ParseCustom
    {
        /// <summary>
        /// The region passed to the base class is never consulted, because Accept decides only by
        /// event type and never calls the base implementation. The state of the current text object
        /// lives in m_listMyText, so one instance must receive its events in parser order.
        /// </summary>
        protected class CustomFontFilter : TextRegionEventFilter
        {
            /// <summary>
            /// Sort comparison for MyText: a higher m_fYMax comes first, and on an exactly equal
            /// m_fYMax the smaller m_fXMin comes first; 0 is returned only when both values match.
            /// Example: runs at (y 700, x 50), (700, 20) and (650, 10) sort as (700, 20), (700,
            /// 50), (650, 10). Null arguments throw ArgumentException.
            /// </summary>
            public static Int32 CompareTextItems(object o1, object o2)
            {
                if (o1 == null)
                {
                    throw (new System.ArgumentException("Object o1 is not a MyText"));
                }
                if (o2 == null)
                {
                    throw (new System.ArgumentException("Object o2 is not a MyText"));
                }

                ParseCustom.MyText mri_1 = o1 as ParseCustom.MyText; //cast it to our datatype
                ParseCustom.MyText mri_2 = o2 as ParseCustom.MyText; //cast it to our datatype
                if (mri_1.m_fYMax > mri_2.m_fYMax) // Compare lines
                    return (-1);
                if (mri_1.m_fYMax == mri_2.m_fYMax)
                {   // Compare chars in same line left to right
                    if (mri_1.m_fXMin < mri_2.m_fXMin)
                        return (-1);
                    if (mri_1.m_fXMin == mri_2.m_fXMin)
                        return (0);
                }
                // Reached both when o1 lies lower on the page and when it shares the line but
                // starts further right.
                return (1);
            }
            /// <summary>
            /// Runs of the current text object; cleared on both BEGIN_TEXT and END_TEXT, so runs of
            /// different text objects are never merged.
            /// </summary>
            private List<MyText> m_listMyText = new List<MyText>();
            private IList<IEventData> textRenderList = new List<IEventData>();
            /// <summary>
            /// Page of the last heading written to the warning log; -1 so that the first page with
            /// a rejected run gets a heading.
            /// </summary>
            private int m_nCurrentPdfPagePrev = -1;
            /// <summary>
            /// Emits a single MyText as one numbered MyTextChunk and appends the same values as a
            /// trace line. mt must already hold the whole line, as AddTextChunkListNEW prepares it.
            /// The per-character width is the box width divided by the text length, so an empty
            /// text yields a float infinity or NaN rather than an exception.
            /// </summary>
            public void AddTextChunckNEW(MyText mt, ref List<ParseCustom.MyTextChunk> listMyTextChunk)
            {
                // The counter is static and shared across pages; ExtractTextFromPdfFile resets it
                // to 0 before each run, so chunk numbers are unique within one extraction.
                m_nTextChunkItem += 1;
                string sTextChunkItem = string.Format(m_sFormatInt, m_nTextChunkItem);
                float fXMin = mt.m_fXMin;
                float fXMax = mt.m_fXMax;
                float fYMax = mt.m_fYMax;
                float fYMin = mt.m_fYMin;
                float fCharSpacing = mt.m_fCharSpacing;
                float fSingleSpaceWidth = mt.m_fSingleSpaceWidth;
                MyTextChunk mtc = new MyTextChunk(sTextChunkItem, fXMin, fXMax, fYMax, fYMin, fCharSpacing, fSingleSpaceWidth, mt.m_sText);
                listMyTextChunk.Add(mtc);
                string sMinX = string.Format(m_sFormatFloat, fXMin);
                string sMaxX = string.Format(m_sFormatFloat, fXMax);
                string sMaxY = string.Format(m_sFormatFloat, fYMax);
                string sMinY = string.Format(m_sFormatFloat, fYMin);
                float fdx = (fXMax - fXMin) / mt.m_sText.Length;
                float fdy = fYMax - fYMin;
                string sCharWidth = string.Format(m_sFormatFloat, fdx);
                string sCharHeight = string.Format(m_sFormatFloat, fdy);
                string sCharSpacing = string.Format(m_sFormatFloat, fCharSpacing);
                string sSingleSpaceWidth = string.Format(m_sFormatFloat, fSingleSpaceWidth);
                m_sCollectTextCharAllPages +=
                        string.Format(
                            "TextChunkItem {0}, xMinMax = [{1}, {2}] yMaxMin = [{3}, {4}], xWidth = {5}, yHeight = {6}, CharSpacing {7}, SingleSpaceWidth {8},\"{9}\"\n",
                            sTextChunkItem, sMinX, sMaxX, sMaxY, sMinY, sCharWidth, sCharHeight, sCharSpacing, sSingleSpaceWidth,
                            mt.m_sText);
            }
            /// <summary>
            /// Folds every run of one line into the first run with ConcatenateMyText and emits the
            /// result as one chunk; an empty list emits nothing. The first list element is modified
            /// in place, so after the call it holds the whole line's text and right edge.
            /// </summary>
            public void AddTextChunkListNEW(ref List<MyText> listMyTextSameLine, ref List<MyTextChunk> listMyTextChunk)
            {
                int nCount = listMyTextSameLine.Count;
                if (nCount == 0)
                {
                    return;
                }
                List<MyText> ListMyTextChunkSameLine = new List<MyText>();
                MyText mtCurrent = listMyTextSameLine[0];
                for (int nItem = 1; nItem < nCount; nItem++)
                {
                    MyText mtNext = listMyTextSameLine[nItem];
                    double d = Math.Abs(mtCurrent.m_fXMax - mtNext.m_fXMin);
                    d = mtNext.m_fSingleSpaceWidth;
                    mtCurrent.ConcatenateMyText(mtNext);
                }
                AddTextChunckNEW(mtCurrent, ref listMyTextChunk);

            }
            /// <summary>
            /// Groups consecutive runs whose m_fYMax is exactly equal and emits one chunk per group
            /// through AddTextChunkListNEW, then empties listMyText. The list must be non-empty and
            /// already sorted by CompareTextItems, otherwise the runs of one line are not adjacent.
            /// Example: top edges 700, 700, 680 give two chunks, the first of them joining two
            /// runs.
            /// </summary>
            public void ReduceTextToTextChunkNEW(ref List<MyText> listMyText, ref List<MyTextChunk> listMyTextChunk)
            {
                bool bAddANewOne = false;
                int nTextItems = listMyText.Count;
                List<MyText> listMyTextSameLine = new List<MyText>();
                MyText mtCurrent = listMyText[0];
                listMyTextSameLine.Add(mtCurrent);
                for (int n = 1; n < nTextItems; n++)
                {
                    MyText mtNext = listMyText[n];
                    bAddANewOne = false;
                    // Pieces with equal top edges stay on the current line.
                    float f1 = (float)Math.Abs(mtNext.m_fYMax - mtCurrent.m_fYMax);
                    // Because f1 is an absolute value, this holds only for an exact float match; a
                    // top edge that differs by 0.001 starts a new line.
                    if (f1 <= 0)
                    {

                        bAddANewOne = true;
                    }
                    // A new line starts: the collected line is flushed before mtNext becomes the
                    // seed of the next one.
                    if (bAddANewOne == false)
                    {
                        AddTextChunkListNEW(ref listMyTextSameLine, ref listMyTextChunk);
                        mtCurrent = mtNext;
                        listMyTextSameLine.Clear();
                        listMyTextSameLine.Add(mtCurrent);
                    }
                    else
                    {
                        listMyTextSameLine.Add(mtNext);
                    }
                }
                // The list is re-seeded with one run on every line change, so it is never empty
                // here and the last line is always flushed.
                if (listMyTextSameLine.Count > 0)
                {
                    AddTextChunkListNEW(ref listMyTextSameLine, ref listMyTextChunk);
                    listMyTextSameLine.Clear();
                    listMyText.Clear();
                }

            }
            /// <summary>
            /// Builds one chunk from the accumulated text sTextChunk and the runs that produced it.
            /// The left and top edges come from the first run; the right edge, bottom edge and
            /// spacing values come from the last. listMyText must be non-empty and is cleared at
            /// the end.
            /// </summary>
            public void AddTextChunk(string sTextChunk, ref List<MyText> listMyText, ref List<MyTextChunk> listMyTextChunk)
            {
                int nListMyText = listMyText.Count;
                MyText mtFirst = listMyText[0];
                MyText mtLast = listMyText[nListMyText - 1];
                m_nTextChunkItem += 1;
                string sTextChunkItem = string.Format(m_sFormatInt, m_nTextChunkItem);
                // Example: runs "Hel" at x [10, 30] and "lo" at x [30, 45] give a chunk "Hello"
                // spanning [10, 45], with a traced per-character width of 35 / 5 = 7.
                float fXMin = mtFirst.m_fXMin;
                float fXMax = mtLast.m_fXMax;
                float fYMax = mtFirst.m_fYMax;
                float fYMin = mtLast.m_fYMin;
                float fCharSpacing = mtLast.m_fCharSpacing;
                float fSingleSpaceWidth = mtLast.m_fSingleSpaceWidth;
                MyTextChunk mtc = new MyTextChunk(sTextChunkItem, fXMin, fXMax, fYMax, fYMin,
                    fCharSpacing, fSingleSpaceWidth, sTextChunk);
                listMyTextChunk.Add(mtc);
                string sMinX = string.Format(m_sFormatFloat, fXMin);
                string sMaxX = string.Format(m_sFormatFloat, fXMax);
                string sMaxY = string.Format(m_sFormatFloat, fYMax);
                string sMinY = string.Format(m_sFormatFloat, fYMin);
                float fdx = (fXMax - fXMin) / sTextChunk.Length;
                float fdy = fYMax - fYMin;
                string sCharWidth = string.Format(m_sFormatFloat, fdx);
                string sCharHeight = string.Format(m_sFormatFloat, fdy);
                string sCharSpacing = string.Format(m_sFormatFloat, fCharSpacing);
                string sSingleSpaceWidth = string.Format(m_sFormatFloat, fSingleSpaceWidth);
                m_sCollectTextCharAllPages +=
                        string.Format(
                            "TextChunkItem {0}, xMinMax = [{1}, {2}] yMaxMin = [{3}, {4}], xWidth = {5}, yHeight = {6}, CharSpacing {7}, SingleSpaceWidth {8},\"{9}\"\n",
                            sTextChunkItem, sMinX, sMaxX, sMaxY, sMinY, sCharWidth, sCharHeight, sCharSpacing, sSingleSpaceWidth,
                            sTextChunk);
                sTextChunk = "";
                listMyText.Clear();
            }
            /// <summary>
            /// The variant Accept uses at END_TEXT. It walks runs sorted by CompareTextItems,
            /// concatenating the text of consecutive runs with exactly the same m_fYMax, and emits
            /// one chunk per such group through AddTextChunk. listMyText must be non-empty, which
            /// Accept checks, and is cleared once the last group is emitted.
            /// </summary>
            public void ReduceTextToTextChunk(ref List<MyText> listMyText, ref List<MyTextChunk> listMyTextChunk)
            {
                int nTextItems = listMyText.Count;
                string sTextChunkAccumulate = "";
                List<MyText> listMyTextSameLine = new List<MyText>();
                // Seeding from the first run means the first iteration never flushes an empty
                // group.
                float fYMaxCurrent = listMyText[0].m_fYMax;
                for (int n = 0; n < nTextItems; n++)
                {
                    MyText mt = listMyText[n];
                    // Any difference in the top edge, however small, closes the current group.
                    if (mt.m_fYMax != fYMaxCurrent)
                    {
                        AddTextChunk(sTextChunkAccumulate, ref listMyTextSameLine, ref listMyTextChunk);
                        fYMaxCurrent = mt.m_fYMax;
                        sTextChunkAccumulate = "";
                        listMyTextSameLine.Clear();
                        sTextChunkAccumulate += mt.m_sText;
                        listMyTextSameLine.Add(mt);
                    }
                    else
                    {
                        sTextChunkAccumulate += mt.m_sText;
                        listMyTextSameLine.Add(mt);
                    }
                }
                // Flushes the final group; this is skipped only when every run in that group had
                // empty text.
                if (sTextChunkAccumulate.Length > 0)
                {
                    AddTextChunk(sTextChunkAccumulate, ref listMyTextSameLine, ref listMyTextChunk);
                    fYMaxCurrent = -1;
                    sTextChunkAccumulate = "";
                    listMyTextSameLine.Clear();
                    listMyText.Clear();
                }
            }
            /// <summary>
            /// The rectangle only satisfies the base constructor. Since Accept never consults it,
            /// even the zero rectangle used by PerformExtractText filters nothing out.
            /// </summary>
            public CustomFontFilter(Rectangle filterRect)
                : base(filterRect)
            {

            }

            /// <summary>
            /// Accept Events
            /// </summary>
            public override bool Accept(IEventData iEventData, EventType type)
            {
                // A new text object begins, so runs left over from a previous one are dropped.
                if (type.Equals(EventType.BEGIN_TEXT))
                {
                    m_sCollectTextCharAllPages += string.Format("\nBEGIN_TEXT\n");
                    m_listMyText.Clear();       // CLEAR THE BUFFER
                    return (true);
                }
                else if (type.Equals(EventType.RENDER_PATH))
                {
                    PathRenderInfo renderInfo = (PathRenderInfo)iEventData;
                    Color fillColor = iEventData.GetGraphicsState().GetFillColor();
                    Color strokeColor = iEventData.GetGraphicsState().GetStrokeColor();
                    int nOperation = renderInfo.GetOperation();
                    return (true);
                }
                else if (type.Equals(EventType.RENDER_IMAGE))
                {

                    return (true);
                }
                else if (type.Equals(EventType.CLIP_PATH_CHANGED))
                {
                    ClippingPathInfo renderInfo = (ClippingPathInfo)iEventData;
                    return (true);
                }
                else if (type.Equals(EventType.END_TEXT))
                {
                    // End of a text object: the buffered runs become chunks. Because chunks are
                    // built per text object, one visual line split over two text objects yields
                    // two chunks.
                    m_sCollectTextCharAllPages += string.Format("\nEND_TEXT\n");
                    if (m_listMyText.Count != 0)
                    {
                        {
                            // Sorting puts the runs of one line next to each other, which
                            // ReduceTextToTextChunk depends on.
                            m_listMyText.Sort(CompareTextItems);
                        }
                        // Appends to the static list that PerformExtractText clears before each
                        // page and consumes after ProcessPageContent returns.
                        ReduceTextToTextChunk(ref m_listMyText, ref ParseCustom.m_listMyTextChunk);
                        m_listMyText.Clear();
                    }
                    return (true);
                }
                else if (type.Equals(EventType.RENDER_TEXT))
                {
                    m_sCollectTextCharAllPages += string.Format("\n\tRENDER_TEXT\n");
                    // PreserveGraphicsState keeps the graphics state of this event available after
                    // the event has been dispatched.
                    if (iEventData is AbstractRenderInfo renderInfo)
                    {
                        renderInfo.PreserveGraphicsState();
                    }
                    TextRenderInfo info = (TextRenderInfo)iEventData;
                    PdfFont font = info.GetFont();
                    float sz = info.GetFontSize();
                    int rm = info.GetTextRenderMode();
                    float wordSpacing = info.GetWordSpacing();
                    string s1 = info.GetText();
                    float f11 = info.GetHorizontalScaling();
                    float f2 = info.GetUnscaledWidth();
                    IList<TextRenderInfo> list = info.GetCharacterRenderInfos();
                    // The box runs from the start of the ascent line (left, top) to the end of the
                    // descent line (right, bottom); for upright text this gives xMin < xMax and
                    // yMin < yMax.
                    Vector vector1 = info.GetAscentLine().GetStartPoint();
                    float fXMin = vector1.Get(0);
                    float fYMax = vector1.Get(1);
                    float fZ1 = vector1.Get(2);
                    Vector vector2 = info.GetDescentLine().GetEndPoint();
                    float fXMax = vector2.Get(0);
                    float fYMin = vector2.Get(1);
                    float fZ2 = vector2.Get(2);
                    Vector vector3 = vector2.Subtract(vector1.Normalize());
                    float fY = vector3.Get(1);
                    float fX = vector3.Get(0);
                    float fAngle = (float)System.Math.Atan2(fY, fX);  // radians
                    Vector vector4 = new Vector(0, 0, 0);
                    float fCross = vector1.Subtract(vector4).Cross(vector3).Get(2);
                    float fDot1 = vector3.Dot(vector1);
                    float fDot2 = vector3.Dot(vector2);
                    float fCharSpacing = info.GetCharSpacing();
                    float fSingleSpaceWidth = info.GetSingleSpaceWidth();
                    Matrix tm = info.GetTextMatrix();
                    // I11 and I22 are the horizontal and vertical scale entries of the text
                    // matrix. A negative one, or a box whose edges come out inverted or of zero
                    // size, marks the run as not horizontal, and such runs are logged as warnings
                    // instead of kept.
                    float f1 = tm.Get(Matrix.I11);
                    float f2m = tm.Get(Matrix.I22);
                    bool bPrint = false;
                    if (f1 < 0 || f2m < 0 || fYMax <= fYMin || fXMax <= fXMin)
                    {
                        bPrint = true;
                    }
                    if (!bPrint)
                    {

                        // Grows the static text-page extents to cover the run; PerformExtractText
                        // sets both to the page size after the page has been parsed.
                        if (fXMax > m_fTextPageWidth)
                        {
                            m_fTextPageWidth = fXMax;
                        }
                        if (fYMax > m_fTextPageHeight)
                        {
                            m_fTextPageHeight = fYMax;
                        }
                    }
                    string sXMin = string.Format(m_sFormatFloat, fXMin);
                    string sXMax = string.Format(m_sFormatFloat, fXMax);
                    string sYMax = string.Format(m_sFormatFloat, fYMax);
                    string sYMin = string.Format(m_sFormatFloat, fYMin);
                    // Average character width, used for the trace only; an empty text gives a
                    // float infinity or NaN here.
                    float fdx = (fXMax - fXMin) / s1.Length;
                    float fdy = fYMax - fYMin;
                    string sCharWidth = string.Format(m_sFormatFloat, fdx);
                    string sCharHeight = string.Format(m_sFormatFloat, fdy);
                    string sCharSpacing = string.Format(m_sFormatFloat, fCharSpacing);
                    string sSingleSpaceWidth = string.Format(m_sFormatFloat, fSingleSpaceWidth);
                    string sOut = string.Format(
                        "xMinMax = [{0}, {1}] yMaxMin = [{2}, {3}], xWidth = {4}, yHeight = {5}, CharSpacing {6}, SingleSpaceWidth {7}, \"{8}\"\n",
                        sXMin, sXMax, sYMax, sYMin, sCharWidth, sCharHeight, sCharSpacing, sSingleSpaceWidth, s1);
                    if (!bPrint)
                    {
                        // Only kept runs are traced in m_sCollectTextCharAllPages, and the trace
                        // shows the coordinates before the shift below.
                        m_sCollectTextCharAllPages += sOut;

                        // A coordinate above 1000 is moved down by 1000 on that axis. Both edges
                        // move together, so the run's width or height stays the same; for example,
                        // x [1050, 1100] becomes [50, 100].
                        if (fXMin > 1000)
                        {
                            fXMin -= 1000;
                            fXMax -= 1000;
                        }
                        if (fYMin > 1000)
                        {
                            fYMin -= 1000;
                            fYMax -= 1000;
                        }
                        // The run is only buffered here; nothing reaches the chunk list before
                        // END_TEXT.
                        MyText mt = new MyText(s1, fXMin, fXMax, fYMax, fYMin, tm, fCharSpacing, fSingleSpaceWidth);
                        m_listMyText.Add(mt);
                    }
                    else
                    {
                        // The page heading is written once per page: two rejected runs on page 3
                        // give one heading followed by two tab-indented lines.
                        string strPage = string.Format(m_sFormatInt, m_nCurrentPdfPage);
                        string sv = "";
                        if (m_nCurrentPdfPage != m_nCurrentPdfPagePrev)
                        {
                            m_nCurrentPdfPagePrev = m_nCurrentPdfPage;
                            sv = string.Format("\nPAGE: {0}, not horizontal text chunk.\r\n\r\n", strPage);
                        }
                        sv += "\t";
                        sv += sOut;
                        m_sCollectWarningVerticalTextAllPages += sv;
                    }
                    return (true);
                }
                // Any event type not matched above is rejected.
                return (false);
            }
        }
    }
}
