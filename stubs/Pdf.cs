// Stand-in for iText 7's kernel (iText.Kernel.Pdf), reading PDFs through PdfPig: the document,
// its pages and the few dictionary values that the parser asks for.
namespace iText.Kernel.Pdf
{
    using iText.Kernel.Geom;
    using UglyToad.PdfPig.Content;
    using UglyToad.PdfPig.Core;
    using UglyToad.PdfPig.Tokens;

    public class PdfReader
    {
        internal string m_sPath;
        public PdfReader(string sPath)
        {
            m_sPath = sPath;
        }
    }

    public class PdfDocument : System.IDisposable
    {
        private UglyToad.PdfPig.PdfDocument m_document;
        /// <summary>
        /// Opens the reader's file; a file that is not a PDF throws.
        /// </summary>
        public PdfDocument(PdfReader reader)
        {
            m_document = UglyToad.PdfPig.PdfDocument.Open(reader.m_sPath);
        }
        public int GetNumberOfPages()
        {
            return (m_document.NumberOfPages);
        }
        /// <summary>
        /// Page numbers count from 1.
        /// </summary>
        public PdfPage GetPage(int nPage)
        {
            return (new PdfPage(m_document, m_document.GetPage(nPage)));
        }
        public void Close()
        {
            m_document.Dispose();
        }
        public void Dispose()
        {
            Close();
        }
    }

    public class PdfPage
    {
        internal UglyToad.PdfPig.PdfDocument m_document;
        internal Page m_page;
        internal PdfPage(UglyToad.PdfPig.PdfDocument document, Page page)
        {
            m_document = document;
            m_page = page;
        }
        /// <summary>
        /// The page's MediaBox.
        /// </summary>
        public Rectangle GetPageSize()
        {
            PdfRectangle rect = m_page.MediaBox.Bounds;
            return (new Rectangle((float)rect.Left, (float)rect.Bottom, (float)rect.Width, (float)rect.Height));
        }
        public PdfDictionary GetPdfObject()
        {
            return (new PdfDictionary(m_page.Dictionary));
        }
    }

    public class PdfDictionary
    {
        private DictionaryToken m_dictionary;
        internal PdfDictionary(DictionaryToken dictionary)
        {
            m_dictionary = dictionary;
        }
        /// <summary>
        /// The entry as a number, or null where the dictionary holds no number under that name.
        /// </summary>
        public PdfNumber GetAsNumber(PdfName name)
        {
            NumericToken token;
            if (m_dictionary.TryGet(NameToken.Create(name.m_sName), out token))
            {
                return (new PdfNumber(token.Double));
            }
            return (null);
        }
    }

    public class PdfName
    {
        public static readonly PdfName UserUnit = new PdfName("UserUnit");
        internal string m_sName;
        public PdfName(string sName)
        {
            m_sName = sName;
        }
    }

    public class PdfNumber
    {
        private double m_dValue;
        public PdfNumber(double dValue)
        {
            m_dValue = dValue;
        }
        public float FloatValue()
        {
            return ((float)m_dValue);
        }
    }
}
