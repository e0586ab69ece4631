/*
 * Describes one recorded reading attempt: who made it, which book and chapter, the overall score,
 * like and play counts, and the per-sentence evaluation under sentenceinfoes. Json.NET builds a
 * three-level tree from it. This record holds a list of SpeakRecordTestResult sentences, and each
 * sentence holds a list of SpeakRecordTestResultDetail words.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// Watch the key mapping: top_unit_id fills UnitId and unit_id fills ChapterId, name fills
    /// BookName and title fills ChapterName, and isPraised is camelCase unlike the other keys.
    /// Every integer or long marked NullValueHandling.Ignore keeps 0 on a JSON null. dateline stays
    /// a raw long with no date conversion, and TestResult is null when sentenceinfoes is missing.
    /// </summary>
    public class SpeakRecordDetailInfo
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        [JsonProperty("id")]
        public string RecordId { set; get; }
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { set; get; }
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { set; get; }
        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { set; get; }
        /// <summary>
        /// 评测积分
        /// </summary>
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { set; get; }
        /// <summary>
        /// 是否已点赞
        /// </summary>
        [JsonProperty("isPraised", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPraised { set; get; }
        /// <summary>
        /// 是否支持逐句跟读：0否；1是
        /// </summary>
        [JsonProperty("is_kouyu", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnableSpoken { set; get; }
        /// <summary>
        /// 评测结果
        /// </summary>
        [JsonProperty("sentenceinfoes")]
        public List<SpeakRecordTestResult> TestResult { set; get; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        [JsonProperty("user_name")]
        public string UserName { set; get; }
        /// <summary>
        /// 用户头像
        /// </summary>
        [JsonProperty("icon")]
        public string UserIcon { set; get; }
        /// <summary>
        /// 图书ID
        /// </summary>
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { set; get; }
        /// <summary>
        /// 图书名称
        /// </summary>
        [JsonProperty("name")]
        public string BookName { set; get; }
        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty("title")]
        public string ChapterName { set; get; }
        /// <summary>
        /// 录音时间
        /// </summary>
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { set; get; }
        /// <summary>
        /// 播放次数
        /// </summary>
        [JsonProperty("play_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayNum { set; get; }
        /// <summary>
        /// 点赞数
        /// </summary>
        [JsonProperty("praise_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PraiseNum { set; get; }
    }
}
