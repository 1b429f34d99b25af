/*
 * A child piece of a ParallaxSprite that can be hidden. Remove deactivates it once and reports to
 * its owner before hiding it. MyDespawn reactivates it. CheckForRemoval is a hook for subclasses,
 * and its base version returns false.
 */
using UnityEngine;

public class OptionalElement : MonoBehaviour
{
	private void Awake()
	{
		this.StartingScale = base.transform.localScale;
	}

	public void Remove()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		if (!this.m_bRemoved)
		{
			this.m_bRemoved = true;
			this.m_OwningPS.OptionalElementRemoved(this);
			base.gameObject.SetActive(false);
		}
	}

	public bool isRemoved()
	{
		return this.m_bRemoved;
	}

	public virtual bool CheckForRemoval()
	{
		return false;
	}

	public void SetOwningPS(ParallaxSprite OwningPS)
	{
		this.m_OwningPS = OwningPS;
	}

	public void MyDespawn()
	{
		this.m_bRemoved = false;
		base.gameObject.SetActive(true);
	}

	private bool m_bRemoved;

	public ParallaxSprite m_OwningPS;

	public Vector3 StartingScale;
}
