using System;

namespace RENNOTIA.BriviRex.Controllers
{
    /// <summary>
    /// A story position: chapter and page of the book.
    /// </summary>
    [Serializable]
    public struct ChapterPage
    {
        public int Chapter;
        public int Page;
    }
}
