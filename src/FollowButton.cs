/*
 * Copies a source RectTransform's anchors, offsets, scale and world placement onto this one each
 * frame. The static copier is also used to fit other elements over a button.
 */
using UnityEngine;

public class FollowButton : MonoBehaviour
{
	RectTransform m_RectTransform;
	
	public RectTransform m_SourceRectTransform;
	public float m_AddScale = 1.0f;
	
	void Awake()
	{
		m_RectTransform = GetComponent<RectTransform>();
		m_SourceRectTransform.hasChanged = false;
	}

	// Update is called once per frame
	void Update ()
	{
		UtilCopyRectTransform(m_RectTransform, m_SourceRectTransform, m_AddScale);
	}
	
	public static void UtilCopyRectTransform(RectTransform Target, RectTransform Source, float fAddScale = 1.0f){
		
		Target.anchorMax = Source.anchorMax;
		Target.anchorMin = Source.anchorMin;
		Target.anchoredPosition = Source.anchoredPosition;
		// Scale is multiplied by fAddScale so a caller can cancel out a different parent's scale.
		Target.localScale = Source.localScale * fAddScale;
		Target.offsetMax = Source.offsetMax;
		Target.offsetMin = Source.offsetMin;
		Target.pivot = Source.pivot;
		Target.sizeDelta = Source.sizeDelta;
		// World position and rotation are set last, so they decide the final placement over the
		// anchor and offset values.
		Target.position = Source.position;
		Target.rotation = Source.rotation;
	}
}
