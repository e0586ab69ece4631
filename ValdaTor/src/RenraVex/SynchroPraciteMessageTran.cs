namespace RenraVex
{
    /// <summary>
    /// Plain message object with a single flag; it raises no change events.
    /// </summary>
    public class SynchroPraciteMessageTran
    {
        /// <summary>
        /// 是否开始练习
        /// false 静止  true 展开
        /// </summary>
        public bool IsSelectBook { get; set; }
    }
}
