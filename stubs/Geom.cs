// Stand-in for iText 7's kernel (iText.Kernel.Geom), reading PDFs through PdfPig: the geometry
// types that the parser calls, in page units.
namespace iText.Kernel.Geom
{
    using System;

    public class Rectangle
    {
        private float m_fX;
        private float m_fY;
        private float m_fWidth;
        private float m_fHeight;
        public Rectangle(float fX, float fY, float fWidth, float fHeight)
        {
            m_fX = fX;
            m_fY = fY;
            m_fWidth = fWidth;
            m_fHeight = fHeight;
        }
        public float GetWidth()
        {
            return (m_fWidth);
        }
        public float GetHeight()
        {
            return (m_fHeight);
        }
        /// <summary>
        /// True when the box from (fXMin, fYMin) to (fXMax, fYMax) overlaps this rectangle.
        /// </summary>
        internal bool Overlaps(float fXMin, float fYMin, float fXMax, float fYMax)
        {
            return (fXMin <= m_fX + m_fWidth && fXMax >= m_fX && fYMin <= m_fY + m_fHeight && fYMax >= m_fY);
        }
    }

    public class Vector
    {
        private float[] m_fValues;
        public Vector(float fX, float fY, float fZ)
        {
            m_fValues = new float[] { fX, fY, fZ };
        }
        public float Get(int nIndex)
        {
            return (m_fValues[nIndex]);
        }
        public Vector Subtract(Vector v)
        {
            return (new Vector(Get(0) - v.Get(0), Get(1) - v.Get(1), Get(2) - v.Get(2)));
        }
        /// <summary>
        /// Cross here takes a Vector and returns the cross product of the two; iText's Vector.Cross
        /// takes a Matrix and returns this vector transformed by it, and its cross product of two
        /// vectors is CrossProduct.
        /// </summary>
        public Vector Cross(Vector v)
        {
            return (new Vector(
                Get(1) * v.Get(2) - Get(2) * v.Get(1),
                Get(2) * v.Get(0) - Get(0) * v.Get(2),
                Get(0) * v.Get(1) - Get(1) * v.Get(0)));
        }
        public float Dot(Vector v)
        {
            return (Get(0) * v.Get(0) + Get(1) * v.Get(1) + Get(2) * v.Get(2));
        }
        public Vector Normalize()
        {
            float fLength = (float)Math.Sqrt(Dot(this));
            return (new Vector(Get(0) / fLength, Get(1) / fLength, Get(2) / fLength));
        }
    }

    public class LineSegment
    {
        private Vector m_vStart;
        private Vector m_vEnd;
        public LineSegment(Vector vStart, Vector vEnd)
        {
            m_vStart = vStart;
            m_vEnd = vEnd;
        }
        public Vector GetStartPoint()
        {
            return (m_vStart);
        }
        public Vector GetEndPoint()
        {
            return (m_vEnd);
        }
    }

    /// <summary>
    /// A 3 x 3 affine matrix [a b 0; c d 0; e f 1], read by index row by row.
    /// </summary>
    public class Matrix
    {
        public const int I11 = 0;
        public const int I22 = 4;
        private float[] m_fValues;
        public Matrix(float fA, float fB, float fC, float fD, float fE, float fF)
        {
            m_fValues = new float[] { fA, fB, 0, fC, fD, 0, fE, fF, 1 };
        }
        public float Get(int nIndex)
        {
            return (m_fValues[nIndex]);
        }
    }
}
