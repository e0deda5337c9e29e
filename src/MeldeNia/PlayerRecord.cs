/*
 * Serializable record of one challenge slug completed at a level.
 */
using System;

namespace NorraFen.MeldeNia.Models
{
    [Serializable]
    public class Accomplishment
    {
        public int level;
        public string slug;
    }
}
