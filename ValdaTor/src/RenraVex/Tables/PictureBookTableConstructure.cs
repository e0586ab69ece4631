using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 绘本专辑表
    /// </summary>
    [Table("PictureBookAlbum")]
    public class PictureBookAlbumTable : IUserTableMapping
    {
        /// <summary>
        /// 专辑Id
        /// </summary>
        [Column("id"), PrimaryKey]
        public int BookAlbumId { get; set; }

        /// <summary>
        /// 专辑标题
        /// </summary>
        public string BookAlbumTitle { get; set; }

        /// <summary>
        /// 专辑图片
        /// </summary>
        public string BookAlbumImageUrl { get; set; }

        /// <summary>
        /// 专辑Grade范围
        /// </summary>
        public string BookAlbumGrade { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long Timestamp { get; set; }
    }

    /// <summary>
    /// 绘本音频表
    /// </summary>
    [Table("audio")]
    public class PictureBookAudioTable : IPictureBookTableMapping
    {
        /// <summary>
        /// 自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 专辑Id
        /// </summary>
        [Column("aid")]
        public string AlbumId { get; set; }

        /// <summary>
        /// 音频数据
        /// </summary>
        [Column("audio")]
        public byte[] AudioData { get; set; }

    }

    /// <summary>
    /// 绘本词条表
    /// </summary>
    [Table("content")]
    public class PictureBookContentTable : IPictureBookTableMapping
    {

        /// <summary>
        /// 词条自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 页码Id
        /// </summary>
        [Column("pageid")]
        public int PageId { get; set; }

        /// <summary>
        /// 英文内容
        /// </summary>
        [Column("en")]
        public string EnContent { get; set; }

        /// <summary>
        /// 中文内容
        /// </summary>
        [Column("cn")]
        public string CnContent { get; set; }

        /// <summary>
        /// 开始时间点
        /// </summary>
        [Column("start")]
        public string StartTime { get; set; }

        /// <summary>
        /// 结束时间点
        /// </summary>
        [Column("end")]
        public string EndTime { get; set; }

        /// <summary>
        /// 位置关系
        /// </summary>
        [Column("position")]
        public string Location { get; set; }
    }

    /// <summary>
    /// 绘本页码表
    /// </summary>
    [Table("page")]
    public class PictureBookPageTable : IPictureBookTableMapping
    {
        /// <summary>
        /// 页码自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 绘本图片
        /// </summary>
        [Column("image")]
        public byte[] Image { get; set; }

        /// <summary>
        /// 所属绘本Id
        /// </summary>
        [Column("aid")]
        public string AlbumId { get; set; }

        /// <summary>
        /// 绘本长度
        /// </summary>
        [Column("length")]
        public int Length { get; set; }

        /// <summary>
        /// 页码排序
        /// </summary>
        [Column("number")]
        public int PageIndex { get; set; }
    }

    /// <summary>
    /// 用户绘本表
    /// </summary>
    [Table("PictureBook")]
    public class PictureBookTable : IUserTableMapping
    {
        /// <summary>
        /// 绘本Id
        /// </summary>
        [Column("id"), PrimaryKey]
        public int BookId { get; set; }

        /// <summary>
        /// 英文标题
        /// </summary>
        public string BookEnTitle { get; set; }

        /// <summary>
        /// 中文标题
        /// </summary>
        public string BookCnTitle { get; set; }

        /// <summary>
        /// 绘本封面图片
        /// </summary>
        public string BookImageUrl { get; set; }

        /// <summary>
        /// 绘本Grade
        /// </summary>
        public string BookGrade { get; set; }

        /// <summary>
        /// 绘本下载链接
        /// </summary>
        public string BookDownloadUrl { get; set; }

        /// <summary>
        /// 绘本总时长
        /// </summary>
        public int BookDuration { get; set; }

        /// <summary>
        /// 绘本下载状态
        /// </summary>
        public int DownloadStatus { get; set; }

        /// <summary>
        /// 绘本下载进度
        /// </summary>
        public int DownloadPercent { get; set; }
        /// <summary>
        /// Stored as a 64-bit integer in the same form as the album table's Timestamp. It has no
        /// Column attribute, so SQLite-net uses the property name itself as the column name.
        /// Renaming the property therefore renames the column: rows already on disk would no longer
        /// fill it, and it would read back as 0.
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// 所属绘本专辑Id
        /// </summary>
        public int AlbumId { get; set; }

        /// <summary>
        /// 用户UID
        /// </summary>
        public int UserUID { get; set; }
    }
}
