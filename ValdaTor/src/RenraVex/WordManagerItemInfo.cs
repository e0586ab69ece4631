/*
 * Bindable holder for the LetterWordList and DateWordList collections, plus flags for whether a
 * list exists and whether the date list is shown.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class WordManagerItemInfo : PropertyChangedBase
    {
        private BindableCollection<ReciteWordBookItemInfo> letterWordList;
        /// <summary>
        /// 单词列表
        /// </summary>
        public BindableCollection<ReciteWordBookItemInfo> LetterWordList
        {
            get { return letterWordList; }
            // Set notifies only when a different collection instance is assigned; adding or
            // removing items raises the BindableCollection's own collection-change events instead.
            set { Set(ref letterWordList, value); }
        }

        private BindableCollection<ReciteWordBookItemInfo> dateWordList;
        /// <summary>
        /// 单词列表
        /// </summary>
        public BindableCollection<ReciteWordBookItemInfo> DateWordList
        {
            get { return dateWordList; }
            set { Set(ref dateWordList, value); }
        }

        private bool isExistsWordList;
        /// <summary>
        /// 是否存在列表
        /// </summary>
        public bool IsExistsWordList
        {
            get { return isExistsWordList; }
            // Not derived from the lists, so it must be updated whenever they are replaced or
            // emptied.
            set { Set(ref isExistsWordList, value); }
        }

        private bool isShowDateList;
        /// <summary>
        /// 展示日期列表
        /// </summary>
        public bool IsShowDateList
        {
            get { return isShowDateList; }
            set { Set(ref isShowDateList, value); }
        }



    }
}
