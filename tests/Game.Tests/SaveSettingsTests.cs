/*
 * Tests saving, loading and the settings menu. The tests end runs, call menu handlers through
 * click commands, then boot again on the same data folder to see what lasted. DieToTheEndScreen
 * plays a returning player into the water and waits until the Menu's scene root turns off. It
 * returns the folder, so a later Play.Start reloads that save. OpenSettings calls the HUD's
 * settings handler and gives the menu 20 frames to open. Value reads the Text of a settings row's
 * second child, where the row shows its current state. The version tests write keys directly with
 * PlayerPrefsSerializer before rebooting.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Save and load, the settings menu, the language, reset progress.
    public class SaveSettingsTests
    {
        static Menu Menu() { return HUD.instance.GetComponent<Menu>(); }

        /// <summary>
        /// The row's second child holds its value text, such as "On" or "Off".
        /// </summary>
        static string Value(RectTransform row) { return row.GetChild(1).GetComponent<Text>().text; }

        // A returning player's run ends in the water; returns the data folder once the end screen takes clicks.
        static string DieToTheEndScreen()
        {
            RunTests.StartReturningPlayer();
            Play.Frames(240);
            Play.Run("hold 24");
            // Up to 1500 frames for the drowning and the end screen.
            for (int i = 0; i < 1500 && Menu().SceneRoot.activeSelf; i++) Play.Frames(1);
            return Application.persistentDataPath;
        }

        static SettingsMenu OpenSettings()
        {
            Play.Run("click HUD Menu.ClickedSettings");
            Play.Frames(20);
            return SettingsMenu.instance;
        }

        [Fact]
        public void GameOverSavesAndANewStartLoadsTheSameStatsLevelAndSettings()
        {
            RunTests.StartReturningPlayer();
            // These settings change only in memory; the game over below must save them.
            SaveGame.instance.m_PlayerSettings.SelectedToad = 2;
            SaveGame.instance.m_PlayerSettings.SaveBattery = true;
            Play.Frames(240);
            Play.Run("hold 20");
            for (int i = 0; i < 600 && !Frog.GetMainFrog().GameOver; i++) Play.Frames(1);
            PlayerStats before = StatsManager.instance.m_AllTimeStats;
            int level = MissionsManager.instance.m_CurrentLevelIndex, points = SaveGame.instance.m_PlayerProgress.ToadRankPoints;
            // The game over left the level index at 1, and the reload must restore it.
            Assert.Equal(1, level);
            Assert.True(points > 0);

            // A new boot on the same folder, as the next launch would be.
            Play.Start(Application.persistentDataPath);
            PlayerStats after = StatsManager.instance.m_AllTimeStats;
            // The history started empty, so one session is all there is.
            Assert.Equal(1, after.m_NumPlaySessions);
            Assert.Equal(before.m_NumPlatformsLandedOn, after.m_NumPlatformsLandedOn);
            Assert.Equal(before.m_BestDistance, after.m_BestDistance);
            Assert.Equal(level, MissionsManager.instance.m_CurrentLevelIndex);
            Assert.Equal(points, SaveGame.instance.m_PlayerProgress.ToadRankPoints);
            Assert.Equal(2, SaveGame.instance.m_PlayerSettings.SelectedToad);
            // The saved battery saver is applied on load as 30 frames per second.
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheSettingsMenuTogglesItsSettingsAndLeavingItAppliesAndSavesThem()
        {
            string data = DieToTheEndScreen();
            var settings = OpenSettings();
            Assert.True(settings.gameObject.activeInHierarchy);
            Assert.Equal("On", Value(settings.m_bg_music));
            Assert.Equal("Off", Value(settings.m_save_battery));

            Play.Run("click Settings SettingsMenu.ClickedBGMusic");
            Play.Run("click Settings SettingsMenu.ClickedSaveBattery");
            Play.Run("click Settings SettingsMenu.ClickedShowTutorials");
            Assert.Equal("Off", Value(settings.m_bg_music));
            Assert.Equal("On", Value(settings.m_save_battery));
            Assert.False(SaveGame.instance.m_PlayerSettings.ShowTutorials);
            // The frame rate is still 60 while the menu is open, so the battery setting is applied
            // only on leaving.
            Assert.Equal(60, Application.targetFrameRate);

            Play.Run("click Settings SettingsMenu.OnLeaveSettings");
            Play.Run("click HUD Menu.LeaveSubMenu");
            Play.Frames(20);
            Assert.False(settings.gameObject.activeInHierarchy);
            Assert.True(AlternatingScoreText.instance.isActiveAndEnabled);
            Assert.Equal(30, Application.targetFrameRate);
            // With background music off, the mixer is on the "NoBGM" snapshot.
            Assert.Equal("NoBGM", MusicManager.instance.Mixer.currentSnapshot.name);

            Play.Start(data);
            Assert.False(SaveGame.instance.m_PlayerSettings.BG_Music);
            Assert.Equal("NoBGM", MusicManager.instance.Mixer.currentSnapshot.name);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ChangingTheLanguageTranslatesTheTextsTheCodeBuildsAndLastsToTheNextStart()
        {
            string data = DieToTheEndScreen();
            var settings = OpenSettings();
            // In English the top rank text reads "Tadpole".
            Assert.Equal("Tadpole", Menu().m_SummaryTopLevelText.text);

            Play.Run("click Settings SettingsMenu.ChangeLang German");
            Assert.Equal("An", Value(settings.m_bg_music));
            Assert.Equal("Kaulquappe", Menu().m_SummaryTopLevelText.text);
            // The selected language's button turns black and the others turn white.
            Assert.Equal(Color.black, settings.m_German.GetComponent<Image>().color);
            Assert.Equal(Color.white, settings.m_English.GetComponent<Image>().color);
            Play.Run("click Settings SettingsMenu.ChangeLang French");
            Assert.Equal("Activé", Value(settings.m_bg_music));
            Assert.Equal("Têtard", Menu().m_SummaryTopLevelText.text);
            Play.Run("click Settings SettingsMenu.ChangeLang Japanese");
            Assert.Equal("オン", Value(settings.m_bg_music));
            Assert.Equal("オタマジャクシ", Menu().m_SummaryTopLevelText.text);
            // The other languages the menu offers are columns too: each applies and has its own "ui_on" (German last, for what follows).
            string[] offered = { "English", "French", "Spanish", "Russian", "Korean", "Chinese (Traditional)", "Chinese (Simplified)", "Portuguese", "Thai", "Hindi", "Hebrew", "German" };
            // Each language must become current under its own name, and the twelve "on" texts must
            // all differ. German comes last so the text checks and the reboot below see German.
            Assert.Equal(offered.Length, offered.Select(l => { Play.Run("click Settings SettingsMenu.ChangeLang " + l); Assert.Equal(l, LocalizationManager.CurrentLanguage); return Value(settings.m_bg_music); }).Distinct().Count());

            Play.Run("click Settings SettingsMenu.OnLeaveSettings");
            Play.Run("click HUD Menu.LeaveSubMenu");
            Play.Frames(20);
            // The score text built after leaving is in German too.
            Assert.StartsWith("Du bist", AlternatingScoreText.instance.GetComponent<Text>().text);

            Play.Start(data);
            Assert.Equal("German", SaveGame.instance.m_PlayerSettings.CurrLanguage);
            // The loading tip must be one of the terms open_0 to open_9 in the loaded language.
            Assert.Contains(Host.Program.LoadingTip, Enumerable.Range(0, 10).Select(i => LocalizationManager.GetTermTranslation("open_" + i)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ResetProgressAsksFirstAndOnlyYesClearsAllTheProgress()
        {
            string data = DieToTheEndScreen();
            var settings = OpenSettings();
            Play.Run("click Settings SettingsMenu.ClickedResetProgress");
            Play.Frames(30);
            Assert.True(settings.m_ApproveResetRoot.activeSelf);
            // While the confirm panel is open, the settings menu's canvas group is at alpha 0.
            Assert.Equal(0f, settings.GetComponent<CanvasGroup>().alpha);
            Play.Run("click Settings SettingsMenu.ClickedApproveNO");
            Play.Frames(40);
            Assert.False(settings.IsApprovePanelOpen());
            // "No" closes the panel and leaves the one session in place.
            Assert.Equal(1, StatsManager.instance.m_AllTimeStats.m_NumPlaySessions);

            Play.Run("click Settings SettingsMenu.ClickedResetProgress");
            Play.Frames(30);
            Play.Run("click Settings SettingsMenu.ClickedApproveYES");
            Play.Frames(40);
            Assert.False(settings.gameObject.activeInHierarchy);
            // "Yes" deletes all four keys from PlayerPrefs and resets the state in memory too.
            Assert.DoesNotContain(new[] { "RT_SaveVersion", "RT_SaveGame", "RT_Settings", "RT_RunOnce" }, PlayerPrefs.HasKey);
            Assert.Equal(0, MissionsManager.instance.m_CurrentLevelIndex);
            Assert.DoesNotContain(MissionsManager.instance.m_arrLevels.SelectMany(l => l.arrMissions), m => m.m_Completed);
            Assert.Equal(0, StatsManager.instance.m_AllTimeStats.m_NumPlaySessions);
            Assert.Equal(0f, StatsManager.instance.m_AllTimeStats.m_BestDistance);

            Play.Start(data);
            Assert.Equal(0, StatsManager.instance.m_AllTimeStats.m_NumPlaySessions);
            // After the reboot nothing comes back, and the tutorial is due again.
            Assert.True(SaveGame.instance.NeedToShowTutorial());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ASaveOfAnotherVersionStartsOver()
        {
            RunTests.StartReturningPlayer(new PlayerStats { m_NumPlaySessions = 5 });
            string data = Application.persistentDataPath;
            SaveGame.PlayerPrefsSerializer.Save("RT_Settings", new MyPlayerSettings { SaveBattery = true });
            // The version key differs from the one StartWithSave writes, so the boot drops the
            // progress and the settings together.
            SaveGame.PlayerPrefsSerializer.Save("RT_SaveVersion", new SaveGameVersion { SaveVersion = 0x70AD0005 });
            Play.Start(data);
            Assert.Equal(0, StatsManager.instance.m_AllTimeStats.m_NumPlaySessions);
            Assert.True(SaveGame.instance.NeedToShowTutorial());
            Assert.False(SaveGame.instance.m_PlayerSettings.SaveBattery);

            // The version key matches but the progress itself is older: the progress starts over, the settings stay.
            var progress = (PlayerProgressData)SaveGame.PlayerPrefsSerializer.Load("RT_SaveGame");
            progress.SaveVersion = 0x70AD0005;
            SaveGame.PlayerPrefsSerializer.Save("RT_SaveGame", progress);
            SaveGame.PlayerPrefsSerializer.Save("RT_SaveVersion", new SaveGameVersion { SaveVersion = 0x70AD0006 });
            Play.Start(data);
            Assert.Equal(0, StatsManager.instance.m_AllTimeStats.m_NumPlaySessions);
            // Only the progress starts over; the saved battery setting stays.
            Assert.True(SaveGame.instance.m_PlayerSettings.SaveBattery);
        }

        [Fact]
        public void LoadAlwaysShowsTutorialsAndTheHUDAndHidesTheFPS()
        {
            RunTests.StartReturningPlayer();
            // Settings are saved with tutorials and the HUD off and the FPS shown.
            SaveGame.PlayerPrefsSerializer.Save("RT_Settings", new MyPlayerSettings { ShowTutorials = false, ShowHUD = false, ShowFPS = true, SaveBattery = true });
            Play.Start(Application.persistentDataPath);
            var s = SaveGame.instance.m_PlayerSettings;
            Assert.True(s.SaveBattery);
            Assert.True(s.ShowTutorials);
            Assert.True(s.ShowHUD);
            // On load, tutorials and the HUD are forced on and the FPS display off, while
            // SaveBattery keeps its saved value.
            Assert.False(s.ShowFPS);
        }
    }
}
