using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 用户数据库对应的课程表对应的对象实体
    /// </summary>
    [Table("Course")]
    public class CourseTable : IUserTableMapping
    {
        /// <summary>
        /// 课程的唯一ID号
        /// </summary>
        [PrimaryKey]
        public int CourseId { get; set; }

        /// <summary>
        /// 课程的网站显示名称
        /// </summary>
        public string CourseName { get; set; }
        /// <summary>
        /// 课程的APP显示名称
        /// </summary>
        public string CourseShort { get; set; }

        /// <summary>
        /// 课程封页显示的地址
        /// </summary>
        public string CourseImage { get; set; }
        /// <summary>
        /// 课本的版本号 修改里面的内容的时候会+1
        /// </summary>
        public int CourseVerionNo { get; set; }
        /// <summary>
        /// 课程的销售类型 1区分免费教程和付费文件
        /// </summary>
        public int CourseSaleType { get; set; }
        /// <summary>
        /// 是否开启点读模式显示
        /// </summary>
        public bool IsEnableDianDu { get; set; } = false;
        /// <summary>
        /// 是否开启旧版的背单词显示
        /// </summary>
        public bool IsEnableOldBDC { get; set; } = false;

        /// <summary>
        /// 是否开启背单词显示
        /// </summary>
        public bool IsEnableBDC { get; set; } = false;
        /// <summary>
        /// 背单词功能的显示模式
        /// </summary>
        public int BDCType { get; set; } = 0;
        /// <summary>
        /// 是否启用听力考试界面
        /// </summary>
        public bool IsEnableExam { get; set; }=false;
        /// <summary>
        /// 是否开启旧版的口语界面
        /// </summary>
        public bool IsEnableOldKouYu { get; set; }=false;
        /// <summary>
        /// 是否开启口语界面
        /// </summary>
        public bool IsEnableKouYu { get; set; }=false;
        /// <summary>
        /// 口语跟读的类型
        /// </summary>
        public int KouYuType { get; set; }=0;
        /// <summary>
        /// 是否开启背诵句子
        /// </summary>
        public bool IsEnableReciteSentence { get; set; }=false;
        /// <summary>
        /// 是否开启听力配音界面
        /// </summary>
        public bool IsEnablePeiYin { get; set; }=false;
        /// <summary>
        /// 是否开启完成课堂听力界面  旧版
        /// </summary>
        public bool IsEnableOldTing { get; set; }=false;

        /// <summary>
        /// 是否开启完成课堂听力界面  新版
        /// </summary>
        public bool IsEnableTing { get; set; }=false;
        /// <summary>
        /// 课程的排序
        /// </summary>
        public int CourseSort { get; set; }
        /// <summary>
        /// 课程离线二进制包的远程下载URL
        /// </summary>
        public string DownloadUrl { get; set; }
        /// <summary>
        /// 课程的下载状态---1已下载,2未下载,3.下载中，-1升级数据包
        /// </summary>
        public int DownloadStatus { get; set; }
        /// <summary>
        /// 课程的下载进度百分比
        /// </summary>
        public int DownloadPercent { get; set; }
        /// <summary>
        /// 课程是否启用跳转到课本阅读页面
        /// </summary>
        public bool IsClickReadBook { get; set; }
    }
}
