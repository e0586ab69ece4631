/*
 * Plain data classes for a review request: app info holding the user id, an audio info with no
 * members, and request info holding the core type and reference text.
 */
using System;

namespace ReviewInfo
{
    /// <summary>
    /// 评测请求参数（序列化为 JSON 交给评测引擎）
    /// </summary>
    public class ReviewParameter
    {
        public ReviewAPPInfo AppInfo { get; set; }
        public ReviewAudioInfo AudioInfo { get; set; }
        public ReviewRequestInfo RequestInfo { get; set; }
    }

    public class ReviewAPPInfo
    {
        public String UserId { get; set; }
    }

    public class ReviewAudioInfo
    {
    }

    public class ReviewRequestInfo
    {
        public String CoreType { get; set; }
        public String RefText { get; set; }
    }
}
