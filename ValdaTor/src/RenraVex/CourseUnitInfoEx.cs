/*
 * Adds UnitName and ChapterList as auto-properties, so reassigning either raises no change
 * notification.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课程单元及其章节列表
    /// </summary>
    public class CourseUnitInfoEx : CourseUnitInfo
    {
        public string UnitName { get; set; }

        public BindableCollection<CourseUnitChapterInfoEx> ChapterList { get; set; }
    }
}
