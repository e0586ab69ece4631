/*
 * Holds the session credentials shared by all services and the fixed endpoint URLs. GetDataResult
 * reads RequestUID, RequestKey and RequestToken to build and sign each request, and DecryptData
 * overwrites the key and token.
 */
namespace RaldaVel
{
    internal sealed class ServiceReqInfo
    {
        public ServiceReqInfo()
        {
        }

        internal static int RequestUID { get; set; }
        internal static string RequestKey { get; set; }
        internal static string RequestToken { get; set; }
        // VALDATOR_API_HOST (e.g. http://127.0.0.1:5000/) replaces scheme and host of every fixed URL below.
        internal static string Host(string url) => System.Environment.GetEnvironmentVariable("VALDATOR_API_HOST") is { Length: > 0 } h
            ? System.Text.RegularExpressions.Regex.Replace(url, "^https?://[^/]+/", h.TrimEnd('/') + "/") : url;
        public static string PlayAudioHost => Host("https://media.example/");
        public static string DownAudioHost => Host("https://media.example/");
        internal static string PostUrl => Host($"https://api.example/app/mobile/index.php");
        internal static string UpdateUrl => Host($"https://api.example/app/json/other/update_pc.json");
        internal static string CategoryUrl => Host("http://api2.example/app/new/channel.json");
        internal static string TodayReadUrl => Host("http://api.example/app/json/other/read_nav.json");
        internal static string ENPronunciationUrl => Host("http://dict.youdao.com/dictvoice?type=1&le=auto&audio=");
        internal static string USPronunciationUrl => Host("http://dict.youdao.com/dictvoice?type=2&le=auto&audio=");
        internal static string VersionNum => Host("http://api.example/app/json/other/update_wp.json");
        internal static string HotSearchKeywordsUrl => Host("http://api2.example/app/new/djsearch.json");
    }
}
