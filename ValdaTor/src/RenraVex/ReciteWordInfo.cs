/*
 * Holds the JSON shapes exchanged for word recitation: word records read from the server, a
 * wrapper that groups those records by unit, a summary of a finished session, and the log sent
 * back after practice. Json.NET maps each JsonProperty key onto a property, so C# names and wire
 * keys often differ, and a key absent from the payload leaves its property at 0 or null.
 * ReciteWordNewWordDataInfo nests a list of ReciteWordBookWordInfo. ReciteWordSubmitLogInfo nests
 * a list of ReciteWordResultLogInfo, whose wid, word, level and error_type keys match those of the
 * word record.
 */
namespace RenraVex
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// One word entry as delivered in a word list. Every int field uses NullValueHandling.Ignore,
    /// so a JSON null for it is skipped on reading and the field keeps 0 instead of making
    /// deserialization fail; on writing the setting changes nothing, because an int is never null.
    /// </summary>
    public class ReciteWordBookWordInfo
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("wid", NullValueHandling = NullValueHandling.Ignore)]
        public int WordId { get; set; }

        [JsonProperty("word")]
        public string Word { get; set; }

        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }

        [JsonProperty("error_type", NullValueHandling = NullValueHandling.Ignore)]
        public int ErrorType { get; set; }

        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("sectionid", NullValueHandling = NullValueHandling.Ignore)]
        public int SectionId { get; set; }

        [JsonProperty("partid", NullValueHandling = NullValueHandling.Ignore)]
        public int PartId { get; set; }

        [JsonProperty("word_standard")]
        public string WordStandard { get; set; }

        [JsonProperty("letterspell")]
        public string LetterSpell { get; set; }

        /// <summary>
        /// The wire key is abstract, not meaning. Renaming the property is harmless, but editing
        /// the attribute string breaks the binding.
        /// </summary>
        [JsonProperty("abstract")]
        public string Meaning { get; set; }

        [JsonProperty("uk")]
        public string UK { get; set; }

        [JsonProperty("us")]
        public string US { get; set; }

        /// <summary>
        /// voice1 and voice2 are tied to UKVoice and USVoice only by these attribute strings, so
        /// swapping the strings swaps the two audio fields with no error raised.
        /// </summary>
        [JsonProperty("voice1")]
        public string UKVoice { get; set; }

        [JsonProperty("voice2")]
        public string USVoice { get; set; }

        [JsonProperty("en")]
        public string ENSentence { get; set; }

        [JsonProperty("cn")]
        public string CNSentence { get; set; }

        [JsonProperty("envoice")]
        public string SentenceVoice { get; set; }

        [JsonProperty("is_spell", NullValueHandling = NullValueHandling.Ignore)]
        public int IsSpell { get; set; }

        [JsonProperty("is_black", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBlack { get; set; }

        [JsonProperty("is_attach", NullValueHandling = NullValueHandling.Ignore)]
        public int IsAttach { get; set; }

        [JsonProperty("is_picture", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPicture { get; set; }

        [JsonProperty("is_envoice", NullValueHandling = NullValueHandling.Ignore)]
        public int IsEnvoice { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { get; set; }

        [JsonProperty("flag", NullValueHandling = NullValueHandling.Ignore)]
        public int Flag { get; set; }

        /// <summary>
        /// Declared as long, so a created_time value beyond the int range still reads without
        /// overflow.
        /// </summary>
        [JsonProperty("created_time", NullValueHandling = NullValueHandling.Ignore)]
        public long CreateTime { get; set; }
    }

    /// <summary>
    /// Groups the words of one unit. WordList is null when words_arr is missing, so callers must
    /// check it before iterating; an empty JSON array gives an empty list.
    /// </summary>
    public class ReciteWordNewWordDataInfo
    {
        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("unit_name")]
        public string UnitName { get; set; }

        [JsonProperty("words_arr")]
        public List<ReciteWordBookWordInfo> WordList { get; set; }
    }

    /// <summary>
    /// Summary returned after a session. The wire keys sid, practice_num and per land in LogId,
    /// Count and Percent, so searching for the wire names will not find these properties.
    /// </summary>
    public class ReciteWordResultInfo
    {
        [JsonProperty("sid")]
        public string LogId { get; set; }

        [JsonProperty("practice_num", NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }

        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { get; set; }

        [JsonProperty("per", NullValueHandling = NullValueHandling.Ignore)]
        public int Percent { get; set; }
    }

    /// <summary>
    /// No member here ignores nulls, so a JSON null in any int key makes Json.NET throw when
    /// reading. On writing, every key is emitted, zeros included.
    /// </summary>
    public class ReciteWordResultLogInfo
    {
        [JsonProperty("wid")]
        public int WordId { get; set; }

        [JsonProperty("word")]
        public string Word { get; set; }

        [JsonProperty("score")]
        public int Score { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        [JsonProperty("error_type")]
        public int ErrorType { get; set; }
    }

    /// <summary>
    /// Outgoing record of a practice session. Its bookid, unitid, sectionid and partid keys match
    /// those on ReciteWordBookWordInfo. Result is written as null when left unset, because null
    /// values are included by default.
    /// </summary>
    public class ReciteWordSubmitLogInfo
    {
        [JsonProperty("bookid")]
        public int BookId { get; set; }

        [JsonProperty("unitid")]
        public int UnitId { get; set; }

        [JsonProperty("sectionid")]
        public int SectionId { get; set; }

        [JsonProperty("partid")]
        public int PartId { get; set; }

        [JsonProperty("used_time")]
        public int UsedTime { get; set; }

        [JsonProperty("point")]
        public int Point { get; set; }

        [JsonProperty("is_review")]
        public int IsReview { get; set; }

        [JsonProperty("flowers")]
        public int Flowers { get; set; }

        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("test_result")]
        public List<ReciteWordResultLogInfo> Result { get; set; }
    }
}
