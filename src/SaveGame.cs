/*
 * Keeps player progress, settings and a version record as base64-encoded BinaryFormatter output.
 * These are written to both Prime31 P31Prefs and Unity PlayerPrefs and, while GameServices reports
 * a login, to Google cloud saves. Save gathers state from StatsManager and the current level's
 * missions before writing. Load reads back from P31Prefs only, discards everything when a version
 * stamp differs, raises OnLoad and then starts the active level. Cloud snapshots come back through
 * AndroidDataLoadedSuccess, which rewrites local prefs and may reload mid-game. OnGameOver stores
 * the session's rank points and saves.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using System.Collections.Generic;

public class SaveGame : MonoBehaviour
{
    public static SaveGame instance;

    // Runtime properties object
    public PlayerProgressData m_PlayerProgress;
    public MyPlayerSettings m_PlayerSettings;
    /// <summary>
    /// Only its stamp is compared in Load; a mismatch with m_CurrentSaveVersion throws away stored
    /// settings and progress.
    /// </summary>
    public SaveGameVersion m_SaveVersion;

    bool m_DontSaveProgress;

    // Save name
    const string m_SaveVersionName = "RT_SaveVersion";
    const string m_SaveGameName = "RT_SaveGame";
    const string m_SettingsName = "RT_Settings";
    const string m_RunOnceName = "RT_RunOnce";
    const string m_PayingCustomerKey = "RT_RunTwice";

    /// <summary>
    /// Stamped into both the version record and the progress data on every write; changing it makes
    /// Load start fresh on all existing saves.
    /// </summary>
    private uint m_CurrentSaveVersion = 0x70AD0006;

    void Awake()
    {
        instance = this;

        // to get around encription
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        // Need to create in order to set function pointers
        if (m_PlayerSettings == null)
        {
            // Created here so Load can still set the forced display flags when no stored settings
            // exist or they are ignored.
            m_PlayerSettings = new MyPlayerSettings();
        }
    }
    public void AndroidLoadFromCloudAfterLogin()
    {
        GameServices.instance.LoadFromGoogleCloud(m_SaveVersionName);
        GameServices.instance.LoadFromGoogleCloud(m_SaveGameName);

    }
    public void AndroidDataLoadedSuccess(Prime31.GPGSnapshot theData)
    {
        Debug.Log("DATA LOADED INSIDE SAVE GAME CLASS");

        string dataName = theData.metadata.name;
        //convert the byte array bak to string
        if (dataName == m_SaveVersionName)
        {
            Debug.Log("Version Name Loaded");
            // deserialize the data and Save it to (runtimeHandler)
            BinaryFormatter bf = new BinaryFormatter();

            // Snapshot bytes are the UTF-8 of a base64 string, as PlayerPrefsSerializer.Save
            // writes them, so decoding runs UTF-8, then base64, then BinaryFormatter.
            MemoryStream savedDataVersion = new MemoryStream(System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(theData.snapshotData)));

            m_SaveVersion = (SaveGameVersion)bf.Deserialize(savedDataVersion);
            // Goes through PlayerPrefsSerializer, so it lands in both local stores and, when
            // logged in, is pushed back to the cloud.
            PlayerPrefsSerializer.Save(m_SaveVersionName, m_SaveVersion);

        }
        else if (dataName == m_SaveGameName)
        {
            Debug.Log("Game Data Loaded");

            // deserialize the data and Save it to (runtimeHandler)
            BinaryFormatter bf = new BinaryFormatter();

            MemoryStream savedData = new MemoryStream(System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(theData.snapshotData)));
            // Cloud data replaces local data only with strictly more successful jumps: a cloud 120
            // against a local 100 is written to prefs and reloaded through LoadMidGame, while a
            // tie keeps local data.
            PlayerProgressData cloudProgress = (PlayerProgressData)bf.Deserialize(savedData);

            // only load from cloud if it has more successful jumps than the local stats
            if (cloudProgress.StatsHistory.m_NumSuccessfulJumps > StatsManager.instance.m_AllTimeStats.m_NumSuccessfulJumps)
            {
                Debug.Log("Loading from Cloud");
                // Save it to PP
                PlayerPrefsSerializer.Save(m_SaveGameName, cloudProgress);
                LoadMidGame();
            }

        }
        else if (dataName == m_SettingsName)
        {
            // The settings may have changed
            // But dont need to restart the game because of that
        }
        else if (dataName == m_RunOnceName)
        {
            // These flags go to Unity PlayerPrefs only, while IsFirstTimeGameIsBootedOnDevice
            // reads P31Prefs.
            PlayerPrefs.SetInt(m_RunOnceName, 1);
        }
        else if (dataName == m_PayingCustomerKey)
        {
            PlayerPrefs.SetInt(m_PayingCustomerKey, 1);
        }

    }
    /// <summary>
    /// Any change notification reloads the whole game mid-session; the key list is not inspected.
    /// </summary>
    void keyValueStoreDidChangeEvent(List<object> keys)
    {
        Debug.Log("keyValueStoreDidChangeEvent Recieved!");
        LoadMidGame();
    }

    public delegate void PostLoadAction();
    public static event PostLoadAction OnLoad;

    // Use this for initialization
    void Start()
    {
        Load();

        Frog.OnGameOver += OnGameOver;
    }

    /// <summary>
    /// Missions and stats handle the game over before the rank points are read from StatsManager.
    /// ToadRankPoints is assigned, not added, and StatsManager's copy is zeroed only after Save has
    /// stored it.
    /// </summary>
    void OnGameOver()
    {
        MissionsManager.instance.OnGameOver();
        StatsManager.instance.OnGameOver();

        // Add toad rank points
        m_PlayerProgress.ToadRankPoints = StatsManager.instance.m_LastSessionFinalRankPoints;
        Save();
        StatsManager.instance.m_LastSessionFinalRankPoints = 0;
    }


    public void Save()
    {
        // Runtime --> data
        if (m_PlayerProgress == null)
        {
            m_PlayerProgress = new PlayerProgressData();
        }

        m_PlayerProgress.StatsHistory = StatsManager.instance.m_AllTimeStats;
        m_PlayerProgress.Level = MissionsManager.instance.m_CurrentLevelIndex;

        // Mission state is kept only for the current level. The three arrays are parallel and
        // indexed in GetComponents order, so anything restoring them must use the same component
        // order. Each mission fills its own int and float through out parameters.
        BaseMission[] arrMissions = MissionsManager.instance.m_arrLevels[MissionsManager.instance.m_CurrentLevelIndex].GetComponents<BaseMission>();
        if (arrMissions != null && arrMissions.Length >= 1 && !m_DontSaveProgress)
        {
            Debug.Log("saved progress to level " + MissionsManager.instance.m_CurrentLevelIndex);

            m_PlayerProgress.InLevelMissionCompletion = new bool[arrMissions.Length];

            m_PlayerProgress.MissionProgerss_Int = new int[arrMissions.Length];
            m_PlayerProgress.MissionProgress_Float = new float[arrMissions.Length];

            int i = 0;
            foreach (BaseMission currMission in arrMissions)
            {
                m_PlayerProgress.InLevelMissionCompletion[i] = currMission.m_Completed;
                currMission.Save(out m_PlayerProgress.MissionProgerss_Int[i], out m_PlayerProgress.MissionProgress_Float[i]);

                ++i;
            }
        }
        else
        {
            Debug.Log("Didnt save progress to level " + MissionsManager.instance.m_CurrentLevelIndex);

            // With no missions on the level, or m_DontSaveProgress set, the arrays are stored as
            // null; NeedToShowTutorial treats a null completion array as no mission done.
            m_PlayerProgress.InLevelMissionCompletion = null;
            m_PlayerProgress.MissionProgerss_Int = null;
            m_PlayerProgress.MissionProgress_Float = null;
        }

        m_PlayerProgress.SaveVersion = m_CurrentSaveVersion;
        m_SaveVersion.SaveVersion = m_CurrentSaveVersion;

        SaveState_Internal();
    }


    /// <summary>
    /// Writes the three serialized records, then sets the run-once and paying-customer flags to 1
    /// in both local stores on every save. The cloud copies of those two flags carry a
    /// one-character "1" payload and are sent only when logged in.
    /// </summary>
    void SaveState_Internal()
    {
        PlayerPrefsSerializer.Save(m_SaveVersionName, m_SaveVersion);
        PlayerPrefsSerializer.Save(m_SaveGameName, m_PlayerProgress);
        PlayerPrefsSerializer.Save(m_SettingsName, m_PlayerSettings);

        Prime31.P31Prefs.setInt(m_RunOnceName, 1);
        PlayerPrefs.SetInt(m_RunOnceName, 1);

        Prime31.P31Prefs.setInt(m_PayingCustomerKey, 1);
        PlayerPrefs.SetInt(m_PayingCustomerKey, 1);

        // make an empty byte array to clear up the save
        // because otherwise it will only save if theres data waiting
        byte[] clearBytes = System.Text.Encoding.ASCII.GetBytes("1");
        if (GameServices.instance.m_bLoggedIn)
        {
            GameServices.instance.SaveToGoogleCloud(m_RunOnceName, clearBytes, m_RunOnceName);
            GameServices.instance.SaveToGoogleCloud(m_PayingCustomerKey, clearBytes, m_PayingCustomerKey);
        }        
    }
    /// <summary>
    /// Replaces progress with a level-0 record and writes it, leaving settings and the in-memory
    /// version record as they are apart from the stamp.
    /// </summary>
    public void SaveNewEmptyFile()
    {
        m_PlayerProgress = new PlayerProgressData();
        m_PlayerProgress.Level = 0;


        m_PlayerProgress.SaveVersion = m_CurrentSaveVersion;
        m_SaveVersion.SaveVersion = m_CurrentSaveVersion;

        SaveState_Internal();
    }

    /// <summary>
    /// True until a save has stored 1 under the run-once key in P31Prefs; any other stored value
    /// counts as first boot.
    /// </summary>
    public static bool IsFirstTimeGameIsBootedOnDevice()
    {
        return Prime31.P31Prefs.getInt(m_RunOnceName) != 1;
    }
    /// <summary>
    /// Trace: no version key, or a stamp other than m_CurrentSaveVersion, sets startOver. That
    /// skips loading settings and progress and yields fresh level-0 progress, with the current
    /// localization language copied into settings. Progress carries its own stamp, which can still
    /// force a fresh start after settings were read. Nothing is written here; a fresh state reaches
    /// storage only on the next Save.
    /// </summary>
    public void Load()
    {
        bool startOver = false;

        if (Prime31.P31Prefs.hasKey(m_SaveVersionName))
        {
            m_SaveVersion = (SaveGameVersion)PlayerPrefsSerializer.Load(m_SaveVersionName);
            Debug.Log("Save game version found " + m_SaveVersion.SaveVersion);
            if (m_SaveVersion.SaveVersion != m_CurrentSaveVersion)
            {
                Debug.Log("Savegame version incompatible " + m_SaveVersion.SaveVersion.ToString("X"));
                startOver = true;
            }
        }
        else
        {
            Debug.Log("No previous save game version - probably new game");
            startOver = true;
        }

        if (!startOver && Prime31.P31Prefs.hasKey(m_SettingsName))
        {
            m_PlayerSettings = (MyPlayerSettings)PlayerPrefsSerializer.Load(m_SettingsName);
            I2.Loc.LocalizationManager.CurrentLanguage = m_PlayerSettings.CurrLanguage;
        }
        else
        {
            Debug.Log("No previous player settings (or they are incompatible) --> can still load a game if it exists");
        }

        // NEVER SAVE THESE - SETTINGS WILL ALWAYS FALSE
        m_PlayerSettings.ShowFPS = false;
        m_PlayerSettings.ShowHUD = true;
        m_PlayerSettings.ShowTutorials = true;


        if (!startOver && Prime31.P31Prefs.hasKey(m_SaveGameName))
        {
            m_PlayerProgress = (PlayerProgressData)PlayerPrefsSerializer.Load(m_SaveGameName);
            if (m_PlayerProgress.SaveVersion != m_CurrentSaveVersion)
            {
                Debug.Log("Savegame version incompatible " + m_PlayerProgress.SaveVersion.ToString("X"));
                startOver = true;
            }
        }
        else
        {
            Debug.Log("No previous save game (or it is incompatible)");
            startOver = true;
        }

        if (startOver)
        {
            Debug.Log("Starting a fresh game!");
            m_PlayerProgress = new PlayerProgressData();
            m_PlayerProgress.Level = 0;

            Debug.Log("Using " + I2.Loc.LocalizationManager.CurrentLanguage + " as current language");
            m_PlayerSettings.CurrLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        }

        // Subscribers such as ToadRankSystem.OnLoad read m_PlayerProgress, so this fires after
        // progress is settled and before the active level starts.
        if (OnLoad != null)
        {
            OnLoad();
        }

        MissionsManager.instance.GetActiveLevel().StartLevel(true);
    }
    /// <summary>
    /// True only on level 0 when no entry of InLevelMissionCompletion is true; a null array counts
    /// as none, so a fresh save shows the tutorial.
    /// </summary>
    public bool NeedToShowTutorial()
    {
        if (m_PlayerProgress.Level == 0)
        {
            // First level -  check if any missions started
            bool noMissionsStarted = true;

            if (m_PlayerProgress.InLevelMissionCompletion != null)
            {
                for (int i = 0; i < m_PlayerProgress.InLevelMissionCompletion.Length; ++i)
                {
                    if (m_PlayerProgress.InLevelMissionCompletion[i] == true)
                    {
                        noMissionsStarted = false;
                    }
                }
            }

            if (noMissionsStarted)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resets the frog, tutorial and HUD and reloads stored data through Load, which restarts the
    /// active level. It then leaves any submenu and triggers a replay through the HUD's Menu.
    /// </summary>
    public void LoadMidGame()
    {
        Frog.instance.Restart();

        // Tutorial reload
        Tutorial.instance.MidGameRestart();
        HUD.instance.MidGameRestart();

        Load();

        HUD.instance.GetComponent<Menu>().LeaveSubMenu();
        HUD.instance.GetComponent<Menu>().ClickedReplay();
    }
    public void ClearHistory(bool bWithRestart = false)
    {
        Debug.Log("CLEARING HISTORY");

        if (Application.isPlaying)
        {
            // as long as it does not wipe out saved LEVEL!!!
            MissionsManager.instance.ClearAllMissions();
        }

        // Removes four keys from both stores; the paying-customer key is left in place.
        Prime31.P31Prefs.removeObjectForKey(m_SaveVersionName);
        Prime31.P31Prefs.removeObjectForKey(m_SettingsName);
        Prime31.P31Prefs.removeObjectForKey(m_SaveGameName);
        Prime31.P31Prefs.removeObjectForKey(m_RunOnceName);

        PlayerPrefs.DeleteKey(m_SaveVersionName);
        PlayerPrefs.DeleteKey(m_SettingsName);
        PlayerPrefs.DeleteKey(m_SaveGameName);
        PlayerPrefs.DeleteKey(m_RunOnceName);

        if (Application.isPlaying && bWithRestart)
        {
            HUD.instance.PauseClicked();

            // Need to 3x since each restart let's you finish your animation
            // and teleports you but teleports you to where you last died!!
            Frog.instance.Restart();

            // This clears tutorials so they can be made again - useful for space walk
            Tutorial.instance.OnClearHistory();

            Frog.instance.Restart();
            // Load runs after the keys are gone, so it finds no version record and builds fresh
            // level-0 progress.
            Load();

            Frog.instance.Restart();
        }
        else
        {
            // Without a restart, progress is reset in memory only; storage stays empty until the
            // next Save.
            m_PlayerProgress = new PlayerProgressData();
            m_PlayerProgress.Level = 0;
            m_PlayerSettings.SelectedToad = 0;

            if (Application.isPlaying)
            {
                StatsManager.instance.OnLoad();
                Tutorial.instance.OnClearHistory();
            }
        }
    }

    /// <summary>
    /// Encodes objects as base64 BinaryFormatter output for the pref stores; one static formatter
    /// serves every call.
    /// </summary>
    public class PlayerPrefsSerializer
    {
        public static BinaryFormatter bf = new BinaryFormatter();

        public static void Save(string prefKey, object serializableObject)
        {
            MemoryStream savedData = new MemoryStream();
            bf.Serialize(savedData, serializableObject);

            string saveString = System.Convert.ToBase64String(savedData.ToArray());
            // The cloud receives the UTF-8 bytes of the base64 text, which is the form
            // AndroidDataLoadedSuccess decodes.
            byte[] saveBytes = System.Text.Encoding.UTF8.GetBytes(saveString);
            if (GameServices.instance.m_bLoggedIn)
            {
                GameServices.instance.SaveToGoogleCloud(prefKey, saveBytes, prefKey);
            }
            
            Prime31.P31Prefs.setString(prefKey, saveString);
            PlayerPrefs.SetString(prefKey, saveString);
        }

        public static object Load(string prefKey)
        {
            string saveString = string.Empty;

            // Reads P31Prefs only; a missing key or empty string returns null.
            if (Prime31.P31Prefs.hasKey(prefKey))
            {
                saveString = Prime31.P31Prefs.getString(prefKey);
            }

            if (saveString == string.Empty)
                return null;

            MemoryStream savedData = new MemoryStream(System.Convert.FromBase64String(saveString));
            return bf.Deserialize(savedData);
        }
    }


}

// Version fo data with starting default figures (for a fresh play through)
[System.Serializable]
public class PlayerProgressData
{
    public uint SaveVersion;
    public PlayerStats StatsHistory;
    public int Level;
    /// <summary>
    /// Parallel to the two progress arrays below, one slot per BaseMission on the saved level, or
    /// null when nothing was saved.
    /// </summary>
    public bool[] InLevelMissionCompletion;
    public int[] MissionProgerss_Int;
    public float[] MissionProgress_Float;

    /// <summary>
    /// Written at game over from StatsManager; ToadRankSystem turns it into a rank on load.
    /// </summary>
    public int ToadRankPoints;
}


[System.Serializable]
public class MyPlayerSettings
{
    public bool ShowFPS;
    public int SelectedToad;
    public bool SaveBattery;

    public bool ShowHUD = true;
    public bool ShowTutorials = true;

    public string CurrLanguage = "English";

    public bool BG_Music = true;
}

[System.Serializable]
public class SaveGameVersion
{
    public uint SaveVersion;
}
