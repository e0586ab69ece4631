namespace RenraVex
{
    /// <summary>
    /// 背单词的题型，LevelWordTopicInfo.2.cs 的 Parse 按值的区间出题：
    /// 1-3 读词，4-9 选择（4、7 选释义，8 选图片，5、6、9 选单词），10 句子拼写，11-14 单词拼写
    /// </summary>
    public enum TopicType
    {
        LookWordReadWord = 1,
        LookMeaningReadWord,
        LookPictureReadWord,
        LookWordOptionMeaning,
        LookMeaningOptionWord,
        LookImageOptionWord,
        ListenVoiceOptionMeaning,
        LookWordOptionPicture,
        ListenVoiceOptionWord,
        ListenSentenceVoiceSpellWord,
        ListenVoiceSpellWord,
        LookMeaningSpellWord,
        LookPictureSpellWord,
        LookPictureCompleteSpellWord
    }

    /// <summary>
    /// 拼写控件的题型（int TopicType）
    /// </summary>
    public static class SpellType
    {
        /// <summary>
        /// 单词听写：听音拼写单词
        /// </summary>
        public const int Learn = (int)RenraVex.TopicType.ListenVoiceSpellWord;
    }

    /// <summary>
    /// 数学同步讲解类型（int CourseType，2 为提高）
    /// </summary>
    public static class MathsCourseType
    {
        public const int 基础讲解 = 1;
        public const int 提高讲解 = 2;
    }

    /// <summary>
    /// 课本学科（BookMessageTran.BookSubjectType）：1 英语，2 语文，3 数学
    /// </summary>
    public static class SolnoRoBaseBookType
    {
        public const int EnglishType = 1;
        public const int ChineseType = 2;
    }

    public enum BookSubjectOprType
    {
        语文 = 2
    }

    public enum SelectSubjectType
    {
        Maths = 3
    }

    /// <summary>
    /// 登录方式（UserLoginPara.Type）：密码登录不设 Type，验证码登录为 3
    /// </summary>
    public enum LoginType
    {
        Password = 0,
        MoileCode = 3
    }

    /// <summary>
    /// 上传文件的服务类型（FileService 的 type）：1 图片，2 音频
    /// </summary>
    public static class FileServerType
    {
        public const int Hlj = 2;
    }

    /// <summary>
    /// 内容是否可试听（is_free：1 是）
    /// </summary>
    public enum EnableAudition
    {
        Allow = 1
    }

    /// <summary>
    /// 课程详情类型：1 海量资源，2 精品课程
    /// </summary>
    public enum ProgramDetailType
    {
        TextView = 1,
        CourseWord = 2
    }

    /// <summary>
    /// 支付类型（PayContentInfo.PayType）：1、5、8 课程，2、4、10 VIP
    /// </summary>
    public enum PaymentType
    {
        Course = 1
    }

    /// <summary>
    /// 评论类型（type_flag），其余调用直接写数值：0、1 节目，3 口语，10 同步检测，11 背单词，17 阅读，21、24 作品
    /// </summary>
    public enum CommentType
    {
        Course = 2,
        MathsCourse = 12
    }
}

namespace RenraVex.Enums
{
    public enum MediaType
    {
        Audio = 1,
        Video = 2
    }
}
