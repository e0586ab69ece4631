/*
 * Holds one question's result in a listening exam log: question id, type and point from "id",
 * "type" and "point".
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ListenExamLogTestInfo
    {
        [JsonProperty("id")]
        public int QuestionId { get; set; }
        [JsonProperty("type")]
        public int QuestionType { get; set; }
        [JsonProperty("point")]
        public int QuestionPoint { get; set; }
    }
}
