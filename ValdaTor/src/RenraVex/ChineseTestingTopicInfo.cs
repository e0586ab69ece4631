/*
 * Models one test question read from JSON. It carries ids linking the question to a book, chapter,
 * paper and knowledge point, plus a parent question id, type and grade. It also holds the question
 * text, picture, options, answer and analysis. "question_read" reuses ChapterExplainInfo, and
 * "question_detail" lists ChineseTestingTopicDetailInfo rows.
 */
using System.Collections.Generic;
using RenraVex;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseTestingTopicInfo
    {
        /// <summary>
        /// Each int here ignores JSON nulls, so a null parent_qid or paper_id reads as 0, the same
        /// value as an explicit 0.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }

        [JsonProperty("nid", NullValueHandling = NullValueHandling.Ignore)]
        public int NId { get; set; }

        [JsonProperty("paper_id", NullValueHandling = NullValueHandling.Ignore)]
        public int PaperId { get; set; }

        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int KnowledgeId { get; set; }

        [JsonProperty("knowledge_name")]
        public string KnowledgeName { get; set; }

        [JsonProperty("parent_qid", NullValueHandling = NullValueHandling.Ignore)]
        public int ParentQId { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        [JsonProperty("grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { get; set; }

        [JsonProperty("question_desc")]
        public string QuestionDesc { get; set; }

        /// <summary>
        /// Reuses ChapterExplainInfo, so each entry brings a "cn" sentence, a gravity flag and a
        /// "des" operations list.
        /// </summary>
        [JsonProperty("question_read")]
        public List<ChapterExplainInfo> QuestionRead { get; set; }

        [JsonProperty("question")]
        public string Question { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        /// <summary>
        /// Options arrive as a JSON array of strings, while Answer is a single string. Any matching
        /// of the answer against options happens outside this class.
        /// </summary>
        [JsonProperty("option")]
        public List<string> Option { get; set; }

        [JsonProperty("answer")]
        public string Answer { get; set; }

        [JsonProperty("analyze")]
        public string Analyze { get; set; }

        [JsonProperty("question_detail")]
        public List<ChineseTestingTopicDetailInfo> DetailList { get; set; }

        [JsonProperty("ligature_type", NullValueHandling = NullValueHandling.Ignore)]
        public int LigatureType { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }
    }
}
