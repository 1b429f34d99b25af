/*
 * Runs one level's missions and their HUD icons. Awake pairs each BaseMission on this object with
 * the child at the same index as its icon. Init labels the icons and hides the level. StartLevel
 * enables the missions, optionally restoring saved progress, moves up to three icons under the HUD
 * roots and draws their check marks. EndLevel disables the missions and brings the icons back
 * here. MoveIconForSummary and RestoreIconFromSummary share one set of saved layout fields, so
 * they work as a pair for one icon at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLevel : MonoBehaviour
{
	public BaseMission[] arrMissions;
	public GameObject[] arrMissionIcons;
	/// <summary>
	/// Completion state last drawn for each mission. It stays null until StartLevel runs with at
	/// least one mission.
	/// </summary>
	bool[] arrCompleteStatus;
	public int m_LevelIndex;

	/// <summary>
	/// Layout of the icon before MoveIconForSummary, read back by RestoreIconFromSummary. It holds
	/// one icon only, so a second move before a restore overwrites it.
	/// </summary>
	Transform m_MissionParentKeepForSummary;
	bool m_MissionIconActiveKeepForSummary;
	Vector2 m_MissionAnchorPosKeepForSummary;
	Vector2 m_MissionAnchorMinKeepForSummary;
	Vector2 m_MissionAnchorMaxKeepForSummary;
	Vector3 m_MissionLocalScaleKeepForSummary;

	void Awake()
	{
		arrMissions = GetComponents<BaseMission> ();
		arrMissionIcons = new GameObject[ arrMissions.Length ];
		for (int i=0; i<arrMissions.Length; ++i)
		{
			// Icons are matched to missions by child order. Missions past the child count get
			// null, and every other method skips null icons.
			if (i<transform.childCount) {
				arrMissionIcons[i] = transform.GetChild (i).gameObject;
			}
			else {
				arrMissionIcons[i] = null;
			}
		}
	}
	
	public void Init(int index)
	{
		m_LevelIndex = index;

		if (arrMissions != null) {
			for (int i=0; i<arrMissions.Length; ++i) {
				arrMissions[i].enabled = false;
				if (arrMissionIcons != null && i<arrMissionIcons.Length && arrMissionIcons[i] != null) {
					Text[] tArr = arrMissionIcons[i].GetComponentsInChildren<Text>(true);
					foreach(Text t in tArr){
						// Numbers missions across levels at three per level. For example, index 2
						// and i 0 give (2-1)*3+0+1 = 4, so the label reads "Mission #4". The
						// header is prepended to the existing text.
						t.text = "<b><size=32>Mission #" + ((index-1)*3+i+1).ToString() + "</size></b>\n" + t.text;
						t.rectTransform.anchoredPosition = new Vector2(0,-400);
						t.fontStyle = FontStyle.Normal;
						t.lineSpacing = 0.9f;
					}
				}
			}
		}


		// The level stays hidden until StartLevel activates it.
		gameObject.SetActive (false);
	}

	public void StartLevel(bool bFromLoad=false)
	{
		if (bFromLoad) {
			for (int i=0; i<arrMissions.Length; ++i) {
				BaseMission m = arrMissions [i];
				// Saved completion is matched by mission index. A mission past the end of the
				// saved array starts incomplete, and no progress is loaded for it.
				if (SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion != null &&
					i < SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion.Length && 
					SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion [i]) {
					m.m_Completed = true;
				} else {
					m.m_Completed = false;
					if (SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion != null && i < SaveGame.instance.m_PlayerProgress.InLevelMissionCompletion.Length) {
						// Saved int and float progress is restored only for missions that are not
						// already complete.
						m.Load (SaveGame.instance.m_PlayerProgress.MissionProgerss_Int [i], SaveGame.instance.m_PlayerProgress.MissionProgress_Float [i]);
					}
				}
				m.enabled = true;
			}
		} else {
			for (int i = 0; i < arrMissions.Length; ++i) {
				BaseMission m = arrMissions [i];
				m.enabled = true;
			}
		}
		gameObject.SetActive(true);
		// The HUD provides icon roots indexed 0 to 2, so at most the first three icons are moved
		// onto it.
		for (int i = 0; i < Mathf.Min (arrMissionIcons.Length, 3); ++i) {
			if(arrMissionIcons[i] != null)
			{
				arrMissionIcons[i].gameObject.SetActive(true);
				arrMissionIcons[i].transform.SetParent(HUD.instance.m_arrMissionIconRoots[i]);
				arrMissionIcons[i].transform.SetAsFirstSibling();
				arrMissionIcons[i].transform.localPosition = new Vector3(0,0,0);
				arrMissionIcons[i].transform.localScale    = new Vector3(1,1,1);
			}
		}

		if (arrMissions.Length > 0) {
			// The snapshot is redrawn at once below, because bNoAnimation true forces every icon
			// to be restyled.
			arrCompleteStatus = new bool[ arrMissions.Length ];
			for (int i=0; i<arrMissions.Length; ++i)
			{ 
				arrCompleteStatus[i] = arrMissions[i].m_Completed;
			}
		}
		

		for (int i=0; i<arrMissions.Length; ++i)
			UpdateMissionCheckMarks(i,true);

		HUD.instance.NewMissionIconsArrived ();
	}
	/// <summary>
	/// Each call raises every icon image's alpha by 4 times the unscaled frame time, clamped to 1.
	/// At 60 fps that is about 0.067 per call, reaching full opacity after about 15 calls. Unscaled
	/// time keeps it moving even when the time scale is zero.
	/// </summary>
	public void SetupIconAlphaDuringLevelCompleteAnimation(){
		for (int i=0; i<arrMissions.Length; ++i)
		{
			if (arrMissionIcons[i] == null)
				continue;
			var imgArr = arrMissionIcons[i].GetComponentsInChildren<Image>();
			for(int j=0; j<imgArr.Length; j++) {
				Color c=imgArr[j].color;
				c.a = Mathf.Clamp01(c.a + Time.unscaledDeltaTime*4f);
				imgArr[j].color = c;
			}
			// The second child of the icon's parent is used as the completion background, and it
			// is hidden here.
			Image bg = arrMissionIcons[i].transform.parent.GetChild(1).GetComponent<Image>();
			Color bgColor=bg.color;
			bgColor.a = 0;
			bg.color = bgColor;
		}
	}
	public void UpdateMissionCheckMarks(int i, bool bNoAnimation = false)
	{
		// Levels with fewer than three missions never draw check marks.
		if (arrMissions.Length<3)
			return;

		// The icon is restyled only when completion has changed since the last draw, or when the
		// caller forces it.
		if (arrMissions [i].m_Completed != arrCompleteStatus [i] || bNoAnimation) {
			arrCompleteStatus [i] = arrMissions [i].m_Completed;
			if (i < arrMissions.Length && arrMissionIcons[i] != null) {
				// A completed mission has its icon images dimmed to 0.25 alpha and its background
				// shown. An incomplete one is shown at full alpha with the background hidden.
				if (arrCompleteStatus [i]) {
					var imgArr = arrMissionIcons[i].GetComponentsInChildren<Image>();
					for(int j=0; j<imgArr.Length; j++) {
						Color c=imgArr[j].color;
						c.a = 0.25f;
						imgArr[j].color = c;
					}
					Image bg = arrMissionIcons[i].transform.parent.GetChild(1).GetComponent<Image>();
					Color bgColor=bg.color;
					bgColor.a = 1;
					bg.color = bgColor;
				} else {
					var imgArr = arrMissionIcons[i].GetComponentsInChildren<Image>();
					for(int j=0; j<imgArr.Length; j++) {
						Color c=imgArr[j].color;
						c.a = 1;
						imgArr[j].color = c;
					}
					Image bg = arrMissionIcons[i].transform.parent.GetChild(1).GetComponent<Image>();
					Color bgColor=bg.color;
					bgColor.a = 0;
					bg.color = bgColor;
				}
			}
		}
	}

	public void RestoreIconFromSummary(BaseMission m)
	{
		for(int i=0; i<arrMissions.Length; i++)
		{
			var mission = arrMissions[i];
			// Only the first icon matching this mission is restored.
			if(mission == m && arrMissionIcons[i] != null)
			{
				var iconRT = arrMissionIcons[i].GetComponent<RectTransform>();
				arrMissionIcons[i].transform.SetParent(m_MissionParentKeepForSummary);
				arrMissionIcons[i].transform.SetAsFirstSibling();
				iconRT.anchorMin = m_MissionAnchorMinKeepForSummary;
				iconRT.anchorMax = m_MissionAnchorMaxKeepForSummary;
				iconRT.anchoredPosition = m_MissionAnchorPosKeepForSummary;
				iconRT.localScale = m_MissionLocalScaleKeepForSummary;
				arrMissionIcons[i].gameObject.SetActive(m_MissionIconActiveKeepForSummary);
				m_MissionParentKeepForSummary = null;
				return;
			}
		}

	}

	public void MoveIconForSummary(BaseMission m, Transform summaryMissionIconRoot)
	{
		for(int i=0; i<arrMissions.Length; i++)
		{
			var mission = arrMissions[i];
			if(mission == m && arrMissionIcons[i] != null)
			{
				var iconRT = arrMissionIcons[i].GetComponent<RectTransform>();
				m_MissionParentKeepForSummary = arrMissionIcons[i].transform.parent;
				m_MissionIconActiveKeepForSummary = arrMissionIcons[i].gameObject.activeSelf;
				m_MissionAnchorPosKeepForSummary = iconRT.anchoredPosition;
				m_MissionAnchorMinKeepForSummary = iconRT.anchorMin;
				m_MissionAnchorMaxKeepForSummary = iconRT.anchorMax;
				m_MissionLocalScaleKeepForSummary = iconRT.localScale;

				arrMissionIcons[i].transform.SetParent(summaryMissionIconRoot);
				arrMissionIcons[i].transform.SetAsFirstSibling();
				iconRT.anchorMin = new Vector2(0.5f, 0.5f);
				iconRT.anchorMax = new Vector2(0.5f, 0.5f);
				iconRT.anchoredPosition = new Vector2(0f, 0f);
				iconRT.localScale = new Vector3(0.75f, 0.75f, 1f);
				arrMissionIcons[i].gameObject.SetActive(true);
				var imgArr  = arrMissionIcons[i].GetComponentsInChildren<Image>();
				for(int j=0; j<imgArr.Length; j++) {
					Color c = imgArr[j].color;
					// In the summary, images named "Bar" or "Top" are hidden and every other image
					// is shown at full alpha.
					if(imgArr[j].name == "Bar" || imgArr[j].name == "Top")
					{
						c.a = 0;
					}
					else {
						c.a = 1;
					}
					imgArr[j].color = c;
				}

				return;
			}
		}

	}

	/// <summary>
	/// Stops mission updates but leaves the icons where they are, unlike EndLevel.
	/// </summary>
	public void StopTrackingMissions()
	{
		for(int i=0; i<arrMissions.Length; i++)
		{
			arrMissions[i].enabled = false;
		}
	}

	public void EndLevel()
	{
		for(int i=0; i<arrMissions.Length; i++)
		{
			var mission = arrMissions[i];
			mission.enabled = false;

			if (arrMissionIcons != null && i < arrMissionIcons.Length && arrMissionIcons[i] != null) {
				// The background is found through the icon's current parent, so it must be hidden
				// before the icon is reparented.
				Image bg = arrMissionIcons[i].transform.parent.GetChild(1).GetComponent<Image>();
				Color bgColor=bg.color;
				bgColor.a = 0;
				bg.color = bgColor;

				// Returning the icons here hides them along with the level and restores the child
				// order that Awake relies on.
				arrMissionIcons[i].transform.SetParent(transform);
				arrMissionIcons[i].gameObject.SetActive(false);
			}
		}

		gameObject.SetActive(false);

		// The HUD is told about the change only after the icons have been removed from it.
		HUD.instance.NewMissionIconsArrived ();
		
	}
}
