/*
 * Builds a list of all-time stats each time the screen is enabled. OnEnable reads StatsManager's
 * totals, formats them, and passes each label and value pair to AddStatItem. The first row reuses
 * the template m_StatItem, and each later row is a clone parented under m_Content and placed
 * m_Spacing lower. The content height grows with every row. OnDisable destroys the clones but
 * keeps the template, so the next enable starts again from index 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StatsScreen : MonoBehaviour {

	public RectTransform m_Content;

	public RectTransform m_StatItem;

	public float m_Spacing = 50.0f;

	/// <summary>
	/// Rows in display order; index 0 is always the template itself.
	/// </summary>
	List<RectTransform> m_listStats = new List<RectTransform>();

	// Use this for initialization
	void OnEnable () {
		// The ",0" format groups thousands with no decimals, so 12345 becomes "12,345" with the
		// current culture's separator.
		AddStatItem("Castle escape attempts",StatsManager.instance.m_AllTimeStats.m_NumPlaySessions.ToString(",0"));

		float totaltime = StatsManager.instance.m_AllTimeStats.m_TotalGameplayTime;
		// Splits the total into whole hours, minutes and seconds. For 3725.4: seconds is 5.4, then
		// (3725.4-5.4)/60 = 62, so minutes is 2, then (62-2)/60 gives hours 1, shown as "1h 2m
		// 5s".
		float totalseconds = totaltime % 60;
		totaltime = (totaltime - totalseconds)/60;
		float totalminutes = totaltime%60;
		totaltime = (totaltime - totalminutes)/60;
		float totalhours = totaltime;
		// Seconds are cut to an int, so a fractional part is dropped, not rounded.
		AddStatItem("Time played",totalhours.ToString(",0")+"h "+totalminutes.ToString()+"m "+((int)totalseconds).ToString("D")+"s");
		// The ",0.0" format keeps one decimal place with thousands grouping.
		AddStatItem("Total distance travel",StatsManager.instance.m_AllTimeStats.m_TotalDistance.ToString(",0.0")+"m");
		AddStatItem("Best distance in one run",StatsManager.instance.m_AllTimeStats.m_BestDistance.ToString(",0.0")+"m");
		AddStatItem("Longest succesful Jump",StatsManager.instance.m_AllTimeStats.m_BestSuccessfulJumpDistance.ToString(",0.0")+"m");
		AddStatItem("Landed on platforms",StatsManager.instance.m_AllTimeStats.m_NumPlatformsLandedOn.ToString(",0"));
		AddStatItem("Succesful jumps",StatsManager.instance.m_AllTimeStats.m_NumSuccessfulJumps.ToString(",0"));
		AddStatItem("Missions complete",StatsManager.instance.m_AllTimeStats.m_NumMissionsCleared.ToString(",0"));
		AddStatItem("Air-Tanks used",StatsManager.instance.m_AllTimeStats.m_NumBalloonsUsed.ToString(",0"));
		AddStatItem("Wing flaps",StatsManager.instance.m_AllTimeStats.m_NumWingFlaps.ToString(",0"));
		AddStatItem("Times saved by hippo",StatsManager.instance.m_AllTimeStats.m_NumCrocodileSaves.ToString(",0"));
		AddStatItem("Escapes from blimp",StatsManager.instance.m_AllTimeStats.m_NumBlimpsEscaped.ToString(",0"));
		AddStatItem("Captured by blimp",StatsManager.instance.m_AllTimeStats.m_NumDeathsByBlimp.ToString(",0"));
		AddStatItem("Butterflies scared",StatsManager.instance.m_AllTimeStats.m_NumButterfliesScared.ToString(",0"));
		AddStatItem("Bugs Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEaten.ToString(",0"));
		// Indexes the array by the Bug.FlyType enum value, so the array needs an entry for each
		// type listed below.
		AddStatItem("Butterflies Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.ButterFly].ToString(",0"));
		AddStatItem("FireFlies Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.FireFly].ToString(",0"));
		AddStatItem("Flies Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.Fly].ToString(",0"));
		AddStatItem("DragonFlies Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.DragonFly].ToString(",0"));
		AddStatItem("LadyBugs Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.LadyBug].ToString(",0"));
		AddStatItem("Fish Devoured",StatsManager.instance.m_AllTimeStats.m_NumBugsEatenByType[(int)Bug.FlyType.Fish].ToString(",0"));

	}

	void OnDisable() {
		// Starts at 1 so the template at index 0 survives for the next OnEnable.
		for (int i = 1; i < m_listStats.Count; i++) {
			Destroy(m_listStats[i].gameObject);
		}
		m_listStats.Clear();
	}

	void AddStatItem(string name, string value) {
		RectTransform theNewItem = null;
		if (m_listStats.Count == 0) {
			// just use the original
			theNewItem = m_StatItem;
			m_listStats.Add(theNewItem);
			theNewItem.anchoredPosition = new Vector2(0.0f,-25.0f);
		}
		else {
			// initiate a new one and make it a child of m_Content
			GameObject newItem = Instantiate(m_StatItem.gameObject);
			theNewItem = newItem.GetComponent<RectTransform>();
			theNewItem.SetParent(m_Content);
			m_listStats.Add(theNewItem);

			theNewItem.localScale = m_StatItem.localScale;
			// The copied position is replaced by the anchoredPosition set just below.
			theNewItem.position = m_StatItem.position;

			// Each row sits one spacing below the last. The third row (Count 3) with the default
			// spacing lands at -25 - 2*50 = -125.
			theNewItem.anchoredPosition = new Vector3(0.0f,-25.0f-(m_listStats.Count-1)*m_Spacing,0.0f);
		}

		theNewItem.GetChild(0).GetComponent<Text>().text = name;
		theNewItem.GetChild(1).GetComponent<Text>().text = value;
		// Height is rows times spacing plus 20. For example, 21 rows at 50 gives 1070.
		m_Content.sizeDelta = new Vector2(0.0f,m_listStats.Count*m_Spacing+20);
	}
}
