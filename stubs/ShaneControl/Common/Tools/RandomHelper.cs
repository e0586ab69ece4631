// Stands in for the ShaneControl library (Common.Tools: weighted random pick).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShaneControl.Common.Tools
{
    public static class RandomHelper
    {
        private static readonly Random random = new Random();

        // Picks up to count distinct items; each draw takes an item with probability weight / total weight left.
        public static List<T> GetRandomList<T>(List<T> items, int count) where T : RandomObject
        {
            var left = items.Where(p => p.Weight > 0).ToList();
            var result = new List<T>();
            lock (random)
            {
                while (result.Count < count && left.Count > 0)
                {
                    int point = random.Next(left.Sum(p => p.Weight));
                    var item = left.First(p => (point -= p.Weight) < 0);
                    result.Add(item);
                    left.Remove(item);
                }
            }
            return result;
        }
    }
}
