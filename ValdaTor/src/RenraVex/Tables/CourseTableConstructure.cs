using SQLite;
using System;

namespace RenraVex.Tables
{
    /// <summary>
    /// 教材题库表
    /// </summary>
    [Table("tiku")]
    public class CourseTestingExamTable : ICourseTableMapping
    {
        /// <summary>
        /// 题库自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// 主单元Id
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }

        /// <summary>
        /// 副单元Id
        /// </summary>
        [Column("sunitid")]
        public int SubUnitId { get; set; }

        /// <summary>
        /// 听力录音Id
        /// </summary>
        [Column("listid")]
        public int ListId { get; set; }

        /// <summary>
        /// 知识点Id
        /// </summary>
        [Column("catid")]
        public int KnowledgeId { get; set; }

        /// <summary>
        /// 问题父Id
        /// </summary>
        [Column("parent_qid")]
        public int QuestionPId { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        [Column("type")]
        public int TopicType { get; set; }

        /// <summary>
        /// 题目听力语音Id
        /// </summary>
        [Column("listen_voice")]
        public int TopicListenId { get; set; }

        /// <summary>
        /// 连词类型
        /// </summary>
        [Column("ligature_type")]
        public int LigatureType { get; set; }

        /// <summary>
        /// 问题内容
        /// </summary>
        [Column("question")]
        public string QuestionText { get; set; }

        /// <summary>
        /// 问题读音
        /// </summary>
        [Column("question_read")]
        public string QuestionReadText { get; set; }

        /// <summary>
        /// 问题解释
        /// </summary>
        [Column("question_desc")]
        public string QuestionDesc { get; set; }
        
        /// <summary>
        /// 问题图片
        /// </summary>
        [Column("picture")]
        public byte[] QuestionPicture { get; set; }

        /// <summary>
        /// 问题讲解语音Id
        /// </summary>
        [Column("voiceid")]
        public int QuestionVoiceId { get; set; }

        /// <summary>
        /// 选项1
        /// </summary>
        [Column("option1")]
        public string OptionOneText { get; set; }

        /// <summary>
        /// 选项2
        /// </summary>
        [Column("option2")]
        public string OptionTwoText { get; set; }

        /// <summary>
        /// 选项3
        /// </summary>
        [Column("option3")]
        public string OptionThreeText { get; set; }

        /// <summary>
        /// 选项4
        /// </summary>
        [Column("option4")]
        public string OptionFourText { get; set; }

        /// <summary>
        /// 答案信息
        /// </summary>
        [Column("answer")]
        public string AnswerText { get; set; }

        /// <summary>
        /// 答案分析
        /// </summary>
        [Column("analyze")]
        public string AnalyzeText { get; set; }

        /// <summary>
        /// 题目翻译
        /// </summary>
        [Column("translate")]
        public string TranslateText { get; set; }

        /// <summary>
        /// 是否推介
        /// </summary>
        [Column("recommand")]
        public int TopicIsRecommand { get; set; }

        /// <summary>
        /// 题目年级
        /// </summary>
        [Column("grade")]
        public int TopicCount { get; set; }

        /// <summary>
        /// 是否配图
        /// </summary>
        [Column("is_picture")]
        public int IsPicture { get; set; }

        /// <summary>
        /// 是否配听力
        /// </summary>
        [Column("is_listen")]
        public int IsListen { get; set; }

        /// <summary>
        /// 问题状态
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }
    }

    /// <summary>
    /// 教材题库图片表
    /// </summary>
    [Table("tiku_photos")]
    public class CourseTestingPictureTable : ICourseTableMapping
    {
        /// <summary>
        /// 题库图片Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        [Column("tid")]
        public int TopicId { get; set; }

        /// <summary>
        /// 题目图片数据
        /// </summary>
        [Column("picture")]
        public byte[] TopicPicture { get; set; }
    }

    /// <summary>
    /// 教材题库单元表
    /// </summary>
    [Table("tiku_unit")]
    public class CourseTestingUnitTable : ICourseTableMapping
    {
       /// <summary>
       /// 教材题库单元自增Id
       /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// 单元顶部Id
        /// </summary>
        [Column("topid")]
        public int TopId { get; set; }

        /// <summary>
        /// 单元Id
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }

        /// <summary>
        /// 单元标题
        /// </summary>
        [Column("title")]
        public string UnitTitle { get; set; }

        /// <summary>
        /// 单元页码
        /// </summary>
        [Column("number")]
        public int PageIndex { get; set; }

        /// <summary>
        /// 编辑者
        /// </summary>
        [Column("editor")]
        public string Editor { get; set; }

        /// <summary>
        /// 教师
        /// </summary>
        [Column("teacher")]
        public string Teacher { get; set; }

        /// <summary>
        /// 方案Id
        /// </summary>
        [Column("catid")]
        public int ProgramId { get; set; }

        /// <summary>
        /// 单元排序
        /// </summary>
        [Column("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// 是否支持做题
        /// </summary>
        [Column("is_exam")]
        public int IsSupportExam { get; set; }

        /// <summary>
        /// 是否是单元测试
        /// </summary>
        [Column("is_unit")]
        public int IsUnitExam { get; set; }

        /// <summary>
        /// 是否是题型
        /// </summary>
        [Column("is_more")]
        public int IsMoreExam { get; set; }

        /// <summary>
        /// 练习题数
        /// </summary>
        [Column("exam_num")]
        public int ExamNum { get; set; }
    }

    /// <summary>
    /// 教材题库语音表
    /// </summary>
    [Table("tiku_voice")]
    public class CourseTestingVoiceTable : ICourseTableMapping
    {
        /// <summary>
        /// 题库语音Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        [Column("tid")]
        public int TopicId { get; set; }

        /// <summary>
        /// 题目语音数据
        /// </summary>
        [Column("ting_mp3")]
        public byte[] TopicVoice { get; set; }
    }


    /// <summary>
    /// 教材单元表
    /// </summary>
    [Table("unit")]
    public class CourseUnitTable : ICourseTableMapping
    {
        /// <summary>
        /// 教材单元自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// 单元顶部Id
        /// </summary>
        [Column("topid")]
        public int TopId { get; set; }

        /// <summary>
        /// 单元名称
        /// </summary>
        [Column("title")]
        public string CourseName { get; set; }

        /// <summary>
        /// 单元页码
        /// </summary>
        [Column("number")]
        public int PageIndex { get; set; }

        /// <summary>
        /// 单元排序
        /// </summary>
        [Column("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }

        /// <summary>
        /// 是否支持口语
        /// </summary>
        [Column("is_kouyu")]
        public int IsEnableSpoken { get; set; }

        /// <summary>
        /// 是否支持听力
        /// </summary>
        [Column("is_ting")]
        public int IsEnableListen { get; set; }

        /// <summary>
        /// 听力语音Id
        /// </summary>
        [Column("audioid")]
        public int AudioId { get; set; }


    }

    /// <summary>
    /// 教材版本信息表
    /// </summary>
    [Table("version")]
    public class CourseVersionTable : ICourseTableMapping
    {
        /// <summary>
        /// 教材版本自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 是否支持做题
        /// </summary>
        [Column("is_exam")]
        public int IsSupportExam { get; set; }

        /// <summary>
        /// 是否支持记单词
        /// </summary>
        [Column("is_bdc")]
        public int IsSupportReciteWord { get; set; }
    }


    /// <summary>
    /// 教材单词课程表
    /// </summary>
    [Table("words_section")]
    public class CourseWordsSectionTable : ICourseTableMapping
    {
        /// <summary>
        /// 单词课程自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// 教材单元Id
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }


        /// <summary>
        /// 单元顶部Id
        /// </summary>
        [Column("topid")]
        public int TopId { get; set; }

        /// <summary>
        /// 单词课程段
        /// </summary>
        [Column("section")]
        public string Section { get; set; }

        /// <summary>
        /// 单词课程排序
        /// </summary>
        [Column("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// 课程类型
        /// </summary>
        [Column("type")]
        public int Type { get; set; }

        /// <summary>
        /// 包含单词数量
        /// </summary>
        [Column("words_num")]
        public int WordsNum { get; set; }
    }

    /// <summary>
    /// 教材单词表
    /// </summary>
    [Table("words")]
    public class CourseWordsTable : ICourseTableMapping
    {
        /// <summary>
        /// 单词自增Id
        /// </summary>
        [Column("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// 单词Id
        /// </summary>
        [Column("wid")]
        public int WordId { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [Column("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// 课程单元Id
        /// </summary>
        [Column("unitid")]
        public int UnitId { get; set; }

        /// <summary>
        /// 单词课程段Id
        /// </summary>
        [Column("sectionid")]
        public int SectionId { get; set; }

        /// <summary>
        /// 难易等级Id
        /// </summary>
        [Column("partid")]
        public int LevelId { get; set; }

        /// <summary>
        /// 单词
        /// </summary>
        [Column("word")]
        public string Word { get; set; }

        /// <summary>
        /// 音标拼写
        /// </summary>
        [Column("letterspell")]
        public string LetterSpell { get; set; }

        /// <summary>
        /// 简单解释
        /// </summary>
        [Column("abstract")]
        public string ShortMeaning { get; set; }

        /// <summary>
        /// 英音
        /// </summary>
        [Column("uk")]
        public string UKPronunciation { get; set; }

        /// <summary>
        /// 美音
        /// </summary>
        [Column("us")]
        public string USPronunciation { get; set; }

        /// <summary>
        /// 英音语音数据
        /// </summary>
        [Column("voice1")]
        public byte[] UKVoice { get; set; }

        /// <summary>
        /// 美音语音数据
        /// </summary>
        [Column("voice2")]
        public byte[] USVoice { get; set; }

        /// <summary>
        /// 常用英语
        /// </summary>
        [Column("en")]
        public string EnContent { get; set; }

        /// <summary>
        /// 常用中文
        /// </summary>
        [Column("cn")]
        public string CnContent { get; set; }

        /// <summary>
        /// 常用语句语音
        /// </summary>
        [Column("envoice")]
        public byte[] SentenceVoice { get; set; }

        /// <summary>
        /// 是否拼写
        /// </summary>
        [Column("is_spell")]
        public int IsSpell { get; set; }

        /// <summary>
        /// 是否加黑
        /// </summary>
        [Column("is_black")]
        public int IsBlack { get; set; }

        /// <summary>
        /// 是否联想
        /// </summary>
        [Column("is_attach")]
        public int IsAttach { get; set; }

        /// <summary>
        /// 是否有图片
        /// </summary>
        [Column("is_picture")]
        public int IsPicture { get; set; }

        /// <summary>
        /// 是否有语句语音
        /// </summary>
        [Column("is_envoice")]
        public int IsEnvoice { get; set; }

        /// <summary>
        /// 图片数据
        /// </summary>
        [Column("picture")]
        public byte[] Picture { get; set; }

        /// <summary>
        /// 单词排序
        /// </summary>
        [Column("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// 单词状态
        /// </summary>
        [Column("flag")]
        public int Flag { get; set; }
    }
}
