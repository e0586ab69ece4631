/*
 * Describes the speaking-test payloads. SpeakingTestUnitDataInfo is a two-level catalogue: it
 * lists units, and each unit lists its chapters. A prepare record carries an audio URL and the
 * sentences for one chapter. Every int member ignores JSON nulls, so a null or missing number
 * reads as 0.
 */
namespace RenraVex
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class SpeakingTestPrepareDataInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopUnitId { get; set; }

        /// <summary>
        /// The wire key unit_id is stored as ChapterId, here and in SpeakingTestUnitChapterInfo.
        /// </summary>
        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }

        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }

        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }

        [JsonProperty("mp3")]
        public string AudioUrl { get; set; }

        [JsonProperty("lists")]
        public List<ChapterSentenceInfo> SentenceList { get; set; }
    }

    public class SpeakingTestUnitChapterInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopUnitId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }

        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }

        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }

        [JsonProperty("unit_title")]
        public string ChapterTitle { get; set; }

        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }

        /// <summary>
        /// The is_kouyu key is read into Type.
        /// </summary>
        [JsonProperty("is_kouyu", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }
    }

    public class SpeakingTestUnitDataInfo
    {
        [JsonProperty("unit_list")]
        public List<SpeakingTestUnitItemInfo> UnitList { get; set; }

        [JsonProperty("user_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int UserCnt { get; set; }

        [JsonProperty("comment_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentCnt { get; set; }
    }

    public class SpeakingTestUnitItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        /// <summary>
        /// Unlike the other two classes in this file, top_unit_id is mapped to UnitId here, so the
        /// same wire value appears under two property names.
        /// </summary>
        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("top_unit_title")]
        public string UnitTitle { get; set; }

        /// <summary>
        /// Null when child_list is absent; an empty JSON array gives an empty list.
        /// </summary>
        [JsonProperty("child_list")]
        public List<SpeakingTestUnitChapterInfo> ChapterList { get; set; }
    }
}
