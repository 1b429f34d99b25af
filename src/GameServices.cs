/*
 * Connects to Google Play Games services through a plugin and keeps the login state and the last
 * leaderboard page loaded. Start registers all plugin event handlers, then attempts silent
 * sign-in. A successful sign-in loads cloud save data into SaveGame and requests scores, which
 * arrive in PlayServicesScoresRecieved and are converted to display rows. Scores, achievements and
 * cloud snapshots go through plugin calls, and posting is skipped while not logged in.
 */
using UnityEngine;

using System.Collections.Generic;

public class GameServices : MySingleton<GameServices>
{
    public bool m_bLoggedIn;

    public string m_GameCenterLeaderboardID; 
    public string m_GooglePlayLeaderboardID;

    /// <summary>
    /// Together with m_LeaderboardResults and ScoreLoadErrorMessage, this flag tells the UI whether
    /// rows are ready or which message to show instead.
    /// </summary>
    public bool m_bScoreLoadedSuccesfuly = false;
    public string ScoreLoadErrorMessage;

    public struct LeaderboardsResult
    {
        public int rank;
        public string name;
        public string value;
    }
    /// <summary>
    /// Null while loading, after a failed load, or when no scores came back; otherwise one row per
    /// score returned.
    /// </summary>
    public List<LeaderboardsResult> m_LeaderboardResults;

    Prime31.GPGSnapshot data;
    Prime31.GPGScore _leaderboards;
    List<Prime31.GPGAchievementMetadata> _achievementMetadata;
    List<Prime31.GPGPlayerInfo> _friends;

    bool _hasFriends;
    bool _hasLeaderboardData;
    bool _hasAchievementData;

    /// <summary>
    /// Handlers are attached before the sign-in attempt, so the result events of that attempt reach
    /// them.
    /// </summary>
    void Start()
    {
        Debug.Log("GameServices starting ...");
        Debug.Log("Google Play starting ...");
        // listen for login events
        Prime31.GPGManager.authenticationSucceededEvent += delegate(string message)
        {
            this.m_bLoggedIn = true;

             SaveGame.instance.AndroidLoadFromCloudAfterLogin();

            // if we authenticated successfully, load our leaderboards
            Prime31.PlayGameServices.loadScoresForLeaderboard( this.m_GooglePlayLeaderboardID, Prime31.GPGLeaderboardTimeScope.AllTime, true, true );
        };

        Prime31.GPGManager.authenticationFailedEvent += delegate(string message)
        {
            this.m_bLoggedIn = false;
            Debug.Log("Authenticate Failed " + message);
        };

        Prime31.GPGManager.userSignedOutEvent += delegate()
        {
            this.m_bLoggedIn = false;
        };


        // Keeps the current player's score record; the flag is true only if a non-null record
        // arrived.
        Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += delegate(Prime31.GPGScore leaderboards)
        {
            this._leaderboards = leaderboards;
            this._hasLeaderboardData = (this._leaderboards != null);

            if (this._hasLeaderboardData)
            {
                Debug.Log("Leaderboard # " + this._leaderboards.leaderboardId + " " + this._leaderboards.displayName);

            }
        };

        // On failure the UI gets a retry message and no rows.
        Prime31.GPGManager.loadScoresFailedEvent += delegate(string error, string error2)
        {
            Debug.Log("failed to retrieve scores: " + error);
            this.ScoreLoadErrorMessage = "unable to load leaderboards\r\nplease try again later";
            m_LeaderboardResults = null;
        };


        Prime31.GPGManager.loadSnapshotFailedEvent += delegate(string error)
        {
            Debug.Log("Failed to load data " + error);
        };

        // Loaded snapshot data is handed straight to SaveGame for parsing.
        Prime31.GPGManager.loadSnapshotSucceededEvent += delegate(Prime31.GPGSnapshot data)
        {
            SaveGame.instance.AndroidDataLoadedSuccess(data);
        };

        Prime31.GPGManager.saveSnapshotFailedEvent += delegate(string error)
        {
            Debug.Log("Failed to save data " + error);
        };

        Prime31.GPGManager.saveSnapshotSucceededEvent += delegate()
        {
            Debug.Log("save data success ");
        };

        Prime31.GPGManager.loadScoresSucceededEvent += PlayServicesScoresRecieved;

        Debug.Log("Attempting login to Google Play");
        Prime31.PlayGameServices.attemptSilentAuthentication();
    }

    /// <summary>
    /// Retries silent sign-in only while logged out; success or failure comes back through the
    /// events registered in Start.
    /// </summary>
    public void TryToSilnetLoginAgain()
    {
        if (this.m_bLoggedIn == false) // Try to login in play service 
        {
            Prime31.PlayGameServices.attemptSilentAuthentication(); // login in play services
        }
    }

    /// <summary>
    /// Scores are stored as hundredths, so each value is divided by 100 and formatted to two
    /// decimals: a stored 1234 becomes "12.34". A null or empty list sets the error message, clears
    /// the rows, and marks the load as unsuccessful.
    /// </summary>
    void PlayServicesScoresRecieved(List<Prime31.GPGScore> scores)
    {
        if ((scores != null) && (scores.Count > 0))
        {
            _hasFriends = true;
            m_bScoreLoadedSuccesfuly = true;
            m_LeaderboardResults = new List<LeaderboardsResult>();
            for (int i = 0; i < scores.Count; ++i)
            {
                string playerName = "unknown";
                if (_hasFriends == true)
                {
                    playerName = scores[i].displayName;
                }
                LeaderboardsResult result;
                result.rank = (int)scores[i].rank;
                result.name = playerName;
                result.value = (scores[i].value/100f).ToString("0.00");

                m_LeaderboardResults.Add(result);
            }
        }
        else
        {
            ScoreLoadErrorMessage = "no leaderboard scores were found";
            m_LeaderboardResults = null;
            m_bScoreLoadedSuccesfuly = false;
        }
    }

    /// <summary>
    /// Skipped silently when not logged in; the float is truncated to a whole increment, so 2.9
    /// increments by 2.
    /// </summary>
    public void PostAchievement(string ID, float percent)
    {
        if (this.m_bLoggedIn == false)
        {
            return;
        }

        Prime31.PlayGameServices.incrementAchievement(ID, (int)percent);
    }

    //iOS's leaderboard uses double as type, thus we pass it as a double
    //if you have a decimal, you shoould multiple it by 10^(# of dec places)
    //example: 2.22
    //   post distance (double) (2.22 * 100)
    public void PostDistance(float fDistance)
    {
        if (this.m_bLoggedIn == false)
        {
            return; //we can't save it!
        }

        // Stored as hundredths with truncation: 3.456 becomes 345 and is shown later as "3.45".
        long value = (long)(fDistance * 100);
        Prime31.PlayGameServices.submitScore( this.m_GooglePlayLeaderboardID, value, string.Empty ); // no metadata
    }

    /// <summary>
    /// Clears the old results and shows a wait message before the request; the results or failure
    /// arrive later through the score events.
    /// </summary>
    public void LoadFriendLeaderboardData()
    {
        m_bScoreLoadedSuccesfuly = false;
        m_LeaderboardResults = null;
        ScoreLoadErrorMessage = "loading results, please wait ...";
        Prime31.PlayGameServices.loadScoresForLeaderboard( m_GooglePlayLeaderboardID, Prime31.GPGLeaderboardTimeScope.AllTime, true, true );

    }

    public void ShowNativeAchievements()
    {
        Prime31.PlayGameServices.showAchievements();
    }

    public void ShowNativeLeaderboards()
    {
        Prime31.PlayGameServices.showLeaderboard( this.m_GooglePlayLeaderboardID );
    }

    /// <summary>
    /// On a save conflict, the LastKnownGood policy is passed to the plugin to pick which snapshot
    /// is kept.
    /// </summary>
    public void SaveToGoogleCloud(string name, byte [] actualData, string desc)
    {
        Prime31.PlayGameServices.saveSnapshot(name, true, actualData, desc, Prime31.GPGSnapshotConflictPolicy.LastKnownGood);
    }

    public void LoadFromGoogleCloud(string name)
    {
        Prime31.PlayGameServices.loadSnapshot(name);
    }

    public void DeleteGoogleCloud(string name)
    {
        Prime31.PlayGameServices.deleteSnapshot(name);
    }
    //END ANDROID
}
