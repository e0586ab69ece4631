/*
 * Groups a question's answer description, translation and analysis with two flags for whether a
 * translation or an analysis exists. All are change-notifying properties.
 * TestingTopicInfo.AnalyzeInfo references an instance of this class, but the same-named members on
 * TestingTopicInfo are separate storage.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 题目解析
    /// </summary>
    public class TopicAnalyzeInfo : PropertyChangedBase
    {
        /// <summary>
        /// 题目答案描述
        /// </summary>
        public string TopicAnswerInfo
        {
            get => topicAnswerInfo;
            set => Set(ref topicAnswerInfo, value);
        }
        private string topicAnswerInfo;

        /// <summary>
        /// 题目翻译
        /// </summary>
        public string TopicTranslate
        {
            get => topicTranslate;
            set => Set(ref topicTranslate, value);
        }
        private string topicTranslate;

        /// <summary>
        /// 题目解析
        /// </summary>
        public string TopicAnalyze
        {
            get => topicAnalyze;
            set => Set(ref topicAnalyze, value);
        }
        private string topicAnalyze;

        /// <summary>
        /// 是否有翻译
        /// </summary>
        public bool IsHasTranslate
        {
            // Not derived from TopicTranslate, so a non-empty translation with this flag false is
            // stored as is. IsHasAnalyze relates to TopicAnalyze in the same way.
            get => isHasTranslate;
            set => Set(ref isHasTranslate, value);
        }
        private bool isHasTranslate;

        /// <summary>
        /// 是否有解析
        /// </summary>
        public bool IsHasAnalyze
        {
            get => isHasAnalyze;
            set => Set(ref isHasAnalyze, value);
        }
        private bool isHasAnalyze;
    }
}
