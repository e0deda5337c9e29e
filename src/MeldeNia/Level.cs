/*
 * Holds one level's number, title, slug, reward and challenges; the challenge list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace NorraFen.MeldeNia.Models
{
    public class Level
    {
        public int level;
        public string title;
        public string slug;
        public int reward;
        public List<Challenge> challenges = new List<Challenge>();
    }
}
