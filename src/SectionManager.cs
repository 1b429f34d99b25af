/*
 * Keeps one level section active under the scene generator root and swaps in another once the
 * current one is used up. ChooseSection shortlists sections whose difficulty range holds the
 * progress-based difficulty. The tutorial or first-choice sections override that list when they
 * apply, and the nearest difficulty is the fallback. It then picks by weight and activates the
 * pick, handing it the old section to continue from. Scene reset and game over park the active
 * section here, inactive.
 */
using UnityEngine;

public class SectionManager : MonoBehaviour
{
    Section[] m_arrSections;

	int m_CurDifficulty = 1;

	int m_ShortListLength;
	Section m_ActiveSection;
	Section[] m_arrShortList;


	public Section[] m_FirstChoiceSections;
	public Section m_TutorialSection;

	
	bool m_bHadFirstChoice;
	
	public GameObject m_SceneGeneratorRoot;

	bool m_bNeedToChooseSection;
	
    void Awake()
    {
		m_arrSections = gameObject.GetComponentsInChildren<Section>();
		m_arrShortList = new Section[m_arrSections.Length];
		
		Frog.OnSceneReset += OnSceneReset;
        Frog.OnGameOver += HandleOnGameOver;
		for (int i = 0; i < m_arrSections.Length; ++ i)
		{
			m_arrSections[i].gameObject.SetActive(false);
		}
    }

    private void HandleOnGameOver()
    {
        DisableActiveSection();
    }

    private void OnEnable()
	{
		// Deferred to Update, so the choice happens on the next frame.
		m_bNeedToChooseSection = true;
	}


	public void DisableActiveSection()
	{
		// Clearing this lets the first-choice sections be used again for the next pick.
		m_bHadFirstChoice = false;
		if (m_ActiveSection != null)
		{
			m_ActiveSection.transform.SetParent(transform);
			m_ActiveSection.gameObject.SetActive(false);
			m_ActiveSection = null;
		}
	}

	private void OnSceneReset()
	{
		DisableActiveSection();

		if (gameObject.activeSelf)
			ChooseSection();
	}

    void Update()
    {
		float frustrumX = FrogCamera.instance.m_Transform.position.x;
		float frustrumRight = frustrumX + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;

		if (m_bNeedToChooseSection)
		{
			ChooseSection();
			m_bNeedToChooseSection = false;
		}

		// Replace sets the flag false and the else branch sets it true a frame later, so a new
		// section is first checked after that.
		if (m_ActiveSection != null && m_ActiveSection.m_bCanBeReplaced)
		{
            //special case...make sure all platforms are created before we switch sections.
            if (m_ActiveSection.m_PlatformsLayer != null && m_ActiveSection.m_PlatformsLayer.m_CreateObjectsInSequence)
            {
                if (m_ActiveSection.m_PlatformsLayer.m_LastIndex == m_ActiveSection.m_PlatformsLayer.m_arrPrefabs.Length - 1)
                    ChooseSection();
            }
            else
            {
                // Start 100, length 50 and a right edge of 151 give 51 > 50, so a new section is
                // chosen.
                if (frustrumRight - m_ActiveSection.m_SectionStartDist > m_ActiveSection.m_ChosenLength)
                    ChooseSection();
            }
		}
        else if (m_ActiveSection != null && !m_ActiveSection.m_bCanBeReplaced)
        {
            m_ActiveSection.m_bCanBeReplaced = true;
        }
    }

	private void ChooseSection()
	{
		m_ShortListLength = 0;
		int totalWeight = 0;

		// Progress/10 rounded up, at least 1: progress 25 gives 3, 20 gives 2, and 5 gives 1.
		m_CurDifficulty = Mathf.CeilToInt(Mathf.Clamp(Frog.instance.m_fGameProgress / 10.0f, 0, 100) - Mathf.Epsilon);
		m_CurDifficulty = Mathf.Clamp(m_CurDifficulty, 1, 100);


		for (int i = 0; i < m_arrSections.Length; ++ i)
		{
			Section curSection = m_arrSections[i];
			if (curSection == m_ActiveSection || curSection == m_TutorialSection)
				continue;

			if (curSection.m_DifficultyMin <= m_CurDifficulty && m_CurDifficulty <= curSection.m_DifficultyMax)
			{
				m_arrShortList[m_ShortListLength] = curSection;
				totalWeight += curSection.m_Weight;
				m_ShortListLength++;
			}
		}


		// The tutorial replaces the shortlist only when there is no active section.
		if (SaveGame.instance.NeedToShowTutorial() && m_TutorialSection != null && m_ActiveSection == null)
		{
			m_ShortListLength = 1;
			m_arrShortList[0] = m_TutorialSection;

			totalWeight = m_TutorialSection.m_Weight;
		}
		else if (!m_bHadFirstChoice && m_FirstChoiceSections != null && m_FirstChoiceSections.Length > 0)
		{
			totalWeight = 0;
			m_ShortListLength = m_FirstChoiceSections.Length;
			for (int i = 0; i < m_FirstChoiceSections.Length; ++ i)
			{
				totalWeight += m_FirstChoiceSections[i].m_Weight;
				m_arrShortList[i] = m_FirstChoiceSections[i];
			}

			m_bHadFirstChoice = true;
		}

		if (m_ShortListLength == 0)
		{
			//pick the closest one
			int bestDifficultyGap = 1000;
			int bestSection = -1;

			for (int i = 0; i < m_arrSections.Length; ++ i)
			{
				Section curSection = m_arrSections[i];
				if (curSection == m_ActiveSection || curSection == m_TutorialSection)
					continue;

				// The gap is the distance to the nearer end of the range: range 4..6 at difficulty
				// 2 gives 2.
				int diffGap = Mathf.Min(Mathf.Abs(curSection.m_DifficultyMin - m_CurDifficulty), Mathf.Abs(curSection.m_DifficultyMax - m_CurDifficulty));
				if (diffGap < bestDifficultyGap)
				{
					bestSection = i;
					bestDifficultyGap = diffGap;
				}
			}

			if (bestSection != -1)
			{
				m_ShortListLength = 1;
				m_arrShortList[0] = m_arrSections[bestSection];
			}

			if (m_ShortListLength == 0)
			{
				m_ShortListLength = 1;
				m_arrShortList[0] = m_arrSections[0];
			}
		}

		
		// In the fallback cases totalWeight is 0, and Random.Range(0, 0) returns 0.
		int randWeight = Random.Range(0, totalWeight);
		int chosenIndex = -1;
		
		// Weights 50 and 30 with roll 60: 60-50=10, then 10-30=-20, so index 1.
		while (randWeight >= 0)
		{
			chosenIndex++;
			randWeight -= m_arrShortList[chosenIndex].m_Weight;
		}
		
		chosenIndex = Mathf.Clamp(chosenIndex, 0, m_arrShortList.Length - 1);

		Section prevSection = m_ActiveSection;

		Section newSection = m_arrShortList[chosenIndex];
        newSection.gameObject.SetActive(true);
		newSection.transform.SetParent(m_SceneGeneratorRoot.transform);
		// Runs before m_ActiveSection changes, so it receives the section being replaced.
		newSection.Replace(m_ActiveSection);


		m_ActiveSection = newSection;

		m_bNeedToChooseSection = false;
		
		if (prevSection != null)
		{
			prevSection.transform.SetParent(transform);
			prevSection.gameObject.SetActive(false);
		}
	}
}
