/*
 * Describes one lesson of a textbook (its id, name and number of levels) as bindable properties
 * that raise PropertyChanged through Set when changed.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课本中每一课的课程信息
    /// </summary>
    public class SyncLessonCourseInfo : PropertyChangedBase
    {
        /// <summary>
        /// 课ID
        /// </summary>
        private int courseId;

        public int CourseId
        {
            get { return courseId; }
            set { this.Set(ref courseId, value, nameof(CourseId)); }
        }

        /// <summary>
        /// 课名称
        /// </summary>
        private string courseName;

        public string CourseName
        {
            get { return courseName; }
            set { this.Set(ref courseName, value, nameof(CourseName)); }
        }

        /// <summary>
        /// 课程关卡数
        /// </summary>
        private int courseNum;

        /// <summary>
        /// The level count is not checked, so zero or negative counts are stored as given.
        /// </summary>
        public int CourseNum
        {
            get { return courseNum; }
            set { this.Set(ref courseNum, value, nameof(CourseNum)); }
        }
    }
}
