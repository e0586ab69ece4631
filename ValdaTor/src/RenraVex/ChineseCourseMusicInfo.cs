/*
 * Maps one background music entry with its id, title and "voice" string, as listed under
 * "back_music" in ChineseCourseReadContentDataInfo.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseMusicInfo
    {
        [JsonProperty("music_id")]
        public int MusicId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("voice")]
        public string Voice { get; set; }
    }
}
