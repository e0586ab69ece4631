/*
 * Plain container of three unit ids, a score, and finish and next-test flags; every value is an
 * independent settable property that starts at zero or false.
 */
namespace RenraVex
{
    public class TestingPraciteMessageTran
    {
        public int TopUnitId { get; set; }
        public int TwoUnitId { get; set; }
        public int ThreeUnitId { get; set; }
        public int Score { get; set; }
        public bool IsFinish { get; set; }
        /// <summary>
        /// 判断是否开启下一题测试
        /// </summary>
        public bool IsNextTesting { get; set; }
    }
}
