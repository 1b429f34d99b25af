/*
 * Drives the in-game overlay: it fades the HUD in or out from the game state, shows the distance
 * text, lays out four counter icons in a sliding row, fills three mission bars, and handles pause
 * and how-to-play clicks. Awake registers the component in one of two static slots and hides the
 * icons. Start runs SceneReset and then subscribes it to Frog.OnSceneReset. Update then does the
 * per-frame work: raycaster switching, fading, the row layout and the mission bars. A copy flagged
 * DummyHUDForBlurring skips the game-state logic but still fades, and MidGameRestart on the
 * primary forwards to it. The bars stay unbound until NewMissionIconsArrived fills them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
	public float m_StartMenuAlpha = 1f;
	public float PowerupStartX = 20f;
	/// <summary>
	/// Width each visible counter icon adds to the row. Each icon is centred half of this behind
	/// the running right edge.
	/// </summary>
	public float PowerupSpacingX = 100f;
    public float ProgressDefaultWidth = 178f;
    /// <summary>
    /// Extra width added after an icon whose count is above 9. This depends only on the count, so
    /// it is added even while the icon is hidden.
    /// </summary>
    public float PowerupOver10SpacingX = 20f;
    /// <summary>
    /// Set in Awake by every non-dummy HUD, so the last one to awake is the one kept.
    /// </summary>
    public static HUD instance = null;
    public static HUD dummy_instance;  // Purely used in case of the dummy HUD!!!
    /// <summary>
    /// When true, Awake registers this copy as dummy_instance, and Update and SceneReset skip
    /// input, layout, missions and counters; only the fade still runs.
    /// </summary>
    public bool DummyHUDForBlurring = false;
    /// <summary>
    /// Gate for the Menu button in Update; LeaveSubMenu is only called while this is true.
    /// </summary>
    public bool CanBackOutOfSubMenu = false;
    public Camera m_BlurringCamera;
    /// <summary>
    /// m_MissionBarColor is reassigned per mission in UpdateMissions when the level index is above
    /// 0. Other methods that read it (MissionAchievedAnimationDone, NewMissionIconsArrived) get
    /// whichever value was set last.
    /// </summary>
    public Color m_MissionBarColor, m_MissionBarColorBlue, m_MissionBarColorGreen;

	public Image Heart;
	public Image Wing;
	public Image Bubble;
	public Image Target;
    /// <summary>
    /// Each is the child Text found under its icon in Awake.
    /// </summary>
    private Text HeartText, WingText, BubbleText, TargetText;
	/// <summary>
	/// Set by the Update* counter methods and read by UpdatePowerupLocations to decide fade
	/// direction and whether the icon takes space in the row.
	/// </summary>
	private bool bShowHeart;
	private bool bShowWings;
	private bool bShowBubble;
	private bool bShowTarget;

    public Text m_ProgressText;
    /// <summary>
    /// Image on the parent of m_ProgressText; its width is eased every frame to cover the progress
    /// text plus the visible icons.
    /// </summary>
    private Image ProgressImage;

    public Text m_MissionPanelUnlockIn;

    public RectTransform PauseButton;
    public RectTransform PauseButtonLeft;

    /// <summary>
    /// Layers 0 to 3 are reset in MidGameRestart. A layer 1 normalizedTime below 1 is treated as
    /// "still animating" by the pause and how-to-play code.
    /// </summary>
    private Animator m_Animator;
    public Animator m_WorkShopAnimator;

    public RectTransform[] m_arrMissionIconRoots;
    /// <summary>
    /// Three slots that stay null until NewMissionIconsArrived binds them; UpdateMissions skips
    /// null entries.
    /// </summary>
    private Image[] m_arrMissionIconBars;
    /// <summary>
    /// SmoothDamp velocity per bar, also used as the glow amount.
    /// </summary>
    private float[] m_arrMissionIconBarVels;
    /// <summary>
    /// Progress recorded when the last progress sound played; a new sound needs progress 0.05 above
    /// it.
    /// </summary>
    private float[] m_arrMissionIconBarsLastValue;
    /// <summary>
    /// Seconds since each bar last played a progress sound; a new sound needs more than 0.5.
    /// </summary>
    private float[] m_arrMissionIconBarsTimeSinceLastProgressSoundPlay;
    public ParticleSystem[] m_arrMissionIconParticleSystems;
    /// <summary>
    /// True during the six-second level-complete coroutine, so UpdateMissions cannot start a second
    /// one.
    /// </summary>
    private bool m_bShowingEndOfLevelAnimationsSoon = false;

    /// <summary>
    /// Stays within 0..1 and moves by 2 per unscaled second, so a full fade takes half a second.
    /// </summary>
    private float m_Transparency = 0f;
    public CanvasGroup m_HUDCanvasGruop;
    public CanvasGroup m_StartMenuCanvasGroup;
    public GraphicRaycaster m_MenuRaycaster;
    public GraphicRaycaster m_InGameRaycaster;

    public int[] m_arr_UnlockToads;

    void Awake()
    {
        // The dummy copy must not overwrite instance, which other code reads as the playing HUD.
        if (DummyHUDForBlurring)
        {
            HUD.dummy_instance = this;
        }
        else
        {
            HUD.instance = this;
        }

        // The mission arrays have three fixed slots, indexed the same way as the missions of the
        // active level.
        m_arrMissionIconBars = new Image[3];
        m_arrMissionIconBarVels = new float[3];
        m_arrMissionIconBarsLastValue = new float[3];
        m_arrMissionIconBarsTimeSinceLastProgressSoundPlay = new float[3];

        m_Transparency = 0;

        m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[0] =
            m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[1] =
                m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[2] = 0;

        // The HUD starts invisible; Update fades it in once the game leaves the menu states.
        if (m_HUDCanvasGruop != null)
        {
            m_HUDCanvasGruop.alpha = 0;
        }

        if (m_ProgressText != null)
        {
            ProgressImage = m_ProgressText.transform.parent.GetComponent<Image>();
        }

        m_Animator = GetComponent<Animator>();

        // Each icon and its text start fully transparent so UpdatePowerupLocations can fade them
        // in once their count becomes positive. The icon must have a child Text.
        if (Heart != null)
        {
            HeartText = Heart.GetComponentInChildren<Text>();
            Heart.color = new Color(1, 1, 1, 0);
            HeartText.color = new Color(1, 1, 1, 0);
        }

        if (Wing != null)
        {
            Wing.color = new Color(1, 1, 1, 0);
            WingText = Wing.GetComponentInChildren<Text>();
            WingText.color = new Color(1, 1, 1, 0);
        }

        if (Bubble != null)
        {
            Bubble.color = new Color(1, 1, 1, 0);
            BubbleText = Bubble.GetComponentInChildren<Text>();
            BubbleText.color = new Color(1, 1, 1, 0);
        }

        if (Target != null)
        {
            Target.color = new Color(1, 1, 1, 0);
            TargetText = Target.GetComponentInChildren<Text>();
            TargetText.color = new Color(1, 1, 1, 0);
        }

    }

    void Start()
    {
        // Fills the counters once for the current scene; the subscription then repeats this on
        // each Frog scene reset.
        SceneReset();

        Frog.OnSceneReset += SceneReset;
    }

    public void MidGameRestart()
    {
		// Puts animator layers 0 to 3 back into their base states. The primary also lifts any
		// pause under its current reason and clears tutorial history, then repeats the reset on
		// the dummy so both copies match.
		m_Animator.Play("NoTip",0);
		m_Animator.Play("Small",1);
		m_Animator.Play("Start",2);
		m_Animator.Play("Default",3);

        if (!DummyHUDForBlurring)
        {
            if (GameManager.instance.GetPauseReason() != GameManager.PauseReason.NotPaused)
            {
                GameManager.instance.SetGamePause(false, GameManager.instance.GetPauseReason());
            }
            Tutorial.instance.OnClearHistory();
        }
        if (!DummyHUDForBlurring && dummy_instance != null)
        {
            dummy_instance.MidGameRestart();
        }
    }

    void Update()
    {
        if (!DummyHUDForBlurring)
        {
            UpdatePowerupLocations();

            // Only one raycaster is live at a time. Menus receive clicks in the start and menu
            // states; in-game buttons receive them otherwise.
            if (Frog.instance.GameState == Frog.GameStatus.InStartScreen || Frog.instance.GameState == Frog.GameStatus.Dead_Or_In_Menu)
            {
                m_MenuRaycaster.enabled = true;
                m_InGameRaycaster.enabled = false;
                m_InGameRaycaster.gameObject.SetActive(false);
            }
            else
            {
                m_MenuRaycaster.enabled = false;
                m_InGameRaycaster.enabled = true;
                m_InGameRaycaster.gameObject.SetActive(true);
            }

            // back out of submenus to main menu
            if (Frog.instance.GameState == Frog.GameStatus.Dead_Or_In_Menu)
            {
                if (Input.GetButtonDown("Menu"))
                {
                    // Backing out is ignored while layer 3 is mid-transition, so a press cannot
                    // interrupt a menu animation.
                    if (!m_Animator.IsInTransition(3) && CanBackOutOfSubMenu)
                    GetComponent<Menu>().LeaveSubMenu();

                }
            }
        }
        // IF in start screen, show nothing
        if (Frog.instance.GameState == Frog.GameStatus.InStartScreen ||
            Frog.instance.GameState == Frog.GameStatus.Dead_Or_In_Menu
             || Tutorial.instance.m_bDemoShowing) //Attract mode
        {
            // Uses unscaled time so the fade speed does not follow Time.timeScale.
            m_Transparency -= Time.unscaledDeltaTime * 2;
        }
        else
        {
            m_Transparency += Time.unscaledDeltaTime * 2;
        }
        m_Transparency = Mathf.Clamp01(m_Transparency);

        if (m_HUDCanvasGruop != null)
        {
            // With ShowHUD off the alpha is forced to 0. m_Transparency still tracks the game
            // state, so raycast blocking below follows it rather than the visible alpha.
            if (SaveGame.instance.m_PlayerSettings.ShowHUD)
            {
                m_HUDCanvasGruop.alpha = m_Transparency;
            }
            else
            {
                m_HUDCanvasGruop.alpha = 0;
            }

            if (m_Transparency <= Mathf.Epsilon)
            {
                m_HUDCanvasGruop.blocksRaycasts = false;
            }
            else
            {
                m_HUDCanvasGruop.blocksRaycasts = true;
            }
        }

        if (m_ProgressText != null && !DummyHUDForBlurring)
        {
            // One decimal place and a metre suffix; for example 12.345 becomes "12.3m".
            m_ProgressText.text = Frog.instance.m_fGameProgress.ToString("0.0") + "m";

            UpdateMissions();
        }
    }

    public void PlayMissionIconBarAnimation(int icon)
    {
        // The coroutine raises the bar from 0 by one unit per unscaled second, so a full fill
        // takes about one second.
        StartCoroutine(MissionIconBarAnimation(icon));
    }

    private IEnumerator MissionIconBarAnimation(int icon)
    {
        float fill = 0f;
        while (fill < 1f)
        {
            fill += Time.unscaledDeltaTime;

            m_arrMissionIconBars[icon].fillAmount = fill;

            yield return null;
        }
    }
    /// <summary>
    /// Hides the bar by giving it zero alpha in the current mission colour, and updates the check
    /// mark for that icon.
    /// </summary>
    public void MissionAchievedAnimationDone(int icon)
    {
        MissionsManager.instance.GetActiveLevel().UpdateMissionCheckMarks(icon, false);
        Image im = m_arrMissionIconBars[icon];
        im.color = new Color(m_MissionBarColor.r, m_MissionBarColor.g, m_MissionBarColor.b, 0);
    }
    public void ShowMissionComplete(int i)
    {
        UISounds.instance.PlayMissionComplete();
        // Trigger names are one-based: i = 0 fires "AchieveMission1".
        m_Animator.SetTrigger("AchieveMission" + (i + 1));
    }

    /// <summary>
    /// Eases each bound bar toward its mission's progress. It colours the bar by speed, plays
    /// throttled progress sounds, fires the completion animation once per mission, and starts the
    /// level-complete sequence once every mission's bar has stayed full.
    /// </summary>
    private void UpdateMissions()
    {
        // Counts completed missions whose bar is already full. When this equals the mission count,
        // the level-complete coroutine starts.
        int iFinishedMissionsLastFrame = 0;

        // While paused for MissionsComplete, bars freeze and this count stays 0.
        if (GameManager.instance.GetPauseReason() != GameManager.PauseReason.MissionsComplete)
        {
            for (int i = 0; i < m_arrMissionIconBars.Length; i++)
            {
                Image bar = m_arrMissionIconBars[i];

                if (bar != null &&
                    MissionsManager.instance.GetActiveLevel() &&
                    i < MissionsManager.instance.GetActiveLevel().arrMissions.Length)
                {
                    // On level index 0 the colour keeps its inspector value.
                    if (MissionsManager.instance.m_CurrentLevelIndex > 0)
                    {
                        if (MissionsManager.instance.GetActiveLevel().arrMissions[i].m_Endurance == true)
                        {
                            m_MissionBarColor = m_MissionBarColorBlue;
                        }
                        else
                        {
                            m_MissionBarColor = m_MissionBarColorGreen;
                        }
                    }
                    // GetProgress is divided by 100 to match fillAmount; for example 40 becomes
                    // 0.4.
                    float target = MissionsManager.instance.GetActiveLevel().arrMissions[i].GetProgress() / 100f;

                    if (MissionsManager.instance.GetActiveLevel().arrMissions[i].m_Completed)
                    {
                        if (bar.fillAmount < 1 - Mathf.Epsilon)
                        {
                            // Completed missions ease faster (0.25 s smoothing, at most 1 fill per
                            // second) than the 0.5 s / 0.5 per second used for running missions.
                            // Time.deltaTime is 0 at time scale 0, so bars stop while time is
                            // frozen.
                            bar.fillAmount = Mathf.SmoothDamp(  bar.fillAmount,
                                                                target,
                                                                ref m_arrMissionIconBarVels[i],
                                                                0.25f, 1, Time.deltaTime);

                            // A speed of 0.5 per second gives glow 1, which lerps halfway to
                            // white.
                            float glow = (Mathf.Abs(m_arrMissionIconBarVels[i]) / 0.5f);
                            bar.color = Color.Lerp(m_MissionBarColor, Color.white, glow * 0.5f);
                            // Snapping at 0.99 fires ShowMissionComplete once. From the next frame
                            // fillAmount is 1, so the outer branch counts the mission as finished
                            // instead.
                            if (bar.fillAmount > 0.99f)
                            {
                                bar.fillAmount = 1;
                                m_arrMissionIconBarVels[i] = 0;
                                bar.color = m_MissionBarColor;
                                ShowMissionComplete(i);
                            }
                        }
                        else
                        {
                            iFinishedMissionsLastFrame++;
                        }
                    }
                    else
                    {
                        bar.fillAmount = Mathf.SmoothDamp(bar.fillAmount,
                                                                target,
                                                                ref m_arrMissionIconBarVels[i],
                                                                0.5f, 0.5f, Time.deltaTime);

                        float glow = (Mathf.Abs(m_arrMissionIconBarVels[i]) / 0.5f);

                        // A rising bar tints toward white and a falling one toward black, by the
                        // same speed-based amount.
                        if (m_arrMissionIconBarVels[i] > 0)
                        {
                            bar.color = Color.Lerp(m_MissionBarColor, Color.white, glow * 0.5f);
                        }
                        else
                        {
                            bar.color = Color.Lerp(m_MissionBarColor, Color.black, glow * 0.5f);
                        }

                        bool PlayProgressSounds = MissionsManager.instance.GetActiveLevel().arrMissions[i].m_PlayProgressSounds;
                        // Example: last sound at 0.30 with the timer at 0.6. A target of 0.36
                        // plays a sound and records 0.36; a target of 0.34 does not, and the timer
                        // keeps growing.
                        if (PlayProgressSounds && target > (m_arrMissionIconBarsLastValue[i] + 0.05f) &&
                            m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[i] > 0.5f)
                        {
                            m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[i] = 0;
                            m_arrMissionIconBarsLastValue[i] = target;
                            UISounds.instance.PlayMissionProgress();
                        }
                        else
                        {
                            m_arrMissionIconBarsTimeSinceLastProgressSoundPlay[i] += Time.deltaTime;
                            // Without this, after progress drops to zero no sound would play until
                            // progress passed the old recorded value.
                            if (target < Mathf.Epsilon)
                            {
                                // Restart the bar!
                                m_arrMissionIconBarsLastValue[i] = target;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Gametime - pause mission progress 
        }

        // Reached only when every mission's bar stayed full this frame and no level-complete
        // sequence is already running.
        if (MissionsManager.instance.GetActiveLevel() != null &&
            iFinishedMissionsLastFrame == MissionsManager.instance.GetActiveLevel().arrMissions.Length &&
            m_bShowingEndOfLevelAnimationsSoon == false)
        {
            StartCoroutine(ShowLevelCompleteAnimations());
        }
    }

    IEnumerator ShowLevelCompleteAnimations()
    {
        m_bShowingEndOfLevelAnimationsSoon = true;
        // WaitForSeconds uses scaled time: 2 s before the LevelCleared trigger, then 4 s more
        // before another sequence may start.
        yield return new WaitForSeconds(2.0f);

        m_Animator.SetTrigger("LevelCleared");

        yield return new WaitForSeconds(4.0f);
        m_bShowingEndOfLevelAnimationsSoon = false;
    }

    public void LevelCompleteAnimationStart()
    {
        UISounds.instance.PlayNewMissions();
    }

    public void LevelUpTime()
    {
        // Game-over handling on MissionsManager runs before its scene reset.
        MissionsManager.instance.OnGameOver();
        MissionsManager.instance.OnSceneReset();

    }

    /// <summary>
    /// Rebinds each bar to the "Bar" child of the root's first child. It seeds the last sound value
    /// with current progress so existing progress makes no sound. It also hides descriptions and
    /// sets icon scale to 0.9. A completed mission's bar is shown full but with zero alpha.
    /// </summary>
    public void NewMissionIconsArrived()
    {
        for (int i = 0; i < m_arrMissionIconRoots.Length; i++)
        {
            // Clearing the velocity stops the previous mission's easing from carrying into the new
            // bar.
            m_arrMissionIconBarVels[i] = 0f;

            if (m_arrMissionIconRoots[i] != null && m_arrMissionIconRoots[i].childCount > 0)
            {
                Transform barObj = m_arrMissionIconRoots[i].GetChild(0).Find("Bar");
                if (barObj != null)
                {
                    m_arrMissionIconBars[i] = barObj.GetComponent<Image>();
                }
                else
                {
                    m_arrMissionIconBars[i] = null;
                }
                if (MissionsManager.instance.GetActiveLevel() != null &&
                    MissionsManager.instance.GetActiveLevel().arrMissions != null &&
                    i < MissionsManager.instance.GetActiveLevel().arrMissions.Length &&
                    MissionsManager.instance.GetActiveLevel().arrMissions[i] != null)
                {
                    float target = MissionsManager.instance.GetActiveLevel().arrMissions[i].GetProgress() / 100f;
                    m_arrMissionIconBarsLastValue[i] = target;
                }

                Transform desObj = m_arrMissionIconRoots[i].GetChild(0).Find("Description");
                if (desObj != null)
                {
                    desObj.gameObject.SetActive(false);
                }

                m_arrMissionIconRoots[i].GetChild(0).transform.localScale = new Vector3(0.9f, 0.9f, 1);

            }
            if (m_arrMissionIconBars[i] != null && i < MissionsManager.instance.GetActiveLevel().arrMissions.Length && MissionsManager.instance.GetActiveLevel().arrMissions[i].m_Completed)
            {
                m_arrMissionIconBars[i].fillAmount = 1;
                Color c = m_MissionBarColor;
                c.a = 0;
                m_arrMissionIconBars[i].color = c;
            }
        }
    }

    private void ShowBigMissionIcons(bool bVisible)
    {
        // The animator flag and the camera blur are switched together, so big icons always appear
        // over a blurred view.
        m_Animator.SetBool("ShowBigMissionIcons", bVisible);
        if (bVisible)
        {
            StartBlur();
        }
        else
        {
            EndBlur();
        }

    }

    public void ShowHideMissionIconDescriptions()
    {
        // Descriptions follow the animator's ShowBigMissionIcons flag, so they appear only while
        // the big icons are up.
        bool bShow = m_Animator.GetBool("ShowBigMissionIcons");
        for (int i = 0; i < m_arrMissionIconRoots.Length; i++)
        {
            if (m_arrMissionIconRoots[i] != null && m_arrMissionIconRoots[i].childCount > 0)
            {
                Transform desObj = m_arrMissionIconRoots[i].GetChild(0).Find("Description");
                if (desObj != null)
                {
                    desObj.gameObject.SetActive(bShow);
                }
            }
        }
    }

    public void StartBlur()
    {
        if (m_BlurringCamera != null)
        {
            // Needs a BlurActivator on the blurring camera; with no camera assigned nothing
            // happens.
            m_BlurringCamera.GetComponent<BlurActivator>().StartBlur();
        }
    }

    public void EndBlur()
    {
        if (m_BlurringCamera != null)
        {
            m_BlurringCamera.GetComponent<BlurActivator>().EndBlur();
        }
    }

    /// <summary>
    /// m_bShowingHowToPlay blocks the click handlers while the overlay runs;
    /// m_bUserClickedDuringHowToPlay is the click that dismisses it.
    /// </summary>
    bool m_bShowingHowToPlay = false;
    bool m_bUserClickedDuringHowToPlay = false;

    /// <summary>
    /// Shows the how-to-play overlay on layer 1. It waits for the show animation to finish, waits
    /// for a click, then hides the overlay and waits for that animation before clearing both flags.
    /// </summary>
    IEnumerator ShowHowToPlay()
    {
        m_bShowingHowToPlay = true;

        m_Animator.SetBool("ShowHTP", true);
        UISounds.instance.PlayButtonClick();

        // Waits a few frames so layer 1 has left its finished state before normalizedTime is
        // polled. Reading it at once could see the old state already at 1 and skip the wait.
        yield return null;
        yield return null;
        yield return null;

        while (m_Animator.GetCurrentAnimatorStateInfo(1).normalizedTime < 1 - Mathf.Epsilon)
        {
            yield return null;
        }

        // Clicks made while the overlay was still animating in are discarded.
        m_bUserClickedDuringHowToPlay = false;

        while (m_bUserClickedDuringHowToPlay == false)
        {
            yield return null;
        }
        UISounds.instance.PlayButtonBack();

        m_Animator.SetBool("ShowHTP", false);

        yield return null;
        yield return null;
        yield return null;

        while (m_Animator.GetCurrentAnimatorStateInfo(1).normalizedTime < 1 - Mathf.Epsilon)
        {
            yield return null;
        }

        m_bUserClickedDuringHowToPlay = false;
        m_bShowingHowToPlay = false;
    }

    /// <summary>
    /// Ignored unless playing and past level index 0. While the overlay is up, any click dismisses
    /// it. When already paused by the user, this opens how-to-play; otherwise it acts as the pause
    /// button.
    /// </summary>
    public void LeftPauseOrHowToPlayClicked()
    {
        if (Frog.instance.GameState != Frog.GameStatus.Playing)
        {
            return;
        }

        if (MissionsManager.instance.m_CurrentLevelIndex == 0)
        {
            return;
        }

        if (m_bShowingHowToPlay)
        {
            m_bUserClickedDuringHowToPlay = true;
            return;
        }

        if (GameManager.instance.GetPauseReason() == GameManager.PauseReason.UserRequest)
        {
            StartCoroutine(ShowHowToPlay());
        }
        else
        {
            PauseClicked();
        }
    }

    public void PauseClicked()
    {
        if (Frog.instance.GameState != Frog.GameStatus.Playing)
        {
            return;
        }

        if (MissionsManager.instance.m_CurrentLevelIndex == 0)
        {
            return;
        }

        if (m_bShowingHowToPlay)
        {
            m_bUserClickedDuringHowToPlay = true;
            return;
        }

        // Only toggles from "not paused" or a user pause, so pauses with any other reason are left
        // alone.
        if (GameManager.instance.GetPauseReason() == GameManager.PauseReason.UserRequest ||
            GameManager.instance.GetPauseReason() == GameManager.PauseReason.NotPaused)
        {
            if (m_Animator.GetCurrentAnimatorStateInfo(1).normalizedTime < 1 - Mathf.Epsilon)
            {
                return; // Can't pause while animating!
            }

            // Toggles the pause, then reads the new state back to choose sound, button scale and
            // big-icon display.
            GameManager.instance.SetGamePause(!GameManager.instance.IsGamePaused(), GameManager.PauseReason.UserRequest);

            if (GameManager.instance.IsGamePaused())
            {
                UISounds.instance.PlayGamePause(true);
                // The pause button is scaled by 100 while paused and back to 1 on resume.
                PauseButton.localScale = new Vector3(100, 100, 1);
                ShowBigMissionIcons(true);
            }
            else
            {
                UISounds.instance.PlayGamePause(false);
                PauseButton.localScale = new Vector3(1, 1, 1);
                ShowBigMissionIcons(false);
            }
        }
    }

	private void SceneReset()
	{
        // The dummy copy has no counters of its own to refresh.
        if (DummyHUDForBlurring)
        {
            return;
        }

        // Each reset also drops any big-icon display and blur left from a pause.
        ShowBigMissionIcons(false);

        UpdateWings(Frog.instance.GetNumWingFlaps());
        UpdateBubbles(Frog.instance.GetNumBubbles());
        UpdateTarget(Frog.instance.GetNumSeeLineOfSight());
        UpdateHearts(Frog.instance.GetNumHearts());


	}

	/// <summary>
	/// A count of 0 clears the text and starts fading the icon out. The bump plays on every call,
	/// big only when the count rose from a shown number. Example: text "3", count 4 gives a big
	/// bump; count 3 or 2 gives a small one.
	/// </summary>
	public void UpdateWings(int count)
	{
		bool bSmallBump = false;
        // Small bump when there was no count before or the count did not rise. The text is only
        // ever written from count.ToString() or cleared, so int.Parse reads back the previous
        // count.
        if (WingText.text == string.Empty || count <= int.Parse(WingText.text))
		{
			bSmallBump = true;
		}

		if(count > 0)
		{
            WingText.text = count.ToString();
			bShowWings = true;
		}
		else
		{
			WingText.text = string.Empty;
			bShowWings = false;
		}

		Wing.GetComponent<UIScaleBumper>().Bump(bSmallBump);
    }

	public void UpdateBubbles(int count)
	{
		bool bSmallBump = false;
		// Same rule as UpdateWings, applied to the bubble counter.
		if (BubbleText.text == string.Empty || count <= int.Parse(BubbleText.text))
		{
			bSmallBump = true;
		}

		if(count > 0)
		{
            BubbleText.text = count.ToString();
			bShowBubble = true;
		}
		else
		{
			BubbleText.text = string.Empty;
			bShowBubble = false;
		}

        Bubble.GetComponent<UIScaleBumper>().Bump(bSmallBump);
	}

	public void UpdateHearts(int count)
	{
		bool bSmallBump = false;
		// Same rule as UpdateWings, applied to the heart counter.
		if (HeartText.text == string.Empty || count <= int.Parse(HeartText.text))
		{
			bSmallBump = true;
		}

		if(count > 0)
		{
            HeartText.text = count.ToString();
			bShowHeart = true;
		}
		else
		{
			HeartText.text = string.Empty;
			bShowHeart = false;
		}

		Heart.GetComponent<UIScaleBumper>().Bump(bSmallBump);
	}

	public void UpdateTarget(int count)
	{
		bool bSmallBump = false;
		// Same rule as UpdateWings, applied to the target counter.
		if (TargetText.text == string.Empty || count <= int.Parse(TargetText.text))
		{
			bSmallBump = true;
		}

		if(count > 0)
		{
            TargetText.text = count.ToString();
			bShowTarget = true;
		}
		else
		{
			TargetText.text = string.Empty;
			bShowTarget = false;
		}

		Target.GetComponent<UIScaleBumper>().Bump(bSmallBump);
	}

	/// <summary>
	/// SmoothDamp velocities for each icon's x position and for the background width.
	/// </summary>
	private float HeartVel = 0;
	private float WingsVel = 0;
	private float TargetVel = 0;
	private float BubbleVel = 0;
	private float ProgressWidthVel = 0;
    /// <summary>
    /// Lays out heart, target, bubble and wings left to right after the progress text. Example:
    /// text width 100, spacing 100, only hearts and wings shown. Heart heads to x 150, and hidden
    /// target and bubble also head to 150 while fading. Wings head to 250, and the background heads
    /// to width 360.
    /// </summary>
    private void UpdatePowerupLocations()
	{
		float xpos;

        // The row starts at the right edge of the progress text.
        float powerupx = 0f + m_ProgressText.rectTransform.sizeDelta.x;


		Color color;
		float time = 0.5f;

		//////////////////////////////////////////////////////////////
		// HEART
		//////////////////////////////////////////////////////////////
		color = Heart.color;
		if(bShowHeart)
		{
			// Alpha changes by one per scaled second, so an icon fades fully in or out in about a
			// second.
			color.a = Mathf.Clamp01(color.a + Time.deltaTime);

            powerupx += PowerupSpacingX;
		}
		else
		{
			color.a = Mathf.Clamp01(color.a - Time.deltaTime);
		}

		Heart.color = color;
		HeartText.color = color;

        xpos = Mathf.SmoothDamp(Heart.rectTransform.localPosition.x, powerupx - PowerupSpacingX * 0.5f, ref HeartVel, time);
        // Only x is eased; y and z are forced to 0.
        Heart.rectTransform.localPosition = new Vector3(xpos, 0, 0);

        if (Frog.instance.GetNumHearts() > 9)
        {
            powerupx += PowerupOver10SpacingX;
        }



		//////////////////////////////////////////////////////////////
		// TARGET
		//////////////////////////////////////////////////////////////
		color = Target.color;
		if(bShowTarget)
		{
			color.a = Mathf.Clamp01(color.a + Time.deltaTime);

			powerupx += PowerupSpacingX;
		}
		else
		{
			color.a = Mathf.Clamp01(color.a - Time.deltaTime);
		}

		Target.color = color;
		TargetText.color = color;

		xpos = Mathf.SmoothDamp(Target.rectTransform.localPosition.x, powerupx - PowerupSpacingX * 0.5f, ref TargetVel, time);
        Target.rectTransform.localPosition = new Vector3(xpos, 0, 0);

        if (Frog.instance.GetNumSeeLineOfSight() > 9)
        {
            powerupx += PowerupOver10SpacingX;
        }



		//////////////////////////////////////////////////////////////
		// BUBBLE
		//////////////////////////////////////////////////////////////
		color = Bubble.color;
		if(bShowBubble)
		{
			color.a = Mathf.Clamp01(color.a + Time.deltaTime);

            powerupx += PowerupSpacingX;
		}
		else
		{
			color.a = Mathf.Clamp01(color.a - Time.deltaTime);
		}

		Bubble.color = color;
		BubbleText.color = color;

        xpos = Mathf.SmoothDamp(Bubble.rectTransform.localPosition.x, powerupx - PowerupSpacingX * 0.5f, ref BubbleVel, time);
        Bubble.rectTransform.localPosition = new Vector3(xpos, 0, 0);

        if (Frog.instance.GetNumBubbles() > 9)
        {
            powerupx += PowerupOver10SpacingX;
        }


		//////////////////////////////////////////////////////////////
		// WINGS
		//////////////////////////////////////////////////////////////
		color = Wing.color;
		if(bShowWings)
		{
			color.a = Mathf.Clamp01(color.a + Time.deltaTime);

            powerupx += PowerupSpacingX;
		}
		else
		{
			color.a = Mathf.Clamp01(color.a - Time.deltaTime);
		}

		Wing.color = color;
		WingText.color = color;

        xpos = Mathf.SmoothDamp(Wing.rectTransform.localPosition.x, powerupx - PowerupSpacingX * 0.5f, ref WingsVel, time);
        Wing.rectTransform.localPosition = new Vector3(xpos, 0, 0);

        if (Frog.instance.GetNumWingFlaps() > 9)
        {
            powerupx += PowerupOver10SpacingX; 
        }






        // The extra 60 is added to the running edge; height is fixed at 76.
        float width = Mathf.SmoothDamp(ProgressImage.rectTransform.sizeDelta.x, powerupx + 60, ref ProgressWidthVel, time);
        ProgressImage.rectTransform.sizeDelta = new Vector2(width, 76f);

        if (PauseButtonLeft != null)
        {
            // While user-paused, the left tap area is hidden during layer 1 animation and set to a
            // fixed 150 by 150 square once it settles.
            if (GameManager.instance.GetPauseReason() == GameManager.PauseReason.UserRequest)
            {
                // we're going to hide it!
                if (m_Animator.GetCurrentAnimatorStateInfo(1).normalizedTime < 1 - Mathf.Epsilon)
                {
                    // We're either entering or exiting the tutorial overlays, so disable the tap area for now.
                    PauseButtonLeft.sizeDelta = new Vector2(0, 0);
                }
                else
                {
                    PauseButtonLeft.sizeDelta = new Vector2(150, 150);
                }
            }
            else
            {
                // offer up the left part of the button for both pausing and showing the how-to-play
                PauseButtonLeft.sizeDelta = new Vector2(width + 20, PauseButtonLeft.sizeDelta.y);
            }
        }
    }
}
