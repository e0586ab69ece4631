/*
 * Describes one image by URL, width and height, as change-notifying properties marked with
 * [JsonProperty]. TestingTopicInfo keeps lists of these for question and knowledge-point images.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 题目图片实体
    /// </summary>
    public class TopicImageInfo: PropertyChangedBase
    {
        /// <summary>
        /// 图片地址
        /// </summary>
        [JsonProperty]
        public string ImgUrl
        {
            get => imgUrl;
            set => Set(ref imgUrl, value);
        }
        private string imgUrl;

        /// <summary>
        /// 图片宽度
        /// </summary>
        [JsonProperty]
        public double ImgWidth
        {
            // Sizes are doubles with no range check, so zero or negative values are stored
            // unchanged.
            get => imgWidth;
            set => Set(ref imgWidth, value);
        }
        private double imgWidth;

        /// <summary>
        /// 图片高度
        /// </summary>
        [JsonProperty]
        public double ImgHeight
        {
            get => imgHeight;
            set => Set(ref imgHeight, value);
        }
        private double imgHeight;
    }
}
