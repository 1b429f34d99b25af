/*
 * Drives the end screen and its submenus through one Animator, and plays an animated score summary
 * when a run ends. A Frog end-game event starts HandleScoreSummary, which runs three coroutines
 * side by side: HandleSummaryTopBar eases a rank-point counter from the saved points toward the
 * session's target, HandleSummaryMissions reveals this session's missions as that counter's
 * progress passes thresholds, and SummarySkipHandler speeds time up on a key press. They share
 * fields: m_SummaryStartPts is rewritten as the counter moves, m_SummaryProgress is derived from
 * it, and done flags gate the summary's exit. Toad and menu buttons act only while CanClick is
 * true, which the scene rendering toggles set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Menu : MonoBehaviour 
{

	private Animator m_Animator;

	public GameObject SceneRoot;
	public Animator WorkshopAnimator;

	public int SelectedToad;
	/// <summary>
	/// Set true by DisableSceneRendering and false by EnableSceneRendering; the Clicked handlers
	/// return at once while it is false, and the toad Click handlers then only play their first
	/// sound.
	/// </summary>
	private bool CanClick;

	public GameObject m_EndButtonFocus;
	public GameObject m_settingsButtonFocus;
	public GameObject m_LeaderButtonFocus;
	public GameObject m_StatsButtonFocus;
	public GameObject m_CreditButtonFocus;
	public GameObject m_SelectButtonFocus;
	public GameObject m_StartMenuButtonFocus;
	public GameObject m_NoButtonFocus;
	public GameObject m_remove_ads_prompt;
	public GameObject m_Ads_Manager;

	/// <summary>
	/// Counts replays since the last ad; ClickedReplay resets it to zero only when it shows an ad.
	/// </summary>
	public int m_session_restart_counter;

	#region Summary Functionality

	/// <summary>
	/// Filled by HandleOnMissionComplete during a run and cleared at the end of HandleScoreSummary,
	/// so it holds only the missions of the session being summarized.
	/// </summary>
	public List<BaseMission> m_listMissionsCompleteThisSession = new List<BaseMission>();
	private float m_LastSessionDistance = 0.0f;
	private int m_LastSessionBugs = 0;
	private int m_LastSessionPlatforms = 0;
	private int m_LastSessionMissions = 0;

	public Text m_SummaryPlatformsText;
	public Text m_SummaryBugsText;
	public Text m_SummaryDistanceText;
	public Image m_SummaryTopBarDot;
	public Image m_SummaryTopBar;
	public Image m_SummaryPlatformsBar;
	public Image m_SummaryBugsBar;

	public Text m_SummaryTopLevelText;
	public Text m_SummaryTopLevelText2;
	public Text m_SummaryCurLevelText;
	public Text m_SummaryNextLevelText;
	public Text m_SummaryRemainingPointsText;

	public Transform m_SummaryMissionIconRoot;

	public AudioClip m_RankUpClip;
	public AudioClip m_SummeryCaptureClip;
	public AudioClip m_SummeryOutClip;
	public AudioClip m_RankIncreaseSoundLoop;

	public AudioClip[] m_MissionAchievedClips;

	private AudioSource m_RankIncreaseLoopSource;

	/// <summary>
	/// Fraction from 0 to 1 of the counter's way from the starting points to the target;
	/// HandleScoreSummary writes it and HandleSummaryMissions reads it to time each icon.
	/// </summary>
	private float m_SummaryProgress = 0.0f;
	private BaseMission LastMissionIconInSummary = null;
	private int m_SummaryCurrentMissionIndex = 0;
	/// <summary>
	/// Share of the progress range that the mission icons are spread over, added to a base of 0.25.
	/// </summary>
	private const float m_fSummaryMissionPart = 0.75f;
	private int m_SummaryShowHash;

	/// <summary>
	/// m_SummaryTargetPts is the rank-point total after the session; m_SummaryStartPts starts at
	/// the saved total, but HandleSummaryTopBar steps it toward the target, so it stops holding the
	/// starting value once the bar moves.
	/// </summary>
	private int m_SummaryTargetPts;
	private int m_SummaryStartPts;
	/// <summary>
	/// HandleScoreSummary waits for both done flags; m_bSummaryInProgress tells SummarySkipHandler
	/// when the summary has ended; m_bSummaryBarStartMove holds the counter still until the summary
	/// animation state is reached.
	/// </summary>
	private bool m_bSummaryMissionsDone;
	private bool m_bSummaryTopBarDone;
	private bool m_bSummaryInProgress = false;
	private bool m_bSummaryBarStartMove = false;

	#endregion

	public enum SCREENS { SETTINGS, APPROVE_RESET }

	public void SetActiveFocusScreen(SCREENS value){


	}

	// Use this for initialization
	void Start () 
	{
		// Caches the Animator and subscribes to the frog's end-game and reset events and to
		// mission completion.
		m_Animator			= GetComponent<Animator>();
		Frog.OnStartEndGameMenu		+= HandleStartEndGameMenu;
		Frog.OnSceneReset			+= HandleOnSceneReset;
		CanClick			= false;



		// Compared later with fullPathHash, so the name carries its layer prefix.
		m_SummaryShowHash 	= Animator.StringToHash("Menu.ScoreSummary");
		BaseMission.OnMissionComplete	+= HandleOnMissionComplete;

		// The rank counter's loop gets its own source so its pitch and volume can change every
		// frame without touching the shared general-clip player.
		m_RankIncreaseLoopSource		= gameObject.AddComponent<AudioSource>();
		m_RankIncreaseLoopSource.loop 	= true;
		m_RankIncreaseLoopSource.volume = 1.0f;
		m_RankIncreaseLoopSource.clip 	= m_RankIncreaseSoundLoop;
	}

	void HandleOnMissionComplete (BaseMission m)
	{
		// Missions are collected only when the summary UI is assigned, because only
		// HandleScoreSummary clears the list and it runs only in that case.
		if (m_SummaryTopBar != null)
		{
			m_listMissionsCompleteThisSession.Add(m);
		}
	}

	public void PopulateLastSessionData()
	{
		// Snapshots the session figures; HandleScoreSummary and HandleSummaryTopBar read the start
		// and target points set here, so this has to run before the summary starts.
		m_LastSessionBugs		= StatsManager.instance.m_SessionStats.m_NumBugsEaten;
		m_LastSessionPlatforms	= StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn;
		m_LastSessionMissions	= StatsManager.instance.m_SessionStats.m_NumMissionsCleared;
		m_LastSessionDistance	= StatsManager.instance.m_SessionStats.m_TotalDistance;

		m_SummaryTargetPts		= StatsManager.instance.m_LastSessionFinalRankPoints;
		m_SummaryStartPts		= SaveGame.instance.m_PlayerProgress.ToadRankPoints;

		// A record needs a distance strictly greater than the stored best; an equal distance is
		// not a record.
		bool bIsRecord 			= StatsManager.instance.m_AllTimeStats.m_BestDistance < StatsManager.instance.m_SessionStats.m_TotalDistance;
		AlternatingScoreText.instance.m_bNewHighScore = bIsRecord;
		AlternatingScoreText.instance.m_LastSessionMissions = m_LastSessionMissions;
		ToadRankSystem.instance.SetSummeryRankPoints(m_SummaryStartPts, m_SummaryTargetPts);
	}

	public void RebuildScoreText()
	{
		// Rank names are looked up with rank plus one, so rank 0 shows the term rank_1.
		int curRank				= ToadRankSystem.instance.GetRankFromPoints(m_SummaryStartPts);
		m_SummaryTopLevelText.text  	= GetRankName(curRank + 1);
		m_SummaryTopLevelText2.text 	= GetRankName(curRank + 1);
	}

	private void HandleOnSceneReset()
	{
		// Clearing EndScreen lets the Animator leave the end screen when the scene resets.
		m_Animator.SetBool("EndScreen", false);
	}

	private void HandleStartEndGameMenu()
	{
		GoogleAnalyticsV3.instance.LogScreen("EndScreen"); // Set the screen name.	

		// Closes any open submenu without the back sound so the end screen opens at its root.
		LeaveSubMenuInternal(false);
		m_Animator.SetBool("EndScreen", true);

		// NOW HANDLE THE SCORE SUMMARY
		if (m_SummaryTopBar != null)
		{
			// The summary runs only when its UI is assigned; otherwise EndSummary fires at once so
			// the Animator moves past it.
			MusicManager.instance.PlayGeneralClip(m_SummeryCaptureClip);
			StartCoroutine(HandleScoreSummary());
		}
		else
		{
			m_Animator.SetTrigger("EndSummary");
		}
	}

	public void PlayMissionAchievedSFXInSummary()
	{
		// The index follows the mission being shown and is capped at the last clip, e.g. with
		// three clips the fifth mission (index 4) plays clip 2.
		int SFXIndex = Mathf.Clamp(m_SummaryCurrentMissionIndex, 0, m_MissionAchievedClips.Length-1);
		MusicManager.instance.PlayGeneralClip(m_MissionAchievedClips[SFXIndex]);
	}

	IEnumerator SummarySkipHandler()
	{
		// A key press sets timeScale to 4 and switches the Animator to Normal updates, since in
		// UnscaledTime mode it would ignore the speed-up.
		while (m_bSummaryInProgress == false)
		{
			if (Input.anyKeyDown)	// sped up
			{
				m_Animator.updateMode = AnimatorUpdateMode.Normal;
				Time.timeScale = 4.0f;
			}
			yield return null;
		}
		while (m_bSummaryInProgress == true)
		{
			if (Input.anyKeyDown)	// sped up
			{
				m_Animator.updateMode = AnimatorUpdateMode.Normal;
				Time.timeScale = 4.0f;
			}
			yield return null;
		}

		// After the summary ends, waits until layer 3 has finished moving into EndScreenMenu
		// before restoring normal speed and unscaled animator updates, so the closing animation
		// also plays sped up.
		while (m_Animator.IsInTransition(3) || m_Animator.GetCurrentAnimatorStateInfo(3).IsName("EndScreenMenu") == false)
		{
			yield return null;
		}
		Time.timeScale = 1.0f;
		m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
	}

	IEnumerator HandleSummaryMissions()
	{
		LastMissionIconInSummary = null;
		// The count is read once; missions added to the list after this point are not shown in
		// this pass.
		int nMissions = m_listMissionsCompleteThisSession.Count;
		for (int i = 0; i < nMissions; ++i)
		{
			BaseMission m = m_listMissionsCompleteThisSession[i];
			m_SummaryCurrentMissionIndex = i;
			MissionLevel missionLevel = m.GetComponent<MissionLevel>();
			// Missions whose MissionLevel index is 0 get no icon in the summary.
			if (missionLevel.m_LevelIndex == 0)
			{
				continue;
			}

			// First set is parent
			missionLevel.MoveIconForSummary(m, m_SummaryMissionIconRoot);

			// Then start anim
			m_Animator.SetBool("ShowMissionIconSummary", true);
			// One frame lets the Animator enter the icon state before layer 7's normalizedTime is
			// polled.
			yield return null;	// wait for anim start
			while(true)
			{
				AnimatorStateInfo ASI = m_Animator.GetCurrentAnimatorStateInfo(7);
				if (ASI.normalizedTime >= 1.0f - Mathf.Epsilon)
				{
					break;
				}
				yield return null;
			}

			// Wait for progress
			while (m_SummaryProgress < ((float)i/((float)(nMissions+1))*m_fSummaryMissionPart + 0.25f))
			{
				// Stays here until progress reaches i/(n+1)*0.75+0.25; with three missions the
				// thresholds are 0.25, 0.4375 and 0.625, spacing the icons over the counter's run.
				yield return null;
			}

			// The last icon stays shown; HandleScoreSummary restores it through
			// LastMissionIconInSummary after its closing wait.
			if (i == nMissions-1)	// Last one: don't restore, restore later
			{
				LastMissionIconInSummary = m;
			}
			else
			{
				m_Animator.SetBool("ShowMissionIconSummary", false);
				while(true)
				{
					// Check if MissionAchieved done before going back to index
					AnimatorStateInfo ASI = m_Animator.GetCurrentAnimatorStateInfo(7);
					// Waits until layer 7 has left IconSummaryAnim, so the icon is not moved back
					// mid-animation.
					if (ASI.IsName("IconSummaryAnim") == false)
					{
						break;
					}
					yield return null;
				}
				missionLevel.RestoreIconFromSummary(m);
			}
		}
		// Read by HandleSummaryTopBar's exit test and HandleScoreSummary's final wait.
		m_bSummaryMissionsDone = true;
		yield return null;
	}

	public string GetRankName(int index)
	{
		// Term keys are rank_ followed by the index; callers pass rank plus one.
		return I2.Loc.LocalizationManager.GetTermTranslation("rank_" + index);;
	}

	IEnumerator AutoGoIntoToadSelect()
	{
		// Polls the next state on layer 3 so toad select opens as soon as EndScreenMenu is being
		// entered; ClickedToadSelect still returns early while CanClick is false.
		int menuStateHash = Animator.StringToHash("EndScreenMenu");
		while (m_Animator.GetNextAnimatorStateInfo(3).shortNameHash != menuStateHash)
		{
			yield return null;
		}
		ClickedToadSelect();
	}

	IEnumerator HandleSummaryTopBar()
	{
		// fCurPts is the animated counter; fCurPtsVel is SmoothDamp's velocity state, zeroed at
		// each rank-up so the next rank starts slowly.
		float		fCurPts = (float)m_SummaryStartPts;
		float		fCurPtsVel = 0.0f;

		int			startPts = m_SummaryStartPts;
		// Bar bounds: the fill is measured between the points needed for the current rank and for
		// the next.
		int			iCurRank = ToadRankSystem.instance.GetRankFromPoints(m_SummaryStartPts);
		int 		iNextRank = iCurRank + 1;
		int			iCurRankPts	= ToadRankSystem.instance.GetPointsNeededForRank(iCurRank);
		int			iNextRankPts = ToadRankSystem.instance.GetPointsNeededForRank(iNextRank);

		while (true)
		{
			// Until HandleScoreSummary sets the start flag, the loop only refreshes the display.
			if (m_bSummaryBarStartMove)
			{
				// At max rank the bound is pinned to the target, the bar is held full, the loop
				// volume is capped at 0.6 and the remaining count shows 0.
				if (ToadRankSystem.instance.AchievedMaxRank((int)fCurPts))
				{
					iNextRankPts = m_SummaryTargetPts;
					// SmoothDamp with a 0.5 s smooth time and a cap of 75 points per second;
					// m_SummaryStartPts gets the counter rounded up so HandleScoreSummary can
					// compare it with the target exactly.
					fCurPts = Mathf.SmoothDamp(fCurPts, (float)m_SummaryTargetPts, ref fCurPtsVel, 0.5f, 75.0f);
					m_SummaryStartPts = Mathf.CeilToInt(fCurPts);
					if (!m_RankIncreaseLoopSource.isPlaying)
					{
						m_RankIncreaseLoopSource.Play();
					}
					m_SummaryTopBar.fillAmount = 1;
					m_RankIncreaseLoopSource.volume = Mathf.Clamp(m_RankIncreaseLoopSource.volume + Time.deltaTime*2, 0.0f, 0.6f);
					m_SummaryRemainingPointsText.text = "0";
					m_SummaryTopBarDot.rectTransform.anchoredPosition = new Vector3(-300.0f + m_SummaryTopBar.fillAmount * 600.0f, m_SummaryTopBarDot.rectTransform.anchoredPosition.y, 1.0f);
				}
				else
				{
					fCurPts = Mathf.SmoothDamp(fCurPts, (float)m_SummaryTargetPts, ref fCurPtsVel, 0.5f, 75.0f);
					m_SummaryStartPts = Mathf.CeilToInt(fCurPts);
					if (!m_RankIncreaseLoopSource.isPlaying)
					{
						m_RankIncreaseLoopSource.Play();
					}
				}
			}
			// Pitch is from 0.3 to 1.0 and depends on speed, where 50.0f speed is max pitch
			m_RankIncreaseLoopSource.pitch = Mathf.Clamp(fCurPtsVel / 50.0f + 0.3f, 0.3f, 1.0f);
			if (fCurPts < iNextRankPts)
			{
				if (!ToadRankSystem.instance.AchievedMaxRank((int)fCurPts))
				{
					// Example: bounds of 100 and 200 with fCurPts at 150 give a fill of 0.5; the
					// dot's x is -300 + fill*600, so 0 here, moving across -300 to 300.
					m_SummaryTopBar.fillAmount = (fCurPts - iCurRankPts)/((float)iNextRankPts-(float)iCurRankPts);
					m_RankIncreaseLoopSource.volume = Mathf.Clamp(m_RankIncreaseLoopSource.volume + Time.deltaTime*2, 0.0f, 1.0f);
					// Uses the rounded-up counter, e.g. a bound of 200 and a counter of 149.2
					// round to 150 and show 50.
					m_SummaryRemainingPointsText.text = Mathf.FloorToInt((float)(iNextRankPts - m_SummaryStartPts)).ToString("0,0");
					m_SummaryTopBarDot.rectTransform.anchoredPosition = new Vector3(-300.0f + m_SummaryTopBar.fillAmount * 600.0f, m_SummaryTopBarDot.rectTransform.anchoredPosition.y, 1.0f);
				}
			}
			else if (!ToadRankSystem.instance.AchievedMaxRank(startPts))
			{
				// The counter has reached the next rank's points; this branch runs once for each
				// rank crossed, unless the session started at max rank.
				GoogleAnalyticsV3.instance.LogEvent("Player", "RankUp", "RankUp", iNextRank);

				if (!ToadRankSystem.instance.AchievedMaxRank((int)fCurPts))
				{
					// Moves the bounds up one rank unless the counter is now at max rank, in which
					// case only the labels move to the final rank.
					iCurRank 		= iNextRank;
					iNextRank		= iCurRank + 1;
					iCurRankPts		= ToadRankSystem.instance.GetPointsNeededForRank(iCurRank);
					iNextRankPts	= ToadRankSystem.instance.GetPointsNeededForRank(iNextRank);
					m_SummaryTopLevelText.text		= GetRankName(iCurRank +1);
					m_SummaryTopLevelText2.text		= GetRankName(iCurRank +1);
					m_SummaryRemainingPointsText.text = "0";
				}
				else
				{
					m_SummaryTopLevelText.text		=  GetRankName(iNextRank +1);
					m_SummaryTopLevelText2.text		=  GetRankName(iNextRank +1);
					m_SummaryRemainingPointsText.text = "0";
				}

				m_Animator.SetTrigger("RankUp");
				MusicManager.instance.PlayGeneralClip(m_RankUpClip);
				m_RankIncreaseLoopSource.Pause();
				// handle unlock
				if (ToadRankSystem.instance.IsToadJustUnlocked())
				{
					Time.timeScale = 1.0f;
					StartCoroutine(AutoGoIntoToadSelect());
					yield return new WaitForSeconds(0.5f);
				}
				AlternatingScoreText.instance.RankUp();
				yield return null;	// just to make sure animation starts
				m_SummaryTopBar.fillAmount = 1.0f;
				m_SummaryTopBarDot.rectTransform.anchoredPosition = new Vector3(-300.0f + m_SummaryTopBar.fillAmount * 600.0f, m_SummaryTopBarDot.rectTransform.anchoredPosition.y, 1.0f);
				fCurPtsVel = 0.0f;
				// The counter stays frozen while layer 6 plays RankUp.
				while (m_Animator.GetCurrentAnimatorStateInfo(6).IsName("RankUp"))
				{
					yield return null;
				}

				if (ToadRankSystem.instance.IsToadJustUnlocked())
				{
					Time.timeScale = 1.0f;
					int iToad = ToadRankSystem.instance.GetJustUnlockedToadIndex();

					// The checks are cumulative: an unlocked index of 2 posts all three unlock
					// achievements.
					if(iToad >= 0){
						GameServices.instance.PostAchievement ("ACHIEVEMENT_ID_UNLOCK_GREEN", 100.0f); //unlock green
					}
					if(iToad >= 1){
						GameServices.instance.PostAchievement ("ACHIEVEMENT_ID_UNLOCK_BLUE", 100.0f); //unlock blue
					}
					if(iToad >= 2){
						GameServices.instance.PostAchievement ("ACHIEVEMENT_ID_UNLOCK_ORANGE", 100.0f); //unlock orange
					}
					yield return new WaitForSeconds(3.0f);
				}

				// Fill in CurLevelText and NextLevelText before changing bar
				if (!ToadRankSystem.instance.AchievedMaxRank((int)fCurPts))
				{
					// When another rank follows, the bar restarts empty, the loop resumes at low
					// pitch and the level labels move on.
					m_RankIncreaseLoopSource.pitch = 0.3f;
					m_RankIncreaseLoopSource.UnPause();
					m_SummaryTopBar.fillAmount = 0.0f;
					m_SummaryTopBarDot.rectTransform.anchoredPosition = new Vector3(-300.0f + m_SummaryTopBar.fillAmount * 600.0f, m_SummaryTopBarDot.rectTransform.anchoredPosition.y, 1.0f);
					m_SummaryCurLevelText.text		= GetRankName(iCurRank+1);
					m_SummaryNextLevelText.text		= GetRankName(iNextRank+1);
					fCurPtsVel = 0.0f;
				}
				yield return null;
			}

			// Ends only when the missions are done and the counter is within 0.05 of the target.
			if (m_bSummaryMissionsDone && Mathf.Abs(fCurPts - m_SummaryTargetPts) < 0.05f)
			{
				break;
			}
			yield return null;
		}

		// At max rank the bar is forced full and both top labels show the highest rank.
		if (ToadRankSystem.instance.AchievedMaxRank((int)fCurPts))
		{
			m_SummaryTopBar.fillAmount = 1;
			m_SummaryRemainingPointsText.text = "0";
			m_SummaryTopBarDot.rectTransform.anchoredPosition = new Vector3(-300.0f + m_SummaryTopBar.fillAmount * 600.0f, m_SummaryTopBarDot.rectTransform.anchoredPosition.y, 1.0f);
			m_SummaryTopLevelText.text		=  GetRankName(ToadRankSystem.instance.GetMaxRank()+1);
			m_SummaryTopLevelText2.text		=  GetRankName(ToadRankSystem.instance.GetMaxRank()+1);
		}

		// Fades the loop out at 2 volume units per second, from 1.0 in about half a second, before
		// stopping it.
		while (m_RankIncreaseLoopSource.volume > 0.05f)
		{
			m_RankIncreaseLoopSource.volume -= Time.deltaTime*2;
			yield return null;
		}
		m_RankIncreaseLoopSource.Stop();
		m_bSummaryTopBarDone = true;
	}

	IEnumerator HandleScoreSummary()
	{
		// All shared summary state is reset before the helper coroutines start, since they read
		// these flags from their first frame.
		m_SummaryProgress 	= 0.0f;
		m_bSummaryMissionsDone = false;
		m_bSummaryTopBarDone = false;
		m_bSummaryInProgress = true;
		m_bSummaryBarStartMove = false;
		// ---- INIT SCORE VALUES ----
		int startPts	= m_SummaryStartPts;
		int iCurRank = ToadRankSystem.instance.GetRankFromPoints(m_SummaryStartPts);
		int iNextRank = iCurRank + 1;
		m_SummaryCurrentMissionIndex = 0;
		StartCoroutine(SummarySkipHandler());

		m_SummaryTopLevelText.text		= GetRankName(iCurRank+1);
		m_SummaryTopLevelText2.text		= GetRankName(iCurRank+1);
		m_SummaryCurLevelText.text		= GetRankName(iCurRank+1);
		m_SummaryNextLevelText.text		= GetRankName(iNextRank+1);

		m_SummaryBugsBar.fillAmount		= 0.0f;
		m_SummaryBugsText.text			= "0";
		m_SummaryPlatformsBar.fillAmount = 0.0f;
		m_SummaryPlatformsText.text		= "0";
		m_SummaryTopBar.fillAmount			= 0.0f;

		// At max rank all four labels name the same rank, as there is no next one.
		if (ToadRankSystem.instance.AchievedMaxRank(startPts))
		{
			m_SummaryTopLevelText.text		= GetRankName(iCurRank+1);
			m_SummaryTopLevelText2.text		= GetRankName(iCurRank+1);
			m_SummaryCurLevelText.text		= GetRankName(iCurRank+1);
			m_SummaryNextLevelText.text		= GetRankName(iCurRank+1);
		}

		// Starts now but holds still until m_bSummaryBarStartMove is set below.
		StartCoroutine(HandleSummaryTopBar());

		while (true)
		{
			// Waits for layer 3 to reach Menu.ScoreSummary, then half a second more, before
			// anything moves.
			AnimatorStateInfo ASI = m_Animator.GetCurrentAnimatorStateInfo(3);
			if (ASI.fullPathHash == m_SummaryShowHash)
			{
				break;
			}
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);

		// Start Top Bar
		m_bSummaryBarStartMove = true;

		// Start Missions
		StartCoroutine(HandleSummaryMissions());

		while (true)
		{
			// Example: start 1000, target 1500 and counter 1200 give 0.4; the small bars use
			// progress/0.85 clamped, about 0.47, so 30 bugs show as 14, and both bars are full by
			// 85% progress. No point gain counts as complete.
			m_SummaryProgress = (m_SummaryTargetPts == startPts) ? 1.0f : ((float)m_SummaryStartPts - (float)startPts) / ((float)m_SummaryTargetPts-(float)startPts);
			float fSmallProgress = Mathf.Clamp01(m_SummaryProgress/0.85f);
			m_SummaryPlatformsBar.fillAmount = fSmallProgress;
			m_SummaryPlatformsText.text = ((int)(m_LastSessionPlatforms * fSmallProgress)).ToString();
			m_SummaryBugsBar.fillAmount = fSmallProgress;
			m_SummaryBugsText.text = ((int)(m_LastSessionBugs * fSmallProgress)).ToString();

			// Exits once the rounded-up counter equals the target; the missions and the bar's fade
			// may still be running.
			if (m_SummaryStartPts == m_SummaryTargetPts)
			{
				break;
			}
			yield return null;
		}

		while ((m_bSummaryTopBarDone && m_bSummaryMissionsDone) == false)
		{
			yield return null;
		}
		// Holds the final screen for a second before hiding the last mission icon and ending the
		// summary.
		yield return new WaitForSeconds(1.0f);

		m_Animator.SetBool("ShowMissionIconSummary", false);
		if (LastMissionIconInSummary != null)
		{
			MissionLevel missionLevel = LastMissionIconInSummary.GetComponent<MissionLevel>();
			missionLevel.RestoreIconFromSummary(LastMissionIconInSummary);
		}
		MusicManager.instance.PlayGeneralClip(m_SummeryOutClip);
		m_Animator.SetTrigger("EndSummary");
		// Clearing here leaves the list empty for the next session.
		m_listMissionsCompleteThisSession.Clear();
		m_bSummaryInProgress = false;
	}

	/// <summary>
	/// Clears every toad's selected flag so the caller can set exactly one.
	/// </summary>
	public void TakeOutCurrentSelectedToad(){
		WorkshopAnimator.SetBool("GreenSelected", false);
		WorkshopAnimator.SetBool("BlueSelected", false);
		WorkshopAnimator.SetBool("OrangeSelected", false);
		WorkshopAnimator.SetBool("PurpleSelected", false);
	}

	public void NextToad()
	{
		// Steps forward with wraparound and falls back to green (0) if that toad is locked, e.g. 3
		// goes to 0, and 1 goes to 0 when 2 is locked.
		int nextIndex = (SelectedToad+1)%4;
		if (!ToadRankSystem.instance.IsToadUnlocked(nextIndex))
		{
			nextIndex = 0;
		}
		if (nextIndex == SelectedToad) 		// Can go
		{
			// Do nothing
		}
		else
		{
			if (nextIndex == 0)
			{
				ClickGreen();
			}
			if(nextIndex == 1){
				ClickBlue();
			}
			if(nextIndex == 2){
				ClickOrange();
			}
			if(nextIndex == 3){
				ClickPurple();
			}
		}
	}

	public void PrevToad()
	{
		// Adding 3 mod 4 steps back one with wraparound, and locked toads are skipped, e.g. from 0
		// with 3 locked it lands on 2.
		int nextIndex = (SelectedToad+3)%4;		// -1 => %4
		while (!ToadRankSystem.instance.IsToadUnlocked(nextIndex))
		{
			nextIndex = (nextIndex+3)%4;
		}
		if (nextIndex == SelectedToad) 	// Can go
		{
			// Do nothing
		}
		else
		{
			if (nextIndex == 0)
			{
				ClickGreen();
			}
			if(nextIndex == 1){
				ClickBlue();
			}
			if(nextIndex == 2){
				ClickOrange();
			}
			if(nextIndex == 3){
				ClickPurple();
			}
		}
	}

	/// <summary>
	/// Every call plays a sub-click; while CanClick, a toad that is neither locked nor selected
	/// becomes the only selected one and its index is saved to the player settings, and a locked
	/// one plays the invalid sound.
	/// </summary>
	public void ClickGreen(){
		UISounds.instance.PlayButtonSubClick();
		if(CanClick)
		{
			if(!WorkshopAnimator.GetBool("GreenLocked") && !WorkshopAnimator.GetBool("GreenSelected") )
			{
				TakeOutCurrentSelectedToad();
				if (!WorkshopAnimator.GetBool("GreenSelected"))
				{
					UISounds.instance.PlaySelectToad();
				}
				WorkshopAnimator.SetBool("GreenSelected", true);
				SelectedToad = 0;
				SaveGame.instance.m_PlayerSettings.SelectedToad	= SelectedToad;
			}
			else if (WorkshopAnimator.GetBool("GreenLocked"))
				UISounds.instance.PlayMenuInvalid();
			else
				UISounds.instance.PlayButtonSubClick();
		}

	}
	
	/// <summary>
	/// Same flow as ClickGreen for index 1.
	/// </summary>
	public void ClickBlue(){
		UISounds.instance.PlayButtonSubClick();
		if(CanClick)
		{
			if(!WorkshopAnimator.GetBool("BlueLocked") && !WorkshopAnimator.GetBool("BlueSelected"))
			{
				TakeOutCurrentSelectedToad();
				if (!WorkshopAnimator.GetBool("BlueSelected"))
				{
					UISounds.instance.PlaySelectToad();
				}
					WorkshopAnimator.SetBool("BlueSelected", true);
				SelectedToad = 1;
				SaveGame.instance.m_PlayerSettings.SelectedToad	= SelectedToad;
			}
			else if (WorkshopAnimator.GetBool("BlueLocked"))
				UISounds.instance.PlayMenuInvalid();
			else
				UISounds.instance.PlayButtonSubClick();			
		}
	}

	/// <summary>
	/// Same flow as ClickGreen for index 2.
	/// </summary>
	public void ClickOrange(){
		UISounds.instance.PlayButtonSubClick();
		if(CanClick)
		{
			if(!WorkshopAnimator.GetBool("OrangeLocked") && !WorkshopAnimator.GetBool("OrangeSelected"))
			{
				TakeOutCurrentSelectedToad();
				if (!WorkshopAnimator.GetBool("OrangeSelected"))
				{
					UISounds.instance.PlaySelectToad();
				}
				WorkshopAnimator.SetBool("OrangeSelected", true);
				SelectedToad = 2;
				SaveGame.instance.m_PlayerSettings.SelectedToad	= SelectedToad;
			}
			else if (WorkshopAnimator.GetBool("OrangeLocked"))
				UISounds.instance.PlayMenuInvalid();
			else
				UISounds.instance.PlayButtonSubClick();	
		}
	}
	
	/// <summary>
	/// Same flow as ClickGreen for index 3.
	/// </summary>
	public void ClickPurple(){
		UISounds.instance.PlayButtonSubClick();
		if(CanClick)
		{
			if(!WorkshopAnimator.GetBool("PurpleLocked") && !WorkshopAnimator.GetBool("PurpleSelected"))
			{
				TakeOutCurrentSelectedToad();
				if (!WorkshopAnimator.GetBool("PurpleSelected"))
				{
					UISounds.instance.PlaySelectToad();
				}
				WorkshopAnimator.SetBool("PurpleSelected", true);
				SelectedToad = 3;
				SaveGame.instance.m_PlayerSettings.SelectedToad = SelectedToad;
			}
			else if (WorkshopAnimator.GetBool("PurpleLocked"))
				UISounds.instance.PlayMenuInvalid();
			else
				UISounds.instance.PlayButtonSubClick();	
		}
	}
	
	/// <summary>
	/// Hiding the scene behind the menu and enabling menu clicks go together.
	/// </summary>
	public void DisableSceneRendering()
	{
		CanClick = true;
		if(SceneRoot != null)
			SceneRoot.SetActive(false);
	}
	
	/// <summary>
	/// Clicks stop as soon as the scene is shown again.
	/// </summary>
	public void EnableSceneRendering()
	{
		CanClick = false;
		if(SceneRoot != null)
			SceneRoot.SetActive(true);
	}

	public void LeaveSubMenu()
	{
		LeaveSubMenuInternal(true);
	}

	/// <summary>
	/// If the approve panel is open, only that panel is answered no and the submenu flags stay as
	/// they are.
	/// </summary>
	public void LeaveSubMenuInternal(bool bPlayBackSound = true)
	{
		// Handle the case where the end screen version of the submenu overlaps
		if (SettingsMenu.instance.IsApprovePanelOpen())
		{
			SettingsMenu.instance.ClickedApproveNO();
			return;
		}

		if (bPlayBackSound)
		{
			UISounds.instance.PlayButtonBack();
		}

		// Clears every submenu flag so the Animator returns to the end screen root.
		m_Animator.SetBool("CleanScreen", false);
		m_Animator.SetBool("SettingsMenu", false);
		m_Animator.SetBool("StatsMenu", false);
		m_Animator.SetBool("ToadSelectMenu", false);
		m_Animator.SetBool("LeaderMenu", false);
		m_Animator.SetBool("CreditsMenu", false);
		GoogleAnalyticsV3.instance.LogScreen("EndScreen"); // Set the screen name.	
	}
	
	public void ClickedReplay()
	{
		if (CanClick == false)
		{
			return;
		}

		// Purchasers restart at once; otherwise from the second replay an ad is shown if one is
		// ready, resetting the count, or the game restarts; the first replay shows the remove-ads
		// prompt instead.
		m_session_restart_counter++;

			if (PurchaseController.Instance.Already_bought)
														     {
																	PostAddShow ();
																} 
		else if (m_session_restart_counter >= 2 ) 
		{

						if (m_Ads_Manager.GetComponent<UnityAdsButton>().GetAdsStatus()) {
							m_session_restart_counter = 0;

							m_Ads_Manager.GetComponent<UnityAdsButton> ().ShowNormalAdd ();

						}
						else
						{
							// fallback when the ad system is not available
							PostAddShow ();
						}

		} 
				else {
						//this will toggle the ad showing system
						m_remove_ads_prompt.gameObject.SetActive (true);

				}

	}

	/// <summary>
	/// Hides the prompt; answering no goes on to the restart as if no ad were due.
	/// </summary>
	public void RemoveAdsPopupAnswerClicked(bool yes)
	{
		m_remove_ads_prompt.gameObject.SetActive(false);
		if(yes)
			PurchaseController.Instance.BuyClicked();
		else
			PostAddShow();
	}

	/// <summary>
	/// The restart runs only when SceneRoot is set; the coroutine is started by its name.
	/// </summary>
	public void PostAddShow()
	{
		// Cache Hide and return after animation
		HUD.instance.EndBlur();
		UISounds.instance.PlayButtonClick();
		if (SceneRoot != null)
		{
			StartCoroutine("RestartSequence");
		}
	}

	public void ClickedSettings()
	{
		if (CanClick == false)
		{
			return;
		}
		UISounds.instance.PlayButtonClick();
		// Setting CleanScreen with a submenu flag opens that submenu; LeaveSubMenuInternal clears
		// them all.
		m_Animator.SetBool("CleanScreen", true);
		m_Animator.SetBool("SettingsMenu", true);
			GoogleAnalyticsV3.instance.LogScreen("Settings"); // Set the screen name.	

	}
	public void ClickedStats()
	{
		if (CanClick == false)
		{
			return;
		}
		UISounds.instance.PlayButtonClick();
		m_Animator.SetBool("CleanScreen", true);
		m_Animator.SetBool("StatsMenu", true);
	
		GoogleAnalyticsV3.instance.LogScreen("Stats"); // Set the screen name.	

	}
	public void ClickedToadSelect()
	{
		if (CanClick == false)
		{
			return;
		}
		UISounds.instance.PlayButtonClick();
		m_Animator.SetBool("CleanScreen", true);
		m_Animator.SetBool("ToadSelectMenu", true);
		
		GoogleAnalyticsV3.instance.LogScreen("ToadSelect"); // Set the screen name.	

	}
	public void ClickedLeaderboards()
	{
		if (CanClick == false)
		{
			return;
		}
		UISounds.instance.PlayButtonClick();
		// Tries a background sign-in before the leaderboard opens.
		GameServices.instance.TryToSilnetLoginAgain();
		m_Animator.SetBool("CleanScreen", true);
		m_Animator.SetBool("LeaderMenu", true);
		GoogleAnalyticsV3.instance.LogScreen("LeaderBoards"); // Set the screen name.	
	}
	public void ClickedCredits()
	{
		if (CanClick == false)
		{
			return;
		}
		UISounds.instance.PlayButtonClick();
		m_Animator.SetBool("CleanScreen", true);
		m_Animator.SetBool("CreditsMenu", true);
		GoogleAnalyticsV3.instance.LogScreen("Credits"); // Set the screen name.	
	}
	
	IEnumerator RestartSequence()
	{
		GoogleAnalyticsV3.instance.LogScreen("Game"); // Set the screen name.	
		// Shows the scene and turns menu clicks off, then waits two frames before the frog
		// restarts.
		EnableSceneRendering();
		yield return null;
		yield return null;
		Frog.instance.Restart();
		yield return null;
	}

	public void RemoveAdsClicked()
	{
		Debug.Log ("Buy CLicked");
		PurchaseController.Instance.BuyClicked ();
	}

	public void RateUs()
	{
		// Opens this app's store page.
		Application.OpenURL("market://details?id=com.ValnoDor.GrumpyFrog2");
	}
}
