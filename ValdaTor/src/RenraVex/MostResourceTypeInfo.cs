/*
 * Keeps one resource type's paging state for a list that loads page by page: the type id and name,
 * page index, page size, total page count and two loading flags, each raising PropertyChanged
 * through Set when it changes.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 最新类型列表
    /// </summary>
    public class MostResourceTypeInfo : PropertyChangedBase
    {
        /// <summary>
        /// 类型Id
        /// </summary>
        private int typeId;

        public int TypeId
        {
            get { return typeId; }
            set
            {
                this.Set(ref typeId, value, nameof(TypeId));
            }
        }

        /// <summary>
        /// 类型名
        /// </summary>
        private string typeName;

        public string TypeName
        {
            get { return typeName; }
            set
            {
                this.Set(ref typeName, value, nameof(TypeName));
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// Nothing here keeps PageIndex within PageCount or requires PageSize to be positive. The
        /// class never sets IsAllLoadedList from these numbers.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { this.Set(ref pageIndex, value, nameof(PageIndex)); }
        }

        /// <summary>
        /// 页面显示数量   
        /// </summary>
        private int pageSize;

        public int PageSize
        {
            get { return pageSize; }
            set { this.Set(ref pageSize, value, nameof(PageSize)); }
        }

        /// <summary>
        /// 总页码数
        /// </summary>
        private int pageCount;

        public int PageCount
        {
            get { return pageCount; }
            set { this.Set(ref pageCount, value, nameof(PageCount)); }
        }

        /// <summary>
        /// 是否全部加载完成
        /// </summary>
        private bool isAllLoadedList;

        public bool IsAllLoadedList
        {
            get { return isAllLoadedList; }
            set { this.Set(ref isAllLoadedList, value, nameof(IsAllLoadedList)); }
        }
        //是否显示正在加载中更多
        private bool isLoadMore;

        /// <summary>
        /// Independent of IsAllLoadedList, so both can be true at once unless the caller clears one
        /// of them.
        /// </summary>
        public bool IsLoadMore
        {
            get { return isLoadMore; }
            set { this.Set(ref isLoadMore, value, nameof(IsLoadMore)); }
        }

    }
}
