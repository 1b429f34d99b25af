/*
 * Alternates one UI text between a session summary and a message about unlocking a new toad,
 * cross-fading between the two on unscaled time. LateUpdate holds the current text while a show
 * timer runs down, then runs a 0.5 s transition: it fades out, flips the mode and rebuilds the
 * text at the midpoint, then fades back in. The text takes its colour from the parent Text each
 * frame. Two frame images appear only around the just-unlocked message, and RankUp brings the next
 * flip closer.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlternatingScoreText : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently awakened instance.
    /// </summary>
    public static AlternatingScoreText instance = null;
	/// <summary>
	/// False shows the session summary and true the toad message; it flips at each transition
	/// midpoint.
	/// </summary>
	bool m_bShowToadUnlockText = false;
	Text m_ParentText;
	Text m_Text;
	float m_fShowTextTimer;
	float m_fTransitionTimer = 0;
	bool m_bDidTransition = false;
	bool m_bTextIsBuilt = false;
	const float m_fTransitionLength = 0.5f;
	const float m_fShowLength = 5.0f;
	bool m_bToadUnlockReached = false;
	bool m_bPlayedToadUnlockSound = false;
	public bool m_bNewHighScore = false;
	public int m_LastSessionMissions = 0;
	ParticleSystem m_ToadUnlockSparkle;
	public Image m_ToadUnlockBG;
	public Image m_ToadUnlockEdge;
	
	void Awake()
	{
		instance = this;
		m_Text = GetComponent<Text>();
		m_ParentText = transform.parent.GetComponent<Text>();
	}
	
	void OnEnable()
	{
		// Every enable starts over on the summary with a full 5 s hold and hidden frame images;
		// the text is rebuilt on the next LateUpdate.
		m_bShowToadUnlockText = false;
		m_fShowTextTimer = m_fShowLength;
		m_fTransitionTimer = m_fTransitionLength;
		m_bDidTransition = false;
		m_bTextIsBuilt = false;
		m_bToadUnlockReached = false;
		
		Color c = m_ToadUnlockBG.color;
		c.a = 0;
		m_ToadUnlockBG.color = c;
	
		c = m_ToadUnlockEdge.color;
		c.a = 0;
		m_ToadUnlockEdge.color = c;
		
	}
	
	public void RankUp()
	{
		m_bToadUnlockReached = true;
		// Cutting the hold to 1 s brings the next transition, where the unlock sound can play,
		// about a second away.
		m_fShowTextTimer = 1.0f;
		m_bPlayedToadUnlockSound = false;
		
	}
	
	public void BuildText()
	{
		// Fetches the components here too, in case this runs before Awake.
		if (m_Text == null)
		{
			m_Text = GetComponent<Text>();
			m_ParentText = transform.parent.GetComponent<Text>();
		}
		
		if (m_bShowToadUnlockText)
		{
			// Three wordings: the toad was just unlocked, one rank remains, or the remaining rank
			// count is formatted in.
			if (ToadRankSystem.instance.IsToadJustUnlocked())
			{
					m_Text.text = I2.Loc.LocalizationManager.GetTermTranslation("new_toad_unlocked");
			} else if (ToadRankSystem.instance.GetNumberOfRanksForToadUnlock() == 1)
			{
					m_Text.text = I2.Loc.LocalizationManager.GetTermTranslation("new_toad_next_rank");
			} else 
			{
					m_Text.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("new_toad_x_points"), ToadRankSystem.instance.GetNumberOfRanksForToadUnlock());
				}
			
			
		} else
		{
			
			// Wording depends on a mission count of 0, 1 or more, with the HUD progress text
			// always as the first format argument.
			if (m_LastSessionMissions == 0){
				m_Text.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("summary_no_missions"), HUD.instance.m_ProgressText.text);
			} else if(m_LastSessionMissions == 1)
			{
				m_Text.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("summary_one_mission"), HUD.instance.m_ProgressText.text);
			} else 
			{
				m_Text.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("summary_several_missions"), HUD.instance.m_ProgressText.text, m_LastSessionMissions);
			}
			
			// A second line shows either the new high score notice or the best distance to one
			// decimal, e.g. 123.456 gives 123.5.
			if (m_bNewHighScore){
				m_Text.text += "\r\n" + I2.Loc.LocalizationManager.GetTermTranslation("summary_new_highscore");
			} else 
			{
				m_Text.text += "\r\n" + string.Format(I2.Loc.LocalizationManager.GetTermTranslation("summary_prev_high_score"), StatsManager.instance.m_AllTimeStats.m_BestDistance.ToString("0.0"));
			}
			
		}
	}
	
	void LateUpdate()
	{
		if (!m_bTextIsBuilt)
		{
			BuildText();
			m_bTextIsBuilt = true;
		}
		
		if (m_fShowTextTimer > 0)
		{
			// The hold only counts down when there is something to alternate to. It stays frozen
			// while the rank count is -1 and no toad was just unlocked, or while a toad was just
			// unlocked but RankUp has not been called yet.
			if (ToadRankSystem.instance.GetNumberOfRanksForToadUnlock() == -1 && !ToadRankSystem.instance.IsToadJustUnlocked()){} else if (ToadRankSystem.instance.IsToadJustUnlocked() && !m_bToadUnlockReached){} else {
				
				m_fShowTextTimer -= Time.unscaledDeltaTime;
				
			}
			
			// While holding, the text is fully visible at the parent's colour and normal scale.
			Color parentColor = m_ParentText.color;
			Vector3 curScale = new Vector3(1,1,1);
			m_Text.color = parentColor;
			m_Text.transform.localScale = curScale;
			if (m_bShowToadUnlockText && ToadRankSystem.instance.IsToadJustUnlocked())
			{
				
				Color c = m_ToadUnlockBG.color;
				c.a = 1;
				m_ToadUnlockBG.color = c;
			
				c = m_ToadUnlockEdge.color;
				c.a = 1;
				m_ToadUnlockEdge.color = c;
				m_ToadUnlockBG.transform.localScale = curScale;
				m_ToadUnlockEdge.transform.localScale = curScale;
				
			} else {
				
				Color c = m_ToadUnlockBG.color;
				c.a = 0;
				m_ToadUnlockBG.color = c;
			
				c = m_ToadUnlockEdge.color;
				c.a = 0;
				m_ToadUnlockEdge.color = c;
			}
		} else
		{
			m_fTransitionTimer -= Time.unscaledDeltaTime;
			float fCurMod = 0;
			if (m_fTransitionTimer < m_fTransitionLength / 2)
			{
				if (!m_bDidTransition)
				{
					m_bDidTransition = true;
					// Flips the mode and rebuilds exactly once, at the midpoint, while the text is
					// invisible.
					m_bShowToadUnlockText = !m_bShowToadUnlockText;
					BuildText();
					
					// The unlock sound plays once per RankUp, and only after RankUp has marked the
					// unlock as reached.
					if (ToadRankSystem.instance.IsToadJustUnlocked() && !m_bPlayedToadUnlockSound && m_bToadUnlockReached) 
					{
						MusicManager.instance.PlayGeneralClip(UISounds.instance.m_NewToadUnlocked);
						m_bPlayedToadUnlockSound = true;
					}
				}
				// Fade-in: timer 0.25 gives 0, 0.125 gives 0.5 and 0 gives 1.
				fCurMod = Mathf.SmoothStep(0,1,Mathf.Clamp01(1-(m_fTransitionTimer/(m_fTransitionLength/2))));
				if (m_fTransitionTimer < 0)
				{
					// The next hold is 5 s, or 10 s when the just-unlocked message is now showing.
					m_fShowTextTimer = m_fShowLength;
					m_fTransitionTimer = m_fTransitionLength;
					m_bDidTransition = false;
					if (m_bShowToadUnlockText && ToadRankSystem.instance.IsToadJustUnlocked())
					{
						m_fShowTextTimer *= 2;
					}
				}
			} else
			{
				// Fade-out: timer 0.5 gives 1 and timer 0.25 gives 0.
				fCurMod = Mathf.SmoothStep(1, 0, Mathf.Clamp01(1-(  (m_fTransitionTimer - (m_fTransitionLength/2))/(m_fTransitionLength/2))));
			}
			
			Color parentColor = m_ParentText.color;
			parentColor.a *= fCurMod;
			m_Text.color = parentColor;
			float fAlpha = parentColor.a;
			Vector3 curScale = new Vector3(1,1,1);
			// The text grows as it fades, from scale 1.0 when fully visible to 1.1 when invisible.
			curScale *= 1 + ((1-fCurMod) * 0.1f);
			m_Text.transform.localScale = curScale;
			
			// The frame images follow the text's alpha and scale only for the just-unlocked
			// message; otherwise they stay hidden.
			if (m_bShowToadUnlockText && ToadRankSystem.instance.IsToadJustUnlocked())
			{
				
				Color c = m_ToadUnlockBG.color;
				c.a = fAlpha;
				m_ToadUnlockBG.color = c;
			
				c = m_ToadUnlockEdge.color;
				c.a = fAlpha;
				m_ToadUnlockEdge.color = c;
				m_ToadUnlockBG.transform.localScale = curScale;
				m_ToadUnlockEdge.transform.localScale = curScale;
				
			} else {
				
				Color c = m_ToadUnlockBG.color;
				c.a = 0;
				m_ToadUnlockBG.color = c;
			
				c = m_ToadUnlockEdge.color;
				c.a = 0;
				m_ToadUnlockEdge.color = c;
				
			}
			
			
		}
		
	}
	
}
