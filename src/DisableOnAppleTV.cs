using System;                   // function calls
using System.Collections;       // Coroutines

using UnityEngine;              // Monobehaviours

public class DisableOnAppleTV : MonoBehaviour
{
	#region Startup / Shutdown

	void Start()
	{
#if UNITY_TVOS || UNITY_TVOS_8
		gameObject.SetActive( false );
#endif
	}

	#endregion	// Startup / Shutdown
}
