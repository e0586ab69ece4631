namespace RenraVex
{
    /// <summary>
    /// This is the message sent when a textbook is chosen for a subject.
    /// </summary>
    public class BookMessageTran
    {
        /// <summary>
        /// 获取或设置是否选择课本
        /// </summary>
        public bool IsSelectBook { get; set; }

        /// <summary>
        /// 获取或设置课本学科类型
        /// </summary>
        public int BookSubjectType { get; set; }
    }
}
