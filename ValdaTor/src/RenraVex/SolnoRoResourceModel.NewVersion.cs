using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 课程年级课程信息
    /// </summary>
    public class ChineseCourseGradeInfo
    {
        /// <summary>
        /// 分级编号
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int GradeId { set; get; }

        /// <summary>
        /// 分级名称
        /// </summary>
        [JsonProperty(PropertyName = "grade_name")]
        public string GradeName { set; get; }

        /// <summary>
        /// 课本列表
        /// </summary>
        [JsonProperty(PropertyName = "course_list")]
        public List<ChineseCourseInfo> CourseList { set; get; }
    }

    /// <summary>
    /// 课程年级课程信息
    /// </summary>
    public class MathsCourseGradeInfo
    {
        /// <summary>
        /// 分级编号
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int GradeId { set; get; }

        /// <summary>
        /// 分级名称
        /// </summary>
        [JsonProperty(PropertyName = "grade_name")]
        public string GradeName { set; get; }

        /// <summary>
        /// 课本列表
        /// </summary>
        [JsonProperty(PropertyName = "course_list")]
        public List<MathsCourseInfo> CourseList { set; get; }
    }

    /// <summary>
    /// 语文课程数据信息
    /// </summary>
    public class ChineseCourseInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "course_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseId { set; get; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty(PropertyName = "course_name")]
        public string CourseName { set; get; }

        /// <summary>
        /// 课程简称
        /// </summary>
        [JsonProperty(PropertyName = "course_short_name")]
        public string CourseShortName { set; get; }

        /// <summary>
        /// 学期名称
        /// </summary>
        [JsonProperty(PropertyName = "term_name")]
        public string TermName { set; get; }

        /// <summary>
        /// 分级编号
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { set; get; }

        /// <summary>
        /// SDK编号-可为空
        /// </summary>
        [JsonProperty(PropertyName = "sdk_bookid")]
        public string SDKId { set; get; }

        /// <summary>
        /// 课程图片
        /// </summary>
        [JsonProperty(PropertyName = "cover")]
        public string CourseImg { set; get; }

        /// <summary>
        /// 是否可语文伴读
        /// </summary>
        [JsonProperty(PropertyName = "is_read", NullValueHandling = NullValueHandling.Ignore)]
        public int IsRead { set; get; }

        /// <summary>
        /// 是否有听力
        /// </summary>
        [JsonProperty(PropertyName = "is_ting", NullValueHandling = NullValueHandling.Ignore)]
        public int IsTing { set; get; }
    }

    /// <summary>
    /// 数学课程数据信息
    /// </summary>
    public class MathsCourseInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "course_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseId { set; get; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty(PropertyName = "course_name")]
        public string CourseName { set; get; }

        /// <summary>
        /// 课程简称
        /// </summary>
        [JsonProperty(PropertyName = "course_short_name")]
        public string CourseShortName { set; get; }

        /// <summary>
        /// 出版社名称
        /// </summary>
        [JsonProperty(PropertyName = "shortname")]
        public string PressName { set; get; }

        /// <summary>
        /// 学期名称
        /// </summary>
        [JsonProperty(PropertyName = "term_name")]
        public string TermName { set; get; }

        /// <summary>
        /// 年级编号
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { set; get; }

        /// <summary>
        /// 出版社编号
        /// </summary>
        [JsonProperty(PropertyName = "press_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PressId { set; get; }

        /// <summary>
        /// 所属等级
        /// </summary>
        [JsonProperty(PropertyName = "class_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ProgramId { set; get; }

        /// <summary>
        /// 是否支持口算-0不支持1支持
        /// </summary>
        [JsonProperty(PropertyName = "is_kousuan", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOralArithmetic { set; get; }

        /// <summary>
        /// 口算单元编号
        /// </summary>
        [JsonProperty(PropertyName = "kousuan_book", NullValueHandling = NullValueHandling.Ignore)]
        public int OralArithmeticBook { set; get; }

        /// <summary>
        /// 课本所对应的"同步练习"等级Id
        /// </summary>
        [JsonProperty(PropertyName = "middle_classid", NullValueHandling = NullValueHandling.Ignore)]
        public int UpdateProgramId { set; get; }

        /// <summary>
        /// 是否支持单元考试 0-不支持 1-支持
        /// </summary>
        [JsonProperty(PropertyName = "is_exam", NullValueHandling = NullValueHandling.Ignore)]
        public int IsExam { set; get; }

        /// <summary>
        /// 课程Icon
        /// </summary>
        [JsonProperty(PropertyName = "ico")]
        public string CourseImage { set; get; }
    }

    /// <summary>
    /// 语文课程出版社数据信息
    /// </summary>
    public class ChineseCoursePressInfo
    {
        /// <summary>
        /// 出版社编号
        /// </summary>
        [JsonProperty(PropertyName = "press_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PressId { set; get; }

        /// <summary>
        /// 出版社名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string PressName { set; get; }

        /// <summary>
        /// 等级列表
        /// </summary>
        [JsonProperty(PropertyName = "grade_list")]
        public List<ChineseCourseGradeInfo> GradeList { set; get; }
    }

    /// <summary>
    /// 数学课程出版社数据信息
    /// </summary>
    public class MathsCoursePressInfo
    {
        /// <summary>
        /// 出版社编号
        /// </summary>
        [JsonProperty(PropertyName = "press_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PressId { set; get; }

        /// <summary>
        /// 出版社名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string PressName { set; get; }

        /// <summary>
        /// 等级列表
        /// </summary>
        [JsonProperty(PropertyName = "grade_list")]
        public List<MathsCourseGradeInfo> GradeList { set; get; }
    }

    /// <summary>
    /// 数学同步练习的练习日志详情 -记录项
    /// </summary>
    public class MathsSynchroPracticeLogItemInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id")]
        public int BookId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 章节编号
        /// </summary>
        [JsonProperty(PropertyName = "two_unit_id")]
        public int TwoUnitId { get; set; }

        /// <summary>
        /// 分数
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public int Point { get; set; }

        /// <summary>
        /// 同步难度
        /// </summary>
        [JsonProperty(PropertyName = "level")]
        public int Level { get; set; }

        /// <summary>
        /// 用时
        /// </summary>
        [JsonProperty(PropertyName = "used_time")]
        public int UsedTime { get; set; }

        /// <summary>
        /// 练习时间
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public long Timestamp { get; set; }

        /// <summary>
        /// 提交记录的题目数据
        /// </summary>
        [JsonProperty(PropertyName = "test_result")]
        public List<MathsSynchroPracticeLogTestInfo> TestResultList { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinishExam { get; set; }

        /// <summary>
        /// 是否进步
        /// </summary>
        public bool IsUpScore { get; set; }

        /// <summary>
        /// 超越速度的人的概率
        /// </summary>
        public int ExceedPercent { get; set; }
    }

    /// <summary>
    /// 数学同步练习的练习日志详情 -记录项 -题目记录信息
    /// </summary>
    public class MathsSynchroPracticeLogTestInfo
    {

        /// <summary>
        /// 题目编号
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int QuestionId { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public int QuestionType { get; set; }

        /// <summary>
        /// 题目分数
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public int QuestionPoint { get; set; }

        /// <summary>
        /// 知识点编号
        /// </summary>
        [JsonProperty(PropertyName = "catid")]
        public int KnowledgeId { get; set; }

        /// <summary>
        /// 耗时
        /// </summary>
        [JsonProperty(PropertyName = "used_time")]
        public int UsedTime { get; set; }

        /// <summary>
        /// 答题记录表
        /// </summary>
        [JsonProperty(PropertyName = "reply")]
        public List<string> AnswerList { get; set; }

        /// <summary>
        /// 题目子结构数量
        /// </summary>
        [JsonIgnore]
        public int QuestionSubCount { get; set; }
    }

    /// <summary>
    /// 数学  - 同步练习 - 三级练习详情数据
    /// </summary>
    public class MathsSynchroPracticeUnitDetailDataInfo
    {
        /// <summary>
        /// 同步普通难度练习列表
        /// </summary>
        [JsonProperty(PropertyName = "level1")]
        public MathsSynchroPracticeUnitDetailLevelInfo GeneralLevel { get; set; }

        /// <summary>
        /// 同步提升难度练习列表
        /// </summary>
        [JsonProperty(PropertyName = "level2")]
        public MathsSynchroPracticeUnitDetailLevelInfo ImproveLevel { get; set; }
    }

    /// <summary>
    /// 数学  - 同步练习 - 三级练习详情数据 -难度对象
    /// </summary>
    public class MathsSynchroPracticeUnitDetailLevelInfo
    {
        /// <summary>
        /// 练习人数
        /// </summary>
        [JsonProperty(PropertyName = "people_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PeopleNum { get; set; }

        /// <summary>
        /// 练习列表
        /// </summary>
        [JsonProperty(PropertyName = "latest_user")]
        public List<MathsSynchroPracticeUnitDetailUserInfo> LatestUserList { get; set; }
    }

    /// <summary>
    /// 数学  - 同步练习 - 三级练习详情数据 -难度对象 - 用户信息
    /// </summary>
    public class MathsSynchroPracticeUnitDetailUserInfo
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string UserIcon { get; set; }
    }

    /// <summary>
    /// 数学  - 同步练习 -单元数据
    /// </summary>
    public class MathSynchroPracticeUnitDataInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        /// <summary>
        /// 单元名称
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string UnitName { get; set; }

        /// <summary>
        /// 练习内容列表
        /// </summary>
        [JsonProperty(PropertyName = "child")]
        public List<MathSynchroPracticeUnitItemInfo> PracticeList { get; set; }
    }

    /// <summary>
    /// 数学  - 同步练习 -单元数据 -单元项
    /// </summary>
    public class MathSynchroPracticeUnitItemInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        /// <summary>
        /// 练习编号
        /// </summary>
        [JsonProperty(PropertyName = "two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TwoUnitId { get; set; }

        /// <summary>
        /// 练习名称
        /// </summary>
        [JsonProperty(PropertyName = "two_unit_name")]
        public string TwoUnitName { get; set; }

        /// <summary>
        /// 练习来源编号
        /// </summary>
        [JsonProperty(PropertyName = "fromid", NullValueHandling = NullValueHandling.Ignore)]
        public int FromId { get; set; }

        /// <summary>
        /// 练习水平
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }

        /// <summary>
        /// 练习一水平的分数
        /// </summary>
        [JsonProperty(PropertyName = "point1", NullValueHandling = NullValueHandling.Ignore)]
        public int Point1 { get; set; }

        /// <summary>
        /// 练习二水平的分数
        /// </summary>
        [JsonProperty(PropertyName = "point2", NullValueHandling = NullValueHandling.Ignore)]
        public int Point2 { get; set; }

        /// <summary>
        /// 练习当前水平的分数
        /// </summary>
        [JsonProperty(PropertyName = "point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }
    }

    /// <summary>
    /// 支付价格信息模型
    /// </summary>
    public class PayPriceInfo
    {
        /// <summary>
        /// 价格编号
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { set; get; }

        /// <summary>
        /// 展示名称
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { set; get; }

        /// <summary>
        /// 可用课程期限
        /// </summary>
        [JsonProperty(PropertyName = "months", NullValueHandling = NullValueHandling.Ignore)]
        public int Months { set; get; }

        /// <summary>
        /// 促销描述
        /// </summary>
        [JsonProperty(PropertyName = "summary")]
        public string Summary { set; get; }

        /// <summary>
        /// 课币数
        /// </summary>
        [JsonProperty(PropertyName = "solnoro_currency", NullValueHandling = NullValueHandling.Ignore)]
        public int SolnoroCurrency { set; get; }

        /// <summary>
        /// 价格
        /// </summary>
        [JsonProperty(PropertyName = "money", NullValueHandling = NullValueHandling.Ignore)]
        public double Money { set; get; }
    }

    /// <summary>
    /// 出版社信息数据
    /// </summary>
    public class PressInfo
    {
        /// <summary>
        /// 出版社编号
        /// </summary>
        [JsonProperty(PropertyName = "press_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PressId { set; get; }

        /// <summary>
        /// 出版社简称
        /// </summary>
        [JsonProperty(PropertyName = "shortname")]
        public string PressShortName { set; get; }

        /// <summary>
        /// 出版社名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string PressName { set; get; }

        /// <summary>
        /// 排序-用于排序的字段
        /// </summary>
        [JsonProperty(PropertyName = "rank", NullValueHandling = NullValueHandling.Ignore)]
        public int PressRank { set; get; }

        /// <summary>
        /// 标记-出版社在当前业务模块下是否可用
        /// </summary>
        [JsonProperty(PropertyName = "flag", NullValueHandling = NullValueHandling.Ignore)]
        public int PressFlag { set; get; }

        /// <summary>
        /// 出版社Icon
        /// </summary>
        public string PressImage { set; get; }

    }
}
