/*
 * Names one picture book type by id, title and icon; a null id is skipped and leaves TypeId at 0.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class EnglishPictureBookTypeInfo
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int TypeId { get; set; }
        [JsonProperty("title")]
        public string TypeName { get; set; }
        [JsonProperty("icon")]
        public string TypeIcon { get; set; }
    }
}
