using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 语文课本朗读语音表
    /// </summary>
    [Table("ChineseCourseRead")]
    public class UserChineseCourseReadTable : IUserTableMapping
    {
        /// <summary>
        /// 课程Id
        /// </summary>
        [PrimaryKey]
        public int CourseId { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        public int BookId { get; set; }

        /// <summary>
        /// 教材名称
        /// </summary>
        public string BookName { get; set; }

        /// <summary>
        /// 单元Id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 单元名称
        /// </summary>
        public string UnitTitle { get; set; }

        /// <summary>
        /// 课程标题
        /// </summary>
        public string CourseTitle { get; set; }

        /// <summary>
        /// 课程文字内容
        /// </summary>
        public string CourseContent { get; set; }

        /// <summary>
        /// 课程得分内容
        /// </summary>
        public string ScoreContent { get; set; }

        /// <summary>
        /// 课程背景图片
        /// </summary>
        public string CourseBgImage { get; set; }

        /// <summary>
        /// 课程背景音频
        /// </summary>
        public string CourseMusicContent { get; set; }

        /// <summary>
        /// 课程读完时
        /// </summary>
        public long FinishTime { get; set; }

        /// <summary>
        /// 发布类型
        /// </summary>
        public int PublishType { get; set; }

    }
}
