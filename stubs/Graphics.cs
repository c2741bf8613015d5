// Stand-in for iText 7's kernel (iText.Kernel.Colors, iText.Kernel.Font, iText.Kernel.Pdf.Canvas),
// reading PDFs through PdfPig: the colour, font and graphics state that a render event carries.
namespace iText.Kernel.Colors
{
    using UglyToad.PdfPig.Graphics.Colors;

    public class Color
    {
        internal IColor m_color;
        internal Color(IColor color)
        {
            m_color = color;
        }
    }
}

namespace iText.Kernel.Font
{
    using UglyToad.PdfPig.PdfFonts;

    public class PdfFont
    {
        internal IFont m_font;
        internal PdfFont(IFont font)
        {
            m_font = font;
        }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.Kernel.Colors;

    public class CanvasGraphicsState
    {
        private Color m_fillColor;
        private Color m_strokeColor;
        internal CanvasGraphicsState(Color fillColor, Color strokeColor)
        {
            m_fillColor = fillColor;
            m_strokeColor = strokeColor;
        }
        public Color GetFillColor()
        {
            return (m_fillColor);
        }
        public Color GetStrokeColor()
        {
            return (m_strokeColor);
        }
    }
}
