/*
 * Describes one listening question: ids for the item, its audio and its voice content, plus type
 * text and question text. It also holds up to four option texts, the answer and analysis, a
 * numeric type, a multi flag, start and end values, and an English sentence.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ListenExamTopicInfo
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }
        [JsonProperty("audioid", NullValueHandling = NullValueHandling.Ignore)]
        public int AudioId { get; set; }
        /// <summary>
        /// The JSON "voiceid" key feeds ContentId.
        /// </summary>
        [JsonProperty("voiceid", NullValueHandling = NullValueHandling.Ignore)]
        public int ContentId { get; set; }
        [JsonProperty("description")]
        public string TypeText { get; set; }
        [JsonProperty("question")]
        public string QuestionText { get; set; }
        /// <summary>
        /// Each option is its own string property, so a question holds at most four options; an
        /// unused one stays null.
        /// </summary>
        [JsonProperty("option1")]
        public string OptionOneText { get; set; }
        [JsonProperty("option2")]
        public string OptionTwoText { get; set; }
        [JsonProperty("option3")]
        public string OptionThreeText { get; set; }
        [JsonProperty("option4")]
        public string OptionFourText { get; set; }
        [JsonProperty("answer")]
        public string AnswerText { get; set; }
        [JsonProperty("analyze")]
        public string AnalyzeText { get; set; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int TypeId { get; set; }
        /// <summary>
        /// IsMore, Start and End, like the other int fields, read a JSON null as 0.
        /// </summary>
        [JsonProperty("is_more", NullValueHandling = NullValueHandling.Ignore)]
        public int IsMore { get; set; }
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int Start { get; set; }
        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int End { get; set; }
        [JsonProperty("en")]
        public string ENSentence { get; set; }
    }
}
