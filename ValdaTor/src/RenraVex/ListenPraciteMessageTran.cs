namespace RenraVex
{
    /// <summary>
    /// This is the message carrying the result of a listening practice.
    /// </summary>
    public class ListenPraciteMessageTran
    {
        /// <summary>
        /// 获取或设置章节编号
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 获取或设置单元编号
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 获取或设置得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 获取或设置是否完成
        /// </summary>
        public bool IsFinish { get; set; }

        /// <summary>
        /// 获取或设置是否进入下一单元
        /// </summary>
        public bool IsNextUnit { get; set; }
    }
}
