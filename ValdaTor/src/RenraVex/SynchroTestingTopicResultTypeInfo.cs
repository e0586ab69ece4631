/*
 * Summarises one question type in a synchronous basic test result: id, name, description, number
 * of questions, number correct and a pass flag. Setters use Set, so only real changes notify bound
 * views.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步基础测试各题型描述
    /// </summary>
    public class SynchroTestingTopicResultTypeInfo : PropertyChangedBase
    {
        private int typeId;
        /// <summary>
        /// 类型ID
        /// </summary>
        public int TypeId
        {
            get => typeId;
            set => Set(ref typeId, value, nameof(TypeId));
        }

        private string typeName;

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get => typeName;
            set => Set(ref typeName, value, nameof(TypeName));
        }

        private int topicCount;

        /// <summary>
        /// 题目数
        /// </summary>
        public int TopicCount
        {
            get => topicCount;
            set => Set(ref topicCount, value, nameof(TopicCount));
        }

        /// <summary>
        /// CorrectCount is not capped by TopicCount, and IsPass is not computed from them. For
        /// example, 7 correct out of 10 leaves IsPass at whatever the caller set.
        /// </summary>
        private int correctCount;

        /// <summary>
        /// 正确数
        /// </summary>
        public int CorrectCount
        {
            get => correctCount;
            set => Set(ref correctCount, value, nameof(CorrectCount));
        }

        private string typeDesc;

        /// <summary>
        /// 类型介绍
        /// </summary>
        public string TypeDesc
        {
            get => typeDesc;
            set => Set(ref typeDesc, value, nameof(TypeDesc));
        }

        private bool isPass;
        /// <summary>
        /// 及格否
        /// </summary>
        public bool IsPass
        {
            get => isPass;
            set => Set(ref isPass, value, nameof(IsPass));
        }
    }
}
