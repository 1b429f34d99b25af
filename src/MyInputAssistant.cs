/*
 * Turns off visual transitions and UI navigation for every selectable on the listed canvases,
 * once, in Awake. Inactive children are included, so UI that is shown later is covered too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyInputAssistant : MonoBehaviour
{
    StandaloneInputModule m_StandaloneInputModule;
    public Canvas[] m_arrAllInteractiveCanvases;


    void Awake()
    {
        for (int canvas_ndx = 0; canvas_ndx < m_arrAllInteractiveCanvases.Length; canvas_ndx++)
        {
            Selectable[] arrSelectables = m_arrAllInteractiveCanvases[canvas_ndx].GetComponentsInChildren<Selectable>(true);
            for (int i = 0; i < arrSelectables.Length; i++)
            {
                Button oButton = arrSelectables[i].gameObject.GetComponent<Button>();
                if (oButton != null)
                {
                    // Without a transition the button stays in its normal colour, so the image
                    // colour is set once to colors.normalColor.
                    oButton.transition = Selectable.Transition.None;

                    Image oButtonBackDrop = oButton.GetComponent<Image>();
                    if (oButtonBackDrop != null)
                    {
                        oButtonBackDrop.color = oButton.colors.normalColor;
                    }
                }

                // Navigation is a struct, so it is copied, changed and assigned back; changing the
                // property result directly would not reach the selectable.
                Navigation modifiableNavigation = arrSelectables[i].navigation;
                modifiableNavigation.mode = Navigation.Mode.None;
                arrSelectables[i].navigation = modifiableNavigation;
            }
        }
    }
}
