/*
 * Per-page record of the page size, the smallest row and column counts found, and the counts in
 * effect, filled by CreateOutput.
 */
namespace MyPdfToText
{
    public partial class ParseCustom
    {
        public class MyPageInfo
        {
            public int m_nPageNumer = 0;
            public float m_fPageWidth = 0;
            public float m_fPageHeigth = 0;
            public int m_nRowsMin = 0;
            public int m_nColsMin = 0;
            public int m_nRowsActual = 0;
            public int m_nColsActual = 0;
        }
    }
}
