using UnityEngine;

namespace Lean
{
	/// <summary>This component will reset the rigidbody when the game object is pooled.</summary>
	[RequireComponent(typeof(Rigidbody2D))]
	public class LeanPooledRigidbody2D : MonoBehaviour
	{
		protected virtual void OnSpawn()
		{
		}

		protected virtual void OnDespawn()
		{
			var body = GetComponent<Rigidbody2D>();

			// Clears both linear and spin speed so the reused body starts at rest.
			body.velocity        = Vector2.zero;
			body.angularVelocity = 0.0f;
		}
	}
}
