/*
 * Groups course detail items under one titled block: an id, a title and a BindableCollection of
 * ProgramDetailItemInfo. Replacing ItemList raises PropertyChanged only when the reference
 * changes, while edits to the list raise the collection's own events. ItemList is null until it is
 * assigned.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课程详情数据实体
    /// </summary>
    public class ProgramDetailDataInfo : PropertyChangedBase
    {
        #region 属性成员
        private int dataId;
        /// <summary>
        /// 数据Id
        /// </summary>
        public int DataId
        {
            get { return dataId; }
            set { Set(ref dataId, value); }
        }

        private string dataTitle;
        /// <summary>
        /// 数据标题
        /// </summary>
        public string DataTitle
        {
            get { return dataTitle; }
            set { Set(ref dataTitle, value); }
        }

        private BindableCollection<ProgramDetailItemInfo> itemList;
        /// <summary>
        /// 项列表
        /// </summary>
        public BindableCollection<ProgramDetailItemInfo> ItemList
        {
            get { return itemList; }
            set { Set(ref itemList, value); }
        }
        #endregion
    }
}
