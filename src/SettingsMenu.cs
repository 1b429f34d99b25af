/*
 * Shows and edits the player's settings held in SaveGame. On enable it labels the music and
 * battery toggles on or off and highlights the stored language button. ChangeLang recolours the
 * language buttons, stores the choice, switches LocalizationManager and rebuilds score text, then
 * re-translates the toggle labels. The toggles only flip values in memory, and OnLeaveSettings
 * saves them and applies them through GameManager. Reset progress runs a coroutine that fades in a
 * confirm panel, waits up to 5 seconds for YES or NO, fades it out, and clears history only on
 * YES.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

public class SettingsMenu : MonoBehaviour {

	/// <summary>
	/// Child 1 of this transform must carry the Text that SetupSettings fills with the translated
	/// on or off label; m_save_battery follows the same layout.
	/// </summary>
	public RectTransform m_bg_music;

	public RectTransform m_save_battery;

	// Language buttons for highlighting

	public GameObject m_English;
	public GameObject m_French;
	public GameObject m_German;
	public GameObject m_Spanish;
	public GameObject m_Russian;
	public GameObject m_Korean;
	public GameObject m_ChineseTR;
	public GameObject m_ChineseSI;
	public GameObject m_Portuguese;
	public GameObject m_Thai;
	public GameObject m_Japanese;
	public GameObject m_Hindi;
	public GameObject m_Hebrew;

	public GameObject m_ApproveResetRoot;

	/// <summary>
	/// Reassigned on every OnEnable, so it points at the most recently enabled settings menu.
	/// </summary>
	public static SettingsMenu instance = null;

	public bool m_bInApproveMode = false;
	/// <summary>
	/// Set for the whole ApproveResetSequence and read by IsApprovePanelOpen and LateUpdate; it is
	/// cleared early only just before LeaveSubMenu after a YES.
	/// </summary>
	private bool m_bApprovePanelOpen = false;
	/// <summary>
	/// Set by either approve button and ends the 5-second wait early; if it stays false the wait
	/// timed out and no reset happens.
	/// </summary>
	private bool m_bApprovePanelDidSomething = false;
	/// <summary>
	/// Only acted on together with m_bApprovePanelDidSomething, so a timeout counts the same as NO.
	/// </summary>
	private bool m_bApprovePanelResult = false;

	// Use this for initialization
	void OnEnable () {
		instance = this;

		// Labels here are translated with whatever language LocalizationManager already has,
		// before ChangeLanguageInternal applies the saved one.
		SetupSettings();
		ChangeLanguageInternal(SaveGame.instance.m_PlayerSettings.CurrLanguage);
	}

	void SetupSettings() {
		if (SaveGame.instance.m_PlayerSettings.BG_Music) {
			m_bg_music.GetChild(1).GetComponent<Text>().text = LocalizationManager.GetTermTranslation("ui_on");
		} else {
			m_bg_music.GetChild(1).GetComponent<Text>().text = LocalizationManager.GetTermTranslation("ui_off");
		}

		if (SaveGame.instance.m_PlayerSettings.SaveBattery) {
			m_save_battery.GetChild(1).GetComponent<Text>().text = LocalizationManager.GetTermTranslation("ui_on");
		} else {
			m_save_battery.GetChild(1).GetComponent<Text>().text = LocalizationManager.GetTermTranslation("ui_off");
		}
	}

	public void OnLeaveSettings() {
		// Toggle and language clicks only change m_PlayerSettings in memory, so they are persisted
		// here, before the settings are applied.
		SaveGame.instance.Save();

		GameManager.instance.ApplyPlayerSettings();

	}

	public void ChangeLang(string newLang) {
		UISounds.instance.PlayButtonSubClick();
		ChangeLanguageInternal(newLang);
		// Runs after the language switch so the on/off labels come out in the newly chosen
		// language.
		SetupSettings();
	}

	private void ChangeLanguageInternal(string newlang) {
		
		// Set all to be white and not highlighted
		m_English.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_German.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_French.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Spanish.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Russian.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Korean.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_ChineseTR.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_ChineseSI.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Portuguese.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Thai.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Japanese.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Hindi.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);
		m_Hebrew.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f);

		// Set then new one to be black and highlighted
		Debug.Log (newlang);
		// A name matching no case leaves every button white, but it is still stored and passed to
		// LocalizationManager below.
		switch(newlang) {
			case "English": {
				m_English.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "German": {
				m_German.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "French": {
				m_French.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Spanish": {
				m_Spanish.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Russian": {
				m_Russian.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Korean": {
				m_Korean.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Chinese (Traditional)": {
				m_ChineseTR.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Chinese (Simplified)": {
				m_ChineseSI.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Portuguese": {
				m_Portuguese.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Thai": {
				m_Thai.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Japanese": {
				m_Japanese.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Hindi": {
				m_Hindi.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

			case "Hebrew": {
				m_Hebrew.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f);
				break;
			}

		}
		
		SaveGame.instance.m_PlayerSettings.CurrLanguage = newlang;
		LocalizationManager.CurrentLanguage = newlang;
		// Score text is built from localized strings, so it must be rebuilt after a language
		// change; AlternatingScoreText may not exist, hence the null check.
		HUD.instance.GetComponent<Menu>().RebuildScoreText();
		if (AlternatingScoreText.instance != null) {
			AlternatingScoreText.instance.BuildText();
		}
	}

	public void ClickedShowTutorials() {
		UISounds.instance.PlayButtonSubClick();
		SaveGame.instance.m_PlayerSettings.ShowTutorials = !SaveGame.instance.m_PlayerSettings.ShowTutorials;
		SetupSettings();
	}

	public void ClickedBGMusic() {
		UISounds.instance.PlayButtonSubClick();
		SaveGame.instance.m_PlayerSettings.BG_Music = !SaveGame.instance.m_PlayerSettings.BG_Music;
		SetupSettings();
	}

	public void ClickedSaveBattery() {
		UISounds.instance.PlayButtonSubClick();
		SaveGame.instance.m_PlayerSettings.SaveBattery = !SaveGame.instance.m_PlayerSettings.SaveBattery;
		SetupSettings();
	}

	public void ClickedResetProgress() {
		UISounds.instance.PlayButtonClick();
		StartCoroutine(ApproveResetSequence());
	}

	public bool IsApprovePanelOpen() {
		return m_bApprovePanelOpen;
	}

	public void ClickedApproveYES() {
		UISounds.instance.PlayButtonSubClick();
		m_bApprovePanelDidSomething = true;
		m_bApprovePanelResult = true;
	}

	public void ClickedApproveNO() {
		UISounds.instance.PlayButtonSubClick();
		m_bApprovePanelDidSomething = true;
		m_bApprovePanelResult = false;
	}

	void LateUpdate() {
		if (m_bApprovePanelOpen) {
			CanvasGroup myCG = this.GetComponent<CanvasGroup>();
			CanvasGroup ApproveCG = m_ApproveResetRoot.GetComponent<CanvasGroup>();
			// Cross-fades the two screens. For example, a panel alpha of 0.3 gives the settings
			// screen 0.7.
			myCG.alpha = 1.0f - ApproveCG.alpha;
		}
	}

	IEnumerator ApproveResetSequence() {
		m_bApprovePanelOpen = true;
		m_bApprovePanelDidSomething = false;
		m_bApprovePanelResult = false;
		CanvasGroup SettingsCG = this.GetComponent<CanvasGroup>();
		// Settings input is off for the whole sequence and only comes back after the panel has
		// faded out.
		SettingsCG.interactable = false;
		SettingsCG.blocksRaycasts = false;
		m_ApproveResetRoot.SetActive(true);
		// Waits one frame after activating the panel before reading its CanvasGroup and starting
		// the fade.
		yield return null;
		CanvasGroup ApproveCG = m_ApproveResetRoot.GetComponent<CanvasGroup>();
		float fT = 0.0f;
		while (fT < 1.0f) {
			ApproveCG.alpha = fT;
			// The rate is 3 per second, so the fade lasts about a third of a second. At 60 fps fT
			// grows by about 0.05 per frame, which is roughly 20 frames.
			fT += Time.deltaTime * 3.0f;
			yield return null;
		}

		// The loop writes alpha before incrementing, so its last value is below 1; this sets it to
		// exactly 1.
		ApproveCG.alpha = 1.0f;
		ApproveCG.interactable = true;
		ApproveCG.blocksRaycasts = true;
		yield return null;

		HUD.instance.GetComponent<Menu>().SetActiveFocusScreen(Menu.SCREENS.APPROVE_RESET);
		float fTimeToApprove = 5.0f;
		// Ends on either button press or once 5 seconds of scaled time have passed.
		while (m_bApprovePanelDidSomething == false && fTimeToApprove > 0.0f) {
			fTimeToApprove -= Time.deltaTime;
			yield return null;
		}

		ApproveCG.interactable = false;
		// Still blocks raycasts while fading out, so clicks cannot reach the settings screen
		// underneath.
		ApproveCG.blocksRaycasts = true;
		fT = 1.0f;
		while (fT > 0.0f) {
			ApproveCG.alpha = fT;
			fT -= Time.deltaTime * 3.0f;
			yield return null;
		}

		ApproveCG.alpha = 0.0f;
		ApproveCG.blocksRaycasts = false;
		SettingsCG.interactable = true;
		SettingsCG.blocksRaycasts = true;
		m_ApproveResetRoot.SetActive(false);
		yield return null;

		HUD.instance.GetComponent<Menu>().SetActiveFocusScreen(Menu.SCREENS.SETTINGS);

		// Both flags are needed, so a timeout or a NO never clears history.
		if (m_bApprovePanelDidSomething && m_bApprovePanelResult) {
			// Actually reset the history here!
			SaveGame.instance.ClearHistory(false);
			// The panel has closed: while the flag says open, LeaveSubMenu would only cancel the panel and stay.
			m_bApprovePanelOpen = false;
			HUD.instance.GetComponent<Menu>().LeaveSubMenu();
		}

		// Cleared at the end (the open flag already before LeaveSubMenu after a YES), so a NO keeps the panel open until here.
		m_bApprovePanelDidSomething = false;
		m_bApprovePanelResult = false;
		m_bApprovePanelOpen = false;

	}
}
