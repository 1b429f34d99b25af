/*
 * Sets up and runs a single game session: it builds the distance-sign table, plays the intro
 * movie, and listens for save-load and scene-reset events. Pausing works by setting
 * Time.timeScale, recording real-time timestamps and the pause reason, and raising OnPauseClick
 * for listeners. Saved player settings are applied after each save load, through the frame-rate
 * and music calls. Two static helpers walk a transform tree depth-first without recursion, using
 * shared static stacks, to find components without allocating new arrays.
 */
using UnityEngine;
using System;

public class GameManager : MySingleton<GameManager>
{
    public enum PauseReason
    {
        NotPaused,
        UserRequest,
        MissionsComplete,
        TutorialTip,
        SwipeInstruction,
        TutorialPowerupDemo,
        ShowAd,
    }

    /// <summary>
    /// Timestamps come from Time.realtimeSinceStartup, which keeps running while timeScale is 0;
    /// float.MinValue marks "not in this state", so at most one of the pair holds a real time.
    /// </summary>
    public float m_TimeOfPause = float.MinValue;
    public float m_TimeOfUnPause = float.MinValue;
    public bool m_bGameIsPaused;
    public Tutorial m_Tutorial;
    public InGameMissionView m_MissionView;
    public Transform m_DynamicPlatformsRoot;
    public PhysicsMaterial2D m_StandOnPhysicsMaterial;
    public PhysicsMaterial2D m_BounceFromPhysicsMaterial;
    /// <summary>
    /// Distance thresholds for signs; m_CurDistanceSign and m_HighScorePoleCreated are per-run
    /// markers and are cleared in HandleOnSceneReset.
    /// </summary>
    public int[] m_DistanceSigns;
    public int m_CurDistanceSign = 0;
    public bool m_HighScorePoleCreated = false;

    public delegate void PauseClick( bool bPause );
    public static event PauseClick OnPauseClick;

    public GameObject[] m_DistanceSignPrefabs;
    public GameObject m_HighScorePolePrefab;
    private bool m_continue = false;
    private bool m_ads_session_done = false;

    private PauseReason m_PauseReason;

    void Awake()
    {
        // The table holds 5, 15, 25, then steps of 25 from 50: index 3 is 50, index 4 is 75, and
        // index 255 is 50 + 252 * 25 = 6350.
        m_DistanceSigns = new int[256];
        m_DistanceSigns[0] = 5;
        m_DistanceSigns[1] = 15;
        m_DistanceSigns[2] = 25;
        for (int s = 3; s < m_DistanceSigns.Length; ++s)
        {
            m_DistanceSigns[s] = 50 + (s - 3) * 25;
        }
        m_Tutorial = Tutorial.instance;
        SaveGame.OnLoad += HandleOnLoad;
        Frog.OnSceneReset += HandleOnSceneReset;
        string strFirstMP4 = "Openning Animation_1280_Bit_4_6_Audio128.mp4";
        // On the first boot on a device the movie uses Hidden controls, so it shows no controls
        // and input does not stop it; later boots use CancelOnInput, so a touch skips it.
        if (SaveGame.IsFirstTimeGameIsBootedOnDevice() == true)
        {
            Handheld.PlayFullScreenMovie(strFirstMP4, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        }
        else
        {
            Handheld.PlayFullScreenMovie(strFirstMP4, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        }
    }

    /// <summary>
    /// Battery saving only changes Application.targetFrameRate: 30 when on, 60 when off.
    /// </summary>
    public void SetSaveBattery(bool bSaveOn)
    {
        Debug.Log("Setting Baterry Save State: " + bSaveOn);
        if (bSaveOn)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// Pushes the saved settings into live systems; HandleOnLoad calls it after each save load, so
    /// settings follow the loaded data.
    /// </summary>
    public void ApplyPlayerSettings()
    {
        GameManager.instance.SetSaveBattery(SaveGame.instance.m_PlayerSettings.SaveBattery);
        MusicManager.instance.SetBackgrounMusic(SaveGame.instance.m_PlayerSettings.BG_Music);
    }
    //static function
    public static int GetComponentsInChildren_NoAlloc<T>( GameObject root, ref T[] results ) where T : Component
    {
        // Lazy create the search stacks
        if (QuickSearchStack == null)
        {
            // The stacks are static and shared with GetComponentInChildren_NoAlloc, so they are
            // allocated once and reused by every later search.
            QuickSearchStack = new GameObject[QuickSearch_MaxStackSize];
            QuickSearchIndex = new int[QuickSearch_MaxStackSize];
        }

        int numSearchResults = 0;
        int currentStackIndex = -1;
        Transform trans = null;
        int transChildNdx = -1;
        // Iterative depth-first walk: transChildNdx of -1 means the current node was just entered,
        // and any other value is the index of the next child to visit.
        while (root != null)
        {
            // When the caller's array is full, the search stops and returns the partial count
            // instead of growing the array.
            if (numSearchResults >= results.Length)
            {
                Debug.LogError("GetComponentsInChildren_NoAlloc ran out of space");
                return numSearchResults;
            }

            if (transChildNdx == -1)
            {
                transChildNdx++; // Start with children next time

                T component = root.GetComponent<T>();
                // Children were already checked before descending, so only the search root is added here.
                if (component != null && currentStackIndex == -1)
                {
                    results[numSearchResults++] = component;
                }
            }
            else
            {
                trans = root.transform;
                if (transChildNdx < trans.childCount)
                {
                    // Each child is checked here before descending; its own -1 step then skips it.
                    T component = trans.GetChild(transChildNdx).GetComponent<T>();
                    if (component != null)
                    {
                        results[numSearchResults++] = component;
                    }
                    // Add transform children to the list
                    ++currentStackIndex;
                    // Push the parent with the index of the child after this one, so that popping
                    // resumes with the next sibling; then descend into the child.
                    QuickSearchStack[currentStackIndex] = root;
                    QuickSearchIndex[currentStackIndex] = (transChildNdx + 1);
                    root = trans.GetChild(transChildNdx).gameObject;
                    transChildNdx = -1;

                }
                else
                {
                    if (currentStackIndex >= 0)
                    {
                        // All children of this node are done: pop back to the parent and continue
                        // from its saved child index.
                        root = QuickSearchStack[currentStackIndex];
                        transChildNdx = QuickSearchIndex[currentStackIndex];
                        --currentStackIndex;
                    }
                    else
                    {
                        // The stack is empty and the root's children are done, so the whole tree
                        // has been searched.
                        return numSearchResults;
                    }
                }
            }
        }
        return numSearchResults;
    }

    private static GameObject[] QuickSearchStack = null;

    private const int QuickSearch_MaxStackSize = 256; //must be at least 1 + deepest transform tree
    private static int[] QuickSearchIndex  = null;

    //static function
    public static T GetComponentInChildren_NoAlloc<T>(GameObject root) where T : Component
    {
        // Lazy create the search stacks
        if (QuickSearchStack == null)
        {
            QuickSearchStack = new GameObject[QuickSearch_MaxStackSize];
            QuickSearchIndex = new int[QuickSearch_MaxStackSize];
        }

        // Returns the first match in pre-order: the root first, then each child before that
        // child's own descendants, so a match higher in a branch wins over a deeper one.
        int currentStackIndex = -1;
        Transform trans = null;
        int transChildNdx = -1;
        while (root != null)
        {
            T component;
            if (transChildNdx == -1)
            {
                transChildNdx++; // Start with children next time
                component = root.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            else
            {
                trans = root.transform;
                if (transChildNdx < trans.childCount)
                {
                    component = trans.GetChild(transChildNdx).GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                    //Add transform children to the list
                    ++currentStackIndex;
                    QuickSearchStack[currentStackIndex] = root;
                    QuickSearchIndex[currentStackIndex] = (transChildNdx + 1);
                    root = trans.GetChild(transChildNdx).gameObject;
                    transChildNdx = -1;

                }
                else
                {
                    if (currentStackIndex >= 0)
                    {
                        root = QuickSearchStack[currentStackIndex];
                        transChildNdx = QuickSearchIndex[currentStackIndex];
                        --currentStackIndex;
                    }
                    else
                    {
                        // No match anywhere in the tree yields null.
                        return null;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clears per-run state so that the continue offer, the ad session, the distance signs and the
    /// high-score pole start fresh on the next run.
    /// </summary>
    void HandleOnSceneReset()
    {
        m_ads_session_done = false;
        m_continue = false;
        m_CurDistanceSign = 0;
        m_HighScorePoleCreated = false;
    }

    /// <summary>
    /// Runs after a save load: the frog restarts first, then the loaded settings are applied.
    /// </summary>
    private void HandleOnLoad()
    {
        Frog.instance.Restart();
        ApplyPlayerSettings();
    }

    public PauseReason GetPauseReason()
    {
        return m_PauseReason;
    }

    /// <summary>
    /// Pausing sets timeScale to 0, which freezes scaled-time updates and physics. Unpausing with a
    /// reason other than the one stored only logs a warning and still unpauses. OnPauseClick fires
    /// in both directions.
    /// </summary>
    public void SetGamePause( bool bPause, PauseReason reason )
    {
        m_bGameIsPaused = bPause;
        if (m_bGameIsPaused == true)
        {
            m_PauseReason   = reason;
            Time.timeScale  = 0f;
            m_TimeOfPause   = Time.realtimeSinceStartup;
            m_TimeOfUnPause = float.MinValue;
        }
        else
        {
            if (reason != m_PauseReason)
            {
                Debug.LogWarning("Game unpaused for the wrong reason it was paused in the first place!");
            }

            m_PauseReason   = PauseReason.NotPaused;            
            Time.timeScale  = 1f;
            m_TimeOfUnPause = Time.realtimeSinceStartup;
            m_TimeOfPause   = float.MinValue;
        }

	    if (OnPauseClick != null)
        {
		    OnPauseClick(bPause);
	    }
    }

    /// <summary>
    /// Ad pauses always use the ShowAd reason on both sides, so an ad's unpause matches its own
    /// pause and logs no warning.
    /// </summary>
    public void AdsPause(bool pause)
    {
        if (pause == true)
        {
            SetGamePause(true, PauseReason.ShowAd);
        }
        else
        {
            SetGamePause(false, PauseReason.ShowAd);
        }
    }

    public bool IsGamePaused()
    {
        return m_bGameIsPaused;
    }

    /// <summary>
    /// The continue and ads-session flags are only stored here; HandleOnSceneReset sets both back
    /// to false at each scene reset.
    /// </summary>
    public bool GetContinue()
    {
        return m_continue;
    }

    public void SetContinue (bool cont_val)
    {
        m_continue = cont_val;
    }

    public bool GetAdsSessionDone()
    {
        return m_ads_session_done;
    }

    public void SetAdsSessionDone(bool session_done)
    {
        m_ads_session_done = session_done;
    }


}
