/*
 * One output row: the pieces gathered around a seed chunk's center Y, that Y, and the grid row
 * index later derived from it.
 */
namespace MyPdfToText
{
    using System;
    using System.Collections.Generic;

    public partial class ParseCustom
    {
        public class MyRow
        {
            public Int32 m_nRowIndex = -1;
            public float m_fYCenterRow = -1;
            public List<MyRowItem> m_listMyRowItem = new List<MyRowItem>();
            public MyRow()
            {
            }
        }
    }
}
