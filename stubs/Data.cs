// Stand-in for iText 7's kernel (iText.Kernel.Pdf.Canvas.Parser.Data), reading PDFs through PdfPig:
// what a render event carries. A text event is made from the letters that PdfPig drew for one
// text-showing operation; paths, images and clips are never raised by this stand-in.
namespace iText.Kernel.Pdf.Canvas.Parser.Data
{
    using iText.Kernel.Colors;
    using iText.Kernel.Font;
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf.Canvas;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UglyToad.PdfPig.Content;
    using UglyToad.PdfPig.Core;
    using UglyToad.PdfPig.PdfFonts;

    public interface IEventData
    {
        CanvasGraphicsState GetGraphicsState();
    }

    public abstract class AbstractRenderInfo : IEventData
    {
        private CanvasGraphicsState m_graphicsState;
        protected AbstractRenderInfo(CanvasGraphicsState graphicsState)
        {
            m_graphicsState = graphicsState;
        }
        public CanvasGraphicsState GetGraphicsState()
        {
            return (m_graphicsState);
        }
        /// <summary>
        /// The state made for an event is never released or reused here, so it is kept already.
        /// </summary>
        public void PreserveGraphicsState()
        {
        }
    }

    public class PathRenderInfo : AbstractRenderInfo
    {
        private int m_nOperation;
        internal PathRenderInfo(CanvasGraphicsState graphicsState, int nOperation)
            : base(graphicsState)
        {
            m_nOperation = nOperation;
        }
        public int GetOperation()
        {
            return (m_nOperation);
        }
    }

    public class ClippingPathInfo : AbstractRenderInfo
    {
        internal ClippingPathInfo(CanvasGraphicsState graphicsState)
            : base(graphicsState)
        {
        }
    }

    /// <summary>
    /// The letters of one text-showing operation, with the text state in force (Tc, Tw, Tz) when it
    /// ran. Positions are in page units.
    /// </summary>
    public class TextRenderInfo : AbstractRenderInfo
    {
        private IReadOnlyList<Letter> m_listLetter;
        private float m_fCharSpacing;
        private float m_fWordSpacing;
        private float m_fHorizontalScaling;
        internal TextRenderInfo(IReadOnlyList<Letter> listLetter, float fCharSpacing, float fWordSpacing, float fHorizontalScaling)
            : base(new CanvasGraphicsState(new Color(listLetter[0].FillColor), new Color(listLetter[0].StrokeColor)))
        {
            m_listLetter = listLetter;
            m_fCharSpacing = fCharSpacing;
            m_fWordSpacing = fWordSpacing;
            m_fHorizontalScaling = fHorizontalScaling;
        }
        private Letter First()
        {
            return (m_listLetter[0]);
        }
        private Letter Last()
        {
            return (m_listLetter[m_listLetter.Count - 1]);
        }
        private static Vector ToVector(PdfPoint point)
        {
            return (new Vector((float)point.X, (float)point.Y, 0));
        }
        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Letter letter in m_listLetter)
            {
                sb.Append(letter.Value);
            }
            return (sb.ToString());
        }
        /// <summary>
        /// Top edge of the letters' loose glyph boxes (the font's ascent), first letter to last.
        /// </summary>
        public LineSegment GetAscentLine()
        {
            return (new LineSegment(ToVector(First().GlyphRectangleLoose.TopLeft), ToVector(Last().GlyphRectangleLoose.TopRight)));
        }
        /// <summary>
        /// Bottom edge of the letters' loose glyph boxes (the font's descent), first letter to last.
        /// </summary>
        public LineSegment GetDescentLine()
        {
            return (new LineSegment(ToVector(First().GlyphRectangleLoose.BottomLeft), ToVector(Last().GlyphRectangleLoose.BottomRight)));
        }
        /// <summary>
        /// The direction of the text on the page: the first row is the unit baseline direction, the
        /// second the unit direction from the glyphs' bottom to their top, the third the start of
        /// the baseline. Upside-down or mirrored text gives a negative I11 or I22.
        /// </summary>
        public Matrix GetTextMatrix()
        {
            PdfPoint pointStart = First().StartBaseLine;
            PdfPoint pointEnd = Last().EndBaseLine;
            PdfRectangle rect = First().GlyphRectangleLoose;
            double dBaseLine = Math.Atan2(pointEnd.Y - pointStart.Y, pointEnd.X - pointStart.X);
            double dUp = Math.Atan2(rect.TopLeft.Y - rect.BottomLeft.Y, rect.TopLeft.X - rect.BottomLeft.X);
            return (new Matrix((float)Math.Cos(dBaseLine), (float)Math.Sin(dBaseLine), (float)Math.Cos(dUp), (float)Math.Sin(dUp),
                (float)pointStart.X, (float)pointStart.Y));
        }
        /// <summary>
        /// The width of a space (character code 32) in this font and size, in page units.
        /// </summary>
        public float GetSingleSpaceWidth()
        {
            IFont font = First().GetFont();
            if (font == null)
            {
                return (0);
            }
            return ((float)(font.GetBoundingBox(32).Width * First().PointSize * m_fHorizontalScaling / 100));
        }
        /// <summary>
        /// The length of the baseline from the first letter to the last, in page units, without the
        /// horizontal scaling.
        /// </summary>
        public float GetUnscaledWidth()
        {
            double dX = Last().EndBaseLine.X - First().StartBaseLine.X;
            double dY = Last().EndBaseLine.Y - First().StartBaseLine.Y;
            return ((float)(Math.Sqrt(dX * dX + dY * dY) * 100 / m_fHorizontalScaling));
        }
        public float GetCharSpacing()
        {
            return (m_fCharSpacing);
        }
        public float GetWordSpacing()
        {
            return (m_fWordSpacing);
        }
        /// <summary>
        /// Tz in percent: 100 is unscaled.
        /// </summary>
        public float GetHorizontalScaling()
        {
            return (m_fHorizontalScaling);
        }
        public int GetTextRenderMode()
        {
            return ((int)First().RenderingMode);
        }
        public float GetFontSize()
        {
            return ((float)First().FontSize);
        }
        public PdfFont GetFont()
        {
            return (new PdfFont(First().GetFont()));
        }
        public IList<TextRenderInfo> GetCharacterRenderInfos()
        {
            List<TextRenderInfo> list = new List<TextRenderInfo>();
            foreach (Letter letter in m_listLetter)
            {
                list.Add(new TextRenderInfo(new Letter[] { letter }, m_fCharSpacing, m_fWordSpacing, m_fHorizontalScaling));
            }
            return (list);
        }
    }
}
