// Stand-in for iText 7's kernel (iText.Kernel.Pdf.Canvas.Parser), reading PDFs through PdfPig:
// walks a page's operations as PdfPig parsed them and raises text events on a listener.
namespace iText.Kernel.Pdf.Canvas.Parser
{
    using iText.Kernel.Pdf;
    using iText.Kernel.Pdf.Canvas.Parser.Data;
    using iText.Kernel.Pdf.Canvas.Parser.Listener;
    using System;
    using System.Collections.Generic;
    using UglyToad.PdfPig;
    using UglyToad.PdfPig.Content;
    using UglyToad.PdfPig.Core;
    using UglyToad.PdfPig.Graphics;
    using UglyToad.PdfPig.Graphics.Operations;
    using UglyToad.PdfPig.Graphics.Operations.SpecialGraphicsState;
    using UglyToad.PdfPig.Graphics.Operations.TextObjects;
    using UglyToad.PdfPig.Graphics.Operations.TextShowing;
    using UglyToad.PdfPig.Graphics.Operations.TextState;
    using UglyToad.PdfPig.Logging;
    using UglyToad.PdfPig.Parser;
    using UglyToad.PdfPig.Tokenization.Scanner;
    using UglyToad.PdfPig.Tokens;

    public enum EventType
    {
        BEGIN_TEXT,
        RENDER_TEXT,
        END_TEXT,
        RENDER_PATH,
        CLIP_PATH_CHANGED,
        RENDER_IMAGE
    }

    public class PdfCanvasProcessor
    {
        private IEventListener m_listener;
        private float m_fCharSpacing;
        private float m_fWordSpacing;
        private float m_fHorizontalScaling;
        private Stack<float[]> m_stackTextState = new Stack<float[]>();
        public PdfCanvasProcessor(IEventListener listener)
        {
            m_listener = listener;
            Reset();
        }
        /// <summary>
        /// Back to the text state a page starts with: Tc 0, Tw 0, Tz 100.
        /// </summary>
        public void Reset()
        {
            m_fCharSpacing = 0;
            m_fWordSpacing = 0;
            m_fHorizontalScaling = 100;
            m_stackTextState.Clear();
        }
        /// <summary>
        /// Raises BEGIN_TEXT at each BT, RENDER_TEXT for each text-showing operation that drew
        /// letters, and END_TEXT at each ET, in the page's order. PdfPig numbers the text-showing
        /// operations (Letter.TextSequence) from 1, those inside form XObjects included, so each Do
        /// skips the numbers its form takes. Letters that no operation of the page claims are
        /// raised last, each group in a text object of its own, so that no text is lost.
        /// </summary>
        public void ProcessPageContent(PdfPage page)
        {
            SortedDictionary<int, List<Letter>> mapLetter = new SortedDictionary<int, List<Letter>>();
            foreach (Letter letter in page.m_page.Letters)
            {
                if (!mapLetter.ContainsKey(letter.TextSequence))
                {
                    mapLetter[letter.TextSequence] = new List<Letter>();
                }
                mapLetter[letter.TextSequence].Add(letter);
            }
            DictionaryToken resources = GetResources(page, page.m_page.Dictionary);
            int nSequence = 0;
            foreach (IGraphicsStateOperation operation in page.m_page.Operations)
            {
                if (operation is BeginText)
                {
                    m_listener.EventOccurred(null, EventType.BEGIN_TEXT);
                }
                else if (operation is EndText)
                {
                    m_listener.EventOccurred(null, EventType.END_TEXT);
                }
                else if (operation is Push)
                {
                    // Only Tc, Tw and Tz are saved at q and restored at Q here; iText's processor
                    // saves and restores the whole graphics state, with the matrix, colours and
                    // font.
                    m_stackTextState.Push(new float[] { m_fCharSpacing, m_fWordSpacing, m_fHorizontalScaling });
                }
                else if (operation is Pop && m_stackTextState.Count > 0)
                {
                    float[] fState = m_stackTextState.Pop();
                    m_fCharSpacing = fState[0];
                    m_fWordSpacing = fState[1];
                    m_fHorizontalScaling = fState[2];
                }
                else if (operation is SetCharacterSpacing charSpacing)
                {
                    m_fCharSpacing = (float)charSpacing.Spacing;
                }
                else if (operation is SetWordSpacing wordSpacing)
                {
                    m_fWordSpacing = (float)wordSpacing.Spacing;
                }
                else if (operation is SetHorizontalScaling horizontalScaling)
                {
                    m_fHorizontalScaling = (float)horizontalScaling.Scale;
                }
                else if (operation is InvokeNamedXObject xObject)
                {
                    // The form's text operations are only counted here, so that the numbering
                    // stays in step. iText processes the form's content at this point and raises
                    // its events in place. Here the form's letters come out after the page's own
                    // operations, under the reset text state.
                    nSequence += CountFormTextOperations(page, resources, xObject.Name, new HashSet<IndirectReference>());
                }
                else if (IsShowText(operation))
                {
                    if (operation is MoveToNextLineShowTextWithSpacing spacing)
                    {
                        m_fWordSpacing = (float)spacing.WordSpacing;
                        m_fCharSpacing = (float)spacing.CharacterSpacing;
                    }
                    nSequence++;
                    // One RENDER_TEXT covers a whole TJ array here, its numeric adjustments
                    // included; iText raises a RENDER_TEXT for each string in the array.
                    RaiseText(mapLetter, nSequence);
                }
            }
            Reset();
            foreach (int nLeft in new List<int>(mapLetter.Keys))
            {
                m_listener.EventOccurred(null, EventType.BEGIN_TEXT);
                RaiseText(mapLetter, nLeft);
                m_listener.EventOccurred(null, EventType.END_TEXT);
            }
        }
        private void RaiseText(SortedDictionary<int, List<Letter>> mapLetter, int nSequence)
        {
            List<Letter> listLetter;
            if (mapLetter.TryGetValue(nSequence, out listLetter))
            {
                mapLetter.Remove(nSequence);
                m_listener.EventOccurred(new TextRenderInfo(listLetter, m_fCharSpacing, m_fWordSpacing, m_fHorizontalScaling), EventType.RENDER_TEXT);
            }
        }
        private static bool IsShowText(IGraphicsStateOperation operation)
        {
            return (operation is ShowText || operation is ShowTextsWithPositioning
                || operation is MoveToNextLineShowText || operation is MoveToNextLineShowTextWithSpacing);
        }
        /// <summary>
        /// The Resources of a page, inherited from the page tree where the page has none.
        /// </summary>
        private static DictionaryToken GetResources(PdfPage page, DictionaryToken dictionary)
        {
            IPdfTokenScanner scanner = page.m_document.Structure.TokenScanner;
            DictionaryToken resources;
            while (!dictionary.TryGet(NameToken.Resources, scanner, out resources))
            {
                if (!dictionary.TryGet(NameToken.Parent, scanner, out dictionary))
                {
                    return (null);
                }
            }
            return (resources);
        }
        /// <summary>
        /// How many text-showing operations the named form XObject runs, its nested forms included.
        /// Images, unknown names and forms that invoke themselves count none.
        /// </summary>
        private int CountFormTextOperations(PdfPage page, DictionaryToken resources, NameToken name, HashSet<IndirectReference> setOpen)
        {
            Structure structure = page.m_document.Structure;
            DictionaryToken xObjects;
            IndirectReferenceToken reference;
            if (resources == null || !resources.TryGet(NameToken.Xobject, structure.TokenScanner, out xObjects)
                || !xObjects.TryGet(name, out reference) || setOpen.Contains(reference.Data))
            {
                return (0);
            }
            StreamToken stream = structure.GetObject(reference.Data).Data as StreamToken;
            NameToken subtype;
            if (stream == null || !stream.StreamDictionary.TryGet(NameToken.Subtype, out subtype) || !NameToken.Form.Equals(subtype))
            {
                return (0);
            }
            PageContentParser parser = new PageContentParser(ReflectionGraphicsStateOperationFactory.Instance, new StackDepthGuard(256), true);
            IReadOnlyList<IGraphicsStateOperation> listOperation = parser.Parse(page.m_page.Number,
                new MemoryInputBytes(stream.Decode(structure.FilterProvider, structure.TokenScanner)), new SilentLog());
            DictionaryToken formResources;
            if (!stream.StreamDictionary.TryGet(NameToken.Resources, structure.TokenScanner, out formResources))
            {
                formResources = resources;
            }
            setOpen.Add(reference.Data);
            int nCount = 0;
            foreach (IGraphicsStateOperation operation in listOperation)
            {
                if (IsShowText(operation))
                {
                    nCount++;
                }
                else if (operation is InvokeNamedXObject xObject)
                {
                    nCount += CountFormTextOperations(page, formResources, xObject.Name, setOpen);
                }
            }
            setOpen.Remove(reference.Data);
            return (nCount);
        }
        private class SilentLog : ILog
        {
            public void Debug(string sMessage)
            {
            }
            public void Debug(string sMessage, Exception ex)
            {
            }
            public void Warn(string sMessage)
            {
            }
            public void Error(string sMessage)
            {
            }
            public void Error(string sMessage, Exception ex)
            {
            }
        }
    }
}
