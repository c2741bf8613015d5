/*
 * A line-level text piece with its box, derived center and average character size. It also carries
 * row and column slots and the m_bMarked flag, which row building uses to take each chunk only
 * once.
 */
namespace MyPdfToText
{
    using System;
    using System.Collections.Generic;

    public partial class ParseCustom
    {
        public class MyTextChunk
        {   
            public string m_sTextChunkItem;
            public float m_fXMin;
            public float m_fXMax;
            public float m_fYMax;
            public float m_fYMin;
            public string m_sTextChunk; 
            public float m_fCenterX;
            public float m_fCenterY;
            public float m_fCharWidth;    
            public float m_fCharHeight = -1;    
            public float m_fRowIndex = -1;
            public float m_fColIndex = -1;
            public int m_nRowIndex = -1;
            public int m_nColIndex = -1;
            public bool m_bMarked;
            public float m_fCharSpacing; 
            public float m_fSingleSpaceWidth; 
            public List<MyRowItem> m_listMyRowItem = new List<MyRowItem>();
            public MyTextChunk()
            {
            }
            /// <summary>
            /// Example: "Hello" with x [10, 45] and y [690, 700] gives a character width of 7, a
            /// height of 10 and a center of (27.5, 695). These derived values stay as they are when
            /// the edges change later, unless recomputed as ScaleTextChunkCoordinatesToPageSize
            /// does.
            /// </summary>
            public MyTextChunk(string sTextChunkItem, float fXMin, float fXMax, float fYMax, float fYMin, float fCharSpacing, 
                float fSingleSpaceWidth, string sTextChunk)
            {              
                m_sTextChunkItem = sTextChunkItem;
                m_fXMin = fXMin;
                m_fXMax = fXMax;
                m_fYMax = fYMax;
                m_fYMin = fYMin;
                m_fCharSpacing = fCharSpacing;
                m_fSingleSpaceWidth = fSingleSpaceWidth;
                int n = sTextChunk.Length;
                m_fCharWidth = (fXMax - fXMin) / n;
                m_fCharHeight = Math.Abs(fYMin - fYMax);
                m_fCenterX = (fXMin + fXMax) / 2;
                m_fCenterY = (fYMin + fYMax) / 2;
                m_sTextChunk = sTextChunk;
            }
            /// <summary>
            /// Orders by m_fXMin alone, smaller first; it reads only its arguments, not this
            /// instance, and null arguments throw.
            /// </summary>
            public Int32 CompareColumns(object o1, object o2)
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
                if (mtc1.m_fXMin < mtc2.m_fXMin)
                    return (-1);
                if (mtc1.m_fXMin == mtc2.m_fXMin)
                    return (0);
                return (1);
            }
        }
    }
}
