/*
 * Wraps an EnglishPictureBookTypeInfo with paging state for a list tied to that type: current page
 * index, page size, page count and two loading flags. Each setter notifies through
 * Caliburn.Micro's Set only on a changed value. Nothing here computes the page count or advances
 * the index, so callers update these together.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 绘本转译专辑类型信息
    /// </summary>
    public class EnglishPictureBookTypeInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// 专辑类型信息
        /// </summary>
        public EnglishPictureBookTypeInfo TypeInfo
        {

            get { return typeInfo; }
            set { Set(ref typeInfo, value); }
        }
        private EnglishPictureBookTypeInfo typeInfo;

        /// <summary>
        /// 当前页面索引
        /// </summary>
        public int PageIndex
        {

            get { return pageIndex; }
            // PageIndex is not checked against PageCount, so an index past the last page is stored
            // as is.
            set { Set(ref pageIndex, value); }
        }
        private  int pageIndex;

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize
        {

            get { return pageSize; }
            set { Set(ref pageSize, value); }
        }
        private  int pageSize;


        /// <summary>
        /// 总的页面大小
        /// </summary>
        public int PageCount
        {

            get { return pageCount; }
            set { Set(ref pageCount, value); }
        }
        private  int pageCount;

        /// <summary>
        /// 是否已经完加载列表
        /// </summary>
        public bool IsAllLoadedList
        {

            get { return isAllLoadedList; }
            // IsAllLoadedList and IsLoadMore are independent; both can be true at once unless the
            // caller keeps them apart.
            set { Set(ref isAllLoadedList, value); }
        }
        private  bool isAllLoadedList;

        /// <summary>
        /// 是否继续加载更多
        /// </summary>
        public bool IsLoadMore
        {

            get { return isLoadMore; }
            set { Set(ref isLoadMore, value); }
        }
        private  bool isLoadMore;
    }
}
