/*
 * Image URL with width and height as doubles that stay 0 when null or missing, so computing an
 * aspect ratio needs a zero check.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class TestingQuestionImageInfo
    {
        [JsonProperty("url")]
        public string Url { set; get; }
        [JsonProperty("width", NullValueHandling = NullValueHandling.Ignore)]
        public double Width { set; get; }
        [JsonProperty("height", NullValueHandling = NullValueHandling.Ignore)]
        public double Height { set; get; }
    }
}
