/*
 * Small course entry with course id, sort order and action flag, all integers that stay 0 on a
 * JSON null.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// action_flag maps to OperateId, and nothing here gives meaning to its values.
    /// </summary>
    public class SyncCourseInfo
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("course_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseId { set; get; }
        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty("sort_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SortId { set; get; }
        /// <summary>
        /// 操作标识
        /// </summary>
        [JsonProperty("action_flag", NullValueHandling = NullValueHandling.Ignore)]
        public int OperateId { set; get; }
    }
}
