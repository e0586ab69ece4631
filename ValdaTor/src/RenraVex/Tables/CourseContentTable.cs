using SQLite;
namespace RenraVex.Tables
{
    /// <summary>
    /// 课程数据库对应的听读内容表对应的对象实体
    /// </summary>
    [Table("content")]
    public class CourseContentTable:ICourseTableMapping
    {
        /// <summary>
        /// 听读内容ID
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }
        /// <summary>
        /// 听读内容所属的课本ID
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }
        /// <summary>
        /// 听读内容所属的单元ID
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }
        /// <summary>
        /// 听读内容所属的页码ID
        /// </summary>
        [Column("number")]
        public int PageIndex { get; set; }
        /// <summary>
        /// 听读内容的英文句子
        /// </summary>
        [Column("en")]
        public string EnContent { get; set; }
        /// <summary>
        /// 听读内容的中文翻译
        /// </summary>
        [Column("cn")]
        public string CnContent { get; set; }
        /// <summary>
        /// 听读内容的开始时间
        /// </summary>
        [Column("start")]
        public int StartTime { get; set; }
        /// <summary>
        /// 听读内容的结束时间
        /// </summary>
        [Column("end")]
        public int EndTime { get; set; }
        /// <summary>
        /// 听读内容的重词访问级别
        /// </summary>
        [Column("rank")]
        public int Rank { get; set; }
        /// <summary>
        /// 听读内容的特殊类型0为无1为标题2一级重点3二级重点4三级重点
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }
        /// <summary>
        /// 听读内容的是否被考试0为未1为已
        /// </summary>
        [Column("is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 听读内容是否需要跟读0为否1为是
        /// </summary>
        [Column("is_kouyu")]
        public int IsSpeaking { get; set; }

        /// <summary>
        /// 听读内容的音频文件ID
        /// </summary>
        [Column("audioid")]
        public int AudioId { get; set; }
    }
}
