/*
 * Describes one English picture book: id, English and Chinese titles, its album, grade text,
 * length, size, hits, a download link and an icon.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class EnglishPictureBookInfo
    {
        [JsonProperty("book_id")]
        public int Id { get; set; }
        [JsonProperty("title_en")]
        public string EnTitle { get; set; }
        [JsonProperty("title_cn")]
        public string CnTitle { get; set; }
        /// <summary>
        /// AlbumId reads the same "catid" key that EnglishPictureBookAlbumInfo maps to Id, which
        /// ties a book to its album.
        /// </summary>
        [JsonProperty("catid")]
        public int AlbumId { get; set; }
        [JsonProperty("grade_msg")]
        public string GradeMsg { get; set; }
        [JsonProperty("length")]
        public int Duration { get; set; }
        [JsonProperty("size")]
        public int FileSize { get; set; }
        [JsonProperty("hits")]
        public int Hits { get; set; }
        [JsonProperty("download")]
        public string Download { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
    }
}
