/*
 * Keeps the input and output paths plus one MyPageInfo per page, added by CreateOutput in
 * matrix-info mode.
 */
namespace MyPdfToText
{
    using System.Collections.Generic;

    public partial class ParseCustom
    {
        public class MatrixInfo
        {
            public string m_sPathFileInputPDF;
            public string m_sPathFileOutputTXT;
           public List<MyPageInfo> m_listMyPageInfo = new List<MyPageInfo>();
        }
        MatrixInfo m_MatrixInfo = new MatrixInfo();
    }
}
