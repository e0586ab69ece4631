/*
 * Describes one playable media entry in a list drawn from the same content: id, name, type, play
 * URL, play order, and pay and playing flags. Each property raises PropertyChanged through Set
 * only when its value changes.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 来自相同内容的播放单项实体
    /// </summary>
    public class PlayerListContentInfo : PropertyChangedBase
    {
        #region 属性成员
        private int mediaId;
        /// <summary>
        /// 媒体Id
        /// </summary>
        public int MediaId
        {
            get { return mediaId; }
            set { Set(ref mediaId, value); }
        }

        private string mediaName;
        /// <summary>
        /// 媒体名称
        /// </summary>
        public string MediaName
        {
            get { return mediaName; }
            set { Set(ref mediaName, value); }
        }

        private int mediaType;
        /// <summary>
        /// 媒体类型标识：1表示动画，2表示image，3表示音频、4表示pdf(视频)
        /// </summary>
        public int MediaType
        {
            get { return mediaType; }
            set { Set(ref mediaType, value); }
        }

        private string mediaPlayUrl;
        /// <summary>
        /// 媒体播放Url
        /// </summary>
        public string MediaPlayUrl
        {
            get { return mediaPlayUrl; }
            set { Set(ref mediaPlayUrl, value); }
        }

        /// <summary>
        /// PlayNum is stored as given; nothing here sorts entries or checks that numbers are
        /// unique, so ordering depends on the code that fills the list.
        /// </summary>
        private int playNum;
        /// <summary>
        /// 播放顺序
        /// </summary>
        public int PlayNum
        {
            get { return playNum; }
            set { Set(ref playNum, value); }
        }

        private bool isWantPay;
        /// <summary>
        /// 是否想要支付
        /// </summary>
        public bool IsWantPay
        {
            get { return isWantPay; }
            set { Set(ref isWantPay, value); }
        }

        /// <summary>
        /// IsPlaying is held per entry, and this class does not clear it on other entries, so
        /// marking a new entry as playing must also reset the previous one.
        /// </summary>
        private bool isPlaying;
        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set { Set(ref isPlaying, value); }
        }
        #endregion
    }
}
