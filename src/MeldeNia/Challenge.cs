/*
 * Data for one challenge; Achievements fills the fields and sets both flags.
 */
namespace NorraFen.MeldeNia.Models {

public class Challenge
	{
		public string task;
		public string slug;
		public int required;
		public int reward;
		public bool isAccomplished;
		public bool isNew;

	}
}
