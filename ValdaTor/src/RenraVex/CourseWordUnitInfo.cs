/*
 * Holds one course unit as a bindable model: course and unit ids and names, a page index, a linked
 * video id, two practice flags, three flower image strings and the unit's word list. Every setter
 * goes through Caliburn.Micro's Set, which stores the value and raises PropertyChanged only when
 * it differs from the current one. No property checks its input or keeps it in step with another.
 */
using Caliburn.Micro;

namespace RenraVex
{
    //课程的单词开口
    public class CourseWordUnitInfo : PropertyChangedBase
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        public int CourseId
        {

            get { return courseId; }
            // Set takes the property name from the calling setter, so renaming a property renames
            // what bindings listen for. Assigning the same id again, for example 12 over 12,
            // returns early and raises nothing.
            set { Set(ref courseId, value); }
        }
        private  int courseId;

        /// <summary>
        /// 课程名称
        /// </summary>
        public string CourseName
        {

            get { return courseName; }
            set { Set(ref courseName, value); }
        }
        private  string courseName;

        /// <summary>
        /// 课程所在的页码
        /// </summary>
        public int CoursePageIndex
        {

            get { return coursePageIndex; }
            // The page index is stored as given; nothing here bounds it to a page count or fixes
            // whether counting starts at zero or one.
            set { Set(ref coursePageIndex, value); }
        }
        private  int coursePageIndex;


        /// <summary>
        /// 课题ID
        /// </summary>
        public int UnitId
        {

            get { return unitId; }
            set { Set(ref unitId, value); }
        }
        private  int unitId;

        /// <summary>
        /// 课题名称
        /// </summary>
        public string UnitName
        {

            get { return unitName; }
            set { Set(ref unitName, value); }
        }
        private  string unitName;

        /// <summary>
        /// 课题同步的视频ID
        /// </summary>
        public int SynchroVideoId
        {

            get { return synchroVideoId; }
            set { Set(ref synchroVideoId, value); }
        }
        private  int synchroVideoId;

        /// <summary>
        /// 是否可以练习
        /// </summary>
        public bool IsEnablePracite
        {

            get { return isEnablePracite; }
            // This flag and IsPraciteFinish are set independently, so a unit can be marked
            // finished while practice is disabled unless the caller prevents it.
            set { Set(ref isEnablePracite, value); }
        }
        private  bool isEnablePracite;

        /// <summary>
        /// 是否已经练习完成
        /// </summary>
        public bool IsPraciteFinish
        {

            get { return isPraciteFinish; }
            set { Set(ref isPraciteFinish, value); }
        }
        private  bool isPraciteFinish;


        /// <summary>
        /// 萌娃单词认证的花朵图片1
        /// </summary>
        public string ImgFlower1
        {

            // The three flower properties hold strings rather than loaded images, so any turning
            // of them into a displayed picture happens where they are bound.
            get { return imgFlower1; }
            set { Set(ref imgFlower1, value); }
        }
        private  string imgFlower1;

        /// <summary>
        /// 萌娃单词认证的花朵图片2
        /// </summary>
        public string ImgFlower2
        {

            get { return imgFlower2; }
            set { Set(ref imgFlower2, value); }
        }
        private  string imgFlower2;

        /// <summary>
        /// 萌娃单词认证的花朵图片3
        /// </summary>
        public string ImgFlower3
        {

            get { return imgFlower3; }
            set { Set(ref imgFlower3, value); }
        }
        private  string imgFlower3;

        /// <summary>
        /// 萌娃单词认证的单词列表
        /// </summary>
        public BindableCollection<CourseWordsItemInfo> WordsList
        {

            get { return wordsList; }
            // Only replacing the whole collection raises PropertyChanged for WordsList; adding or
            // removing words is reported by the collection's own change events, and the field
            // stays null until something assigns it.
            set { Set(ref wordsList, value); }
        }
        BindableCollection<CourseWordsItemInfo> wordsList;
    }
}
