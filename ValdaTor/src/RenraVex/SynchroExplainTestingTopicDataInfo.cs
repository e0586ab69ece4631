/*
 * Models a practice topic and its questions as Json.NET reads them.
 * SynchroExplainTestingTopicDataInfo holds the topic id, title and rank plus exam_list, a flat
 * list of MathsTestingTopicInfo questions. Child questions point back to a parent through
 * parent_qid rather than being nested. Each question can reference images through
 * TestingQuestionImageInfo for both its stem and its explanation. Integer keys marked
 * NullValueHandling.Ignore stay 0 on a JSON null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// ExamList is null when exam_list is absent, so check it before iterating.
    /// </summary>
    public class SynchroExplainTestingTopicDataInfo
    {
        /// <summary>
        /// 题目ID
        /// </summary>
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int Id { set; get; }
        /// <summary>
        /// 题目标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { set; get; }
        /// <summary>
        /// rank stays 0 on null or absence, and no sorting by it happens here.
        /// </summary>
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }
        /// <summary>
        /// 题目组（含材料）
        /// </summary>
        [JsonProperty("exam_list")]
        public List<MathsTestingTopicInfo> ExamList { set; get; }
    }

    /// <summary>
    /// Each question holds its stem, options, answer, analysis, media, and book and chapter
    /// location. ParentQId reads 0 whether the JSON sends 0, null or no key, so a parent link of 0
    /// is ambiguous.
    /// </summary>
    public class MathsTestingTopicInfo
    {
        /// <summary>
        /// 题目ID
        /// </summary>
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int Id { set; get; }
        /// <summary>
        /// nid and news_id are two more integers kept beside id, and none is derived from another.
        /// </summary>
        [JsonProperty("nid",NullValueHandling = NullValueHandling.Ignore)]
        public int NId { set; get; }
        /// <summary>
        /// news_id stays 0 when null or absent.
        /// </summary>
        [JsonProperty("news_id", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsId { set; get; }
        /// <summary>
        /// 知识点ID
        /// </summary>
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int KnowledgeId { set; get; }
        /// <summary>
        /// 父级题目ID
        /// </summary>
        [JsonProperty("parent_qid", NullValueHandling = NullValueHandling.Ignore)]
        public int ParentQId { set; get; }
        /// <summary>
        /// 题目描述
        /// </summary>
        [JsonProperty("question_desc")]
        public string QuestionDesc { set; get; }
        /// <summary>
        /// 题意朗读文件
        /// </summary>
        [JsonProperty("question_read")]
        public string QuestionRead { set; get; }
        /// <summary>
        /// 题目题干
        /// </summary>
        [JsonProperty("question")]
        public string Question { set; get; }
        /// <summary>
        /// 题目图片列表（含宽高）
        /// </summary>
        [JsonProperty("question_img_arr")]
        public List<TestingQuestionImageInfo> QuestionImgList { set; get; }
        /// <summary>
        /// 题目配图
        /// </summary>
        [JsonProperty("picture")]
        public string Picture { set; get; }
        /// <summary>
        /// 题目选项
        /// </summary>
        [JsonProperty("option1")]
        public string Option1 { set; get; }
        /// <summary>
        /// option2 through option4 are separate strings beside option1, while the option key below
        /// carries a list as well. The two forms are filled independently, so either one may be
        /// empty.
        /// </summary>
        [JsonProperty("option2")]
        public string Option2 { set; get; }
        [JsonProperty("option3")]
        public string Option3 { set; get; }
        [JsonProperty("option4")]
        public string Option4 { set; get; }
        /// <summary>
        /// 题目答案
        /// </summary>
        [JsonProperty("answer")]
        public string Answer { set; get; }
        /// <summary>
        /// 题目解析
        /// </summary>
        [JsonProperty("analyze")]
        public string Analyze { set; get; }
        /// <summary>
        /// 题目参考译文
        /// </summary>
        [JsonProperty("translate")]
        public string Translate { set; get; }
        /// <summary>
        /// 年级
        /// </summary>
        [JsonProperty("grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { set; get; }
        /// <summary>
        /// 题目类型
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { set; get; }
        /// <summary>
        /// 题目音频路径
        /// </summary>
        [JsonProperty("voice_url")]
        public string VoiceUrl { set; get; }
        /// <summary>
        /// 是否是听力题：0否；1是
        /// </summary>
        [JsonProperty("is_listen", NullValueHandling = NullValueHandling.Ignore)]
        public int IsListen { set; get; }
        /// <summary>
        /// 试题ID
        /// </summary>
        [JsonProperty("paper_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PaperId { set; get; }
        /// <summary>
        /// 同源试题ID
        /// </summary>
        [JsonProperty("relate_id", NullValueHandling = NullValueHandling.Ignore)]
        public int RelateId { set; get; }
        /// <summary>
        /// source is a string and sourcetype is an integer, each read on its own.
        /// </summary>
        [JsonProperty("source")]
        public string Source { set; get; }
        [JsonProperty("sourcetype",NullValueHandling = NullValueHandling.Ignore)]
        public int SourceType { set; get; }
        /// <summary>
        /// explain text and the explain_img_arr images pair up the same way question and
        /// question_img_arr do, and any of them may be null.
        /// </summary>
        [JsonProperty("explain")]
        public string Explain { set; get; }
        /// <summary>
        /// Each image entry brings url, width and height, and width and height read 0 when missing.
        /// </summary>
        [JsonProperty("explain_img_arr")]
        public List<TestingQuestionImageInfo> ExplainImageList { set; get; }
        /// <summary>
        /// 选项显示方式（0横排，1竖排）
        /// </summary>
        [JsonProperty("option_show_type", NullValueHandling = NullValueHandling.Ignore)]
        public int OptionShowType { set; get; }
        /// <summary>
        /// line_height is an integer that reads 0 on null, with no conversion or unit applied here.
        /// </summary>
        [JsonProperty("line_height", NullValueHandling = NullValueHandling.Ignore)]
        public int LineHeight { set; get; }
        /// <summary>
        /// A question's rank is separate from the topic's rank.
        /// </summary>
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }
        [JsonProperty("remark")]
        public string Remark { set; get; }
        /// <summary>
        /// 是否是图片：0否；1是
        /// </summary>
        [JsonProperty("is_picture", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPicture { set; get; }
        /// <summary>
        /// voiceid, start and end are integers that fall to 0 on null. Nothing here checks that end
        /// is not below start.
        /// </summary>
        [JsonProperty("voiceid", NullValueHandling = NullValueHandling.Ignore)]
        public int VoiceId { set; get; }
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { set; get; }
        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { set; get; }
        /// <summary>
        /// ligature_type is an integer flag that defaults to 0 on null.
        /// </summary>
        [JsonProperty("ligature_type", NullValueHandling = NullValueHandling.Ignore)]
        public int LigatureType { set; get; }
        /// <summary>
        /// 选项数组
        /// </summary>
        [JsonProperty("option")]
        public List<string> Option { set; get; }
        /// <summary>
        /// knowledge_name is a string beside catid (KnowledgeId), and the two are never checked
        /// against each other.
        /// </summary>
        [JsonProperty("knowledge_name")]
        public string KnowledgeName { set; get; }
        /// <summary>
        /// 信息
        /// </summary>
        [JsonProperty("info")]
        public string Info { set; get; }
        /// <summary>
        /// 难度级别
        /// </summary>
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { set; get; }
        /// <summary>
        /// 书籍ID
        /// </summary>
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { set; get; }
        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { set; get; }
    }
}
