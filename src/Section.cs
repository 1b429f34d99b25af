/*
 * Holds one level section whose child GraphicsLayers generate scenery. Replace resets each layer
 * and sets where generation continues. It also records the start distance and random length that
 * the manager checks to decide when to swap sections. Layer histories are cleared when the section
 * is disabled.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
    public GraphicsLayer m_PlatformsLayer;

	public GraphicsLayer[] m_arrLayers;

	public float m_ChosenLength;
	
	public int m_Weight = 50;

	public int m_DifficultyMin = 1;
	public int m_DifficultyMax = 1;

	public float m_SectionLengthMin = 1f;
	public float m_SectionLengthMax = 2f;

	public float m_SectionStartDist;

	public bool m_bCanBeReplaced;


    void Awake()
    {
		// Each child is expected to carry a GraphicsLayer; if several are flagged as the main
		// platform layer, the last one wins.
		m_arrLayers = new GraphicsLayer[transform.childCount];
		for (int i = 0; i < m_arrLayers.Length; ++i)
		{
			m_arrLayers[i] = transform.GetChild(i).GetComponent<GraphicsLayer>();

            if (m_arrLayers[i].m_IsMainPlatformLayer)
                m_PlatformsLayer = m_arrLayers[i];
		}
    }
	

	void OnDisable()
	{
		//erase history
		for (int i = 0; i < m_arrLayers.Length; ++ i)
		{
			m_arrLayers[i].ClearHistory();
		}
	}

	public void Replace(Section oldSection)
	{
		float frustrumX = FrogCamera.instance.m_Transform.position.x;
		float frustrumRight = frustrumX + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;

		m_ChosenLength = Random.Range(Frog.ProgressToDistance(m_SectionLengthMin), Frog.ProgressToDistance(m_SectionLengthMax));


		if (oldSection == null)
		{
			for (int i = 0; i < m_arrLayers.Length; ++i)
			{
				GraphicsLayer curLayer = m_arrLayers[i];
				curLayer.SceneReset();
				// With no previous section, layers start two half-widths left of the camera
				// centre: camera x 10 and half-width 5 give x 0.
				curLayer.ContinueFrom(frustrumX - (frustrumRight - frustrumX) * 2.0f);
			}
		}
		else
		{
			for (int i = 0; i < m_arrLayers.Length; ++i)
			{
				GraphicsLayer curLayer = m_arrLayers[i];
				curLayer.SceneReset();
				curLayer.ContinueFrom(frustrumRight);

                //only continue platforms-generating from the root layer if we have not specified where it should start
                if (curLayer.m_StartAtProgress == 0f)
                {
                    //now attempt to find an equivalent layer from the section we're replaceing (using name)
                    for (int j = 0; j < oldSection.m_arrLayers.Length; ++j)
                    {
                        GraphicsLayer oldSectionLayer = oldSection.m_arrLayers[j];
                        // Layers match by name hash; the new layer continues from the matching old
                        // layer, whose history is then cleared.
                        if (oldSectionLayer.m_NameHash == curLayer.m_NameHash)
                        {
                            curLayer.ContinueFrom(oldSectionLayer);
                            oldSectionLayer.ClearHistory();
                            break;
                        }
                    }
                }
			}
		}
		
		// The start distance is the x of the last platform placed, or the view's right edge when
		// there is none.
		if (m_PlatformsLayer != null && m_PlatformsLayer.m_LastObject != null)
			m_SectionStartDist = m_PlatformsLayer.m_LastObject.transform.position.x;
		else
			m_SectionStartDist = frustrumRight;

		// SectionManager sets this back to true on its next Update.
		m_bCanBeReplaced = false;
		
	}
}
