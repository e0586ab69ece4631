using SQLite;
namespace RenraVex.Tables
{
    /// <summary>
    /// 课程数据库对应的音频表对应的对象实体
    /// </summary>
    [Table("audio")]
    public class CourseAudioTable:ICourseTableMapping
    {
        /// <summary>
        /// 音频文件ID
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }
        /// <summary>
        /// 音频文件所属的单元
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }
        /// <summary>
        /// 音视频文件二进制数据
        /// </summary>
        [Column("mp3")]
        public byte[] AudioData { get; set; }
    }
}
