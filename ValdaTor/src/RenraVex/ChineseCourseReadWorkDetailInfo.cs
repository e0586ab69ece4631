/*
 * Holds the full detail of one reading work: author, book, unit and chapter placement, and score.
 * It also carries audio links, counters, praise state, a ChineseCourseSentenceInfo sentence list
 * and a background image.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ChineseCourseReadWorkDetailInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// None of the int fields here carry NullValueHandling.Ignore, so the JSON must give
        /// numbers. Json.NET raises an error when one arrives as null, while a missing key simply
        /// leaves 0.
        /// </summary>
        [JsonProperty("user_id")]
        public int UserId { get; set; }
        [JsonProperty("user_name")]
        public string UserName { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("book_id")]
        public int BookId { get; set; }
        [JsonProperty("unit_id")]
        public int UnitId { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("book_name")]
        public string BookName { get; set; }
        /// <summary>
        /// TwoUnitId and TwoUnitName keep the raw key names; other types map the same keys to
        /// ChapterId and ChapterName.
        /// </summary>
        [JsonProperty("two_unit_id")]
        public int TwoUnitId { get; set; }
        [JsonProperty("two_unit_name")]
        public string TwoUnitName { get; set; }
        [JsonProperty("point")]
        public int Point { get; set; }
        [JsonProperty("mp3")]
        public string Mp3 { get; set; }
        [JsonProperty("praise_num")]
        public int PraiseNum { get; set; }
        [JsonProperty("play_num")]
        public int PlayNum { get; set; }
        [JsonProperty("comment_cnt")]
        public int CommentCnt { get; set; }
        [JsonProperty("voice")]
        public string Voice { get; set; }
        /// <summary>
        /// 是否点赞
        /// 0 未赞 1 已赞
        /// </summary>
        [JsonProperty("ispraised")]
        public int IsPraised { get; set; }
        [JsonProperty("sentence_list")]
        public List<ChineseCourseSentenceInfo> SentenceList { get; set; }
        [JsonProperty("back_image")]
        public string BackImage { get; set; }
    }
}
