/*
 * Connects a user to PlayerIO, synchronizes a server UTC clock, loads the player's BigDB object,
 * and answers weekly leaderboard queries for a Unity game. Connection runs as a callback chain:
 * ConnectPlayer, then ClientConnectionSuccessCallback, then GetServerTime joins a "TimeSync0"
 * room; a "SyncUtcNow" message records baseDate and syncTime and closes the room, and the
 * disconnect handler then loads the player object. isClientConnected holds only once _client,
 * _playerDB and baseDate are all set, so every method gated on it works only after the whole chain
 * has finished. Leaderboard rows store a "date" equal to GetFirstDayOfWeek of the report time, and
 * queries match on that exact value to keep only the current week's scores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayerIOClient;

public class PlayerIOClientDBManager : MonoBehaviour 
{
    #region Local Data

    /// <summary>
    /// Game id passed to PlayerIO.Connect; it is copied from MasterObject.build.playerIO on every
    /// ConnectPlayer call.
    /// </summary>
    private string playerIOGameId;
   
    /// <summary>
    /// Set by the connect success callback; null means not connected, and DisconnectPlayer clears
    /// it.
    /// </summary>
    private Client _client;
    /// <summary>
    /// The player's own BigDB object, set after the time sync; it is one of the three conditions in
    /// isClientConnected.
    /// </summary>
    private DatabaseObject _playerDB;

    /// <summary>
    /// Holds the time-sync room connection only between joining the room and its disconnect, so the
    /// handlers can be detached and the room closed.
    /// </summary>
    private Connection _connection;       
    /// <summary>
    /// DateTime.MinValue doubles as the "not synced" marker checked by isClientConnected and
    /// TimeSyncDisconnectCallback; otherwise it is the server UTC time received at sync.
    /// </summary>
    private DateTime baseDate = DateTime.MinValue;
    /// <summary>
    /// Time.realtimeSinceStartup at the moment baseDate was received; GetUtcNow adds the time
    /// elapsed since then to baseDate.
    /// </summary>
    private float syncTime;

    #endregion //Local Data

    public PlayerIOClientDBManager() {}
    
    #region Singleton

    /// <summary>
    /// Delegates to Singleton&lt;PlayerIOClientDBManager&gt;.instance rather than caching a
    /// reference here.
    /// </summary>
    public static PlayerIOClientDBManager instance
    {
		get {
			return Singleton<PlayerIOClientDBManager>.instance;
		}
	}
	
	#endregion //Singleton

	#region Events
	
	/// <summary>
	/// Raised once the client connects, before the time sync and the player object load have
	/// finished, so isClientConnected can still be false when it fires.
	/// </summary>
	public static event System.Action<PlayerIOClient.Client> clientConnectedSuccessfullyEvent;
    private static Callback<PlayerIOError> fh;
    /// <summary>
    /// Raised with an error text for any failed stage: connect, joining the time-sync room, loading
    /// the player object, or a time-sync room that closes before a sync message arrives.
    /// </summary>
    public static event System.Action<string> clientConnectionFailedEvent;

    /// <summary>
    /// Raised after the player object is loaded and saved; from then on isClientConnected is true.
    /// </summary>
    public static event System.Action<DatabaseObject> clientPlayerObjectLoadedSuccessfullyEvent;
    public static event System.Action<string> clientPlayerObjectFailedToLoad;

    #endregion //Events

    #region Startup

    private void Start()
    {
        // Initializes the PlayerIO library with this MonoBehaviour when Unity starts the
        // component.
        PlayerIO.UnityInit(this);
    }

    #endregion //Startup

    #region Connection

    public void ConnectPlayer(string userIdentifier)
    {
        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.ConnectPlayer :: " + userIdentifier);

        GeneratedPlugin.DebugLog("PlayerIO Game ID :: " + MasterObject.build.playerIO);
        playerIOGameId = MasterObject.build.playerIO;

        // Connects on the "public" connection with no authentication arguments; the outcome
        // arrives through ClientConnectionSuccessCallback or ClientConnectionFailedCallback.
        PlayerIO.Connect(
            playerIOGameId,				//Game id
            "public",					//The connection id
            userIdentifier,				//Your user id
            null,						//The authentication arguments
            null,						//The PlayerInsight segmentation used for getting debugging features (Can be used to ex. set tracking origin)
            ClientConnectionSuccessCallback,    //Callback on success
            ClientConnectionFailedCallback		//Callback on error
            );

    }

    /// <summary>
    /// Only drops local state, and only when fully connected; clearing _client and _playerDB makes
    /// isClientConnected false, while baseDate keeps its last synced value.
    /// </summary>
    public void DisconnectPlayer()
    {
        if(isClientConnected() == true)
        {
            playerIOGameId = String.Empty;
            _playerDB = null;
            _client = null;
        }
    }

    private void ClientConnectionSuccessCallback(Client client)
    {
        _client = client;

        // The time sync must follow the connect because it uses _client.Multiplayer; the player
        // object load comes later, from the time-sync disconnect handler.
        GetServerTime();

        if (clientConnectedSuccessfullyEvent != null)
        {
            clientConnectedSuccessfullyEvent(_client);
        }
    }

    private void ClientConnectionFailedCallback(PlayerIOError error)
    {
        // Shared error callback for Connect, CreateJoinRoom and LoadMyPlayerObject; it turns the
        // PlayerIOError into text so all failures reach one event.
        ConnectionFailedCallback(error.ToString());

    }

    /// <summary>
    /// Final step of every failure path, including a time-sync room that closes before any
    /// "SyncUtcNow" message arrives.
    /// </summary>
    private void ConnectionFailedCallback(string error)
    {
        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.ClientConnectionFailedCallback " + error);

        if (clientConnectionFailedEvent != null)
        {
            clientConnectionFailedEvent(error.ToString());
        }
    }

    #endregion //Connection

    #region TimeSync
    
    /// <summary>
    /// Creates or joins a room of type "TimeSync0" with a generated id; the room is expected to
    /// send a "SyncUtcNow" message, and a join failure goes to the shared connection-failure path.
    /// </summary>
    public void GetServerTime()
    {        
        _client.Multiplayer.CreateJoinRoom(
            null,               //If you want a specific roomId, if null one will be generated
            "TimeSync0",        //The roomtype started on the server
            true,               //If the room should be visible in the lobby or not
            null,null, 
            TimeSyncJoinCallback,//Callback on success
            ClientConnectionFailedCallback        //Callback on error
            );
    }

    private void TimeSyncJoinCallback(Connection connection)
    {
        _connection = connection;

        // These subscriptions are removed again in TimeSyncDisconnectCallback, so each sync
        // attaches and detaches exactly one pair.
        connection.OnMessage += new MessageReceivedEventHandler(this.TimeSyncMessageCallback);
        connection.OnDisconnect += new DisconnectEventHandler(this.TimeSyncDisconnectCallback);
    }

    private void TimeSyncMessageCallback(object sender, PlayerIOClient.Message message)
    {
        // Only "SyncUtcNow" is handled; any other message type is ignored and the room stays open.
        switch(message.Type)
        {
            case "SyncUtcNow":
                // The first long in the message is decoded with DateTime.FromBinary and converted
                // to UTC; pairing it with realtimeSinceStartup lets GetUtcNow advance the time
                // without further server calls.
                baseDate = DateTime.FromBinary(message.GetLong(0)).ToUniversalTime();
                syncTime = Time.realtimeSinceStartup;

                // Closing the room here triggers TimeSyncDisconnectCallback, which continues the
                // chain by loading the player object.
                if (_connection != null)
                    _connection.Disconnect();
                break;
        }
    }

    private void TimeSyncDisconnectCallback(object sender, string message)
    {
        if (_connection != null)
        {
            // Removing a newly built delegate works because C# delegates compare equal when their
            // target and method match.
            _connection.OnMessage -= new MessageReceivedEventHandler(this.TimeSyncMessageCallback);
            _connection.OnDisconnect -= new DisconnectEventHandler(this.TimeSyncDisconnectCallback);

            _connection = null;
        }

        // A disconnect with baseDate still at MinValue means no sync arrived, so the disconnect
        // message is reported as a failure; otherwise the chain goes on to the player object.
        if (baseDate <= DateTime.MinValue)
        {
            ConnectionFailedCallback(message);
        }
        else
        {
            _client.BigDB.LoadMyPlayerObject(
                ClientPlayerObjectSuccessCallback,
                ClientConnectionFailedCallback
                );
        }

    }

    #endregion //TimeSync

    #region Database

    private void ClientPlayerObjectSuccessCallback(DatabaseObject playerObject)
    {
        // Assigned first so that isClientConnected is already true when GetUtcNow runs below,
        // which then returns server-synced time rather than device time.
        _playerDB = playerObject;

        //Initial data setup        
        if(_playerDB.Contains("Created") == false )
        {
            // "Created" is written only on the first load of a player object, so it keeps the time
            // of the player's first sync.
            _playerDB.Set("Created", GetUtcNow());
        }
        
        // Saved on every load, even when nothing changed, before subscribers see the object.
        _playerDB.Save();

        if(clientPlayerObjectLoadedSuccessfullyEvent != null)
        {
            clientPlayerObjectLoadedSuccessfullyEvent(_playerDB);
        }
    }
    #endregion //Database

    #region PlayerIO Access
    public Client GetClient()
    {
        return _client;
    }

    /// <summary>
    /// True only when all three stages of the connect chain are done: a client, the loaded player
    /// object, and a synced baseDate.
    /// </summary>
    public bool isClientConnected()
    {
        if (_client != null &&
            _playerDB != null &&
            baseDate > DateTime.MinValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public DatabaseObject GetPlayerDBObject()
    {
        // Returns null until the full connect chain is done, even if _playerDB has been assigned.
        if (isClientConnected() == true)
        {
            return _playerDB;
        }
        return null;
    }

    /// <summary>
    /// Example: baseDate 12:00:00, syncTime 100.0, realtimeSinceStartup 160.5 gives 12:01:00.5.
    /// Before the sync, or if the real-time clock reads lower than syncTime, it falls back to the
    /// device's DateTime.UtcNow and logs a warning.
    /// </summary>
    public DateTime GetUtcNow()
    {
        if(isClientConnected() == false)
        {
            GeneratedPlugin.DebugLogWarning("PlayerIO: Time not synced!");
            return DateTime.UtcNow;
        }

        float realtime = Time.realtimeSinceStartup;
        if(realtime < syncTime)
        {
            GeneratedPlugin.DebugLogWarning("PlayerIO: Invalid realtimeSinceStartup!");
            return DateTime.UtcNow;
        }

        return (baseDate + TimeSpan.FromSeconds(realtime - syncTime));
    }
    #endregion //PlayerIO Access


    #region Leaderboards
    /// <summary>
    /// One leaderboard row: key, display name and score are fixed by the constructor, and only
    /// isCurrentPlayer can change. Because it is a struct, callers set isCurrentPlayer before
    /// adding it to a list; changing a local copy later would not change the stored copy.
    /// </summary>
    public struct LeaderboardScore
    {
        private readonly string _key;
        private readonly string _name;
        private readonly long _score;

        private bool _isCurrentPlayer;

        public LeaderboardScore(string key, string name, long score)
        {
            _key = key;
            _name = name;
            _score = score;
            _isCurrentPlayer = false;
        }

        public string key { get { return _key; } }
        /// <summary>
        /// Removes every "fb" occurrence from the key, not only a leading one; "fb12345" becomes
        /// "12345".
        /// </summary>
        public string facebookIdFromKey { get { return _key.Replace( "fb", String.Empty ); } }

        public string name { get { return _name; } }

        public long score { get { return _score; } }

        public bool isCurrentPlayer
        {
            get
            {
                return _isCurrentPlayer;
            }
            set
            {
                _isCurrentPlayer = value;
            }
        }
    }

    //DateTime Information
    private bool isNewWeek(DateTime last, DateTime now)
    {
        // Counts whole 7-day blocks since refDate for both dates and is true only when now falls
        // in a later block; blocks are not aligned to GetFirstDayOfWeek.
        DateTime refDate = Convert.ToDateTime("1/1/1970 0:00:00 AM");
        refDate = refDate.ToUniversalTime().Date;

        int lastWeek = (last.Date - refDate).Days / 7;
        int nowWeek = (now.Date - refDate).Days / 7;

        if (nowWeek > lastWeek)
        {
            return true;
        }
        return false;
    }

    private bool isSameWeek(DateTime last, DateTime now)
    {
        // Unlike isNewWeek, both dates are first moved to their Thursday week start, so the weeks
        // compared are the same ones used by the leaderboard "date" field.
        DateTime refDate = Convert.ToDateTime("1/1/1970 0:00:00 AM");
        refDate = refDate.ToUniversalTime().Date;

        int lastWeek = (GetFirstDayOfWeek(last) - refDate).Days / 7;
        int nowWeek = (GetFirstDayOfWeek(now) - refDate).Days / 7;

        if (nowWeek - lastWeek == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Server-time form of the "Week_N" id; N cycles 0 to 3 as computed by GetDateWeekNumber.
    /// </summary>
    public string GetWeekId()
    {
        DateTime utcNow = GetUtcNow();
        return GetWeekId(utcNow);
    }
    public string GetWeekId(DateTime date)
    {
        return GetWeekId(GetDateWeekNumber(date));
    }
    public string GetWeekId(int num)
    {
        return "Week_" + num.ToString();
    }

    /// <summary>
    /// Whole weeks between refDate and date, with the sign dropped, taken modulo 4. Example: a date
    /// 70 days after refDate gives -70 / 7 = -10, absolute value 10, and 10 % 4 = 2, which is
    /// "Week_2".
    /// </summary>
    private int GetDateWeekNumber(DateTime date)
    {
        DateTime refDate = Convert.ToDateTime("1/1/1970 0:00:00 AM");
        refDate = refDate.ToUniversalTime().Date;

        return (Mathf.Abs((refDate - date.Date).Days / 7) % 4);
    }

    public int GetCurrentWeekNumber()
    {
        DateTime utcNow = GetUtcNow();
        return GetDateWeekNumber(utcNow);
    }

    public DateTime GetFirstDayOfWeek(DateTime day)
    {
        return GetFirstDayOfWeek(day, 0);
    }
    public DateTime GetFirstDayOfWeek(DateTime day, int addWeeks)
    {
        // DayOfWeek counts Sunday as 0, so 4 is Thursday, and diff is the number of days back to
        // the latest Thursday. Example: Monday (1) gives -3, plus 7 is 4, so it goes back to the
        // previous Thursday; a Thursday gives 0 and stays on that day.
        int diff = (int)day.DayOfWeek - 4;
        if (diff < 0)
            diff += 7;
        // The time part is cut off so that every day in the same week maps to the identical
        // midnight value, which the leaderboard "date" equality checks rely on.
        day = day.Date;
        day = day.AddDays(-1 * diff + addWeeks * 7);
        return day;
    }
    public DateTime GetLastDayOfWeek(DateTime day)
    {
        return GetLastDayOfWeek(day, 0);
    }
    /// <summary>
    /// Returns the Thursday midnight that starts the following week (week start plus 7 days), so it
    /// marks the end of the week as the first moment after it.
    /// </summary>
    public DateTime GetLastDayOfWeek(DateTime day, int addWeeks)
    {
        day = day.Date;
        day = GetFirstDayOfWeek(day, addWeeks);
        day = day.AddDays(7);
        return day;
    }
    #endregion //DateTime Information

    /// <summary>
    /// One map's weekly run settings, read from a sub-object of the current week's "WeeklyRuns"
    /// record; all fields are set once by the constructor.
    /// </summary>
    public struct WeeklyLadderRun
    {
        private readonly int _weekNumber;
        private readonly string _location;
        private readonly string _run;
        private readonly string _rewardType;
        private readonly uint _rewardAmount;
        private readonly uint _minimumScore;
        private readonly uint _friendRewardAmount;

        public WeeklyLadderRun(int week, string loc,string runId, string reward, uint amount, uint minScore, uint friendAmt)
        {
            _weekNumber = week;
            _location = loc;
            _run = runId;
            _rewardType = reward;
            _rewardAmount = amount;
            _minimumScore = minScore;
            _friendRewardAmount = friendAmt;
        }
        public int weekNumber { get { return _weekNumber; } }
        public string location { get { return _location; } }
        public string run { get { return _run; } }
        public string rewardType { get { return _rewardType; } }
        public uint rewardAmount { get { return _rewardAmount; } }
        public uint minimumScore { get { return _minimumScore; } }

        public uint friendRewardAmount { get { return _friendRewardAmount; } }
    }
    public void GetWeeklyLadderMap(System.Action<List<WeeklyLadderRun>> completionHandler, System.Action<string> errorCallback)
    {
         GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetWeeklyLadderMap");
        
        if (isClientConnected())
        {
            // The key is built the same way as GetWeekId(), so only four weekly records (Week_0 to
            // Week_3) are ever used, one after another.
            _client.BigDB.Load("WeeklyRuns", "Week_" + GetCurrentWeekNumber().ToString(),
                (DatabaseObject db) => {
                    if (db != null)
                    {
                        List<WeeklyLadderRun> runs = new List<WeeklyLadderRun>();
                        // The result follows the order of ProgressionManager.instance.mapInfo;
                        // maps without a sub-object named after their entry.displayName are logged
                        // and left out, so the list can be empty.
                        foreach (MapInfo map in ProgressionManager.instance.mapInfo)
                        {
                            DatabaseObject runObject = db.GetObject(map.entry.displayName);
                            if (runObject != null)
                            {
                                WeeklyLadderRun run = new WeeklyLadderRun(
                                    GetCurrentWeekNumber(),
                                    map.entry.displayName,
                                    runObject.GetString("run"),
                                    runObject.GetString("reward_type"),
                                    runObject.GetUInt("reward_amt"),
                                    runObject.GetUInt("minimum_score"),
                                    runObject.GetUInt("friend_reward_amt")
                                    );

                                GeneratedPlugin.DebugLog("GetWeeklyLadderMap Delegate Week_" + 
                                                         GetCurrentWeekNumber().ToString() +
                                                         ": " + map.entry.displayName + 
                                                         ", run=" + run.run + 
                                                         ", rewardType=" + run.rewardType +
                                                         ", amount=" + run.rewardAmount +  
                                                         ", minScore=" + run.minimumScore + 
                                                         ", FriendRewardBase=" + run.friendRewardAmount
                                                         );
                                runs.Add(run);
                            }
                            else
                            {
                                GeneratedPlugin.DebugLog("RUN NULL for "+ map.entry.displayName);
                            }
                           
                        }
                        // A loaded record with no matching maps still reaches completionHandler,
                        // with an empty list, not errorCallback.
                        if (completionHandler != null)
                        {
                            completionHandler(runs);
                        }
                    }
                    else
                    {
                        if (errorCallback != null)
                        {
                            errorCallback("Database Object Is NULL");
                        }
                    }
                },
                (PlayerIOError error) => {
                    if (errorCallback != null)
                    {
                        errorCallback(error.ErrorCode.ToString() + " :: " + error.Message);
                    }
                });
        }
        else
        {
            if (errorCallback != null)
            {
                errorCallback("Client is not connected");
            }
        }
    }

    public void GetCurrentUserTopScore(string leaderboardId, System.Action<LeaderboardScore> completionHandler)
    {
        GetCurrentUserTopScore(leaderboardId, completionHandler, null);
    }
    public void GetCurrentUserTopScore(string leaderboardId, System.Action<LeaderboardScore> completionHandler, System.Action<PlayerIOError> errorHandler)
    {
        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetCurrentUserTopScore(" + leaderboardId + ")");

        // If the client is not connected, neither callback is called.
        if (isClientConnected() == true)
        {
            string[] ucsArray = new string[1];
            ucsArray[0] = _client.ConnectUserId;

            // The player's row is keyed by ConnectUserId in the given leaderboard table.
            _client.BigDB.Load(
                leaderboardId, _client.ConnectUserId,
                (DatabaseObject player) => 
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetCurrentUserTopScore(" + leaderboardId + ") Delegate");

                    if(player != null)
                    {
                        if (player.Contains("name") && player.Contains("score")  && player.Contains("date") )
                        {
                            DateTime lastDate = player.GetDateTime("date");
                            // A row whose date is not this week's Thursday start is from an
                            // earlier week, so it is reported as score 0, using "fb" plus
                            // DALVEROFacebookBinding.facebookId as the key.
                            if (lastDate != GetFirstDayOfWeek(GetUtcNow()))
                            {
                                completionHandler(new LeaderboardScore("fb"+DALVEROFacebookBinding.facebookId, DALVEROFacebookBinding.facebookName, 0));
                            }
                            else
                            {
                                completionHandler(new LeaderboardScore(player.Key, player.GetString("name"), player.GetInt("score")));
                            }
                        }
                        else
                        {
                            // The same zero-score row is returned when the row lacks "name",
                            // "score" or "date", and also when no row exists, so the caller always
                            // gets a LeaderboardScore on success.
                            completionHandler(new LeaderboardScore("fb"+DALVEROFacebookBinding.facebookId, DALVEROFacebookBinding.facebookName, 0));
                        }
                    }
                    else
                    {
                        completionHandler(new LeaderboardScore("fb"+DALVEROFacebookBinding.facebookId, DALVEROFacebookBinding.facebookName, 0));
                    }
                    
                },
                (PlayerIOError error) =>
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetCurrentUserTopScore(" + leaderboardId + 
                                             ") :: BigDB.Load ERROR ::\n" +
                                             error.ErrorCode + "\n" +
                                             error.Message);

                    if( errorHandler != null )
                    {
                        errorHandler(error);
                    }
                }
            );
        }
    }

    public void GetGlobalTopScores(string leaderboardId, int count, 
        System.Action<List<LeaderboardScore>> completionHandler,
        System.Action<PlayerIOError> errorHandler
    )
    {

        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalTopScores for " + leaderboardId);

        if (isClientConnected() == true)
        {
            GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalTopScores Client is connected");

            // The first index value is fixed to this week's Thursday start, so only rows written
            // for this week can match.
            object[] indexStart = new object[1];
            indexStart[0] = GetFirstDayOfWeek(GetUtcNow());

            // Reads up to count rows of this week through the "DateScoreDsc" index; the null start
            // and stop leave the next index value unbounded.
            _client.BigDB.LoadRange(leaderboardId, 
                                    "DateScoreDsc", 
                                    indexStart, 
                                    null, 
                                    null, 
                                    count, 
                players => 
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalTopScores :: BigDB.LoadRange Delegate");
                    var leaderboardScores = new List<LeaderboardScore>();
                    
                    foreach (var player in players)
                    {
                        // Rows without a "name" are skipped, so the list can hold fewer than count
                        // entries.
                        if (player != null && player.Contains("name"))
                        {
                            var leaderboardScore = new LeaderboardScore(player.Key, player.GetString("name"), player.GetInt("score"));
                            // The current player is recognized by key matching ConnectUserId, and
                            // the flag is set before Add because the list stores a copy of the
                            // struct.
                            if ( player.Key == _client.ConnectUserId )
                            {
                                GeneratedPlugin.DebugLog("Score is for current User");
                                
                                
                                leaderboardScore.isCurrentPlayer = true;

                                
                            }
                            leaderboardScores.Add(leaderboardScore);
                        }
                    }
                    
                    completionHandler(leaderboardScores);


                },
                // Leaderboard load error callback
                error => 
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalTopScores :: BigDB.LoadRange ERROR ::\n" +
                                             error.ErrorCode + "\n" +
                                             error.Message);

                    if (errorHandler != null)
                    {
                        errorHandler(error);
                    }
                }
            );
        }
        
    }

    public void GetGlobalNearbyScores(string leaderboardId, int score, int count,
        // Leaderboard load success callback
        System.Action<List<LeaderboardScore>> completionHandler,
        // Leaderboard load error callback
        System.Action<PlayerIOError> errorHandler
    )
    {
        if (isClientConnected() == true)
        {
            GeneratedPlugin.DebugLog("Using User id " + _client.ConnectUserId);
            var leaderboardScores = new List<LeaderboardScore>();

            object[] indexStart = new object[1];
            indexStart[0] = GetFirstDayOfWeek(GetUtcNow());

            // First query: up to count rows of this week from "DateScoreAsc" starting at score.
            // Each row is inserted at the front, which reverses their order.
            _client.BigDB.LoadRange( leaderboardId, "DateScoreAsc", indexStart, score, null, count, 
                players_lower => 
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalNearbyScores :: BigDB.LoadRange Delegate");
                    foreach (var player in players_lower)
                    {
                        LeaderboardScore leaderboardScore = new LeaderboardScore(player.Key, player.GetString("name"), player.GetInt("score"));
                        
                        if( player.Key == _client.ConnectUserId )
                        {
                                leaderboardScore.isCurrentPlayer = true;
                        }
                        
                        // Example: rows with scores 100, 110, 120 in that order leave the list as
                        // 120, 110, 100, so the entry nearest score ends up last.
                        leaderboardScores.Insert(0, leaderboardScore);
                    }

                    // Second query, nested so it runs after the first: up to count rows from
                    // "DateScoreDsc" starting at score, appended after the first batch.
                    _client.BigDB.LoadRange( leaderboardId, "DateScoreDsc", indexStart, score, null, count,
                        players_above =>
                        {
                            foreach (var player in players_above)
                            {
                                if(player != null && player.Contains("name") )
                                {
                                    LeaderboardScore leaderboardScore = new LeaderboardScore(player.Key, player.GetString("name"), player.GetInt("score"));

                                    // The current player is left out of the second batch so that a
                                    // row found by both queries is listed only once, with its flag
                                    // from the first batch.
                                    if( player.Key != _client.ConnectUserId )
                                    {
                                        leaderboardScores.Add( leaderboardScore );
                                    }
                                }
                            }
                        
                            // Example: with count 3 and 3 rows from each query, 6 is at least 5,
                            // so the two rows at the front (the highest scores from the first
                            // batch) are dropped, leaving 4.
                            if( leaderboardScores.Count >= (count+2) )
                            {
                                leaderboardScores.RemoveRange(0,2);
                            }
                        
                            completionHandler(leaderboardScores);
                        },
                        error =>
                        {
                            GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalNearbyScores :: BigDB.LoadRange ERROR ::\n" +
                                                    error.ErrorCode + "\n" +
                                                    error.Message);

                            if( errorHandler != null )
                            {
                                errorHandler(error);
                            }
                        }
                    );
                },
                error => 
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalNearbyScores :: BigDB.LoadRange ERROR ::\n" +
                                             error.ErrorCode + "\n" +
                                             error.Message);

                    if (errorHandler != null)
                    {
                        errorHandler(error);
                    }
                }
            );

        }

    }

    public void GetGlobalRank( string leaderboardId, string playerKey, int score, System.Action<int> completionHandler, System.Action<PlayerIOError> errorHandler)
    {

        // Fallback bounds used when a query returns no rows; estTotalPlayers is the assumed player
        // count for the estimate below.
        int highScore = 50000;
        int lowScore = 25000;
        int estTotalPlayers = 9999;
        
        object[] indexStart = new object[1];
        indexStart[0] = GetFirstDayOfWeek(GetUtcNow());

        // Reads up to 5 of this week's rows from "DateScoreAsc" and takes the first row's score as
        // lowScore.
        _client.BigDB.LoadRange( leaderboardId, "DateScoreAsc", indexStart, null, null, 5, 
            players_higher => 
            {
                GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalNearbyScores :: BigDB.LoadRange Delegate");
                if( players_higher.Length > 0 )
                {
                    lowScore = players_higher[0].GetInt("score");
                }
                
                // Reads up to 5 rows from "DateScoreDsc"; the first row's score becomes highScore,
                // and the player's position in these rows gives an exact rank.
                _client.BigDB.LoadRange( leaderboardId, "DateScoreDsc", indexStart, null, null, 5,
                    players_lower => 
                    {
                        if( players_lower.Length > 0 )
                        {
                            highScore = players_lower[0].GetInt("score");
                        }
                        
                        bool playerFound = false;

                        for( int i = 0; i < players_lower.Length; i++ )
                        {
                            // An exact rank is only found when playerKey is among these first 5
                            // rows; otherwise the estimate below is used.
                            if( players_lower[i].Key == playerKey )
                            {
                                playerFound = true;
                                // Found Me
                                completionHandler(i+1);
                            }
                        }
                        
                        if( !playerFound )
                        {
                            // PLAYER IS NOT ON LEADERBOARD YET, GIVE ESTIMATED POSITION.

                            int scoreRange = highScore - lowScore;
                            // Linear estimate between lowScore and highScore. Example: low 1000,
                            // high 5000, score 3000 gives 2000 / 4000 = 0.5, estPlacing
                            // (int)4999.5 = 4999, and rank 9999 - 4999 = 5000.
                            int scoreFromBottom = score - lowScore;

                            // When both bounds are equal the fraction is 0, so the estimate
                            // becomes estTotalPlayers, which is 9999.
                            float rangePercent = scoreRange != 0 ? (float)scoreFromBottom / (float)scoreRange : 0f;

                            int estPlacing = (int)(rangePercent * estTotalPlayers);

                            int estRank = estTotalPlayers - estPlacing;

                            completionHandler(estRank);
                        }
                    },
                    error =>
                    {
                        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalRank :: BigDB.LoadRange ERROR ::\n" +
                            error.ErrorCode + "\n" +
                            error.Message);

                        if( errorHandler != null )
                        {
                            errorHandler(error);
                        }
                    } 
                );
            },
            error =>
            {
                GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetGlobalNearbyScores :: BigDB.LoadRange ERROR ::\n" +
                    error.ErrorCode + "\n" +
                    error.Message);

                if( errorHandler != null )
                {
                    errorHandler(error);
                }
            }
        );
        
    }

    public void GetFriendsTopScores(string leaderboardId, string[] facebookIds,
        System.Action<List<LeaderboardScore>> completionHandler,
        System.Action<PlayerIOError> errorHandler
        )
    {
        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetFriendsTopScores for " + leaderboardId);

        // Nothing is called back when the client is not connected or the id list is empty.
        if (isClientConnected() == true && facebookIds.Length > 0)
        {
            // The given ids are used directly as row keys in the leaderboard table.
            _client.BigDB.LoadKeys(leaderboardId, facebookIds,
                (DatabaseObject[] players) => 
                {
                    if (players != null)
                    {
                        List<LeaderboardScore> leaderboardScores = new List<LeaderboardScore>();

                        foreach (var player in players)
                        {
                            if (player != null && player.Contains("name") && player.Contains("score") )
                            {
                                DateTime lastDate = player.GetDateTime("date");
                                // Only rows whose date equals this week's Thursday start are kept,
                                // so friends with only older rows are left out.
                                if (lastDate == GetFirstDayOfWeek(GetUtcNow()))
                                {
						            var leaderboardScore = new LeaderboardScore(player.Key, player.GetString("name"), player.GetInt("score"));
                                    if ( player.Key == _client.ConnectUserId )
                                    {
                                        GeneratedPlugin.DebugLog("Score is for current User");
                                        leaderboardScore.isCurrentPlayer = true;
                                    }
						            leaderboardScores.Add(leaderboardScore);
                                }
                            }
                        }

                        // Sorts by score ascending and then reverses, which puts the highest score
                        // first; List.Sort is not stable, so the order of equal scores is not
                        // fixed.
                        leaderboardScores.Sort( delegate(LeaderboardScore x, LeaderboardScore y) {
        	                return x.score.CompareTo( y.score );
	                    });
                        leaderboardScores.Reverse();
                        completionHandler(leaderboardScores);
                    }
                },
                error =>
                {
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.GetFriendsTopScores :: BigDB.LoadRange ERROR ::\n" +
                                             error.ErrorCode + "\n" +
                                             error.Message);

                    if( errorHandler != null )
                    {
                        errorHandler(error);
                    }
                }
            );
        }
    }
    public void ReportWeeklyScore(string leaderboardId, int score, System.DateTime scoreTime)
    {    
        
        GeneratedPlugin.DebugLog("PlayerIOClientDBManager.ReportWeeklyScore");
        
        if (isClientConnected())
        {
            GeneratedPlugin.DebugLog("Reporting Score, player Connected");
            // The row is keyed by ConnectUserId and is created when missing, so leaderboardObjects
            // normally holds one object.
            string[] userIdArray = new string[1];
            userIdArray[0] = _client.ConnectUserId;
	        _client.BigDB.LoadKeysOrCreate(leaderboardId, userIdArray,
                (DatabaseObject[] leaderboardObjects) => {
		            GeneratedPlugin.DebugLog("PlayerIOClientDBManager.ReportWeeklyScore Delegate :: leaderbaord count = " + leaderboardObjects.Length);
		            GeneratedPlugin.DebugLog("Leaderboard ID is " + leaderboardId );

                    if (leaderboardObjects.Length >= 1)
                    {
                        // The week comes from the caller's scoreTime, not from GetUtcNow; the
                        // queries above compare against the server week, so both must fall in the
                        // same week for the row to be seen.
                        DateTime firstDayCurrentWeek = GetFirstDayOfWeek(scoreTime);

                        DatabaseObject thisScore = leaderboardObjects[0];
                        if (thisScore.Contains("score") && thisScore.Contains("date") )
                        {
	                        int lastScore = thisScore.GetInt("score");
	                        DateTime lastDate = thisScore.GetDateTime("date");
                            // A stored date that differs from scoreTime's week start means the row
                            // belongs to an earlier week.
                            bool wasNewWeek = lastDate != GetFirstDayOfWeek(scoreTime);

                            GeneratedPlugin.DebugLog("Leaderboard object and updating");
	                        GeneratedPlugin.DebugLog("Current Score is " + score );
	                        GeneratedPlugin.DebugLog("Last Score is " + lastScore );
	                        
	                        GeneratedPlugin.DebugLog(DALVEROFacebookBinding.facebookName);
	
	                        // The row is overwritten with a higher score or in a new week.
	                        // Example: a stored 800 from last week followed by a report of 300
	                        // this week writes 300 with this week's date, resetting the weekly
	                        // best.
	                        if( score > lastScore || wasNewWeek )
	                        {
                                
		                        thisScore.Set("name", DALVEROFacebookBinding.facebookName);
		                        thisScore.Set("score", score);
                                thisScore.Set("date", firstDayCurrentWeek);
		
		                        thisScore.Save();
	                        }
                        }
                        else
                        {
	                        // A new or incomplete row (missing "score" or "date") always receives
	                        // the reported score.
	                        GeneratedPlugin.DebugLog("New Player Score ");
                            thisScore.Set("name", DALVEROFacebookBinding.facebookName );
		                    thisScore.Set("score", score);
                            thisScore.Set("date", firstDayCurrentWeek);
		
		                    thisScore.Save();
                        }
                    }
            },
                (PlayerIOError error) => {
                    // A failed load is only logged; the score is not saved and the caller is not
                    // told.
                    GeneratedPlugin.DebugLog("PlayerIOClientDBManager.ReportWeeklyScore :: BigDB.LoadKeysOrCreate ERROR ::\n" +
                        error.ErrorCode + "\n" +
                        error.Message);
                }
            );
        }
    }
}
