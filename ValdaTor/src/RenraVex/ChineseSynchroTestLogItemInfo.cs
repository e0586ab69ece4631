/*
 * Records one synchro test attempt for a second-level unit: its ids, the point total, time used, a
 * long timestamp and per-question results. ChineseSynchroTestLogTestInfo holds each question's id,
 * type, points, knowledge id, time used and two answer lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseSynchroTestLogItemInfo
    {
        [JsonProperty("book_id")]
        public int BookId { get; set; }

        [JsonProperty("unit_id")]
        public int UnitId { get; set; }

        [JsonProperty("two_unit_id")]
        public int TwoUnitId { get; set; }

        [JsonProperty("point")]
        public int Point { get; set; }

        [JsonProperty("hid")]
        public string WordId { get; set; }

        [JsonProperty("used_time")]
        public int UsedTime { get; set; }

        [JsonProperty("time")]
        public long Timestamp { get; set; }

        [JsonProperty("test_result")]
        public List<ChineseSynchroTestLogTestInfo> TestResultList { get; set; }

        /// <summary>
        /// IsFinishExam, IsUpScore and ExceedPercent have no attribute, so Newtonsoft.Json writes
        /// and reads them under their own property names rather than snake_case keys.
        /// </summary>
        public bool IsFinishExam { get; set; }

        public bool IsUpScore { get; set; }

        public int ExceedPercent { get; set; }
    }

    public class ChineseSynchroTestLogTestInfo
    {
        [JsonProperty("id")]
        public int QuestionId { get; set; }

        [JsonProperty("type")]
        public int QuestionType { get; set; }

        [JsonProperty("point")]
        public int QuestionPoint { get; set; }

        [JsonProperty("catid")]
        public int KnowledgeId { get; set; }

        [JsonProperty("used_time")]
        public int UsedTime { get; set; }

        [JsonProperty("reply")]
        public List<string> AnswerList { get; set; }

        [JsonProperty("reply2")]
        public List<string> AnswerList2 { get; set; }

        /// <summary>
        /// JsonIgnore keeps QuestionSubCount out of both serialization and deserialization. It only
        /// holds what code sets in memory.
        /// </summary>
        [JsonIgnore]
        public int QuestionSubCount { get; set; }
    }
}
