/*
 * One picture or label in a listen-and-order exercise, with its numbers, image address and answer
 * state. Every property carries JsonProperty, so the selection and result flags are saved and
 * restored along with the content. Deserialising runs the setters, which notify through Set only
 * for values that differ from their defaults.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 听音排图的图片/标号项
    /// </summary>
    public class ListenPictureSortInfo : PropertyChangedBase
    {
        private int imgNo;
        [JsonProperty]
        public int ImgNo
        {
            get => imgNo;
            set => Set(ref imgNo, value);
        }

        /// <summary>
        /// OptionNo, AnswerNo and SelectedNo are strings, so "1" and "01" count as different
        /// values.
        /// </summary>
        private string optionNo;
        [JsonProperty]
        public string OptionNo
        {
            get => optionNo;
            set => Set(ref optionNo, value);
        }

        private string answerNo;
        [JsonProperty]
        public string AnswerNo
        {
            get => answerNo;
            set => Set(ref answerNo, value);
        }

        private string selectedNo;
        [JsonProperty]
        public string SelectedNo
        {
            get => selectedNo;
            set => Set(ref selectedNo, value);
        }

        private string topicPictureUrl;
        [JsonProperty]
        public string TopicPictureUrl
        {
            get => topicPictureUrl;
            set => Set(ref topicPictureUrl, value);
        }

        /// <summary>
        /// Stored separately and not worked out from TopicPictureUrl here.
        /// </summary>
        private bool isNetImage;
        [JsonProperty]
        public bool IsNetImage
        {
            get => isNetImage;
            set => Set(ref isNetImage, value);
        }

        private bool isSelected;
        [JsonProperty]
        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }

        private bool isPoint;
        [JsonProperty]
        public bool IsPoint
        {
            get => isPoint;
            set => Set(ref isPoint, value);
        }

        /// <summary>
        /// IsCorrect and IsResult are set independently of the numbers above; nothing here compares
        /// SelectedNo with AnswerNo.
        /// </summary>
        private bool isCorrect;
        [JsonProperty]
        public bool IsCorrect
        {
            get => isCorrect;
            set => Set(ref isCorrect, value);
        }

        private bool isResult;
        [JsonProperty]
        public bool IsResult
        {
            get => isResult;
            set => Set(ref isResult, value);
        }
    }
}
