/*
 * When enabled with a HUD present, sets Animator bools for which toads are locked and which one is
 * selected. These come from ToadRankSystem unlocks and the saved SelectedToad, and the resolved
 * choice is written back. A saved toad that is locked falls back to green. BackWasClicked clears
 * the selection bools.
 */
using UnityEngine;

public class WorkshopMenu : MonoBehaviour {

	public GameObject[] m_Buttons;

	public GameObject[] m_OrgHighLights;

	public GameObject m_MasterSelector;
	// Use this for initialization
	void OnEnable () {
		// Setup is skipped while HUD.instance is null.
		if (HUD.instance != null) {
			InitialSetup();
		}
	}

	void InitialSetup() {
		Animator animator = GetComponent<Animator>();

		// Out-of-range saved values are pulled to 0 or 3 before the comparisons below.
		int savedToad = Mathf.Clamp(SaveGame.instance.m_PlayerSettings.SelectedToad,0,3);

		int newToad = -1;

		// Reset animator
		animator.SetBool("GreenLocked",false);
		animator.SetBool("GreenSelected",false);
		animator.SetBool("BlueSelected",false);
		animator.SetBool("OrangeSelected",false);
		animator.SetBool("PurpleSelected",false);

		if (ToadRankSystem.instance.IsToadUnlocked((int)ToadRankSystem.ToadID.ToadBlue)) {
			if (savedToad == (int)ToadRankSystem.ToadID.ToadBlue) {
				animator.SetBool("BlueSelected",true);
				newToad = (int)ToadRankSystem.ToadID.ToadBlue;
			}

			animator.SetBool("BlueLocked",false);
		}
		else {
			animator.SetBool("BlueLocked",true);
		}
		if (ToadRankSystem.instance.IsToadUnlocked((int)ToadRankSystem.ToadID.ToadOrange)) {
			if (savedToad == (int)ToadRankSystem.ToadID.ToadOrange) {
				animator.SetBool("OrangeSelected",true);
				newToad = (int)ToadRankSystem.ToadID.ToadOrange;
			}

			animator.SetBool("OrangeLocked",false);
		}
		else {
			animator.SetBool("OrangeLocked",true);
		}
		if (ToadRankSystem.instance.IsToadUnlocked((int)ToadRankSystem.ToadID.ToadPurple)) {
			if (savedToad == (int)ToadRankSystem.ToadID.ToadPurple) {
				animator.SetBool("PurpleSelected",true);
				newToad = (int)ToadRankSystem.ToadID.ToadPurple;
			}

			animator.SetBool("PurpleLocked",false);
		}
		else {
			animator.SetBool("PurpleLocked",true);
		}
		
		// Always unlocked
		if ((savedToad == (int)ToadRankSystem.ToadID.ToadGreen) || newToad == -1) {
			animator.SetBool("GreenSelected",true);
			newToad = (int)ToadRankSystem.ToadID.ToadGreen;
		}

		// Writes back the corrected choice in memory only; saving happens elsewhere.
		SaveGame.instance.m_PlayerSettings.SelectedToad = newToad;
	}

	public void BackWasClicked() {
		Animator animator = GetComponent<Animator>();
		// Reset animator
		animator.SetBool("GreenLocked",false);
		animator.SetBool("GreenSelected",false);
		animator.SetBool("BlueSelected",false);
		animator.SetBool("OrangeSelected",false);
		animator.SetBool("PurpleSelected",false);
	}
}
