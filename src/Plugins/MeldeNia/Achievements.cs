/*
 * Parses an achievements JSON document into levels of challenges and checks submitted scores
 * against the current level's challenges. The constructor parses at once. currentLevel resolves
 * the player's level through MeldeNia.Instance on every read and refreshes each challenge's
 * isAccomplished flag from the player's accomplishments. setRecord relies on those refreshed flags
 * to skip finished challenges, and it returns the ones newly met.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace NorraFen.MeldeNia
{
	public class Achievements
	{
		public SimpleJSON.JSONNode data; 
		private String dataString;

		public List<Models.Level> levels = new List<Models.Level>();

		public Achievements (String data) {
			this.dataString = data;
			this.setData ();
                        
		}
		/// <summary>
		/// Appends to levels rather than replacing them, so a second call duplicates every level.
		/// </summary>
		public void setData() {
			this.data = JSON.Parse(this.dataString);

			SimpleJSON.JSONArray levels = this.data ["levels"].AsArray;
			for (int i = 0; i < levels.Count; i++) {
				Models.Level lvl = new Models.Level ();
				lvl.level = levels [i] ["level"].AsInt;
				lvl.title = levels [i] ["title"];
				lvl.slug = levels [i] ["slug"];
				lvl.reward = levels [i] ["reward"].AsInt;
				SimpleJSON.JSONArray challenges = levels [i] ["challenges"].AsArray;
				for (int j = 0; j < challenges.Count; j++) {
					Models.Challenge challenge = new Models.Challenge ();
					challenge.slug = challenges [j] ["slug"];
					challenge.task = challenges [j] ["task"];
					challenge.required = challenges [j] ["required"].AsInt;
					challenge.reward = challenges [j] ["reward"].AsInt;
					lvl.challenges.Add(challenge);
				}
				this.levels.Add (lvl);



			}
		}

		public List<Models.Challenge> setRecord(List<Models.Record> data){
			List<Models.Challenge> challenges = new List<Models.Challenge>();
			foreach(Models.Challenge _cha in currentLevel.challenges.ToList()){
				if (_cha.isAccomplished)
					continue;
				// Only the first record with a matching slug is compared. Example: required 10 and
				// score 12 records an accomplishment; score 9 leaves the challenge open.
				if (data.Where(x=>x.slug==_cha.slug).Count() > 0){
					if (data.Where(x=>x.slug==_cha.slug).First().score >= _cha.required){				
						MeldeNia.Instance.myPlayer.accomplish( new Models.Accomplishment{level=currentLevel.level, slug=_cha.slug});
						// isNew lets the caller pick out challenges completed by this call.
						_cha.isNew = true;
						challenges.Add(_cha);				
					}
				}
			}
			return challenges;
		}
                
		public Models.Level currentLevel{
			get {
				Models.Level level;
				try{
					level = levels.Where(x=>x.level == MeldeNia.Instance.myPlayer.level).First();
				}
				catch{
					// When no level matches the player's level, First throws and the first level
					// is used instead; with no levels at all, this fallback throws too.
					level = levels.First();
				}

				foreach (var _cha in level.challenges){
					_cha.isAccomplished = MeldeNia.Instance.myPlayer.accomplishments.Any(x=>x.level == level.level && x.slug == _cha.slug);
				}

				return level;
			}
		}
	}
}
