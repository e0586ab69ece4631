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

    /// <summary>
    /// 录音格式：16kHz 单声道 16 位 WAV
    /// </summary>
    public class ReviewAudioInfo
    {
        public String AudioType { get; set; } = "wav";
        public Int32 SampleRate { get; set; } = 16000;
        public Int32 Channel { get; set; } = 1;
        public Int32 SampleBytes { get; set; } = 2;
    }

    public class ReviewRequestInfo
    {
        public String CoreType { get; set; }
        public String RefText { get; set; }
    }
}
