using RenraVex;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 我的错题本题目信息
    /// </summary>
    public class SynchroTestingErrorBookTopicInfo
    {
        #region 记录信息

        // 题目Id
        [JsonProperty("qid", NullValueHandling = NullValueHandling.Ignore)]
        public int QuestionId { set; get; }

        // 时间戳
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long TopicTime { set; get; }

        // 回答班级列表信息
        [JsonProperty("reply")]
        public List<string> AnswerList { set; get; }

        // 教材Id
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { set; get; }

        // 页面单元Id
        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int TopUnitId { set; get; }

        // 课时单元Id
        [JsonProperty("sunitid", NullValueHandling = NullValueHandling.Ignore)]
        public int TwoUnitId { set; get; }

        // 单元单元Id
        [JsonProperty("listid", NullValueHandling = NullValueHandling.Ignore)]
        public int ThreeUnitId { set; get; }

        // 父题目Id
        [JsonProperty("parent_qid", NullValueHandling = NullValueHandling.Ignore)]
        public int ParentQId { set; get; }

        // 题目分数
        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { set; get; }

        // 题目类型
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int TopicType { set; get; }
        #endregion

        #region 题目信息

        // 题目描述
        [JsonProperty("question")]
        public string QuestionText { set; get; }

        // 题目朗读
        [JsonProperty("question_read")]
        public object QuestionRead { set; get; }

        // 题目朗读[字符串]
        public string QuestionReadText { set; get; }

        // 题目朗读列表
        public List<ChapterExplainInfo> QuestionReadList {  set; get; }

        // 题目描述
        [JsonProperty("question_desc")]
        public string QuestionDesc { set; get; }

        // 图片信息
        [JsonProperty("picture")]
        public string QuestionPicture { set; get; }

        // 图片链接
        [JsonProperty("question_img_arr")]
        public List<TestingQuestionImageInfo> QuestionImgList { set; get; }

        // 试题音频资源链接
        [JsonProperty("voiceid")]
        public string QuestionVoiceId { set; get; }

        // 选项一
        [JsonProperty("option1")]
        public string OptionOneText { set; get; }

        // 选项二
        [JsonProperty("option2")]
        public string OptionTwoText { set; get; }

        // 选项三
        [JsonProperty("option3")]
        public string OptionThreeText { set; get; }

        // 选项四
        [JsonProperty("option4")]
        public string OptionFourText { set; get; }

        // 答案信息
        [JsonProperty("answer")]
        public string AnswerText { set; get; }

        // 解析描述
        [JsonProperty("analyze")]
        public string AnalyzeText { set; get; }

        // 题目翻译
        [JsonProperty("translate")]
        public string TranslateText { set; get; }

        // 图片类型
        [JsonProperty("is_picture", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPicture { set; get; }

        // 音频开始时间
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { set; get; }

        // 音频结束时间
        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { set; get; }

        // 连线方式
        [JsonProperty("ligature_type", NullValueHandling = NullValueHandling.Ignore)]
        public int LigatureType { set; get; }

        // keywords列表
        [JsonProperty("option")]
        public List<string> OptionList { set; get; }

        // 音频链接
        [JsonProperty("voice_url")]
        public string VoiceUrl { set; get; }

        // 是否有音频
        [JsonProperty("is_listen", NullValueHandling = NullValueHandling.Ignore)]
        public int IsListen { set; get; }

        // 题目解析
        [JsonProperty("explain")]
        public string Explain { set; get; }

        // 解析图片列表
        [JsonProperty("explain_img_arr")]
        public List<TestingQuestionImageInfo> ExplainImageList { set; get; }

        // 选项显示类型
        [JsonProperty("option_show_type", NullValueHandling = NullValueHandling.Ignore)]
        public int OptionShowType { set; get; }

        // 中文行间距
        [JsonProperty("line_height", NullValueHandling = NullValueHandling.Ignore)]
        public int LineHeight { set; get; }

        // 题目难度
        [JsonProperty("rank",NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }

        // 标签
        [JsonProperty("remark")]
        public string Remark { set; get; }

        // 分类标签
        [JsonProperty("catname")]
        public string CatName { set; get; }

        // 阅读分级
        [JsonProperty("class_grade",NullValueHandling = NullValueHandling.Ignore)]
        public int ClassGrade { set; get; }

        // 分类标识
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int KnowledgeId { set; get; }

        // 考级Id
        [JsonProperty("paper_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PaperId { set; get; }

        // 关联题目Id
        [JsonProperty("relate_id", NullValueHandling = NullValueHandling.Ignore)]
        public int RelateId { set; get; }

        // 归属
        [JsonProperty("source")]
        public string Source { set; get; }

        // 来源类型
        [JsonProperty("sourcetype", NullValueHandling = NullValueHandling.Ignore)]
        public int SourceType { set; get; }

        // 分类名
        [JsonProperty("knowledge_name")]
        public string KnowledgeName { set; get; }

        // 扩展信息
        [JsonProperty("info")]
        public string Info { set; get; }

        // 题目级别
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { set; get; }

        // 课时分类标识
        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { set; get; }

        // 选项详情信息
        [JsonProperty("question_detail")]
        public List<ChineseTestingTopicDetailInfo> DetailList { set; get; }
        #endregion
    }
}
