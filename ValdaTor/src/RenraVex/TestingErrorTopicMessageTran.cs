/*
 * Plain container carrying a single integer list type, with no change notification or range check.
 */
namespace RenraVex
{
    public  class TestingErrorTopicMessageTran
    {
        public int ListType { get; set; }
    }
}
