/*
 * Bindable state of one word level: its level, unit and section ids, the earned flower count with
 * three flower image paths, and review, unlock and passed flags. Every setter goes through
 * Caliburn.Micro's Set, so bound views are notified only when a value actually changes.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class WordLevelItemInfo : PropertyChangedBase
    {
        private int levelId;
        /// <summary>
        /// 关卡编号
        /// </summary>
        public int LevelId
        {
            get { return levelId; }
            set { Set(ref levelId, value); }
        }

        private int unitId;
        /// <summary>
        /// 单元编号
        /// </summary>
        public int UnitId
        {
            get { return unitId; }
            set { Set(ref unitId, value); }
        }

        /// <summary>
        /// Stored as given; nothing here checks it against UnitId or LevelId.
        /// </summary>
        private int sectionId;
        /// <summary>
        /// 对应的GlobalId
        /// </summary>
        public int SectionId
        {
            get { return sectionId; }
            set { Set(ref sectionId, value); }
        }

        /// <summary>
        /// The count and the three image paths are independent; changing the count does not pick
        /// new images, so both must be set together for the view to agree.
        /// </summary>
        private int redFlowerCount;
        /// <summary>
        /// 获取生花数量
        /// </summary>
        public int RedFlowerCount
        {
            get { return redFlowerCount; }
            set { Set(ref redFlowerCount, value); }
        }

        private string redFlowerImg1;
        /// <summary>
        /// 获取小红花的图片1
        /// </summary>
        public string RedFlowerImg1
        {
            get { return redFlowerImg1; }
            set { Set(ref redFlowerImg1, value); }
        }

        private string redFlowerImg2;
        /// <summary>
        /// 获取小红花的图片2
        /// </summary>
        public string RedFlowerImg2
        {
            get { return redFlowerImg2; }
            set { Set(ref redFlowerImg2, value); }
        }

        private string redFlowerImg3;
        /// <summary>
        /// 获取小红花的图片3
        /// </summary>
        public string RedFlowerImg3
        {
            get { return redFlowerImg3; }
            set { Set(ref redFlowerImg3, value); }
        }

        private bool isReviewLevel;
        /// <summary>
        /// 是否复习关卡
        /// </summary>
        public bool IsReviewLevel
        {
            get { return isReviewLevel; }
            set { Set(ref isReviewLevel, value); }
        }

        /// <summary>
        /// IsUnlock, IsPassed and IsReviewLevel are independent flags; nothing here stops a level
        /// from being marked passed while it is locked.
        /// </summary>
        private bool isUnlock;
        /// <summary>
        /// 是否解锁关卡
        /// </summary>
        public bool IsUnlock
        {
            get { return isUnlock; }
            set { Set(ref isUnlock, value); }
        }

        private bool isPassed;
        /// <summary>
        /// 是否通关
        /// </summary>
        public bool IsPassed
        {
            get { return isPassed; }
            set { Set(ref isPassed, value); }
        }



    }
}
