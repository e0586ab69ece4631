/*
 * Holds the reading content of one chapter: book, unit and chapter ids and names, an MP3 URL, a
 * pinyin type, the timed sentence list, background music and a background image. The keys "title",
 * "two_unit_id" and "two_unit_name" map to UnitName, ChapterId and ChapterName, so the C# names
 * differ from the wire keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadContentDataInfo
    {
        [JsonProperty("book_id")]
        public int BookId { get; set; }

        [JsonProperty("book_name")]
        public string BookName { get; set; }

        [JsonProperty("unit_id")]
        public int UnitId { get; set; }

        [JsonProperty("title")]
        public string UnitName { get; set; }

        /// <summary>
        /// This reads the same "two_unit_id" key that ChineseCourseReadItemInfo reads into
        /// TwoUnitId.
        /// </summary>
        [JsonProperty("two_unit_id")]
        public int ChapterId { get; set; }

        [JsonProperty("two_unit_name")]
        public string ChapterName { get; set; }

        [JsonProperty("mp3url")]
        public string Mp3Url { get; set; }

        [JsonProperty("pinyin_type")]
        public int PinYinType { get; set; }

        [JsonProperty("sentence_list")]
        public IList<ChineseCourseSentenceInfo> SentenceList { get; set; }

        [JsonProperty("back_music")]
        public IList<ChineseCourseMusicInfo> MusicList { get; set; }

        [JsonProperty("back_image")]
        public string BackImage { get; set; }
    }
}
