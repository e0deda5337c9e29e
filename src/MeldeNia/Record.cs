/*
 * Pairs a slug with a score in two public fields.
 */
namespace NorraFen.MeldeNia.Models
{
    public class Record
    {
        public string slug;
        public int score;
    }
}
