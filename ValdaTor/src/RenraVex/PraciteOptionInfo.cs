/*
 * Models one answer option of a practice question: its letter, its text, an image given either as
 * bytes or as a network URL, selection and correctness flags, and the strings used to style a
 * selected option. Each property carries Newtonsoft's JsonProperty, so it is included when the
 * object is serialized. Each setter uses Set to raise PropertyChanged only on a change.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 习题测试的项
    /// </summary>
    public class PraciteOptionInfo : PropertyChangedBase
    {
        #region 属性成员
        private string letter;
        /// <summary>
        /// 字母
        /// </summary>
        [JsonProperty]
        public string Letter
        {
            get { return letter; }
            set { Set(ref letter, value); }
        }

        private string content;
        /// <summary>
        /// 文本内容
        /// </summary>
        [JsonProperty]
        public string Content
        {
            get { return content; }
            set { Set(ref content, value); }
        }

        /// <summary>
        /// Json.NET writes a byte array as a base64 string. Set compares arrays by reference, so
        /// changing bytes inside the current array and assigning it back raises no notification; a
        /// new array must be assigned.
        /// </summary>
        private byte[] imageBytes;
        /// <summary>
        /// 图片数据
        /// </summary>
        [JsonProperty]
        public byte[] ImageBytes
        {
            get { return imageBytes; }
            set { Set(ref imageBytes, value); }
        }

        private string topicPictureUrl;
        /// <summary>
        /// 网络图片地址
        /// </summary>
        [JsonProperty]
        public string TopicPictureUrl
        {
            get { return topicPictureUrl; }
            set { Set(ref topicPictureUrl, value); }
        }

        /// <summary>
        /// IsNetImage is not derived from which image source is filled; the code that builds the
        /// option must set it to match ImageBytes or TopicPictureUrl.
        /// </summary>
        private bool isNetImage;
        /// <summary>
        /// 是否网络图片
        /// </summary>
        [JsonProperty]
        public bool IsNetImage
        {
            get { return isNetImage; }
            set { Set(ref isNetImage, value); }
        }

        private bool isUniform;
        /// <summary>
        /// 是否统一设置样式
        /// </summary>
        [JsonProperty]
        public bool IsUniform
        {
            get { return isUniform; }
            set { Set(ref isUniform, value); }
        }

        private bool isSelected;
        /// <summary>
        /// 是否选择
        /// </summary>
        [JsonProperty]
        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }       
        
        /// <summary>
        /// IsSelectedCorrect is stored beside IsSelected and is not computed from it, so a grader
        /// has to set both.
        /// </summary>
        private bool isSelectedCorrect;
        /// <summary>
        /// 选择是否正确
        /// </summary>
        [JsonProperty]
        public bool IsSelectedCorrect
        {
            get { return isSelectedCorrect; }
            set { Set(ref isSelectedCorrect, value); }
        }

        /// <summary>
        /// The selected background, foreground and border thickness are strings, so a view binding
        /// them relies on XAML type conversion, e.g. a thickness of "2" or "1,2,1,2".
        /// </summary>
        private string selectedBackground;
        /// <summary>
        /// 是否选择后的背景
        /// </summary>
        [JsonProperty]
        public string SelectedBackground
        {
            get { return selectedBackground; }
            set { Set(ref selectedBackground, value); }
        }

        private string selectedForeground;
        /// <summary>
        /// 选择后的前景
        /// </summary>
        [JsonProperty]
        public string SelectedForeground
        {
            get { return selectedForeground; }
            set { Set(ref selectedForeground, value); }
        }

        private string selectedBorderThickness;
        /// <summary>
        /// 选择后边框厚度
        /// </summary>
        [JsonProperty]
        public string SelectedBorderThickness
        {
            get { return selectedBorderThickness; }
            set { Set(ref selectedBorderThickness, value); }
        }
        #endregion
    }
}
