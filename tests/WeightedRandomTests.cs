/*
 * Checks that a weighted draw repeats for a given seed and follows its weights. The assembly
 * attribute here stops test classes from running in parallel, which keeps the game tests, sharing
 * static scene state, from overlapping.
 */
using System.Collections.Generic;
using FendaDex.GarroNor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SlayTheEmpire.Tests
{
    public class WeightedRandomTests
    {
        [Fact]
        public void DrawsByWeightAndRepeatsASeed()
        {
            var random = new WeightedRandom(new Dictionary<string, int> { { "never", 0 }, { "rare", 1 }, { "common", 3 } });
            var counts = new Dictionary<object, int> { { "never", 0 }, { "rare", 0 }, { "common", 0 } };
            for (var seed = 0; seed < 400; seed++)
            {
                var item = random.GetItem(seed);
                Assert.Equal(item, random.GetItem(seed));
                counts[item]++;
            }
            Assert.Equal(0, counts["never"]);
            // Weights 0, 1 and 3 mean "never" is never drawn, and "common" should come about three
            // times as often as "rare". The test allows 2x to 4x over 400 seeds.
            Assert.InRange(counts["common"], 2 * counts["rare"], 4 * counts["rare"]);
        }
    }
}
