/*
 * Plain data carrier for three unit ids, a score, and finish and next-test flags, with no change
 * notification.
 */
namespace RenraVex
{
    public class SynchroTestingPraciteMessageTran
    {
        public int TopUnitId { get; set; }
        public int TwoUnitId { get; set; }
        public int ThreeUnitId { get; set; }
        public int Score { get; set; }
        public bool IsFinish { get; set; }
        public bool IsNextTesting { get; set; }
    }
}
