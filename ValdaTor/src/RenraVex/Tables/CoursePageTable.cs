using SQLite;
namespace RenraVex.Tables
{
    /// <summary>
    /// 课程数据库对应的课本页码表对应的对象实体
    /// </summary>
    [Table("page")]
    public class CoursePageTable:ICourseTableMapping
    {
        /// <summary>
        /// 课本页码ID
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// 课本页码所属的课本ID
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }
        /// <summary>
        /// 课本页码
        /// </summary>
        [Column("number")]
        public int PageIndex { get; set; }
        /// <summary>
        /// 课本页码二进制图
        /// </summary>
        [Column("page")]
        public byte[] BookPageImage { get; set; }
        /// <summary>
        /// 课本页码的坐标
        /// </summary>
        [Column("location")]
        public string Location { get; set; }
        /// <summary>
        /// 课本页码的单元ID
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }
        /// <summary>
        /// 课本页码的自动标记0为正常1为自动
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }
    }
}
