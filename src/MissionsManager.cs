/*
 * Runs a sequence of mission levels built from this object's children, keeping one active level at
 * a time and an index into the level array. Awake wraps each child in a MissionLevel and
 * subscribes to save loading and to mission completion. OnLoad restores the saved index, and
 * OnSceneReset then starts the level at that index. Each completed mission is checked against the
 * active level, and when all of its missions are done the level-complete event fires. OnGameOver
 * advances the index for the next reset, and ClearAllMissions wipes mission and save progress back
 * to level zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsManager : MonoBehaviour
{
 

    /// <summary>
    /// Singleton reference set in Awake, so the last instance to wake is the one held here.
    /// </summary>
    public static MissionsManager instance;

    /// <summary>
    /// Filled in Awake with one MissionLevel per child, in child order, so a level's array index
    /// equals its sibling position.
    /// </summary>
    public MissionLevel[] m_arrLevels;


    private MissionLevel m_ActiveLevel;

    /// <summary>
    /// Index of the level to start on the next scene reset; after OnGameOver it can be one ahead of
    /// the active level.
    /// </summary>
    public int m_CurrentLevelIndex = 0;

    public static event LevelMissionsComplete OnAllLevelMissionsComplete;

    public delegate void LevelMissionsComplete();

    public MissionLevel GetActiveLevel()
    {
        return m_ActiveLevel;
    }

    private void Awake()
    {
        instance = this;
        // Any serialized contents are replaced, because the array is rebuilt from the current
        // children here.
        m_arrLevels = new MissionLevel[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject currentLevel = transform.GetChild(i).gameObject;

            m_arrLevels[i] = currentLevel.AddComponent<MissionLevel>();
            // Each level is given its position i through Init.
            m_arrLevels[i].Init(i);
        }

        SaveGame.OnLoad += OnLoad;
        BaseMission.OnMissionComplete += HandleOnMissionComplete;
    }

    public void AddMissionText()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject currentLevel = transform.GetChild(i).gameObject;
            for (int j = 0; j < currentLevel.transform.childCount; j++)
            {
                GameObject currentMission = currentLevel.transform.GetChild(j).gameObject;
                for (int k = 0; k < currentMission.transform.childCount; k++)
                {
                    GameObject MissionText = currentMission.transform.GetChild(k).gameObject;
                    if (MissionText.name == "Description")
                    {
                        string currentText = MissionText.GetComponent<Text>().text;
                        // Missions are numbered as three per level: the third level (i=2) with its
                        // first mission (j=0) is labelled Mission #7.
                        MissionText.GetComponent<Text>().text = "<b>Mission #</b>" + ((i * 3) + j + 1) + "</n>" + currentText;
                    }
                }
            }
        }
    }

    private void HandleOnMissionComplete(BaseMission mission)
    {
        // Completions that arrive before any level has started, or after ClearAllMissions, are
        // ignored.
        if (m_ActiveLevel == null)
        {
            return;
        }
        BaseMission[] itMissions = m_ActiveLevel.arrMissions;
        bool bComplete = true;
        // The whole array is scanned without breaking early, so the completed mission's position
        // is still found after an incomplete mission has cleared bComplete.
        for (int i = 0; i < itMissions.Length; i++)
        {

            if (!itMissions[i].m_Completed)
            {
                bComplete = false;
            }
            if (itMissions[i] == mission)
            {
                // The logged value uses the same three-per-level scheme but zero-based: level
                // index 1 with mission 2 logs 5.
                GoogleAnalyticsV3.instance.LogEvent("InGame", "MissionComplete", "MissionComplete", m_ActiveLevel.m_LevelIndex * 3 + i);
            }
        }

        // Level completion is logged only when some listener is subscribed to the event.
        if (bComplete && OnAllLevelMissionsComplete != null)
        {
            OnAllLevelMissionsComplete.Invoke();
            GoogleAnalyticsV3.instance.LogEvent("InGame", "LevelComplete", "LevelComplete", m_ActiveLevel.m_LevelIndex);
        }
    }

    public void FixRaycastTargets()
    {
        // Passing true includes inactive children, so hidden UI is also covered; with
        // raycastTarget off, these graphics no longer receive pointer events.
        Image[] imgs = GetComponentsInChildren<Image>(true);

        foreach (Image i in imgs)
        {
            i.raycastTarget = false;
        }

        Text[] texts = GetComponentsInChildren<Text>(true);
        foreach (Text t in texts)
        {
            t.raycastTarget = false;
        }
    }

    public void ClearAllMissions()
    {
        if (m_ActiveLevel != null)
        {
            // Ending and clearing the active level first means that later mission completions are
            // ignored by HandleOnMissionComplete.
            m_ActiveLevel.EndLevel();
            m_ActiveLevel = null;
        }
        for (int i = 0; i < m_arrLevels.Length; i++)
        {  
            foreach (BaseMission mission in m_arrLevels[i].arrMissions)
            {
                mission.m_Completed = false;
                mission.Load(0, 0.0f);            
            }
        }
        SaveGame.instance.m_PlayerProgress.Level = 0;
        // The loop runs to InLevelMissionCompletion's length, so both progress arrays must be at
        // least that long.
        if(SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion != null)
        {
            for (int i = 0; i < SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion.Length; i++)
            {
                SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion[i] = false;
                SaveGame.instance.m_PlayerProgress.MissionProgerss_Int[i] = 0;
                SaveGame.instance.m_PlayerProgress.MissionProgress_Float[i] = 0.0f;
            }
        }
        m_CurrentLevelIndex = 0;
    }

    void OnLoad()
    {
        // Setting the index and then calling OnSceneReset starts the saved level.
        m_CurrentLevelIndex = SaveGame.instance.m_PlayerProgress.Level;
        OnSceneReset();
    }


    /// <summary>
    /// Moves on a level only if every mission in the active level was completed, and never past
    /// index Length-1. A second call for the same level (the level-up event after game over) finds
    /// the index already moved on and keeps it.
    /// </summary>
    public void OnGameOver()
    {
        if (m_ActiveLevel == null)
        {
            return;
        }
        BaseMission[] itMissions = m_ActiveLevel.arrMissions;
        bool bComplete = true;
        for (int i = 0; i < itMissions.Length; i++)
        {

            if (!itMissions[i].m_Completed)
            {
                bComplete = false;
            }
        }
        // Tracking stops whether or not the level was completed; the level stays active until the
        // next OnSceneReset ends it.
        m_ActiveLevel.StopTrackingMissions();

        if (bComplete && m_CurrentLevelIndex < m_arrLevels.Length - 1 && m_arrLevels[m_CurrentLevelIndex] == m_ActiveLevel)
        {
            m_CurrentLevelIndex++;
        }
        else
        {
        }
    }

    public void OnSceneReset()
    {
        if (m_ActiveLevel != null)
        {
            m_ActiveLevel.EndLevel();
            m_ActiveLevel = null;
        }
        // An index at or beyond the level count leaves no active level, and mission completions
        // are then ignored.
        if (m_CurrentLevelIndex < m_arrLevels.Length)
        {
            m_ActiveLevel = m_arrLevels[m_CurrentLevelIndex];
            m_ActiveLevel.StartLevel(false);
        }
        // Bug tips are reset only when play starts from the first level.
        if (m_CurrentLevelIndex < 1)
        {
            StatsManager.instance.ResetBugTips();
        }
    }

    public void EditorLevelUp()
    {

        // Both editor steps do nothing without an active level and stay within 0 to Length-1; they
        // move one level and restart it at once, without waiting for a scene reset.
        if (m_CurrentLevelIndex < m_arrLevels.Length - 1&& m_ActiveLevel !=null)
        {
            m_ActiveLevel.StopTrackingMissions();
            m_ActiveLevel.EndLevel();
            m_CurrentLevelIndex++;
            m_ActiveLevel = m_arrLevels[m_CurrentLevelIndex];
            m_ActiveLevel.StartLevel(false);
        }
    }

    public void EditorLevelDown()
    {

        if (m_CurrentLevelIndex > 0 && m_ActiveLevel != null)
        {
            m_ActiveLevel.StopTrackingMissions();
            m_ActiveLevel.EndLevel();
            m_CurrentLevelIndex--;
            m_ActiveLevel = m_arrLevels[m_CurrentLevelIndex];
            m_ActiveLevel.StartLevel(false);
        }
    }




}
