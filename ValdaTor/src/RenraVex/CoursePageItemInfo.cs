/*
 * One page of a click-read textbook: ids and page numbers, the page image as raw bytes, a location
 * string, a follow-read flag and the sentences on the page. Each property notifies through Set.
 */
using Caliburn.Micro;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 课本点读页
    /// </summary>
    public class CoursePageItemInfo : PropertyChangedBase
    {
        private int pageId;
        public int PageId
        {
            get => pageId;
            set => Set(ref pageId, value);
        }

        private int bookId;
        public int BookId
        {
            get => bookId;
            set => Set(ref bookId, value);
        }

        /// <summary>
        /// Neither page number is range-checked; a BookPage larger than TotalPage is stored as
        /// given.
        /// </summary>
        private int bookPage;
        public int BookPage
        {
            get => bookPage;
            set => Set(ref bookPage, value);
        }

        private int topId;
        public int TopId
        {
            get => topId;
            set => Set(ref topId, value);
        }

        private int totalPage;
        public int TotalPage
        {
            get => totalPage;
            set => Set(ref totalPage, value);
        }

        /// <summary>
        /// Set compares arrays by reference. A new array with the same bytes still raises
        /// PropertyChanged, while editing bytes in place raises nothing.
        /// </summary>
        private byte[] imageInfo;
        public byte[] ImageInfo
        {
            get => imageInfo;
            set => Set(ref imageInfo, value);
        }

        private string location;
        public string Location
        {
            get => location;
            set => Set(ref location, value);
        }

        private bool isCanFollowRead;
        public bool IsCanFollowRead
        {
            get => isCanFollowRead;
            set => Set(ref isCanFollowRead, value);
        }

        /// <summary>
        /// A plain List, so adding pairs raises no notification. The tuple names bookPage and
        /// sentenceId exist only at compile time and are not stored with the values.
        /// </summary>
        private List<(int bookPage, int sentenceId)> sentenceList;
        public List<(int bookPage, int sentenceId)> SentenceList
        {
            get => sentenceList;
            set => Set(ref sentenceList, value);
        }
    }
}
