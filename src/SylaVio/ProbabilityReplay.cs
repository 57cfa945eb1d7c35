/*
 * Picks indices by weight while making an immediate repeat less likely. Next sums the current
 * weights and draws an index through ProbabilityIndex. It then rewrites the weights in place: a
 * fresh pick takes its probabilityReplay weight, and a repeat loses a 1/count share. The rest of
 * the total is split evenly over the other items, so the sum stays the same. The items array is
 * shared with the caller and changed on every call.
 */
using System;
using UnityEngine;

namespace SylaVio
{
    public class ProbabilityReplay
    {
        private ProbabilityReplayItem[] values;
        /// <summary>
        /// Starts at 0, so a first pick of index 0 counts as a repeat.
        /// </summary>
        private int previousIndex;
        /// <summary>
        /// 概率相等时,偶尔会出现连续出现某一个
        /// 挑出到某一个,增大另外的几率
        /// </summary>
        public ProbabilityReplay(ProbabilityReplayItem[] values)
        {
            this.values = values;
        }

        public int Next()
        {
            float allRation = 0;
            int count = values.Length;
            for (int i = 0; i < count; i++)
            {
                allRation += values[i].probability;
            }

            int index = ProbabilityIndex(values);

            if (index == previousIndex)
            {
                values[index].probability =
                    values[index].probability - values[index].probability / count;
            }
            else
            {
                previousIndex = index;
                values[index].probability = values[index].probabilityReplay;
            }
            
            // Example with weights 1,1,1 and replay 0.5: a fresh pick of 2 sets it to 0.5 and each
            // other item to (3-0.5)/2 = 1.25. With a single item this loop body never runs, so its
            // divide by zero is never reached.
            float indexRatio = values[index].probability;
            for (int i = 0; i < count; i++)
            {
                if(i == index) continue;
                values[i].probability = (allRation - indexRatio) / (values.Length - 1);
            }
            return index;
        }

        private int ProbabilityIndex(ProbabilityReplayItem[] items)
        {
            float totleWeight = 0;
            foreach (ProbabilityReplayItem element in items)
            {
                totleWeight += element.probability;
            }

            // Random.value can reach 1, so the draw can equal the total and fall through to the
            // last index.
            float random = UnityEngine.Random.value * totleWeight;
            for (int i = 0; i < items.Length; ++i)
            {
                if (random < items[i].probability)
                {
                    return i;
                }

                random -= items[i].probability;
            }

            return items.Length - 1;
        }
    }

    [Serializable]
    public struct ProbabilityReplayItem
    {
        public float probability;
        /// <summary>
        /// Weight an item takes when it is picked right after a different one.
        /// </summary>
        public float probabilityReplay;

        public ProbabilityReplayItem(float probability, float probabilityReplay)
        {
            this.probability = probability;
            this.probabilityReplay = probabilityReplay;
        }
    }
}
