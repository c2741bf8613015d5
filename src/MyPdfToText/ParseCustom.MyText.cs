/*
 * One rendered text run with its box, text matrix and spacing, as CustomFontFilter captures it;
 * later runs on the same line can be appended to it in place.
 */
namespace MyPdfToText
{
    using iText.Kernel.Geom;

    public partial class ParseCustom
    {
        public class MyText
        {
            public string m_sText;
            public float m_fXMin;
            public float m_fXMax;
            public float m_fYMax;
            public float m_fYMin;
            Matrix m_textMatrix;
            public float m_fCharSpacing;
            public float m_fSingleSpaceWidth;
            public MyText(string sText, float fXMin, float fXMax, float fYMax, float fYMin, Matrix textMatrix,
                float fCharSpacing, float fSingleSpaceWidth)
            {
                m_sText = sText;
                m_fXMin = fXMin;
                m_fXMax = fXMax;
                m_fYMax = fYMax;
                m_fYMin = fYMin;
                m_textMatrix = textMatrix;
                m_fCharSpacing = fCharSpacing;
                m_fSingleSpaceWidth = fSingleSpaceWidth;
                return;
            }
            /// <summary>
            /// Keeps this run's left, top and bottom edges and takes the right edge and spacing of
            /// mt. Example: "ab" at [10, 20] plus "cd" at [20, 32] becomes "abcd" at [10, 32].
            /// </summary>
            public void ConcatenateMyText(MyText mt)
            {
                m_sText += mt.m_sText;
                m_fXMax = mt.m_fXMax;
                m_fCharSpacing = mt.m_fCharSpacing;
                m_fSingleSpaceWidth = mt.m_fSingleSpaceWidth;
                return;
            }
        }
    }
}
