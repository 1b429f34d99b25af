/*
 * Lists friend leaderboard entries in a scroll view by polling GameServices every frame. OnEnable
 * requests the data and hides the list. Update builds the rows once after a successful load;
 * otherwise it shows the error message and removes the rows. The first row reuses the m_StatItem
 * template and later rows are clones stacked m_Spacing apart.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderboardMenu : MonoBehaviour {

	public float m_Spacing = 50f;
	public RectTransform m_Content;
	public RectTransform m_StatItem;
	public ScrollRect m_Scroller;
	public CanvasGroup m_ScrollGroup;
	public Text m_Mesage;
	/// <summary>
	/// Stops the rows being rebuilt every frame after a load; cleared on failure so a later success
	/// rebuilds them.
	/// </summary>
	bool m_bLoadedLeaderboards;

	private List<RectTransform> m_listStats = new List<RectTransform>();

	void OnEnable()
	{
		GameServices.instance.LoadFriendLeaderboardData();
		m_ScrollGroup.alpha = 0f;
	}

	void OnDisable()
	{
		// Index 0 is the m_StatItem template itself, so it is kept rather than destroyed.
		for(int i=1; i < m_listStats.Count; i++)
		{
			Destroy(m_listStats[i].gameObject);
		}
		m_listStats.Clear();
	}

	void Update()
	{
		if ( GameServices.instance.m_bScoreLoadedSuccesfuly )
		{
			if ( !m_bLoadedLeaderboards )
			{
				m_bLoadedLeaderboards = true;
				m_Mesage.text = string.Empty;
				for(int i=0; i < GameServices.instance.m_LeaderboardResults.Count; i++ )
				{
					GameServices.LeaderboardsResult lbResult =
						GameServices.instance.m_LeaderboardResults[i];

					AddLeaderboardEntry(lbResult.rank.ToString(), lbResult.name, lbResult.value);
				}

				m_ScrollGroup.alpha = 1f;

			}
		}
		else
		{
			m_Mesage.text = GameServices.instance.ScoreLoadErrorMessage;
			m_bLoadedLeaderboards = false;
			m_ScrollGroup.alpha = 0f;

			if ( m_listStats.Count > 0 )
			{
				for(int i=1; i < m_listStats.Count; i++)
				{
					Destroy(m_listStats[i].gameObject);
				}
				m_listStats.Clear();
			}

		}
	}
	public void ShowLeaderboards() {
		GameServices.instance.ShowNativeLeaderboards();
	}

	public void ShowAchievements() {
		GameServices.instance.ShowNativeAchievements();
	}

	private void AddLeaderboardEntry(string rank, string name, string value )
	{
		RectTransform statItem = null;
		// The first entry reuses the template at y -25 instead of cloning it.
		if (m_listStats.Count == 0)
		{
			statItem = m_StatItem;
			m_listStats.Add(statItem);
			statItem.anchoredPosition = new Vector2(0, -25);
		}
		else
		{
			GameObject NewItem = Instantiate<GameObject>(m_StatItem.gameObject);

			statItem = NewItem.GetComponent<RectTransform>();
			statItem.SetParent(m_Content);

			m_listStats.Add(statItem);
			statItem.localScale = m_StatItem.localScale;
			statItem.position	= m_StatItem.position;
			// Row n sits at -25-(n-1)*m_Spacing, so the third row with spacing 50 is at -125.
			statItem.anchoredPosition = new Vector3(0, -25 - (m_listStats.Count - 1) * m_Spacing, 0);
		}
		// The row's first three children must be the rank, name and value Text components, in that
		// order.
		statItem.GetChild(0).GetComponent<Text>().text = rank;
		statItem.GetChild(1).GetComponent<Text>().text = name;
		statItem.GetChild(2).GetComponent<Text>().text = value;

		// Content height grows with the rows to allow scrolling: 3 rows at spacing 50 give 170.
		m_Content.sizeDelta = new Vector2(0, m_listStats.Count*m_Spacing + 20);
	}
}
