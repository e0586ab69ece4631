using SQLite;
namespace RenraVex.Tables
{
    /// <summary>
    /// 课程数据库对应的听力试题表对应的对象实体
    /// </summary>
    [Table("exam")]
    public class CourseListenExamTable:ICourseTableMapping
    {
        /// <summary>
        /// 听力试题ID
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// 听力试题的所属课本ID
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }
        /// <summary>
        /// 听力试题的父级ID
        /// </summary>
        [Column("topid")]
        public int TopId { get; set; }
        /// <summary>
        /// 听力试题的所属单元ID
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }
        /// <summary>
        /// 听力试题的音频文件ID
        /// </summary>
        [Column("audioid")]
        public int AudioId { get; set; }
        /// <summary>
        /// 听力试题跟往来语句的内容
        /// </summary>
        [Column("voiceid")]
        public int ContentId { get; set; }
        /// <summary>
        /// 听力试题的类型描述
        /// </summary>
        [Column("description")]
        public string TypeText { get; set; }
        /// <summary>
        /// 听力试题的题干
        /// </summary>
        [Column("question")]
        public string QuestionText { get; set; }
        /// <summary>
        /// 听力试题的选项A内容
        /// </summary>
        [Column("option1")]
        public string OptionOneText { get; set; }
        /// <summary>
        /// 听力试题的选项B内容
        /// </summary>
        [Column("option2")]
        public string OptionTwoText { get; set; }
        /// <summary>
        /// 听力试题的选项C内容
        /// </summary>
        [Column("option3")]
        public string OptionThreeText { get; set; }
        /// <summary>
        /// 听力试题的选项D内容
        /// </summary>
        [Column("option4")]
        public string OptionFourText { get; set; }
        /// <summary>
        /// 听力试题的答案ABCD
        /// </summary>
        [Column("answer")]
        public string AnswerText { get; set; }
        /// <summary>
        /// 听力试题的解析内容
        /// </summary>
        [Column("analyze")]
        public string AnalyzeText { get; set; }
        /// <summary>
        /// 听力试题的类型ID
        /// </summary>
        [Column("type")]
        public int TypeId { get; set; }
        /// <summary>
        /// 听力试题是否为复杂题型
        /// </summary>
        [Column("is_more")]
        public int IsMore { get; set; }
        /// <summary>
        /// 听力试题查看标记0为正常1为重点
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }
    }
}
