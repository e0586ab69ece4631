/*
 * Wraps one category of type SynchroTestingErrorCategoryInfo with its sub-categories, a count and
 * an expanded flag for binding, each written through Caliburn.Micro's Set so that views hear only
 * real changes.
 */
using Caliburn.Micro;
using RenraVex;

namespace RenraVex
{
    public class SynchroTestingErrorCategoryInfoEx : PropertyChangedBase
    {
        private SynchroTestingErrorCategoryInfo categoryInfo;
        /// <summary>
        /// 类别信息
        /// </summary>
        public SynchroTestingErrorCategoryInfo CategoryInfo {
            get {
                return categoryInfo;
            }

            set {
                Set(ref categoryInfo, value);
            }
        }

        /// <summary>
        /// Replacing the collection notifies CategorySubList; adding or removing items raises the
        /// collection's own events instead.
        /// </summary>
        private BindableCollection<SynchroTestingErrorCategoryInfo> categorySubList;
        /// <summary>
        /// 子类别信息
        /// </summary>
        public BindableCollection<SynchroTestingErrorCategoryInfo> CategorySubList {
            get {
                return categorySubList;
            }

            set {
                Set(ref categorySubList, value);
            }
        }

        /// <summary>
        /// Stored on its own and not read from CategorySubList.Count, so the two can differ unless
        /// both are set.
        /// </summary>
        private int categoryCount;
        /// <summary>
        /// 类别总数
        /// </summary>
        public int CategoryCount {
            get {
                return categoryCount;
            }

            set {
                Set(ref categoryCount, value);
            }
        }

        private bool isExpand;
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand {
            get {
                return isExpand;
            }

            set {
                Set(ref isExpand, value);
            }
        }
    }
}
