/*
 * Shows a tutorial tip the first time each bug type is eaten, through Animator triggers, once the
 * frog has settled. Bug-eaten and game-over events come from Bug and Frog. The ShowTip coroutine
 * waits for a quiet moment, shows the tip, hides it and raises OnBugTipShown. Flags allow one tip
 * at a time and hold back new tips during a cooldown after each one.
 */
using UnityEngine;
using System.Collections;

public class BugTips : MySingleton<BugTips> {
	
	public delegate void BugTipShown( Bug.FlyType type );
	public static event BugTipShown OnBugTipShown;
	
	private Animator m_Animator;
	
	public bool m_bTipIsShowing = false;
	private bool m_bSuspendFurtherBugTips = false;
	public bool m_bCanSkipTipShowing = false;
	
	void Start()
	{ 
		m_Animator = GetComponent<Animator>();
		Bug.OnBugEaten += HandleOnBugEaten;
		Frog.OnGameOver += HandleOnGameOver;
	}
		
	void HandleOnGameOver ()
	{
		// Sends the hide trigger only while a tip state is active, so no stray HideTips trigger
		// stays set when nothing is showing.
		if (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("NoTip"))
		{
			m_Animator.SetTrigger("HideTips");	
		}
	}

	public void TryUnPause()
	{
		// Unpausing is allowed only while a tip is on screen and skippable.
		if (m_bCanSkipTipShowing)
			GameManager.instance.SetGamePause(false, GameManager.PauseReason.TutorialTip);
	}
	
	void HandleOnBugEaten (Bug.FlyType type)
	{
		// No bug tips while the first tutorial is still running.
		if (Tutorial.instance.m_ShowFirstTutorial && !Tutorial.instance.m_Complete)
			return;
		
		// True means the tip was already seen, in any session or in this one.
		bool bTipAlreadyShown = (StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)type] || 
							StatsManager.instance.m_SessionStats.m_BugTipShown[(int)type]);
		
		if (!bTipAlreadyShown && !m_bTipIsShowing && !m_bSuspendFurtherBugTips)
		{
			StartCoroutine("ShowTip", type);	
		} 
	}
	
	IEnumerator ShowTip(Bug.FlyType type)
	{
		m_bCanSkipTipShowing = false;
		m_bTipIsShowing = true;
		m_bSuspendFurtherBugTips = true;
		
		float fTimeTipIsWaitingUnseen = 0f;
		
		// Waits until the frog has been static for 0.2 s. It gives up after 2 s of unscaled time,
		// or at once if the frog is about to jump, dead, in water or charging, and clears both
		// flags so a later bug can try again.
		while (!Frog.instance.IsStatic() || Frog.instance.GetTimeStatic() < 0.2f)
		{
			fTimeTipIsWaitingUnseen += Time.unscaledDeltaTime;
			
			bool bAbort = fTimeTipIsWaitingUnseen > 2f;
			
			if (Frog.instance.IsAboutToJump())
				bAbort = true;
			
			if (Frog.instance.IsDead())
				bAbort = true;
			
			if (Frog.instance.IsInWater())
				bAbort = true;
			
			if (Frog.instance.IsCharging())
				bAbort = true;
			
			if (bAbort)
			{
				m_bTipIsShowing = false;
				m_bSuspendFurtherBugTips = false;
				yield break;
			}
			
			yield return null;
		}
		
		// Clears a hide trigger left from game over so it cannot hide the new tip straight away.
		m_Animator.ResetTrigger("HideTips");
		
		bool bHaveTipToShow = true;
		
		switch(type)
		{
		case Bug.FlyType.ButterFly:
			m_Animator.SetTrigger("TipButterFly");
			break;
		case Bug.FlyType.DragonFly:
			m_Animator.SetTrigger("TipDragonFly");
			break;
		case Bug.FlyType.FireFly:
		   
			m_Animator.SetTrigger("TipFireFly");
			break;
		case Bug.FlyType.Fly:
			m_Animator.SetTrigger("TipFly");
			break;
		case Bug.FlyType.LadyBug:
			m_Animator.SetTrigger("TipLadyBug");
			break;
		default:
			// Types without a tip end here without raising OnBugTipShown.
			bHaveTipToShow = false;
			break;
		}
		
		if (!bHaveTipToShow) 
		{
			m_bTipIsShowing = false;
			m_bSuspendFurtherBugTips = false;
			m_bCanSkipTipShowing = true;
			yield break;
		} 
		
		
		// cool.  show the tip
		UISounds.instance.PlayTipAppear(true);
		
		
		m_bCanSkipTipShowing = true;
		float fStartTime = Time.time;
		ToadController TC = ToadController.instance;
		// The tip stays 7 s if a charge starts before then; otherwise it stays until a charge
		// starts or 10 s pass. This timing uses scaled time.
		while(!TC.StartCharge() && !TC.KeepCharge() && Time.time < fStartTime + 10)
		{
			yield return null;
		}
		while(Time.time < fStartTime + 7)
		{
			yield return null;
		}
		m_bCanSkipTipShowing = false;
		UISounds.instance.PlayTipAppear(false);
		m_Animator.SetTrigger("HideTips");
		
		if (OnBugTipShown != null)
		{
			OnBugTipShown( type );
		}
		
		// A further 4 s unscaled wait keeps new tips suspended after this one is hidden.
		m_bTipIsShowing = false;
		
		 yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(4f));
		
		m_bSuspendFurtherBugTips = false;
	}
	
	public static IEnumerator WaitForSecondsIgnoreTimeScale(float time)
	{
		while (time > 0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}
	}
}
