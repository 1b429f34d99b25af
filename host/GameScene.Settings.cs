// The settings area of the scene "Game": the settings panel's buttons, the approve-reset panel, the language buttons, the Menu
// Animator state that shows the panel, and SaveGame's serialized objects as Unity creates them at a fresh install.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        // The language buttons (SettingsMenu.m_<field>) and the names I2 knows them by.
        static readonly (string field, string language)[] s_Languages =
        {
            ("English", "English"), ("French", "French"), ("German", "German"), ("Spanish", "Spanish"), ("Russian", "Russian"),
            ("Korean", "Korean"), ("ChineseTR", "Chinese (Traditional)"), ("ChineseSI", "Chinese (Simplified)"), ("Portuguese", "Portuguese"),
            ("Thai", "Thai"), ("Japanese", "Japanese"), ("Hindi", "Hindi"), ("Hebrew", "Hebrew"),
        };

        static partial void BuildSettings()
        {
            // SaveGame's serialized fields: a [Serializable] object Unity creates with its nested objects and empty arrays.
            SaveGame.m_PlayerProgress = new PlayerProgressData { StatsHistory = new PlayerStats(), InLevelMissionCompletion = new bool[0], MissionProgerss_Int = new int[0], MissionProgress_Float = new float[0] };
            SaveGame.m_PlayerSettings = new MyPlayerSettings();

            // The panel (built by the base with its on/off rows and language images) fades against the approve panel: a CanvasGroup each.
            var settings = SettingsPanel.GetComponent<SettingsMenu>();
            SettingsPanel.AddComponent<CanvasGroup>();
            foreach (var name in new[] { "ShowTutorials", "ResetProgress", "Back" }) MakeImage(name, SettingsPanel.transform);
            foreach (var (field, language) in s_Languages)
                ((GameObject)typeof(SettingsMenu).GetField("m_" + field).GetValue(settings)).AddComponent<I2.Loc.SetLanguage>()._Language = language;
            var approve = settings.m_ApproveResetRoot.GetComponent<CanvasGroup>();
            approve.alpha = 0f;
            approve.interactable = approve.blocksRaycasts = false;
            MakeImage("Yes", approve.transform);
            MakeImage("No", approve.transform);
            settings.m_ApproveResetRoot.SetActive(false);

            // Menu.ClickedSettings sets CleanScreen and SettingsMenu on the end screen: that state shows the panel in the end screen's place;
            // Menu.LeaveSubMenu clears them and the end screen comes back.
            var menu = HUDController.GetLayer(3);
            menu.AddState("SettingsMenu", 0.25f).SetActive(SettingsPanel.name, true).SetActive(EndScreen.name, false);
            menu.Find("EndScreenMenu").SetActive(SettingsPanel.name, false);
            menu.AddTransition("EndScreenMenu", "SettingsMenu", 0.1f).When("CleanScreen", true).When("SettingsMenu", true);
            menu.AddTransition("SettingsMenu", "EndScreenMenu", 0.1f).When("SettingsMenu", false);
        }

        static partial void DescribeSettings(StringBuilder sb)
        {
            var s = SaveGame.m_PlayerSettings;
            var settings = SettingsPanel.GetComponent<SettingsMenu>();
            string lit = string.Join(" ", s_Languages.Where(l => ((GameObject)typeof(SettingsMenu).GetField("m_" + l.field).GetValue(settings)).GetComponent<Image>().color.Equals(Color.black)).Select(l => l.field));
            sb.AppendLine(string.Format("settings: music {0} (mixer {1}) | battery saver {2} ({3} fps) | tutorials {4} | language {5} (terms in {6}, button {7}) | toad {8}{9}",
                s.BG_Music ? "on" : "off", Mixer.currentSnapshot.name, s.SaveBattery ? "on" : "off", Application.targetFrameRate, s.ShowTutorials ? "on" : "off",
                s.CurrLanguage, I2.Loc.LocalizationManager.CurrentLanguage, lit.Length == 0 ? "-" : lit, s.SelectedToad,
                settings.IsApprovePanelOpen() ? " | reset progress? (YES / NO) alpha " + settings.m_ApproveResetRoot.GetComponent<CanvasGroup>().alpha.ToString("0.0") : ""));
            var p = SaveGame.m_PlayerProgress;
            var stored = new[] { "RT_SaveVersion", "RT_SaveGame", "RT_Settings", "RT_RunOnce" }.Where(PlayerPrefs.HasKey);
            sb.AppendLine(string.Format("save: level {0}, rank points {1} | stored: {2}", p.Level, p.ToadRankPoints, string.Join(" ", stored)));
        }
    }
}
