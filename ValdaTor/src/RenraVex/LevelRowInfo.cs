/*
 * Describes one row of levels with up to three WordLevelItemInfo slots, left, center and right,
 * flags for a two- or three-level row, and four flags for lines at the row's corners. Each setter
 * notifies through Caliburn.Micro's Set only when the value changes. The slots and flags are
 * independent, so a row can be marked two-level while all three slots are filled unless the caller
 * keeps them consistent.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class LevelRowInfo : PropertyChangedBase
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int RowNo
        {

            get { return rowNo; }
            set { Set(ref rowNo, value); }
        }
        private int rowNo;

        /// <summary>
        /// 关卡编号
        /// </summary>
        public int LevelNum
        {

            get { return levelNum; }
            // LevelNum is stored apart from the slots and is not computed from them.
            set { Set(ref levelNum, value); }
        }
        private  int levelNum;

        /// <summary>
        /// 左边关卡详情
        /// </summary>
        public WordLevelItemInfo LeftLevelInfo
        {

            get { return leftLevelInfo; }
            set { Set(ref leftLevelInfo, value); }
        }
        private WordLevelItemInfo leftLevelInfo;

        /// <summary>
        /// 中间关卡详情
        /// </summary>
        public WordLevelItemInfo CenterLevelInfo
        {

            get { return centerLevelInfo; }
            set { Set(ref centerLevelInfo, value); }
        }
        private WordLevelItemInfo centerLevelInfo;

        /// <summary>
        /// 右边关卡详情
        /// </summary>
        public WordLevelItemInfo RightLevelInfo
        {

            get { return rightLevelInfo; }
            set { Set(ref rightLevelInfo, value); }
        }
        private WordLevelItemInfo rightLevelInfo;


        /// <summary>
        /// 是否是2个关卡的行
        /// </summary>
        public bool IsTwoLevelRow
        {

            get { return isTwoLevelRow; }
            // IsTwoLevelRow and IsThreeLevelRow are separate flags, so both false, as on a new
            // instance, or both true are possible; nothing here forces exactly one.
            set { Set(ref isTwoLevelRow, value); }
        }
        private  bool isTwoLevelRow;

        /// <summary>
        /// 是否是3个关卡的行
        /// </summary>
        public bool IsThreeLevelRow
        {

            get { return isThreeLevelRow; }
            set { Set(ref isThreeLevelRow, value); }
        }
        private  bool isThreeLevelRow;

        /// <summary>
        /// 左上连线
        /// </summary>
        public bool IsShowLeftTopLine
        {

            get { return isShowLeftTopLine; }
            // Each of the four line flags is set on its own; none follows from which slots hold a
            // level.
            set { Set(ref isShowLeftTopLine, value); }
        }
        private  bool isShowLeftTopLine;


        /// <summary>
        /// 左下连线
        /// </summary>
        public bool IsShowLeftBottomLine
        {

            get { return isShowLeftBottomLine; }
            set { Set(ref isShowLeftBottomLine, value); }
        }
        private  bool isShowLeftBottomLine;

        /// <summary>
        /// 右上连线
        /// </summary>
        public bool IsShowRightTopLine
        {

            get { return isShowRightTopLine; }
            set { Set(ref isShowRightTopLine, value); }
        }
        private  bool isShowRightTopLine;

        /// <summary>
        /// 右下连线
        /// </summary>
        public bool IsShowRightBottomLine
        {

            get { return isShowRightBottomLine; }
            set { Set(ref isShowRightBottomLine, value); }
        }
        private bool isShowRightBottomLine;
    }
}
