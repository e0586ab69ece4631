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
        public static readonly string PlayAudioHost = "https://media.example/";
        public static readonly string DownAudioHost = "https://media.example/";
        internal static readonly string PostUrl = $"https://api.example/app/mobile/index.php";
        internal static readonly string UpdateUrl = $"https://api.example/app/json/other/update_pc.json";
        internal static readonly string CategoryUrl = "http://api2.example/app/new/channel.json";
        internal static readonly string TodayReadUrl = "http://api.example/app/json/other/read_nav.json";
        internal static readonly string ENPronunciationUrl = "http://dict.youdao.com/dictvoice?type=1&le=auto&audio=";
        internal static readonly string USPronunciationUrl = "http://dict.youdao.com/dictvoice?type=2&le=auto&audio=";
        internal static readonly string VersionNum = "http://api.example/app/json/other/update_wp.json";
        internal static readonly string HotSearchKeywordsUrl = "http://api2.example/app/new/djsearch.json";
    }
}
