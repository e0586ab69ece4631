/*
 * Holds an image URL and its width and height as doubles. Url has no JsonProperty, so it maps to a
 * key named "Url", and null sizes stay 0.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ContentImageInfo
    {
        public string Url { get; set; }

        [JsonProperty("width", NullValueHandling = NullValueHandling.Ignore)]
        public double Width { get; set; }

        [JsonProperty("height", NullValueHandling = NullValueHandling.Ignore)]
        public double Height { get; set; }
    }
}
