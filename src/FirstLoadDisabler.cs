/*
 * At start, switches each listed object on and then off, so each has been active once and ends
 * inactive.
 */
using UnityEngine;

public class FirstLoadDisabler : MonoBehaviour {
    public GameObject[] ArrayOfDisabledObjects;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < ArrayOfDisabledObjects.Length; ++i)
        {
            ArrayOfDisabledObjects[i].SetActive(true);
            ArrayOfDisabledObjects[i].SetActive(false);
        }
	}
}
