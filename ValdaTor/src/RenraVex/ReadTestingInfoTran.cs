namespace RenraVex
{
    /// <summary>
    /// 阅读测试信息
    /// </summary>
    public class ReadTestingInfoTran
    {
        /// <summary>
        /// 章节Id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 单元Id
        /// </summary>
        public int UnitId { get; set; }      

        /// <summary>
        /// 得分
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 是否为下一级别
        /// </summary>
        public bool IsNextLevel { get; set; }

        /// <summary>
        /// 是否付费VIP
        /// </summary>
        public bool IsPayVIP { get; set; }
    }
}
