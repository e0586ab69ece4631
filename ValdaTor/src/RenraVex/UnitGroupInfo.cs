/*
 * Holds one unit group on the synchronous basic map: id, name, placement of the unit and its
 * connecting line, left, right and end flags, its rows of levels and its row index. Each property
 * notifies through Set. Placement is stored twice, as HorizontalAlignment values and as the
 * IsLeftShow and IsRightShow flags. Nothing here keeps the two forms in step.
 */
using System.Windows;
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步基础地图 单元组信息
    /// </summary>
    public class UnitGroupInfo : PropertyChangedBase
    {
        /// <summary>
        /// 闯关ID
        /// </summary>
        private int unitId;
        /// <summary>
        /// 闯关ID
        /// </summary>
        public int UnitId
        {
            get { return unitId; }
            set { this.Set(ref unitId, value, nameof(UnitId)); }
        }

        /// <summary>
        /// 闯关名称
        /// </summary>
        private string unitName;

        /// <summary>
        /// 闯关名称
        /// </summary>
        public string UnitName
        {
            get { return unitName; }
            set { this.Set(ref unitName, value, nameof(UnitName)); }
        }

        /// <summary>
        /// 显示位置
        /// </summary>
        private HorizontalAlignment showPos = HorizontalAlignment.Left;
        /// <summary>
        /// 显示位置
        /// </summary>
        public HorizontalAlignment ShowPos
        {
            // The backing field starts at HorizontalAlignment.Left, which is also the enum's zero
            // value, so a new group is left-aligned until set otherwise.
            get { return showPos; }
            set { this.Set(ref showPos, value, nameof(ShowPos)); }
        }

        /// <summary>
        /// 连接线的位置
        /// </summary>
        private HorizontalAlignment lineShowPos = HorizontalAlignment.Left;
        /// <summary>
        /// 连接线的位置
        /// </summary>
        public HorizontalAlignment LineShowPos
        {
            // Starts at Left as well and is set separately from ShowPos, so the line can sit on a
            // different side from the unit.
            get { return lineShowPos; }
            set { this.Set(ref lineShowPos, value, nameof(LineShowPos)); }
        }

        /// <summary>
        /// 本单元是否显示在左边
        /// </summary>
        private bool isLeftShow;
        /// <summary>
        /// 本单元是否显示在左边
        /// </summary>
        public bool IsLeftShow
        {
            // IsLeftShow and IsRightShow can both be true or both false, because neither setter
            // clears the other.
            get { return isLeftShow; }
            set { this.Set(ref isLeftShow, value, nameof(IsLeftShow)); }
        }

        /// <summary>
        /// 本单元是否显示在右边
        /// </summary>
        private bool isRightShow;
        /// <summary>
        /// 本单元是否显示在右边
        /// </summary>
        public bool IsRightShow
        {
            get { return isRightShow; }
            set { this.Set(ref isRightShow, value, nameof(IsRightShow)); }
        }

        /// <summary>
        /// 本单元是否是末尾单元
        /// </summary>
        private bool isEndUnit;
        /// <summary>
        /// 本单元是否是末尾单元
        /// </summary>
        public bool IsEndUnit 
        {
            // Set by the caller; not derived from RowIndex or from the group's position in any
            // list.
            get { return isEndUnit; }
            set { this.Set(ref isEndUnit, value, nameof(IsEndUnit)); }
        }

        /// <summary>
        /// 下属关卡信息
        /// </summary>
        private BindableCollection<LevelRowInfo> levelRowList;
        /// <summary>
        /// 下属关卡信息
        /// </summary>
        public BindableCollection<LevelRowInfo> LevelRowList
        {
            // Replacing LevelRowList raises PropertyChanged, while changes to the rows inside
            // raise CollectionChanged on the collection only.
            get { return levelRowList; }
            set { this.Set(ref levelRowList, value, nameof(LevelRowList)); }
        }

        private int rowIndex;

        /// <summary>
        /// 单元在总表里的行数
        /// </summary>
        public int RowIndex
        {
            // Not validated against any table size, so negative values are stored as given.
            get => rowIndex;
            set => Set(ref rowIndex, value, nameof(RowIndex));
        }
    }
}
