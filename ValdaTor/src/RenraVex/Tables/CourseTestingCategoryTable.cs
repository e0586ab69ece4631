using SQLite;
namespace RenraVex.Tables
{
    /// <summary>
    /// 课程数据库对应的题库分类表对应的对象实体
    /// </summary>
    [Table("tiku_category")]
    public class CourseTestingCategoryTable : ICourseTableMapping
    {
        /// <summary>
		/// 听说题的分类ID，唯一
		/// </summary>
		[AutoIncrement]
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// 听说题的父级ID，0为顶级
        /// </summary>
        [Column("topid")]
        public int TopId { get; set; }

        /// <summary>
        /// 听说题的分类排序值
        /// </summary>
        [Column("rank")]
        public int SortId { get; set; }

        /// <summary>
        /// 听说题的分类名
        /// </summary>
        [Column("sortname")]
        public string SortName { get; set; }

        /// <summary>
        /// 听说题的分类下的试题数量
        /// </summary>
        [Column("number")]
        public int TopicNum { get; set; }
    }
}
