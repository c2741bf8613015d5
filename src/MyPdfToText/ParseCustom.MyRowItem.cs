/*
 * A text piece within a row. The constructor derives the vertical center, the average character
 * width and the X of the first character's center; the column stays -1 until it is assigned.
 */
namespace MyPdfToText
{
    using System;

    public partial class ParseCustom
    {
        public class MyRowItem
        {
            public Int32 m_nColIndex;
            public float m_fXMin;
            public float m_fXMax;
            public float m_fYMax;
            public float m_fYMin;
            public string m_sTextChunk;
            public float m_fYCenterTextChunk;
            public float m_fFirstCharColStart;
            public float m_fCharWidth;
            public float m_fSingleSpaceWidth;
            public MyRowItem(float fXMin, float fXMax, float fYMax, float fYMin, float fSingleSpaceWidth, string sTextChunk)
            {
                m_nColIndex = -1;
                m_fXMin = fXMin;
                m_fXMax = fXMax;
                m_fYMax = fYMax;
                m_fYMin = fYMin;
                m_sTextChunk = sTextChunk;
                m_fYCenterTextChunk = (m_fYMax + m_fYMin) / 2;
                double n = m_sTextChunk.Length;
                // Example: x [100, 160] with "ABC" gives a character width of 20 and a
                // first-character center of 110, which is the X that CreateOutput maps to a
                // column.
                m_fCharWidth = (float)((m_fXMax - m_fXMin) / n);
                m_fFirstCharColStart = (float)(m_fXMin + m_fCharWidth / 2.0);
                m_fSingleSpaceWidth = fSingleSpaceWidth;
                return;
            }
        }
    }
}
