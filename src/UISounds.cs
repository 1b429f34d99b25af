/*
 * Gives UI code one method per menu or game event. Each method passes its assigned clip to
 * MusicManager.PlayGeneralClip.
 */
using UnityEngine;

// This singleton will handle only specific sounds - no music...
public class UISounds : MySingleton<UISounds>
{
    // GROUPS FOR BUTTONS
    public AudioClip m_ButtonClick;
    public AudioClip m_ButtonSubClick;
    public AudioClip m_ButtonBack;

    public AudioClip m_SelectToad;
    public AudioClip m_TipAppears;
    public AudioClip m_TipDisappears;
    public AudioClip m_GamePause;
    public AudioClip m_GameUnPause;

    public AudioClip m_MissionProgress;
    public AudioClip m_MissionComplete;
    public AudioClip m_NewMissions;
    public AudioClip m_PersonalBest;
    public AudioClip m_NewToadUnlocked;

    public AudioClip m_MenuInvalid;

    public void PlayButtonClick() {
        MusicManager.instance.PlayGeneralClip(m_ButtonClick);
    }
    public void PlayButtonSubClick() {
        MusicManager.instance.PlayGeneralClip(m_ButtonSubClick);
    }
    public void PlayButtonBack() {
        MusicManager.instance.PlayGeneralClip(m_ButtonBack);
    }
    public void PlayMenuInvalid() {
        MusicManager.instance.PlayGeneralClip(m_MenuInvalid);
    }
    public void PlaySelectToad() {
        MusicManager.instance.PlayGeneralClip(m_SelectToad);
    }
    /// <summary>
    /// True plays the appear clip and false plays the disappear clip.
    /// </summary>
    public void PlayTipAppear(bool bAppear) {
        if (bAppear)
        {
            MusicManager.instance.PlayGeneralClip(m_TipAppears);
        }
        else {
            MusicManager.instance.PlayGeneralClip(m_TipDisappears);
        }
    }
    /// <summary>
    /// True plays the pause clip and false plays the unpause clip.
    /// </summary>
    public void PlayGamePause(bool bPause) {
        if (bPause)
        {
            MusicManager.instance.PlayGeneralClip(m_GamePause);
        }
        else {
            MusicManager.instance.PlayGeneralClip(m_GameUnPause);
        }
    }
    public void PlayMissionProgress() {
        MusicManager.instance.PlayGeneralClip(m_MissionProgress);
    }
    public void PlayMissionComplete() {
        MusicManager.instance.PlayGeneralClip(m_MissionComplete);
    }
    public void PlayNewMissions() {
        MusicManager.instance.PlayGeneralClip(m_NewMissions);
    }
    public void PlayPersonalBest() {
        MusicManager.instance.PlayGeneralClip(m_PersonalBest);
    }
}
