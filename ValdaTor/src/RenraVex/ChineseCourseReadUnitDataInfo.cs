/*
 * Holds the top-level reading unit payload: a "list_type" int plus three lists, namely book kinds,
 * a two-level menu of ChineseCourseReadDataItemInfo, and a flat "text_list" of items. Any list
 * whose key is absent stays null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadUnitDataInfo
    {
        [JsonProperty("list_type", NullValueHandling = NullValueHandling.Ignore)]
        public int ListType { get; set; }

        [JsonProperty("kind_list")]
        public IList<ChineseCourseKindItemInfo> CourseReadKindList { get; set; }

        [JsonProperty("menu_list")]
        public IList<ChineseCourseReadDataItemInfo> DoubleDataList { get; set; }

        [JsonProperty("text_list")]
        public List<ChineseCourseReadItemInfo> ItemList { get; set; }
    }
}
