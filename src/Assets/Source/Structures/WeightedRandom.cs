/*
 * Picks a dictionary key at random, with each key's chance proportional to its integer weight. The
 * total weight is summed once in the constructor.
 */
using System.Collections;
using UnityEngine;

namespace FendaDex.GarroNor
{

    public class WeightedRandom
    {
        private IDictionary items;
        private int sum_of_weight;

        public WeightedRandom(IDictionary items)
        {
            this.items = items;
            sum_of_weight = 0;
            foreach (int weight in items.Values)
            {
                sum_of_weight += weight;
            }
        }

        /// <summary>
        /// A seed other than -1 reseeds Unity's shared random state before drawing.
        /// </summary>
        public object GetItem(int seed = -1)
        {
            if (seed != -1)
                Random.InitState(seed);

            // The draw falls in [0, total), and each key's weight is subtracted in turn. With
            // weights A=2 and B=3, draws 0–1 give A and 2–4 give B.
            int index = Random.Range(0, sum_of_weight);

            foreach (object item in items.Keys)
            {
                if (index < (int)items[item])
                    return item;
                index = index - (int)items[item];
            }

            // Reached when no key matches, for example when every weight is zero.
            return 0;
        }


    }
}
