using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// Plain message object with a chapter, unit and score, with no change notification.
    /// </summary>
    public class TestingUnitMessageTran
    {
        /// <summary>
        /// 测试视频id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 测试单元id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 测试得分
        /// </summary>
        public int Score { get; set; }
    }
}
