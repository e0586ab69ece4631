// Stands in for the ShaneControl library (Common: an item of a weighted random pick).
namespace ShaneControl.Common
{
    public class RandomObject
    {
        public int Weight { get; set; }
    }
}
