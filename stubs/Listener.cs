// Stand-in for iText 7's kernel (iText.Kernel.Pdf.Canvas.Parser.Filter and .Listener), reading PDFs
// through PdfPig: listeners that take the processor's events, and filters that pass them on.
namespace iText.Kernel.Pdf.Canvas.Parser.Filter
{
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf.Canvas.Parser.Data;

    public interface IEventFilter
    {
        bool Accept(IEventData data, EventType type);
    }

    /// <summary>
    /// Passes every event but text that lies wholly outside the rectangle.
    /// </summary>
    public class TextRegionEventFilter : IEventFilter
    {
        private Rectangle m_filterRect;
        public TextRegionEventFilter(Rectangle filterRect)
        {
            m_filterRect = filterRect;
        }
        public virtual bool Accept(IEventData data, EventType type)
        {
            TextRenderInfo info = data as TextRenderInfo;
            if (type != EventType.RENDER_TEXT || info == null)
            {
                return (true);
            }
            Vector vTopLeft = info.GetAscentLine().GetStartPoint();
            Vector vBottomRight = info.GetDescentLine().GetEndPoint();
            return (m_filterRect.Overlaps(
                System.Math.Min(vTopLeft.Get(0), vBottomRight.Get(0)), System.Math.Min(vTopLeft.Get(1), vBottomRight.Get(1)),
                System.Math.Max(vTopLeft.Get(0), vBottomRight.Get(0)), System.Math.Max(vTopLeft.Get(1), vBottomRight.Get(1))));
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Listener
{
    using iText.Kernel.Pdf.Canvas.Parser.Data;
    using iText.Kernel.Pdf.Canvas.Parser.Filter;
    using System.Collections.Generic;

    public interface IEventListener
    {
        void EventOccurred(IEventData data, EventType type);
    }

    /// <summary>
    /// Hands each event to every attached listener whose filters all accept it, asked in order.
    /// </summary>
    public class FilteredEventListener : IEventListener
    {
        private List<IEventListener> m_listListener = new List<IEventListener>();
        private List<IEventFilter[]> m_listFilters = new List<IEventFilter[]>();
        public T AttachEventListener<T>(T listener, params IEventFilter[] filters) where T : IEventListener
        {
            m_listListener.Add(listener);
            m_listFilters.Add(filters);
            return (listener);
        }
        public void EventOccurred(IEventData data, EventType type)
        {
            for (int n = 0; n < m_listListener.Count; n++)
            {
                bool bAccept = true;
                foreach (IEventFilter filter in m_listFilters[n])
                {
                    if (!filter.Accept(data, type))
                    {
                        bAccept = false;
                        break;
                    }
                }
                if (bAccept)
                {
                    m_listListener[n].EventOccurred(data, type);
                }
            }
        }
    }

    /// <summary>
    /// Nothing reads this strategy's result, so it keeps none.
    /// </summary>
    public class LocationTextExtractionStrategy : IEventListener
    {
        public void EventOccurred(IEventData data, EventType type)
        {
        }
    }
}
