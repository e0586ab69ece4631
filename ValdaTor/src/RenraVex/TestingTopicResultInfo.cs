/*
 * Holds one question's entry in a result list: its key, its displayed number, its score, whether
 * it was answered correctly, and a background color string. Each value raises PropertyChanged
 * through Caliburn.Micro's Set only when it changes.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 测评结果题号树枝实体
    /// </summary>
    public class TestingTopicResultInfo: PropertyChangedBase
    {
        /// <summary>
        /// 题目主键
        /// </summary>
        public int TopicId
        {
            get => topicId;
            set => Set(ref topicId, value);
        }
        private int topicId;
        /// <summary>
        /// 题号
        /// </summary>
        public int TopicNo
        {
            get => topicNo;
            set => Set(ref topicNo, value);
        }
        private int topicNo;
        /// <summary>
        /// 分数
        /// </summary>
        public double Score
        {
            // A double, unlike the int TopicScore on TestingTopicInfo, so a fractional score such
            // as 2.5 is kept exactly.
            get => score;
            set => Set(ref score, value);
        }
        private double score;
        /// <summary>
        /// 是否正确
        /// </summary>
        public bool IsCorrect
        {
            get => isCorrect;
            set => Set(ref isCorrect, value);
        }
        private bool isCorrect;
        /// <summary>
        /// 背景色
        /// </summary>
        public string BGColor
        {
            // A plain string that is not derived from IsCorrect; the two are set separately and
            // can disagree.
            get => bgColor;
            set => Set(ref bgColor, value);
        }
        private string bgColor;
    }
}
