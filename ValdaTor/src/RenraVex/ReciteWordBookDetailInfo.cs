/*
 * Holds a word book's detail: course name, sort name, a press name read from "shortname", and the
 * word list from "words_detail" as ReciteWordBookWordInfo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ReciteWordBookDetailInfo
    {
        [JsonProperty("course_name")]
        public string CourseName { get; set; }
        [JsonProperty("sortname")]
        public string SortName { get; set; }
        [JsonProperty("shortname")]
        public string PressName { get; set; }
        [JsonProperty("words_detail")]
        public List<ReciteWordBookWordInfo> WordList { get; set; }
    }
}
