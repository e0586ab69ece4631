/*
 * Top-level synchro test payload with the same "kind_list" and "menu_list" keys as the reading
 * unit data, but its menu holds ChineseSynchroTestDataItemInfo nodes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseSynchroTestUnitDataInfo
    {
        [JsonProperty("kind_list")]
        public IList<ChineseCourseKindItemInfo> CourseReadKindList { get; set; }

        [JsonProperty("menu_list")]
        public IList<ChineseSynchroTestDataItemInfo> DoubleDataList { get; set; }
    }
}
