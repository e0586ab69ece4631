namespace RenraVex
{
    /// <summary>
    /// 数学单元信息，用于章节单元后的返回传
    /// </summary>
    public class MathsUnitInfoTran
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
        /// 是否设置位置
        /// </summary>
        public bool IsSetPos { get; set; }

        /// <summary>
        /// 是否完成有测试过程
        /// </summary>
        public bool IsFinishTest { get; set; }

        /// <summary>
        /// 是否付费VIP
        /// </summary>
        public bool IsPayVIP { get; set; }
    }
}
