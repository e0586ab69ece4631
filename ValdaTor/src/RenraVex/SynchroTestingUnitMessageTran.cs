/*
 * Plain data carrier for a chapter id, unit id and score.
 */
namespace RenraVex
{
    public class SynchroTestingUnitMessageTran
    {
        public int ChapterId { get; set; }
        public int UnitId { get; set; }
        public int Score { get; set; }
    }
}
