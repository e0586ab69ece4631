/*
 * Plain data models that Newtonsoft.Json fills from snake_case JSON keys named in each
 * JsonProperty attribute. CourseDataInfo nests a list of CourseInfo, and CourseUnitDataInfo nests
 * a list of CourseUnitInfo. Several keys map to differently named properties: in CourseMyWorkInfo,
 * top_unit_id and top_unit_name go to UnitId and UnitName, while unit_id and unit_name go to
 * ChapterId and ChapterName. Most numeric properties carry NullValueHandling.Ignore, so a JSON
 * null leaves their default of 0 instead of failing the conversion to int or long. TimeString is
 * JsonIgnore, so it is never read from or written to JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 教材课本基础数据模型
    /// </summary>
    public class CourseInfo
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
        /// 考试类型
        /// 4-四级
        /// 6-六级
        /// </summary>
        [JsonProperty(PropertyName = "is_test", NullValueHandling = NullValueHandling.Ignore)]
        public int TestType { set; get; }

        /// <summary>
        /// 版本
        /// </summary>
        [JsonProperty(PropertyName = "version", NullValueHandling = NullValueHandling.Ignore)]
        public int Version { set; get; }

        /// <summary>
        /// 图片
        /// </summary>
        [JsonProperty(PropertyName = "ico")]
        public string CourseImage { set; get; }

        /// <summary>
        /// 资源地址(RAR)
        /// </summary>
        [JsonProperty(PropertyName = "download_url")]
        public string DownloadUrl { set; get; }

        /// <summary>
        /// 是否启用背句子
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_bjz", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnableReciteSentence { set; get; }

        /// <summary>
        /// 短名称
        /// </summary>
        [JsonProperty(PropertyName = "shortname")]
        public string ShortName { set; get; }

        /// <summary>
        /// 0-人工智能
        /// 1-科大讯飞
        /// 3-我说我听
        /// </summary>
        [JsonProperty(PropertyName = "sdk_type", NullValueHandling = NullValueHandling.Ignore)]
        public int SDKType { set; get; }

        /// <summary>
        /// 是否有点读
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_diandu", NullValueHandling = NullValueHandling.Ignore)]
        public int IsDianDu { set; get; }

        /// <summary>
        /// 是否启用旧口语
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_oldkouyu", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOldKouYu { set; get; }

        /// <summary>
        /// 是否有口语练习
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_oral", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOral { set; get; }
           
        /// <summary>
        /// 是否有单元考试
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_exam", NullValueHandling = NullValueHandling.Ignore)]
        public int IsExam { set; get; }

        /// <summary>
        /// 是否启用旧听力
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_oldbdc", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOldBDC { set; get; }

        /// <summary>
        /// 是否开启宝典朗读-听力
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_bdc", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBDC { set; get; }

        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty(PropertyName = "sort_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SortId { set; get; }

        /// <summary>
        /// 等级编号
        /// </summary>
        [JsonProperty(PropertyName = "class_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ClassId { set; get; }

        /// <summary>
        /// 水平
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { set; get; }

        /// <summary>
        /// 时间戳
        /// </summary>
        [JsonProperty(PropertyName = "time", NullValueHandling = NullValueHandling.Ignore)]
        public long Timestamp { set; get; }

        /// <summary>
        /// Course price, read from the "price" key as a whole int, unlike PayPriceInfo.Money, which
        /// is a double. With NullValueHandling.Ignore, a JSON null or a missing key both leave
        /// Price at 0, so 0 cannot tell an absent price from a zero price.
        /// </summary>
        [JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
        public int Price { set; get; }

        /// <summary>
        /// 科大讯飞标识
        /// </summary>
        [JsonProperty(PropertyName = "sdk_bookid")]
        public string SDKBookId { set; get; }

        /// <summary>
        /// 科大讯飞新标识
        /// </summary>
        [JsonProperty(PropertyName = "sdk_newbookid")]
        public string SDKNewBookId { set; get; }

        /// <summary>
        /// 是否启用旧听力
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_oldting", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOldTing { set; get; }

        /// <summary>
        /// 是否启用新听力模式
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_newting", NullValueHandling = NullValueHandling.Ignore)]
        public int IsNewTing { set; get; }

        /// <summary>
        /// 是否启用配音由
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_peiyin", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPeiYin { set; get; }


        /// <summary>
        /// 课本类型编号
        /// </summary>
        [JsonProperty(PropertyName = "type_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseBookId { set; get; }

        /// <summary>
        /// 课本类型名称
        /// </summary>
        [JsonProperty(PropertyName = "type_name")]
        public string CourseBookName { set; get; }
    }

    /// <summary>
    /// 课程数据集合
    /// </summary>
    public class CourseDataInfo
    {
        /// <summary>
        /// 课程分级编号
        /// </summary>
        [JsonProperty(PropertyName = "type_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GradeId { set; get; }

        /// <summary>
        /// 课程分级名称
        /// </summary>
        [JsonProperty(PropertyName = "type_name")]
        public string GradeName { set; get; }

        /// <summary>
        /// 出版社编号
        /// </summary>
        [JsonProperty(PropertyName = "press_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PressId { set; get; }

        /// <summary>
        /// 课程列表
        /// </summary>
        [JsonProperty(PropertyName = "course_list")]
        public List<CourseInfo> CourseList { set; get; }
    }



    /// <summary>
    /// 课程单元汇总 -单元对应的错题
    /// </summary>
    public class CourseMyWorkInfo
    {
        /// <summary>
        /// 课本名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string CourseName { set; get; }

        /// <summary>
        /// 日期-电信时间戳
        /// </summary>
        [JsonProperty(PropertyName = "dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { set; get; }

        /// <summary>
        /// 时间字符串描述
        /// </summary>
        [JsonIgnore]
        public string TimeString { set; get; }

        /// <summary>
        /// 记录编号
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string RecordId { set; get; }

        /// <summary>
        /// 用户编号
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { set; get; }

        /// <summary>
        /// 课本编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { set; get; }

        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { set; get; }

        /// <summary>
        /// 章节编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { set; get; }

        /// <summary>
        /// 单元名称
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_name")]
        public string UnitName { set; get; }

        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty(PropertyName = "unit_name")]
        public string ChapterName { set; get; }

        /// <summary>
        /// 分数
        /// </summary>
        [JsonProperty(PropertyName = "score", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { set; get; }
    }

    /// <summary>
    /// 课程汇报
    /// </summary>
    public class CourseReportInfo
    {
        /// <summary>
        /// 同步练习总分
        /// </summary>
        [JsonProperty(PropertyName = "syn_point", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncPoint { set; get; }

        /// <summary>
        /// 同步练习--及格数量
        /// </summary>
        [JsonProperty(PropertyName = "syn_pass", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncPass { set; get; }

        /// <summary>
        /// 口语练习总分
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_point", NullValueHandling = NullValueHandling.Ignore)]
        public int SpeakingPoint { set; get; }

        /// <summary>
        /// 口语练习--及格数量
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_pass", NullValueHandling = NullValueHandling.Ignore)]
        public int SpeakingPass { set; get; }

        /// <summary>
        /// 获取的金币数
        /// </summary>
        [JsonProperty(PropertyName = "news_sign", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsSign { set; get; }

        /// <summary>
        /// 课程累计用时
        /// </summary>
        [JsonProperty(PropertyName = "used_time_all", NullValueHandling = NullValueHandling.Ignore)]
        public int UsedTimeAll { set; get; }

        /// <summary>
        /// 平均'分数
        /// </summary>
        [JsonProperty(PropertyName = "avg_point", NullValueHandling = NullValueHandling.Ignore)]
        public int AvgPoint { set; get; }

        /// <summary>
        /// 距离获得的金币数
        /// </summary>
        [JsonProperty(PropertyName = "news_gold", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsGold { set; get; }

        /// <summary>
        /// 击败班级人数百分比
        /// </summary>
        [JsonProperty(PropertyName = "rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }

        /// <summary>
        /// 同步练习已完成练习数量
        /// </summary>
        [JsonProperty(PropertyName = "syn_exam_num", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncExamNum { set; get; }

        /// <summary>
        /// 口语练习已完成练习数量
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_exam_num", NullValueHandling = NullValueHandling.Ignore)]
        public int SpeakingExamNum { set; get; }

        /// <summary>
        /// 获取金币数所需要的要求分数
        /// </summary>
        [JsonProperty(PropertyName = "news_sign_con", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsSignCondition { set; get; }
    }

    /// <summary>
    /// 课程考试 --  进度分数信息
    /// </summary>
    public class CourseTestScoreProgressInfo
    {
        /// <summary>
        /// 同步练习-完成度-分数
        /// </summary>
        [JsonProperty(PropertyName = "syn_point", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncPoint { set; get; }

        /// <summary>
        /// 同步练习-完成度-及格数量
        /// </summary>
        [JsonProperty(PropertyName = "syn_pass", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncPass { set; get; }

        /// <summary>
        /// 口语练习-完成度-分数
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_point", NullValueHandling = NullValueHandling.Ignore)]
        public int KouYuPoint { set; get; }

        /// <summary>
        /// 口语练习-完成度-及格数量
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_pass", NullValueHandling = NullValueHandling.Ignore)]
        public int KouYuPass { set; get; }

        /// <summary>
        /// 同步练习总局数
        /// </summary>
        [JsonProperty(PropertyName = "syn_exam_num", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncExamNum { set; get; }

        /// <summary>
        /// 口语练习总局数
        /// </summary>
        [JsonProperty(PropertyName = "kouyu_exam_num", NullValueHandling = NullValueHandling.Ignore)]
        public int KouYuExamNum { set; get; }
    }

    /// <summary>
    /// 课程单元章节数据
    /// </summary>
    public class CourseUnitChapterInfo : Caliburn.Micro.PropertyChangedBase
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { set; get; }

        /// <summary>
        /// 章节编号
        /// </summary>
        [JsonProperty(PropertyName = "txt_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { set; get; }

        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string ChapterName { set; get; }

        /// <summary>
        /// 章节简称
        /// </summary>
        [JsonProperty(PropertyName = "sub_title")]
        public string ChapterShortName { set; get; }

        /// <summary>
        /// 录音地址
        /// </summary>
        [JsonProperty(PropertyName = "voice_url")]
        public string AudioUrl { set; get; }

        /// <summary>
        /// 测试次数
        /// </summary>
        [JsonProperty(PropertyName = "hits", NullValueHandling = NullValueHandling.Ignore)]
        public int Hits { set; get; }

        /// <summary>
        /// 完成度
        /// </summary>
        [JsonProperty(PropertyName = "point", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { set; get; }
    }

    /// <summary>
    /// 课程单元数据
    /// </summary>
    public class CourseUnitDataInfo
    {
        /// <summary>
        /// 课程编号
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseId { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string CourseName { set; get; }


        /// <summary>
        /// 课程所属出现社
        /// </summary>
        [JsonProperty(PropertyName = "shortname")]
        public string PressName { set; get; }

        /// <summary>
        /// 课程所属出版社 -- 简称
        /// </summary>
        [JsonProperty(PropertyName = "press_shortname")]
        public string PressShortName { set; get; }

        /// <summary>
        /// 课程图片
        /// </summary>
        [JsonProperty(PropertyName = "ico")]
        public string CourseImage { set; get; }

        /// <summary>
        /// 课程年限
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int GradeId { set; get; }

        /// <summary>
        /// 是否启动听力
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_ting", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnableTing { set; get; }

        /// <summary>
        /// 是否启动口语
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_kouyu", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnableKouYu { set; get; }

        /// <summary>
        /// 是否启用背句子
        /// 0-不启用
        /// 1-启用
        /// </summary>
        [JsonProperty(PropertyName = "is_bjz", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnableReciteSentence { set; get; }

        /// <summary>
        /// 章节总数
        /// </summary>
        [JsonProperty(PropertyName = "txt_total", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterTotal { set; get; }

        /// <summary>
        /// 单元列表
        /// </summary>
        [JsonProperty(PropertyName = "unitInfo")]
        public List<CourseUnitInfo> UnitList { set; get; }

        /// <summary>
        /// 动态数据
        /// </summary>
        [JsonProperty(PropertyName = "dynamic_info")]
        public List<string> DynamicList { set; get; }
    }

    /// <summary>
    /// 课程单元信息
    /// </summary>
    public class CourseUnitInfo
    {
        /// <summary>
        /// 单元编号
        /// </summary>
        [JsonProperty(PropertyName = "unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { set; get; }

        /// <summary>
        /// 分数
        /// </summary>
        [JsonProperty(PropertyName = "score", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { set; get; }
    }

    /// <summary>
    /// 富文本操做的数据模型
    /// </summary>
    public class ExplainOperateInfo
    {
        /// <summary>
        /// 操作起始下标
        /// </summary>
        [JsonProperty(PropertyName = "start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartPosition { set; get; }

        /// <summary>
        /// 操作长度
        /// </summary>
        [JsonProperty(PropertyName = "len", NullValueHandling = NullValueHandling.Ignore)]
        public int OperateLength { set; get; }

        /// <summary>
        /// 是否加粗
        /// </summary>
        [JsonProperty(PropertyName = "bold", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBold { set; get; }

        /// <summary>
        /// 是否进行下划线
        /// </summary>
        [JsonProperty(PropertyName = "underline", NullValueHandling = NullValueHandling.Ignore)]
        public int IsUnderLine { set; get; }

        /// <summary>
        /// 颜色
        /// </summary>
        [JsonProperty(PropertyName = "color")]
        public string TextColor { set; get; }
    }

    /// <summary>
    /// 等级信息模型
    /// </summary>
    public class GradeInfo
    {
        /// <summary>
        /// 课程分级
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int GradeId { set; get; }

        /// <summary>
        /// 课程分级名称
        /// </summary>
        [JsonProperty(PropertyName = "class_name")]
        public string GradeName { set; get; }
    }
}
