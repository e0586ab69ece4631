using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 应用配置表
    /// </summary>
    [Table("AppConfig")]
    public class AppConfigTable : IAppTableMapping
    {
        /// <summary>
        /// 配置自增Id
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool IsAutoLogin { get; set; }

        /// <summary>
        /// 文件保存路径
        /// </summary>
        public string FileSavePath { get; set; }

        /// <summary>
        /// 是否已激活
        /// </summary>
        public bool IsActivate { get; set; }
    }

    /// <summary>
    /// 应用版本信息表
    /// </summary>
    [Table("AppVersion")]
    public class APPVersionTable : IAppTableMapping
    {
        /// <summary>
        /// 版本自增Id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 版本编号
        /// </summary>
        public int VersionNo { get; set; }
    }

    /// <summary>
    /// 用户学习资料表
    /// </summary>
    [Table("Aritcle")]
    public class UserAritcleTable : IUserTableMapping
    {
        /// <summary>
        /// 资料Id
        /// </summary>
        [PrimaryKey]
        public int ArticleId { get; set; }

        /// <summary>
        /// 资料名称
        /// </summary>
        public string AritcleName { get; set; }

        /// <summary>
        /// 资料内容
        /// </summary>
        public string AritcleContent { get; set; }

        /// <summary>
        /// 资料类型
        /// </summary>
        public int ArticleType { get; set; }

        /// <summary>
        /// 开关
        /// </summary>
        public int ArticleSwitch { get; set; }

        /// <summary>
        /// 资料等级
        /// </summary>
        public int ArticleLevel { get; set; }

        /// <summary>
        /// 资料下载链接
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// 资料下载状态
        /// </summary>
        public int DownloadStatus { get; set; }

        /// <summary>
        /// 所属方案Id
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// 资料更新时间
        /// </summary>
        public long LastUpdateTime { get; set; }

        /// <summary>
        /// 资料下载百分比
        /// </summary>
        public int DownloadPercent { get; set; }

        /// <summary>
        /// 是否有综合练习
        /// </summary>
        public bool IsHasTest { get; set; }

        /// <summary>
        /// 综合练习所属单元Id
        /// </summary>
        public int TestUnitId { get; set; }

        /// <summary>
        /// 综合练习学科
        /// </summary>
        public int TestSubject { get; set; }

        /// <summary>
        /// 综合练习图片
        /// </summary>
        public string TestThumb { get; set; }

    }
}
