namespace RenraVex
{
    /// <summary>
    /// 单词朗读设置
    /// </summary>
    public class WordsReadSettingSaveInfo
    {
        /// <summary>
        /// 获取或设置是否使用美式发音
        /// </summary>
        public bool IsUSVoice { get; set; }

        /// <summary>
        /// 获取或设置朗读间隔
        /// </summary>
        public int ReadInterval { get; set; }

        /// <summary>
        /// 获取或设置朗读次数
        /// </summary>
        public int ReadCount { get; set; }
    }
}
