/*
 * Describes one picture book album; the JSON "catid" becomes Id, alongside the title, book count,
 * grade text and icon.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class EnglishPictureBookAlbumInfo
    {
        [JsonProperty("catid")]
        public int Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("count")]
        public int Count { get; set; }
        [JsonProperty("grade_msg")]
        public string GradeMsg { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
    }
}
