/*
 * Copies the tint that a Button's colour transition puts on its own graphic onto extra graphics
 * each frame, so they highlight together. Nothing is copied when the Button has no transition or
 * while the base graphic is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHighlightHelper : MonoBehaviour
{
	public Graphic[] m_arrGraphics;
	
	Graphic  m_BaseGraphic;
	Button	m_Button;
	
	void Awake()
	{
		m_BaseGraphic = GetComponent<Graphic>();
		m_Button = GetComponent<Button>();
	}
	// Update is called once per frame
	void Update () {
	
		if (m_Button != null && m_Button.transition == Selectable.Transition.None) 
			return;
		
		for(int i = 0; i < m_arrGraphics.Length; i++)
		{
			if (m_BaseGraphic.IsActive() && m_BaseGraphic.isActiveAndEnabled && m_BaseGraphic.gameObject.activeInHierarchy)
			{
				Color parentColor = m_BaseGraphic.canvasRenderer.GetColor();
				
				m_arrGraphics[i].color = parentColor;
			}
		}
	
	}
}
