using UnityEngine;

namespace Lean
{
	/// <summary>This component will reset the rigidbody when the game object is pooled.</summary>
	[RequireComponent(typeof(Rigidbody))]
	public class LeanPooledRigidbody : MonoBehaviour
	{
		protected virtual void OnSpawn()
		{
		}

		protected virtual void OnDespawn()
		{
			var body = GetComponent<Rigidbody>();

			// Clears leftover motion so a reused object doesn't start moving with its old speed.
			body.velocity        = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
	}
}
