/*
 * Ranks leaderboard scores by writing 1-based positions into the same Score objects it was given.
 */
using System.Collections.Generic;
using System.Linq;

namespace NorraFen.MeldeNia.Utils
{
    public static class Helpers
    {
        /// <summary>
        /// Ranks scores from the highest, positions from 1.
        /// </summary>
        public static List<Models.Score> sortScores(List<Models.Score> scores)
        {
            // The sort is stable, so scores 50, 70, 50 rank as 70 at 1, the first 50 at 2 and the
            // second 50 at 3.
            List<Models.Score> sorted = scores.OrderByDescending(x => x.score).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                sorted[i].position = i + 1;
            }
            return sorted;
        }
    }
}
