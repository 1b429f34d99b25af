/*
 * Scales a capsule button up with a slight wobble while the EventSystem has it selected and eases
 * it back otherwise. While selected, it moves one shared edge image onto the capsule as an
 * outline. Awake disables the component, so it only animates after something else enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CapsuleButtonHighlightHelper : MonoBehaviour
{
	GameObject m_GameObject;
	public Image m_CapsuleButton;
	public Transform m_ExtraTransform;
	public Sprite m_EdgeSprite;

	
	
	float m_DefScale = -1;
	float m_TimeSinceSelected;
	
	float m_Scale;
	float m_ScaleVel;
	float m_ScaleTarget;
	
	float m_ExtraDefScale;
	Transform m_Transform;
	
	void Awake()
	{
		m_GameObject = gameObject;
		
		if (m_CapsuleButton != null){
			m_Transform = m_CapsuleButton.transform;
		} else
		{
			m_Transform = transform;
		}
		
		// The default scale is read from x only, and all three axes are set from it.
		m_Scale = m_DefScale = m_Transform.localScale.x;
		
	   	if (m_ExtraTransform != null)
		{
			m_ExtraDefScale = m_ExtraTransform.localScale.x;
		}
		enabled = false;
	}
	
	void Update()
	{
		if (EventSystem.current.currentSelectedGameObject == m_GameObject && m_CapsuleButton != null && m_EdgeSprite != null)
		{
			UISharedEdgeCapsule.instance.m_RectTransform.SetParent(m_CapsuleButton.transform);
			UISharedEdgeCapsule.instance.m_Image.sprite = m_EdgeSprite;
			// The edge is parented to the capsule, so its copied scale is divided by the capsule's
			// x scale to match the capsule's size on screen.
			FollowButton.UtilCopyRectTransform( UISharedEdgeCapsule.instance.m_RectTransform, 
												m_CapsuleButton.rectTransform, 
												1 / m_CapsuleButton.rectTransform.localScale.x);
			
			// Moves the edge colour 25% of the way to white each frame.
			UISharedEdgeCapsule.instance.m_Image.color = Color.Lerp(UISharedEdgeCapsule.instance.m_Image.color, Color.white, 0.25f);
			UISharedEdgeCapsule.instance.m_bSomethingWasSelected = true;
		}
	
	}
	
	void LateUpdate () {
		
		
		if (EventSystem.current.currentSelectedGameObject == m_GameObject)
		{
			if (m_TimeSinceSelected <= 0){
				m_TimeSinceSelected = 0;
				// The target is 7.5% above the default; the sine adds a ±2% wobble with a period
				// of about 6.3 s.
				m_ScaleTarget = m_DefScale* 1.075f;
			}
		
			m_Scale = Mathf.SmoothDamp(m_Scale, m_ScaleTarget  + (Mathf.Sin(m_TimeSinceSelected) * m_DefScale * 0.02f), ref m_ScaleVel, 0.5f);
			
			m_TimeSinceSelected += Time.deltaTime;
		} else 
		{
			m_Scale = Mathf.SmoothDamp(m_Scale, m_DefScale, ref m_ScaleVel, 0.2f);
			m_TimeSinceSelected = 0;
		}
		m_Transform.localScale = new Vector3(m_Scale,m_Scale,m_Scale);
		
		if (m_ExtraTransform != null)
		{
			// The extra transform keeps its ratio to the main one, e.g. defaults 1 and 0.5 give
			// 0.5375 at scale 1.075.
			m_ExtraTransform.localScale = new Vector3(m_Scale * (m_ExtraDefScale/ m_DefScale),m_Scale * (m_ExtraDefScale/ m_DefScale),m_Scale * (m_ExtraDefScale/ m_DefScale));
		}
	
	}
}
