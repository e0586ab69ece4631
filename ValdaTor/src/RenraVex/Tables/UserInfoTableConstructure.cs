using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 用户信息表
    /// </summary>
    [Table("UserInfo")]
    public class UserInfoTable : IUserTableMapping
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        [PrimaryKey]
        public int UserId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserHeadImage { get; set; }

        /// <summary>
        /// 用户手机
        /// </summary>
        public string UserMobile { get; set; }

        /// <summary>
        /// 用户微博
        /// </summary>
        public string UserWeibo { get; set; }

        /// <summary>
        /// 用户QQ
        /// </summary>
        public string UserQQ { get; set; }

        /// <summary>
        /// 用户微信
        /// </summary>
        public string UserWeiXin { get; set; }

        /// <summary>
        /// 是否是VIP
        /// </summary>
        public bool UserIsVIP { get; set; }

        /// <summary>
        /// VIP有效截至日期
        /// </summary>
        public long VIPTime { get; set; }

        /// <summary>
        /// 用户年级Id
        /// </summary>
        public int UserGradeId { get; set; }

        /// <summary>
        /// 用户登录Key
        /// </summary>
        public string UserKey { get; set; }

        /// <summary>
        /// 用户登录Token
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 用户练习书籍
        /// </summary>
        public int PracticeBookId { get; set; }

        /// <summary>
        /// 用户练习书籍名称
        /// </summary>
        public string PracticeBookName { get; set; }

        /// <summary>
        /// 书籍封面图片
        /// </summary>
        public string PracticeBookImage { get; set; }

        /// <summary>
        /// 英语教材Id
        /// </summary>
        public int EnglishBookId { get; set; }

        /// <summary>
        /// 英语教材名称
        /// </summary>
        public string EnglishBookName { get; set; }

        /// <summary>
        /// 英语教材封面图片
        /// </summary>
        public string EnglishBookImage { get; set; }

        /// <summary>
        /// 数学教材Id
        /// </summary>
        public int MathsBookId { get; set; }

        /// <summary>
        /// 数学教材名称
        /// </summary>
        public string MathsBookName { get; set; }

        /// <summary>
        /// 数学教材封面图片
        /// </summary>
        public string MathsBookImage { get; set; }

        /// <summary>
        /// 数学教材出版社名称
        /// </summary>
        public string MathsPressName { get; set; }

        /// <summary>
        /// 语文教材Id
        /// </summary>
        public int ChineseBookId { get; set; }

        /// <summary>
        /// 语文教材名称
        /// </summary>
        public string ChineseBookName { get; set; }

        /// <summary>
        /// 语文教材封面图片
        /// </summary>
        public string ChineseBookImage { get; set; }

        /// <summary>
        /// 语文教材出版社名称
        /// </summary>
        public string ChinesePressName { get; set; }
    }

    /// <summary>
    /// 用户方案表
    /// </summary>
    [Table("Program")]
    public class UserProgramTable : IUserTableMapping
    {
        /// <summary>
        /// 方案Id
        /// </summary>
        [PrimaryKey]
        public int ProgramId { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string ProgramName { get; set; }

        /// <summary>
        /// 方案封面图片
        /// </summary>
        public string ProgramImage { get; set; }

        /// <summary>
        /// 方案文章数
        /// </summary>
        public int ArticleNum { get; set; }

        /// <summary>
        /// 方案价格
        /// </summary>
        public double ProgramPrice { get; set; }
    }


}
