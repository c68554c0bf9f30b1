using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws whole numbers from min to max, both included, by its randomRule.
    /// </summary>
    public class Randomizer
    {
        public readonly RandomRule randomRule;

        private int? previous;

        /// <summary>
        /// Draws the indices of the items, 0 to Count - 1.
        /// </summary>
        public Randomizer(ICollection items, bool noRepeat = false) : this(0, items.Count - 1, noRepeat)
        {
        }

        public Randomizer(int min, int max, bool noRepeat = false)
        {
            randomRule = new RandomRule(min, max, noRepeat);
        }

        /// <summary>
        /// With canRepeatPrevious false, never the value of the draw just before, unless only one value exists.
        /// </summary>
        public int getRandom(bool canRepeatPrevious = true)
        {
            previous = randomRule.Draw(canRepeatPrevious ? null : previous);
            return previous.Value;
        }
    }

    /// <summary>
    /// Each draw is uniform; with noRepeat every value comes once a cycle, and a cycle starts again by
    /// itself when all were drawn, or at Reset.
    /// </summary>
    public class RandomRule
    {
        private readonly int min;
        private readonly int max;
        private readonly bool noRepeat;
        private readonly List<int> left = new List<int>();

        public RandomRule(int min, int max, bool noRepeat)
        {
            this.min = min;
            this.max = max;
            this.noRepeat = noRepeat;
        }

        public void Reset()
        {
            left.Clear();
        }

        internal int Draw(int? avoid)
        {
            if (left.Count == 0 || !noRepeat)
            {
                left.Clear();
                for (int value = min; value <= max; value++)
                {
                    left.Add(value);
                }
            }
            int index;
            do
            {
                index = Random.Range(0, left.Count);
            }
            while (left[index] == avoid && left.Count > 1);
            int drawn = left[index];
            left.RemoveAt(index);
            return drawn;
        }
    }
}
