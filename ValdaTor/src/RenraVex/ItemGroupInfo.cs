/*
 * A titled group with an id and a bindable item list, notifying through Set. Replacing ItemList
 * raises PropertyChanged, while adding items raises only the collection's own events.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 分组及其单项列表
    /// </summary>
    public class ItemGroupInfo<TItem> : PropertyChangedBase
    {
        private int groupId;
        public int GroupId
        {
            get => groupId;
            set => Set(ref groupId, value);
        }

        private string groupTitle;
        public string GroupTitle
        {
            get => groupTitle;
            set => Set(ref groupTitle, value);
        }

        private BindableCollection<TItem> itemList;
        public BindableCollection<TItem> ItemList
        {
            get => itemList;
            set => Set(ref itemList, value);
        }
    }

    /// <summary>
    /// These empty subclasses each fix TItem, giving a closed, non-generic type name for each kind
    /// of group.
    /// </summary>
    public class MathsSynchroExplainUnitGroupInfo : ItemGroupInfo<MathsSynchroExplainUnitItemInfo>
    {
    }

    public class ChineseCourseReadUnitGroupInfo : ItemGroupInfo<ChineseCourseReadUnitItemInfo>
    {
    }

    /// <summary>
    /// 跟读单元项：用到的是同步讲练单项的 GroupId、ItemId、ItemTitle
    /// </summary>
    public class ChineseCourseReadUnitItemInfo : MathsSynchroExplainUnitItemInfo
    {
    }
}
