/*
 * Connects a Unity game to a remote leaderboard service through one MonoBehaviour that keeps a
 * locally stored player profile in step with the server. Methods that change the profile update it
 * locally first. Each then builds a BestHTTP request and returns at once. The reply is decrypted
 * with gameKey (with the player key appended, except for registration), parsed with SimpleJSON and
 * used to update the player's online flag before the caller's APIResponse runs. Start must run
 * first, since it sets the static Instance, loads or registers the player and decrypts the bundled
 * achievements database. Every request carries an Auth-Hash header, and an encrypted profile
 * snapshot goes in a Player-Hash header when the player is flagged offline or is being registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;

using BestHTTP;
using SimpleJSON;


namespace NorraFen.MeldeNia
{
    /// <summary>
    /// MeldeNia Callback
    /// Should have 3 args
    /// isError : If error occured
    /// message : An object that contains API response
    /// status  : Standard HTTP Status response code
    /// </summary>
    /// <param name="isError"></param>
    /// <param name="message"></param>
    /// <param name="status"></param>
    public delegate void APIResponse(bool isError, object message, int status);

    /// <summary>
    /// Start stores this component in the static Instance, so when several copies exist, the last
    /// one whose Start ran is the one reached through Instance.
    /// </summary>
    public class MeldeNia : MonoBehaviour
    {
        /// <summary>
        /// Null until Start has run, so calling through Instance any earlier throws a
        /// NullReferenceException.
        /// </summary>
        public static MeldeNia Instance;

        /// <summary>
        /// Used to decrypt the bundled database and server replies and to build Auth-Hash. After
        /// registration it is joined directly with the player key, so gameKey "abc" and player key
        /// "k1" give "abck1".
        /// </summary>
        public string gameKey;
        /// <summary>
        /// Decrypted with gameKey in Start to build Achiev. If it is not assigned in the Inspector,
        /// reading its text in Start throws.
        /// </summary>
        public TextAsset databaseFile;

        // API URL
        public string API_URL = "http://leaderboard.example/";
        /// <summary>
        /// Read synchronously by getCountryCode, which expects a JSON reply with status and
        /// countryCode fields. Being public, it can be overridden in the Inspector.
        /// </summary>
        public string COUNTRY_URL = "http://ip-api.com/json";
        /// <summary>
        /// Each relative path is concatenated straight onto API_URL with no separator, so API_URL
        /// has to end with a slash for the resulting URI to be right.
        /// </summary>
        private string API_URL_PLAYER_NEW = "players/new";
        private string API_URL_PLAYER_LOGIN = "players/login";
        private string API_URL_PLAYER_UPDATE = "players/update";
        private string API_URL_PLAYER_FB_ADD = "players/fb/add";
        private string API_URL_PLAYER_FB_REMOVE = "players/fb/remove";
        /// <summary>
        /// getScores appends a slash and the player's stored country to this path for per-country
        /// lists.
        /// </summary>
        private string API_URL_SCORES = "scores/get";
        private string API_URL_SCORES_FRIENDS = "scores/friends";
        private string API_URL_SCORES_ADD = "scores/add";
        private string API_URL_ACHIEVEMENTS_UNLOCK = "achievements/unlock";

        /// <summary>
        /// Built in Start from the decrypted database text. unlockAchievement does not use it; it
        /// only raises the player level.
        /// </summary>
        public Achievements Achiev;
        /// <summary>
        /// Profile shared by every method. Its key is part of the decryption and Auth-Hash keys,
        /// and its online flag decides whether later requests carry Player-Hash.
        /// </summary>
        public Models.Player myPlayer;

        public List<Models.Score> _Scores;

        /// <summary>
        /// Order matters here. Instance is set before newPlayer is called through it, and Achiev is
        /// only assigned after registration has been started, so an exception in newPlayer leaves
        /// Achiev null.
        /// </summary>
        void Start()
        {
            Instance = this;

            // Init local Player object
            myPlayer = new Models.Player();

            // When no stored player exists, a name such as Player42 is registered. The int
            // overload of Random.Range excludes its maximum, so the number is 0 to 99. The reply
            // goes to OnRequestFinished, which does nothing with it.
            if (!myPlayer.isExist)
            {
                // Create new profile if the player does not exist
                Instance.newPlayer(new APIResponse(OnRequestFinished), "Player" + Random.Range(0, 100));
            }

            // initiate Achievements lib
            Achiev = new Achievements(Utils.Encryptor.Decrypt(databaseFile.text, gameKey));
        }

        /// <summary>
        /// /players/new 
        /// 
        /// Create a new player, Will be set Local as NOT ONLINE. If the API inaccessible, 
        /// you should call this function to setup profile for the new player.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="username"></param>
        public void newPlayer(APIResponse callback, string username)
        {
            // Log 
            Debug.Log("MeldeNia > New Player");

            // Random key generate
            string key = myPlayer.generateKey( username );
            // getCountryCode runs a blocking web request before anything else is built, so
            // registration can stall the caller for several seconds. It falls back to "US".
            string country = getCountryCode();

            // Set player details (LOCAL)
            myPlayer.setPlayer(key, username, country, string.Empty, 1, 0, false);

            // log Info
            Debug.Log("MeldeNia > New Player > " + username + " Saved locally !");

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri(API_URL + API_URL_PLAYER_NEW), BestHTTP.HTTPMethods.Post, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Set the player is not online
                    Debug.Log("MeldeNia > Connection Failed !");
                    // Any end state other than Finished, such as an error, abort or timeout, is
                    // reported as a connection failure with status 0, because no HTTP status is
                    // available then.
                    myPlayer.setPlayerOffline();

                    // Return the error message
                    callback(true , "Connection Failed !", 0);
                }
                else
                {

                    //set default
                    object node = string.Empty;
                    // These defaults are kept only until parsing succeeds. If Decrypt or Parse
                    // throws, the catch overwrites them, so the callback's message is always
                    // either a JSONNode or a string.
                    bool IsError = true;

                    // Registration replies are decrypted with gameKey alone, while every other
                    // method appends myPlayer.key to it.
                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey);
                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;

                        // SimpleJSON reads a missing error field as false, so a decrypted reply
                        // without it counts as success.
                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            // Only a reply that parses and reports no error marks the profile
                            // online, which later stops Player-Hash from being attached.
                            Debug.Log("MeldeNia > Response Success !");

                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                            // A server-reported error is treated like a connection failure for the
                            // online flag, but the parsed reply is still handed to the callback.
                            myPlayer.setPlayerOffline();
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        // Player is offline
                        myPlayer.setPlayerOffline();

                        // Any exception inside the try lands here with the same message, whether
                        // it comes from decryption, parsing or the online-flag update.
                        node = "JSON Parsing Failed !";
                        IsError = true;
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // This is the only request that sends the player key as a form field. The other
            // methods name the player only through their headers.
            request.AddField("player_key", key);

            // Here Player-Hash is sent whatever the online flag says. The other methods send it
            // only while offline. It carries a JSON snapshot of the profile plus device id and
            // platform name, encrypted with gameKey.
            JSONNode json = new JSONClass();

            // Player
            json["key"] = myPlayer.key;
            json["username"] = myPlayer.username;
            json["country"] = myPlayer.country;
            json["fb"] = myPlayer.fb;
            // The AsInt setters store numbers rather than quoted strings in the snapshot.
            json["score"].AsInt = myPlayer.score;
            json["level"].AsInt = myPlayer.level;

            // Device
            json["device"] = SystemInfo.deviceUniqueIdentifier;
            // The platform is sent as the RuntimePlatform enum name, for example Android.
            json["platform"] = UnityEngine.Application.platform.ToString();

            // Encrypt Player Header Data !
            var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
            request.SetHeader("Player-Hash", wrapper);

            // Auth Header
            var auth = Utils.Encryptor.Encrypt(gameKey, null);
            // Auth-Hash for registration is built from gameKey alone, passed to Encrypt with a
            // null key. Every later request adds the player key before encrypting.
            request.SetHeader("Auth-Hash", auth);

            // Send returns immediately. The lambda runs when the request ends, so the local
            // profile is already set whatever the server answers.
            request.Send();
        }

        /// <summary>
        /// /players/update 
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="username"></param>
        public void updatePlayer(APIResponse callback, string username)
        {
            // Log 
            Debug.Log("MeldeNia > Update Player");

            // Set player details
            myPlayer.username = username;
            // The country is looked up again on every update, blocking like newPlayer does. The
            // profile is saved before the request, so the local change survives a failed call.
            myPlayer.country = getCountryCode();
            myPlayer.savePlayer();

            // log Info
            Debug.Log("MeldeNia > Update Locally Player !");

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri(API_URL + API_URL_PLAYER_UPDATE), BestHTTP.HTTPMethods.Post, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Set the player is not online
                    Debug.Log("MeldeNia > Connection Failed !");
                    // A connection failure marks the profile offline, so the next request will
                    // carry Player-Hash again.
                    myPlayer.setPlayerOffline();

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {
                    //set default
                    object node = string.Empty;
                    bool IsError = true;

                    // From here on, replies are decrypted with gameKey followed by the current
                    // myPlayer.key. The value is read when the reply arrives, not when the request
                    // was sent.
                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText , gameKey+ string.Empty +myPlayer.key);
                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;
                        
                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                            myPlayer.setPlayerOffline();
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        // Player is offline
                        myPlayer.setPlayerOffline();

                        node = "JSON Parsing Failed !";
                        IsError = true;
                    } 

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // Only username and country go in the body, so the player is identified solely through
            // the headers.
            request.AddField("username", myPlayer.username);
            request.AddField("country", myPlayer.country);

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                // The snapshot is attached only while the profile is flagged offline, for instance
                // after an earlier failed call. Once any reply succeeds and sets it online, later
                // requests omit it.
                JSONNode json = new JSONClass();

                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["fb"] = myPlayer.fb;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString();

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt( gameKey + string.Empty +  myPlayer.key , null);
            // Auth-Hash joins gameKey and the player key with no separator, since string.Empty
            // adds nothing, and encrypts the result with a null key.
            request.SetHeader("Auth-Hash", auth);

            request.Send();
        }

        /// <summary>
        /// /scores/get
        /// 
        /// Get scores list
        /// If by Country is false will get all world-wide scores (byCountry)
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="byCountry"></param>
        public void getScores(APIResponse callback, bool byCountry = false)
        {
            // Log 
            Debug.Log("MeldeNia > Get Scores");

            // Without byCountry the URL is the plain scores path. With it, a stored country DE
            // gives the path scores/get/DE. The country is whatever was saved, "US" if the lookup
            // failed.
            var url = string.Empty;

            if(!byCountry)
            {
                // WORLDWIDE SCORES
                url = API_URL + API_URL_SCORES;
            }
            else
            {
                // SCORES BY COUNTRY
                url = API_URL + API_URL_SCORES + "/" + myPlayer.country;
            }

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri( url ), BestHTTP.HTTPMethods.Get, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Log the failed connection
                    Debug.Log("MeldeNia > Connection Failed !");

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {

                    //set default
                    object node = string.Empty;
                    // Unlike the write methods, this handler leaves the online flag untouched on a
                    // connection failure and on a server-reported error. The error case passes the
                    // parsed JSONNode through as the message.
                    bool IsError = true;

                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);
                        // The whole decrypted reply is written to the log.
                        Debug.Log(data);

                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        // OrderBy is stable, so a player row that ties with an entry lands after
                        // it. Positions 1, 2, 3 with player position 2 give 1, 2, player 2, 3. On
                        // success the callback receives this List<Models.Score> instead of the
                        // JSONNode.
                        node = response;

                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            List<Models.Score> list = new List<Models.Score>();
                            // Each row keeps the server's position, username, level, country and
                            // score. isPlayer is not set, so it keeps the Models.Score default.
                            JSONArray jArray = response["scores"].AsArray;

                            for (int i = 0; i < jArray.Count; i++)
                            {
                                list.Add(new Models.Score
                                {
                                    position = jArray[i]["position"].AsInt,
                                    username = jArray[i]["username"],
                                    level = jArray[i]["level"].AsInt,
                                    country = jArray[i]["country"],
                                    score = jArray[i]["score"].AsInt
                                });
                            }

                            // ADD Player Scores !
                            Models.Score player = new Models.Score
                            {
                                position = response["player"]["position"].AsInt,
                                username = response["player"]["username"],
                                level = response["player"]["level"].AsInt,
                                country = response["player"]["country"],
                                score = response["player"]["score"].AsInt,
                                isPlayer = true
                            };

                            // The player's own row is appended last with isPlayer set. If the
                            // player also appears in the scores array, the list holds both rows.
                            list.Add(player);

                            // Player is online
                            myPlayer.setPlayerOnline();

                            // Sort By position
                            node = list.OrderBy(x => x.position).ToList();
                        }
                        else
                        {
                            // Log the error
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        // A reply that cannot be decrypted or parsed does mark the player offline,
                        // unlike a server-reported error.
                        node = "JSON Parsing Failed !";
                        IsError = true;

                        // Player is offline
                        myPlayer.setPlayerOffline();
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });


            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                // This snapshot has no fb field, unlike the ones built by newPlayer and
                // updatePlayer.
                JSONNode json = new JSONClass();


                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString();

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key, null);
            request.SetHeader("Auth-Hash", auth);

            // Headers must be set before Send, which is therefore the last step in every method.
            request.Send();
        }

        /// <summary>
        /// /scores/friends
        /// 
        /// get scores list for a set of friends
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="friendsList"></param>
        public void getScoresByFriends(APIResponse callback, string friendsList)
        {
            // Log 
            Debug.Log("MeldeNia > Get Scores By Friends");           

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri( API_URL + API_URL_SCORES_FRIENDS), BestHTTP.HTTPMethods.Post, (req , res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Log the failed connection
                    Debug.Log("MeldeNia > Connection Failed !");

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {

                    //set default
                    object node = string.Empty;
                    bool IsError = true;

                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);
                        // The whole decrypted reply is written to the log here too.
                        Debug.Log(data);

                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;

                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            List<Models.Score> list = new List<Models.Score>();
                            JSONArray jArray = response["scores"].AsArray;

                            for (int i = 0; i < jArray.Count; i++)
                            {
                                // Position is not assigned for friends' rows or for the player's
                                // row, so each row keeps whatever default Models.Score gives it.
                                list.Add(new Models.Score
                                {
                                    username = jArray[i]["username"],
                                    level = jArray[i]["level"].AsInt,
                                    country = jArray[i]["country"],
                                    score = jArray[i]["score"].AsInt
                                });
                            }

                            // ADD Player Scores !
                            Models.Score player = new Models.Score
                            {
                                username = response["player"]["username"],
                                level = response["player"]["level"].AsInt,
                                country = response["player"]["country"],
                                score = response["player"]["score"].AsInt,
                                isPlayer = true
                            };

                            // The player's row is appended after all friends and flagged with
                            // isPlayer.
                            list.Add(player);

                            // Player is online
                            myPlayer.setPlayerOnline();

                            // If every row shares the same default position, OrderBy keeps input
                            // order. The final order is whatever Utils.Helpers.sortScores returns,
                            // and that result becomes the callback's message.
                            node = Utils.Helpers.sortScores(list.OrderBy(x => x.position).ToList());
                        }
                        else
                        {
                            // Log the error
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        node = "JSON Parsing Failed !";
                        IsError = true;

                        // Player is offline
                        myPlayer.setPlayerOffline();
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // The friends list is sent as a single form field string, exactly as the caller passed
            // it.
            request.AddField("friends", friendsList);

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                JSONNode json = new JSONClass();


                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString();

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key, null);
            request.SetHeader("Auth-Hash", auth);

            request.Send();
        }


        /// <summary>
        /// /scores/add
        /// 
        /// add a new score, you should call this function based on your game data
        /// 
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="score"></param>
        public void newScore(APIResponse callback, int score)
        {
            // Log 
            Debug.Log("MeldeNia > New Score");

            // Only a strictly lower score is rejected. With a stored 500, a score of 400 returns
            // early, while 500 or 600 is saved and sent. The early return reports isError false
            // with status 0 and sends no request.
            if (myPlayer.score > score)
            {
                Debug.Log("MeldeNia > Score is lower than the current one!");
                callback(false, "Score is lower than the current one!", 0);
                return;
            }

            // Set player details
            myPlayer.score = score;
            // The new score is stored locally before sending, so it stays on the device even if
            // the request fails.
            myPlayer.savePlayer();

            // log Info
            Debug.Log("MeldeNia > Update Locally Player !");


            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri(API_URL + API_URL_SCORES_ADD), BestHTTP.HTTPMethods.Post, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Log the failed connection
                    Debug.Log("MeldeNia > Connection Failed !");

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {
                    //set default
                    object node = string.Empty;
                    bool IsError = true;

                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);

                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;

                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");
                            
                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                            myPlayer.setPlayerOffline();
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        node = "JSON Parsing Failed !";
                        IsError = true;

                        // Player is offline
                        myPlayer.setPlayerOffline();
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // Score To submit
            request.AddField("score", score.ToString());
            // Device id and platform go in the form body here, as well as inside Player-Hash when
            // the player is offline.
            request.AddField("device", SystemInfo.deviceUniqueIdentifier);
            request.AddField("platform", UnityEngine.Application.platform.ToString());

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                JSONNode json = new JSONClass();

                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                // myPlayer.score already holds the submitted score at this point, so the snapshot
                // matches the form field.
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString(); 

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key , null);
            request.SetHeader("Auth-Hash", auth);


            request.Send();
        }

        /// <summary>
        /// /achievements/unlock
        /// 
        /// unlock new achievement for the player , you should call this function based on your game data
        /// </summary>
        public void unlockAchievement()
        {
            // Log 
            Debug.Log("MeldeNia > Unlock Achievement");

            // Set player details
            myPlayer.level++;
            // The level rises by one and is saved before sending, so level 3 becomes 4 and "4" is
            // sent. Each call raises it again, even if earlier requests failed.
            myPlayer.savePlayer();

            // log Info
            Debug.Log("MeldeNia > Update Locally Player !");

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri(API_URL + API_URL_ACHIEVEMENTS_UNLOCK), BestHTTP.HTTPMethods.Post, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Player is offline
                    Debug.Log("MeldeNia > Connection Failed !");
                    // This method takes no callback, so failures show only in the log and in the
                    // online flag.
                    myPlayer.setPlayerOffline();
                }
                else
                {
                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);
                        // The parsed reply is used only for its error flag and message.
                        JSONNode node = SimpleJSON.JSON.Parse(data);

                        bool IsError = node["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + node["message"].Value);
                            myPlayer.setPlayerOffline();
                        }

                        
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        // Player is offline
                        myPlayer.setPlayerOffline();
                    }
                }
            });

            // The level is sent as text after the increment.
            request.AddField("level" , myPlayer.level.ToString());

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                JSONNode json = new JSONClass();

                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString(); 

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key , null);
            request.SetHeader("Auth-Hash", auth);


            request.Send();
        }

        /// <summary>
        /// /players/fb/add 
        /// 
        /// add fb profile to the current player
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="fb_id"></param>
        /// <param name="username"></param>
        public void connectFacebook(APIResponse callback, string fb_id , string username)
        {
            // Log 
            Debug.Log("MeldeNia > Connect Facebook");

            // Set player details
            myPlayer.fb = fb_id;
            // The local fb id and username are overwritten before the server answers, and stay
            // that way if the request fails.
            myPlayer.username = username;
            myPlayer.savePlayer();

            // log Info
            Debug.Log("MeldeNia > Update Locally Player !");

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri( API_URL + API_URL_PLAYER_FB_ADD), BestHTTP.HTTPMethods.Post, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Set the player is not online
                    Debug.Log("MeldeNia > Connection Failed !");
                    myPlayer.setPlayerOffline();

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {
                    //set default
                    object node = string.Empty;
                    bool IsError = true;

                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);
                        // The decrypted reply is logged before parsing.
                        Debug.Log(data);
                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;

                        IsError = response["error"].AsBool;

                        // In SimpleJSON an absent key compares equal to null, so only a reply that
                        // actually contains a player object triggers the sync below.
                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            // If the account has been already existed > Get his details and rewrite it in the Phone.
                            if (response["player"] != null)
                            {
                                Debug.Log("MeldeNia > Player was existed with the Facebook Id !");

                                // Sync details and save it locally.
                                myPlayer.username = response["player"]["username"];
                                // Server values replace the local username, score and level, which
                                // can lower the local score. Country, key and fb id are left as
                                // they are.
                                myPlayer.score = response["player"]["score"].AsInt;
                                myPlayer.level = response["player"]["level"].AsInt;
                                myPlayer.savePlayer();
                            }

                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                            myPlayer.setPlayerOffline();
                        }
                    }
                    catch(System.Exception ex)
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed ! :"  + ex.Message);

                        // Player is offline
                        myPlayer.setPlayerOffline();

                        // Only this handler includes the exception message in its log line. The
                        // callback still receives the generic text.
                        node = "JSON Parsing Failed !";
                        IsError = true;
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // pass fb id
            request.AddField("fb_id", fb_id);
            // The username sent is the argument. The stored one may later change if a sync reply
            // arrives.
            request.AddField("username", username);

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                JSONNode json = new JSONClass();
                
                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;

                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString();

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key, null);
            request.SetHeader("Auth-Hash", auth);

            request.Send();
        }

        /// <summary>
        /// /players/fb/remove
        /// remove fb profile from the current player
        /// </summary>
        /// <param name="callback"></param>
        public void disconnectFacebook(APIResponse callback)
        {
            // Log 
            Debug.Log("MeldeNia > Disconnect Facebook");

            // Set player details
            myPlayer.fb = string.Empty;
            // fb is cleared locally before the request, so it stays cleared even if the server
            // call fails.
            myPlayer.savePlayer();

            // log Info
            Debug.Log("MeldeNia > Update Locally Player !");

            // Payload
            HTTPRequest request = new HTTPRequest(new System.Uri(API_URL + API_URL_PLAYER_FB_REMOVE), BestHTTP.HTTPMethods.Get, (req, res) =>
            {
                // Check it was 
                if (req.State != HTTPRequestStates.Finished)
                {
                    // Set the player is not online
                    Debug.Log("MeldeNia > Connection Failed !");
                    // A connection failure marks the profile offline and reports status 0, as in
                    // the other write methods.
                    myPlayer.setPlayerOffline();

                    // Return the error message
                    callback(true, "Connection Failed !", 0);
                }
                else
                {
                    //set default
                    object node = string.Empty;
                    bool IsError = true;

                    try
                    {
                        // Decode and Get Response
                        string data = Utils.Encryptor.Decrypt(res.DataAsText, gameKey + string.Empty + myPlayer.key);
                        JSONNode response = SimpleJSON.JSON.Parse(data);
                        node = response;

                        IsError = response["error"].AsBool;

                        if (!IsError)
                        {   // No Error 
                            Debug.Log("MeldeNia > Response Success !");

                            // Player is online
                            myPlayer.setPlayerOnline();
                        }
                        else
                        {
                            // Player is offline
                            Debug.Log("MeldeNia > Response Error > " + response["message"].Value);
                            myPlayer.setPlayerOffline();
                        }
                    }
                    catch
                    {
                        // Log - JSON ERROR !
                        Debug.Log("MeldeNia > JSON Parsing Failed !");

                        node = "JSON Parsing Failed !";
                        IsError = true;

                        // Player is offline
                        myPlayer.setPlayerOffline();
                    }

                    // Callback response
                    callback(IsError, node, res.StatusCode);
                }
            });

            // Dont forget to set Player Header in offline mode
            if (!myPlayer.online)
            {
                // This GET has no form fields, so Player-Hash (when offline) and Auth-Hash carry
                // all the player data. The snapshot has no fb field.
                JSONNode json = new JSONClass();


                // Player
                json["key"] = myPlayer.key;
                json["username"] = myPlayer.username;
                json["country"] = myPlayer.country;
                json["score"].AsInt = myPlayer.score;
                json["level"].AsInt = myPlayer.level;
                
                // Device
                json["device"] = SystemInfo.deviceUniqueIdentifier;
                json["platform"] = UnityEngine.Application.platform.ToString();

                // Encrypt Player Header Data !
                var wrapper = Utils.Encryptor.Encrypt(json.ToString(), gameKey);
                request.SetHeader("Player-Hash", wrapper);

                Debug.Log("Player is Offline");
            }

            // Auth Header * Always
            var auth = Utils.Encryptor.Encrypt(gameKey + string.Empty + myPlayer.key, null);
            request.SetHeader("Auth-Hash", auth);

            request.Send();
        }


        // Callback request for New and Update User Request
        void OnRequestFinished(bool isError, object res, int code)
        {
            
        }

        /// <summary>
        /// Get Country Code via API Service
        /// </summary>
        /// <returns></returns>
        private string getCountryCode()
        {
            // Uses a blocking HttpWebRequest instead of BestHTTP, so the caller waits until the
            // reply arrives or a timeout ends the wait.
            string jsonString = string.Empty;
           
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(COUNTRY_URL);
            // The response wait and each stream read are each capped at 3000 ms.
            webRequest.Timeout = webRequest.ReadWriteTimeout = 3000;
            
            try
            {
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    // Status codes 200 through 298 are read as success. GetResponse itself throws
                    // on error status codes, and the catch turns that into "US".
                    bool isSuccess = ((int)webResponse.StatusCode >= 200) && ((int)webResponse.StatusCode < 299);
                    
                    if (isSuccess)
                    {
                        using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            jsonString = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                // Any failure to connect or read, including timeouts, yields "US".
                return "US";
            }

            JSONNode json = JSON.Parse(jsonString);

            // SimpleJSON compares the node's text with "success". Any other status value gives
            // "US".
            if (json["status"] == "success")
            {
                // The code is returned as text, for example "DE", stored on the profile and later
                // used in the per-country scores URL.
                return json["countryCode"];
            }
            else
            {
                return "US";
            }
           
        }
    }
}
