namespace RenraVex
{
    /// <summary>
    /// Plain message object that names the book, unit and chapter to test, and whether to go on to
    /// the next test.
    /// </summary>
    public class TestingDataInfoTran
    {
        /// <summary>
        /// 书id
        /// </summary>
        public int BookId { get; set; }

        /// <summary>
        /// 单元id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 视频id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 判断是否开启下一题测试
        /// </summary>
        public bool IsNextTesting { get; set; }
    }
}
