/*
 * Bundles one error-book entry with a test question for binding: the entry, a display title and
 * time text, the question itself, whether it is shown, and a step number. Each property is written
 * through Caliburn.Micro's Set, which notifies only when the value changes, and none of the
 * setters updates another.
 */
using Caliburn.Micro;
using RenraVex;

namespace RenraVex
{
    public class SynchroTestingErrorBookTopicInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// This field is public, so writing it directly skips Set and raises no notification;
        /// assign through ErrorTopicInfo to keep views current.
        /// </summary>
        public SynchroTestingErrorBookTopicInfo errorTopicInfo;
        /// <summary>
        /// 错题单元信息
        /// </summary>
        public SynchroTestingErrorBookTopicInfo ErrorTopicInfo {
            get {
                return errorTopicInfo;
            }
            set {
                Set(ref errorTopicInfo, value);
            }
        }

        private string showTitle;
        /// <summary>
        /// 显示标题
        /// </summary>
        public string ShowTitle {
            get {
                return showTitle;
            }

            set {
                Set(ref showTitle, value);
            }
        }

        private string topicTimeText;
        /// <summary>
        /// 显示时间
        /// </summary>
        public string TopicTimeText {
            get {
                return topicTimeText;
            }

            set {
                Set(ref topicTimeText, value);
            }
        }

        private TestingTopicInfo topicInfo;
        /// <summary>
        /// 测试题目信息
        /// </summary>
        public TestingTopicInfo TopicInfo {
            get {
                return topicInfo;
            }

            set {
                Set(ref topicInfo, value);
            }
        }

        /// <summary>
        /// Visibility is not derived from TopicInfo; the flag and the question are set separately.
        /// </summary>
        private bool isShowTopicInfo;
        /// <summary>
        /// 是否显示测试题目
        /// </summary>
        public bool IsShowTopicInfo {
            get {
                return isShowTopicInfo;
            }

            set {
                Set(ref isShowTopicInfo, value);
            }
        }

        /// <summary>
        /// An int step number with no range check.
        /// </summary>
        private int topicCourse;
        /// <summary>
        /// 题目步骤
        /// </summary>
        public int TopicCourse {
            get {
                return topicCourse;
            }

            set {
                Set(ref topicCourse, value);
            }
        }
    }
}
