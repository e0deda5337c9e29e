using System.Linq;

namespace NorraFen.MeldeNia.Models
{
    public class Score
    {
        public int position;
        public string username;
        public int level;
        public string country;
        public int score;
        public bool isPlayer;

        /// <summary>
        /// The title of the achievements level this score's player has reached.
        /// </summary>
        public string title
        {
            get
            {
                Level achieved = MeldeNia.Instance.Achiev.levels.FirstOrDefault(x => x.level == level);
                return achieved == null ? string.Empty : achieved.title;
            }
        }
    }
}
