/*
 * Keeps the local player's profile in PlayerPrefs under keys prefixed "meldenia_". The constructor
 * loads the profile only when a key has been saved before. setPlayer, setPlayerOnline,
 * setPlayerOffline and accomplish each change fields and then write the whole profile back through
 * savePlayer. Accomplishments are stored as one JSON array string through Json.NET, and the online
 * flag is stored as 1 or 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace NorraFen.MeldeNia.Models
{
    /// <summary>
    /// The local player, kept in PlayerPrefs.
    /// </summary>
    public class Player
    {
        public string key;
        public string username;
        public string country;
        public string fb;
        public int score;
        public int level;
        public bool online;
        public List<Accomplishment> accomplishments = new List<Accomplishment>();

        public Player()
        {
            // Without a saved key the fields keep their defaults: null strings, score 0, level 0,
            // online false and an empty accomplishments list. Level reads as 1 only when a player
            // exists but no level was saved.
            if (isExist)
            {
                key = PlayerPrefs.GetString("meldenia_key");
                username = PlayerPrefs.GetString("meldenia_username");
                country = PlayerPrefs.GetString("meldenia_country");
                fb = PlayerPrefs.GetString("meldenia_fb");
                score = PlayerPrefs.GetInt("meldenia_score");
                level = PlayerPrefs.GetInt("meldenia_level", 1);
                online = PlayerPrefs.GetInt("meldenia_online") == 1;
                // A missing entry reads as "[]", which gives an empty list.
                accomplishments = JsonConvert.DeserializeObject<List<Accomplishment>>(PlayerPrefs.GetString("meldenia_accomplishments", "[]"));
            }
        }

        public bool isExist
        {
            get { return PlayerPrefs.HasKey("meldenia_key"); }
        }

        public string generateKey(string username)
        {
            // Appends a GUID in "N" form (32 hex digits, no hyphens) to the username, so "ann"
            // gives a 35-character key.
            return username + Guid.NewGuid().ToString("N");
        }

        public void setPlayer(string key, string username, string country, string fb, int level, int score, bool online)
        {
            this.key = key;
            this.username = username;
            this.country = country;
            this.fb = fb;
            this.level = level;
            this.score = score;
            this.online = online;
            savePlayer();
        }

        /// <summary>
        /// Writes every field, not just the one that changed, then flushes with PlayerPrefs.Save.
        /// </summary>
        public void savePlayer()
        {
            PlayerPrefs.SetString("meldenia_key", key);
            PlayerPrefs.SetString("meldenia_username", username);
            PlayerPrefs.SetString("meldenia_country", country);
            PlayerPrefs.SetString("meldenia_fb", fb);
            PlayerPrefs.SetInt("meldenia_score", score);
            PlayerPrefs.SetInt("meldenia_level", level);
            PlayerPrefs.SetInt("meldenia_online", online ? 1 : 0);
            PlayerPrefs.SetString("meldenia_accomplishments", JsonConvert.SerializeObject(accomplishments));
            PlayerPrefs.Save();
        }

        public void setPlayerOnline()
        {
            online = true;
            savePlayer();
        }

        public void setPlayerOffline()
        {
            online = false;
            savePlayer();
        }

        public void accomplish(Accomplishment accomplishment)
        {
            accomplishments.Add(accomplishment);
            savePlayer();
        }
    }
}
