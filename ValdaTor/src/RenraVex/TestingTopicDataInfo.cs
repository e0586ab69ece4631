using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenraVex
{
    // 题目数据信息
    public class TestingTopicDataInfo
    {
        #region 记录信息

        // 题目ID
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int Id { set; get; }

        // 学期标识
        [JsonProperty("term", NullValueHandling = NullValueHandling.Ignore)]
        public int Term { set; get; }

        // 单元识别
        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { set; get; }

        // 课时标识
        [JsonProperty("lessonid", NullValueHandling = NullValueHandling.Ignore)]
        public int LessonId { set; get; }

        // 音频链接
        [JsonProperty("voice_url")]
        public string VoiceUrl { set; get; }

        // 父题目Id
        [JsonProperty("parent_qid", NullValueHandling = NullValueHandling.Ignore)]
        public int ParentQId { set; get; }

        // 题目描述
        [JsonProperty("question_desc")]
        public string QuestionDesc { set; get; }

        // 题目朗读链接
        [JsonProperty("question_read")]
        public string QuestionRead { set; get; }

        // 题目信息描述
        [JsonProperty("question")]
        public string Question { set; get; }

        // 选项1
        [JsonProperty("option1")]
        public string Option1 { set; get; }

        // 选项2
        [JsonProperty("option2")]
        public string Option2 { set; get; }

        // 选项3
        [JsonProperty("option3")]
        public string Option3 { set; get; }

        // 选项4
        [JsonProperty("option4")]
        public string Option4 { set; get; }

        // 试题答案描述
        [JsonProperty("answer")]
        public string Answer { set; get; }

        // 试题解析
        [JsonProperty("analyze")]
        public string Analyze { set; get; }

        // 翻译描述
        [JsonProperty("translate")]
        public string Translate { set; get; }

        // 题目类型
        [JsonProperty("type",NullValueHandling = NullValueHandling.Ignore)]
        public int Type { set; get; }

        // 试题级别
        [JsonProperty("grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { set; get; }

        // 是否有听力数据
        [JsonProperty("is_listen", NullValueHandling = NullValueHandling.Ignore)]
        public int IsListen { set; get; }

        // Picture资源列表
        [JsonProperty("picture")]
        public string Picture { set; get; }

        // 图片类型(大小)
        [JsonProperty("is_picture", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPicture { set; get; }

        // 连线类型
        [JsonProperty("ligature_type", NullValueHandling = NullValueHandling.Ignore)]
        public int LigatureType { set; get; }

        // 问题选项
        [JsonProperty("option")]
        public List<string> OptionList { set; get; }

        // 解析信息
        [JsonProperty("info")]
        public string AnswerDescInfo { set; get; }

        // 分类标识
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int KnowledgeId { set; get; }

        // 分类名称
        [JsonProperty("catname", NullValueHandling = NullValueHandling.Ignore)]
        public string KnowledgeName { set; get; }

        // 音频id
        [JsonProperty("voiceid")]
        public string QuestionVoiceId { set; get; }

        // 音频开始时间
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { set; get; }

        // 音频结束时间
        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { set; get; }

        // 课件页面信息
        [JsonProperty("tapescript")]
        public string Tapescript { set; get; }

        // 主观题切换选项
        [JsonProperty("table_question")]
        public List<object> TableQuestion { set; get; }

        // 主观题页面
        [JsonProperty("table_html")]
        public string TableHtml { set; get; }
        #endregion
    }
}
