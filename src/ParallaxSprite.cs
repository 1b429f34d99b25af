/*
 * Moves a group of sprites against the camera's motion, so layers placed at different heights
 * scroll at different rates; it also handles the group's tinting, sort order, scale and removal.
 * Awake caches the renderers, their property blocks, the combined bounds and the relative sort
 * offsets. Init records the start position, applies scale and sort order, prepares the water, sky
 * or horizon state, computes the parallax factor and finds the rightmost visible renderer.
 * LateUpdate does nothing until Init has run. After that it tints, despawns the object once it
 * falls behind the camera, and translates it. Scene reset and pool despawn restore the recorded
 * start state.
 */
using System;
using Lean;
using UnityEngine;

public class ParallaxSprite : MonoBehaviour
{
	/// <summary>
	/// Blends the vertical parallax factor toward 1. At 0 each layer moves vertically by its own
	/// factor; at 1 the vertical translation becomes zero, so every layer keeps its world height.
	/// </summary>
	public static float GlobalDampYParallax = 0;

	private void Awake()
	{
		// This is true whenever the game is playing, and it decides whether DestroySelf returns
		// the object to LeanPool or destroys it.
		this.m_bCreatedFromPool = false;
		if (Application.isPlaying)
		{
			this.m_bCreatedFromPool = true;
		}
		this.SaturationID = Shader.PropertyToID("_Saturation");
		this.TexLerpID = Shader.PropertyToID("_TexLerp");
		if (this.GameObjectToDestroy == null)
		{
			this.GameObjectToDestroy = base.gameObject;
		}
		this.StartingScale = this.GameObjectToDestroy.transform.localScale;
		this.StartingBaseScale = this.BaseScale;
		this.m_RigidBody2D = base.GetComponent<Rigidbody2D>();
		this.m_Transform = base.transform;
		this.m_Render = base.GetComponent<Renderer>();
		this.m_arrRenderers = base.GetComponentsInChildren<SpriteRenderer>(true);
		this.m_arrOptionalElements = base.GetComponentsInChildren<OptionalElement>(true);
		// Each renderer gets one property block, seeded with its current values, so that the tint
		// writes in LateUpdate keep any properties already set.
		this.m_MatPropertyBlocks = new MaterialPropertyBlock[this.m_arrRenderers.Length];
		for (int i = 0; i < this.m_arrRenderers.Length; i++)
		{
			this.m_MatPropertyBlocks[i] = new MaterialPropertyBlock();
			this.m_arrRenderers[i].GetPropertyBlock(this.m_MatPropertyBlocks[i]);
		}
		if (this.KeepChildrenRelativeSortOrder)
		{
			this.ArrayChildrenRelativeSortOrder = new int[this.m_arrRenderers.Length];
		}
		// Relative sort offsets are measured from this object's own SpriteRenderer, or from the
		// first child renderer if it has none.
		SpriteRenderer baseRenderer = base.GetComponent<SpriteRenderer>();
		if (baseRenderer == null && this.m_arrRenderers != null && this.m_arrRenderers.Length > 0)
		{
			baseRenderer = this.m_arrRenderers[0];
		}
		for (int j = 0; j < this.m_arrRenderers.Length; j++)
		{
			if (j == 0)
			{
				this.m_AllSpriteBounds = this.m_arrRenderers[j].bounds;
			}
			else
			{
				this.m_AllSpriteBounds.Encapsulate(this.m_arrRenderers[j].bounds);
			}
			if (this.KeepChildrenRelativeSortOrder)
			{
				// For example, a base order of 10 and a child order of 12 store 2;
				// AdjustLayerOffset later adds this to the new base order.
				this.ArrayChildrenRelativeSortOrder[j] = this.m_arrRenderers[j].sortingOrder - baseRenderer.sortingOrder;
			}
		}
		if (Application.isPlaying)
		{
			Frog.OnSceneReset += this.OnSceneReset;
		}
		// DynamicallyCreated objects skip Init here and stay inert until Init is called, because
		// Init reads the current transform position as StartingPos.
		if (!this.DynamicallyCreated)
		{
			this.Init();
		}
	}

	private void OnDestroy()
	{
		Frog.OnSceneReset -= this.OnSceneReset;
	}

	private void Start()
	{
		this.TintingParams = TimeOfDayManager.instance.arrTintParams[this.TinterIndex];
	}

	/// <summary>
	/// An override of CheckForRemoval may call Remove, which deactivates the element before the
	/// scan below. The scan then picks the active renderer with the greatest bounds max x, and ties
	/// keep the earlier one. LateUpdate's off-screen check reads that renderer.
	/// </summary>
	private void RemoveOptionalElements()
	{
		for (int i = 0; i < this.m_arrRenderers.Length; i++)
		{
			OptionalElement optionalElement = this.m_arrRenderers[i].GetComponent<OptionalElement>();
			if (optionalElement != null)
			{
				optionalElement.SetOwningPS(this);
				optionalElement.CheckForRemoval();
			}
		}
		this.m_RightMostRenderer = null;
		for (int j = 0; j < this.m_arrRenderers.Length; j++)
		{
			if (this.m_arrRenderers[j].gameObject.activeSelf)
			{
				if (this.m_RightMostRenderer == null)
				{
					this.m_RightMostRenderer = this.m_arrRenderers[j];
				}
				else if (this.m_arrRenderers[j].bounds.max.x > this.m_RightMostRenderer.bounds.max.x)
				{
					this.m_RightMostRenderer = this.m_arrRenderers[j];
				}
			}
		}
	}

	public void SetupLikeAwake()
	{
		this.StartingPos = this.GameObjectToDestroy.transform.position;
		if (Application.isPlaying)
		{
			this.defaultCamera = FrogCamera.instance.m_Camera;
			this.cameraTransform = this.defaultCamera.transform;
			if (this.WaterScaleY)
			{
				// Registering the water renderer lets Moon and KeepOnHorizon layers use its top
				// edge as the horizon.
				FrogCamera.instance.m_WaterRenderer = this.m_Render;
			}
		}
		if (this.FogOrMist && this.m_arrRenderers != null && this.m_arrRenderers.Length > 0 && this.m_arrRenderers[0] != null)
		{
			this.m_FogColor = this.m_arrRenderers[0].color;
		}
		if (Mathf.Abs(this.ScrollSpeed) > Mathf.Epsilon && this.m_RigidBody2D)
		{
			Debug.LogWarning("Sprite with collider has ScrollSpeeed != 0\r\nScroll Speed is ignored (move it to Platform component!)");
		}
	}

	public void OptionalElementRemoved(OptionalElement OE)
	{
		SpriteRenderer removedRenderer = OE.GetComponent<SpriteRenderer>();
		if (removedRenderer == null)
		{
			return;
		}
		// Remove calls this before it deactivates the element, so the removed renderer is still
		// active and has to be excluded from the rescan by hand.
		if (removedRenderer == this.m_RightMostRenderer)
		{
			this.m_RightMostRenderer = null;
			for (int i = 0; i < this.m_arrRenderers.Length; i++)
			{
				SpriteRenderer spriteRenderer = this.m_arrRenderers[i];
				if (!(spriteRenderer == removedRenderer))
				{
					if (spriteRenderer.gameObject.activeSelf)
					{
						if (this.m_RightMostRenderer != null)
						{
							if (spriteRenderer.bounds.max.x <= this.m_RightMostRenderer.bounds.max.x)
							{
								continue;
							}
						}
						this.m_RightMostRenderer = spriteRenderer;
					}
				}
			}
			if (this.m_RightMostRenderer == null)
			{
				Debug.LogError("How can this be?? no renederes left???");
			}
		}
	}

	public void DestroySelf()
	{
		// Objects with NoDestroyOnSceneReset are never removed through this method, whether it is
		// reached from a scene reset or from leaving the screen.
		if (!this.NoDestroyOnSceneReset)
		{
			if (this.m_bCreatedFromPool)
			{
				LeanPool.Despawn(this.GameObjectToDestroy, 0f);
			}
			else
			{
				UnityEngine.Object.Destroy(this.GameObjectToDestroy);
			}
		}
	}

	/// <summary>
	/// Puts the object back in its recorded start state: position, scale and base scale, the
	/// rigidbody's position, zeroed velocities on all child bodies, reactivated optional elements,
	/// and white or fog colors. It also clears the Init flag, so LateUpdate idles until Init runs
	/// again.
	/// </summary>
	protected virtual void OnDespawn()
	{
		if (ParallaxSprite.m_TempRigidbody2DArray == null)
		{
			// A static scratch array of 128 entries is created once and shared by every instance.
			// The helper fills it and returns how many entries are valid.
			ParallaxSprite.m_TempRigidbody2DArray = new Rigidbody2D[128];
		}
		this.GameObjectToDestroy.transform.position = this.StartingPos;
		this.GameObjectToDestroy.transform.localScale = this.StartingScale;
		this.BaseScale = this.StartingBaseScale;
		if (this.m_RigidBody2D != null)
		{
			this.m_RigidBody2D.position = this.StartingPos;
		}
		int rigidbodyCount = GameManager.GetComponentsInChildren_NoAlloc<Rigidbody2D>(base.gameObject, ref ParallaxSprite.m_TempRigidbody2DArray);
		for (int i = 0; i < rigidbodyCount; i++)
		{
			Rigidbody2D rigidbody2D = ParallaxSprite.m_TempRigidbody2DArray[i];
			rigidbody2D.velocity = new Vector2(0f, 0f);
			rigidbody2D.angularVelocity = 0f;
		}
		for (int j = 0; j < this.m_arrOptionalElements.Length; j++)
		{
			this.m_arrOptionalElements[j].MyDespawn();
		}
		if (this.CavePart || this.FogOrMist)
		{
			for (int k = 0; k < this.m_arrRenderers.Length; k++)
			{
				this.m_arrRenderers[k].color = this.FogOrMist ? this.m_FogColor : Color.white;
			}
		}
		this.m_RightMostRenderer = null;
		this.m_bInitWasCalled = false;
	}

	public Bounds GetAllSpriteBounds()
	{
		return this.m_AllSpriteBounds;
	}

	public void OnSceneReset()
	{
		// Persistent objects return to their start state and take the camera's total movement on
		// their next update; other objects are removed only if they are active.
		if (this.NoDestroyOnSceneReset)
		{
			this.GameObjectToDestroy.transform.position = this.StartingPos;
			this.GameObjectToDestroy.transform.localScale = this.StartingScale;
			this.BaseScale = this.StartingBaseScale;
			this.bFirstTimeUpdate = true;
		}
		else if (base.gameObject.activeSelf)
		{
			this.DestroySelf();
		}
	}

	public float GetScalingRelativeToPrefab()
	{
		// For example, a start x scale of 2 and a current x scale of 3 return 1.5.
		return this.GameObjectToDestroy.transform.localScale.x / this.StartingScale.x;
	}

	/// <summary>
	/// The order matters. SetupLikeAwake captures StartingPos before AdjustScale and
	/// AdjustLayerOffset read it, and the parallax factor is computed after any horizon
	/// repositioning.
	/// </summary>
	public void Init()
	{
		if (!Application.isPlaying)
		{
			// Outside play mode, Awake is invoked directly here so that the cached arrays exist.
			this.Awake();
		}
		// On the first update after Init, LateUpdate uses the camera's total delta instead of the
		// per-frame delta and skips the off-screen check.
		this.bFirstTimeUpdate = true;
		this.SetupLikeAwake();
		this.AdjustScale();
		this.AdjustLayerOffset(this.LayerOrderOffset);
		if (this.WaterScaleY)
		{
			Vector3 localScale = this.m_Transform.localScale;
			// The y scale is reset to 1 so the bounds give the unscaled height. StartingPos is
			// then moved to the bottom edge just long enough to compute that edge's own parallax
			// factor, and both values are restored afterwards.
			localScale.y = 1f;
			this.m_Transform.localScale = localScale;
			this.WaterDefaultHeight = this.m_Render.bounds.extents.y * 2f;
			this.WaterTopY = this.m_Render.bounds.max.y;
			this.WaterBottomY = this.m_Render.bounds.min.y;
			float savedStartY = this.StartingPos.y;
			Vector3 savedPosition = this.m_Transform.position;
			this.StartingPos.y = this.m_Render.bounds.min.y;
			this.m_Transform.position = new Vector3(savedPosition.x, this.StartingPos.y, savedPosition.z);
			this.CalculateParallaxValue();
			this.BottomWaterParallaxScale = this.RealParallaxScale;
			this.m_Transform.position = savedPosition;
			this.StartingPos.y = savedStartY;
		}
		if (this.SkyScaleY)
		{
			Vector3 skyScale = this.m_Transform.localScale;
			skyScale.y = 1f;
			this.m_Transform.localScale = skyScale;
			this.WaterDefaultHeight = this.m_Render.bounds.extents.y * 2f;
		}
		if (this.KeepOnHorizon)
		{
			Renderer waterRenderer = FrogCamera.instance.m_WaterRenderer;
			float horizonY = -2.6f;
			// WaterTopY is reused here to hold the offset above the default horizon of -2.6. For
			// example, y -1.6 stores 1, and a water top at -2 then places the object at -1.
			this.WaterTopY = this.m_Transform.position.y - horizonY;
			if (waterRenderer != null)
			{
				horizonY = waterRenderer.bounds.max.y;
			}
			this.m_Transform.position = new Vector3(this.m_Transform.position.x, horizonY + this.WaterTopY, this.m_Transform.position.z);
		}
		this.CalculateParallaxValue();
		this.RemoveOptionalElements();
		this.m_bInitWasCalled = true;
	}

	public void InitPlatforms()
	{
		if (ParallaxSprite.m_TempPlatfromArray == null)
		{
			ParallaxSprite.m_TempPlatfromArray = new Platform[128];
		}
		int platformCount = GameManager.GetComponentsInChildren_NoAlloc<Platform>(base.gameObject, ref ParallaxSprite.m_TempPlatfromArray);
		for (int i = 0; i < platformCount; i++)
		{
			ParallaxSprite.m_TempPlatfromArray[i].Init();
		}
	}

	public GameObject GetParentPrefab()
	{
		return this.ParentPrefab;
	}

	public void SetParentPrefab(GameObject prefab)
	{
		this.ParentPrefab = prefab;
	}

	public Vector3 GetLastDelta()
	{
		return this.m_LastDelta;
	}

	/// <summary>
	/// The factor is 1 - (startY + 4) / 3. For example, startY -1 gives 0, so the object moves with
	/// the camera; startY -4 gives 1; startY -5.5 gives 1.5, which is compressed to 1.25.
	/// StaticParallax forces 0.
	/// </summary>
	private void CalculateParallaxValue()
	{
		float offsetFromCenter = this.StartingPos.y - this.CenterLayerY;
		float parallax = 1f;
		parallax -= offsetFromCenter / this.MaxParallaxRange;
		float overrideParallax = this.OverrideParallax;
		if (this.StaticParallax)
		{
			parallax = 0f;
		}
		if (parallax > 1f)
		{
			parallax = 1f + (parallax - 1f) * 0.5f;
		}
		if (overrideParallax > 1f)
		{
			overrideParallax = 1f + (overrideParallax - 1f) * 0.5f;
		}
		this.RealParallaxScale = parallax;
		// A nonzero override replaces only the factor used for movement; RealParallaxScale keeps
		// the computed value.
		if (Mathf.Abs(this.OverrideParallax) > 0f)
		{
			this.CurParralaxScale = overrideParallax;
		}
		else
		{
			this.CurParralaxScale = this.RealParallaxScale;
		}
	}

	private void LateUpdate()
	{
		if (!this.m_bInitWasCalled)
		{
			return;
		}
		if (this.UseSmartTinting)
		{
			Vector4 curParams = this.TintingParams.m_CurParams;
			// The w component carries saturation, and it is set to 1 before the vector is passed
			// as _TexLerp.
			float saturation = curParams.w;
			curParams.w = 1f;
			if (!this.FogOrMist)
			{
				for (int i = 0; i < this.m_arrRenderers.Length; i++)
				{
					this.m_MatPropertyBlocks[i].SetVector(this.TexLerpID, curParams);
					this.m_MatPropertyBlocks[i].SetFloat(this.SaturationID, saturation);
					this.m_arrRenderers[i].SetPropertyBlock(this.m_MatPropertyBlocks[i]);
				}
			}
			else
			{
				// The fog is hidden within 0.5 of time 1.25. For example, time 2 gives (0.75 -
				// 0.5) * 1.75 = 0.4375, and time 0 clamps to 1.
				float fogAlpha = Mathf.Clamp01((Mathf.Abs(TimeOfDayManager.instance.CurTimeOfDay - 1.25f) - 0.5f) * 1.75f);
				Color fogColor = this.m_FogColor;
				fogColor.a *= fogAlpha;
				for (int j = 0; j < this.m_arrRenderers.Length; j++)
				{
					this.m_MatPropertyBlocks[j].SetVector(this.TexLerpID, curParams);
					this.m_MatPropertyBlocks[j].SetFloat(this.SaturationID, saturation);
					this.m_arrRenderers[j].SetPropertyBlock(this.m_MatPropertyBlocks[j]);
					this.m_arrRenderers[j].color = fogColor;
				}
			}
		}
		if (!this.bFirstTimeUpdate)
		{
			// The object is removed once its rightmost renderer is further left than the camera's
			// kill distance behind the camera, scaled by m_KillDistanceMultiplier. This check
			// needs the m_RightMostRenderer that Init sets.
			float killX = this.cameraTransform.position.x - FrogCamera.instance.m_KillDistanceFromCenter * this.m_KillDistanceMultiplier;
			if (this.m_RightMostRenderer.bounds.max.x < killX && !this.NoDestroyOnLeaveScene)
			{
				this.DestroySelf();
				return;
			}
		}
		FrogCamera frogCamera = FrogCamera.instance;
		Vector3 delta;
		if (this.bFirstTimeUpdate)
		{
			delta = frogCamera.m_TotalDeltaMovement;
		}
		else
		{
			delta = frogCamera.m_DeltaMovement;
		}
		if (this.SkyScaleY)
		{
			// The sky keeps the full horizontal delta, so it stays fixed on screen horizontally.
			delta.y -= delta.y * Mathf.Lerp(this.CurParralaxScale, 1f, ParallaxSprite.GlobalDampYParallax);
		}
		else if (this.KeepOnHorizon)
		{
			Renderer waterRenderer = FrogCamera.instance.m_WaterRenderer;
			float horizonY = -2.6f;
			if (waterRenderer != null)
			{
				horizonY = waterRenderer.bounds.max.y;
			}
			delta.x -= delta.x * this.CurParralaxScale;
			// The y delta is chosen so the object lands exactly at the water top plus its stored
			// offset, every frame.
			delta.y = horizonY + this.WaterTopY - this.m_Transform.position.y;
		}
		else if (this.WaterScaleY)
		{
			// The top and bottom edges drift at their own factors. Above water, the height is
			// stretched at least down to the camera's bottom edge. For example, a height of 4 over
			// a default height of 2 gives a y scale of 2.
			float topDelta = delta.y - delta.y * Mathf.Lerp(this.CurParralaxScale, 1f, ParallaxSprite.GlobalDampYParallax);
			float bottomDelta = delta.y - delta.y * Mathf.Lerp(this.BottomWaterParallaxScale, 1f, ParallaxSprite.GlobalDampYParallax);
			this.WaterTopY += topDelta;
			this.WaterBottomY += bottomDelta;
			float waterHeight = this.WaterTopY - this.WaterBottomY;
			if (!Frog.instance.m_InUnderWater)
			{
				float cameraBottomY = FrogCamera.instance.m_Transform.position.y - FrogCamera.instance.m_Camera.orthographicSize;
				waterHeight = Mathf.Max(this.m_Transform.position.y - cameraBottomY, waterHeight);
			}
			Vector3 localScale = this.m_Transform.localScale;
			localScale.y = waterHeight / this.WaterDefaultHeight;
			this.m_Transform.localScale = localScale;
			delta.y -= delta.y * Mathf.Lerp(this.CurParralaxScale, 1f, ParallaxSprite.GlobalDampYParallax);
		}
		else
		{
			// The object moves by (1 - factor) of the camera's motion. For example, with a factor
			// of 0.25 and a camera move of 4, the object moves 3 and so appears to scroll 1.
			delta.x -= delta.x * this.CurParralaxScale;
			delta.y -= delta.y * Mathf.Lerp(this.CurParralaxScale, 1f, ParallaxSprite.GlobalDampYParallax);
		}
		// Objects with a Rigidbody2D are never translated here.
		if (this.m_RigidBody2D == null)
		{
			if (Mathf.Abs(this.ScrollSpeed) > Mathf.Epsilon)
			{
				Vector3 scrollDelta = new Vector3(this.CurParralaxScale * this.ScrollSpeed * Time.deltaTime, 0f, 0f);
				delta += scrollDelta;
			}
			if (delta.sqrMagnitude > 0f)
			{
				this.m_Transform.Translate(delta);
			}
		}
		// Above water the background fades out at 3 per second and is removed at zero alpha;
		// persistent ones skip this. Under water it fades in at 1 per second. It is then pinned
		// 1.25 (rays) or 1.05 orthographic sizes above the camera center.
		if (this.UnderwaterBackground)
		{
			if (!Frog.instance.m_InUnderWater)
			{
				if (!this.NoDestroyOnSceneReset)
				{
					Color color = this.m_arrRenderers[0].color;
					color.a = Mathf.Clamp01(color.a - Time.deltaTime * 3f);
					this.m_arrRenderers[0].color = color;
					if (color.a <= Mathf.Epsilon)
					{
						this.DestroySelf();
						return;
					}
				}
			}
			else
			{
				Color color = this.m_arrRenderers[0].color;
				color.a = Mathf.Clamp01(color.a + Time.deltaTime);
				this.m_arrRenderers[0].color = color;
			}
			Vector3 anchorPosition = FrogCamera.instance.m_Transform.position;
			anchorPosition.z = 0f;
			if (this.WaterRays)
			{
				float raysX = this.cameraTransform.position.x;
				float raysY = this.cameraTransform.position.y + this.defaultCamera.orthographicSize * 1.25f;
				anchorPosition = new Vector3(raysX, raysY, 0f);
			}
			else
			{
				float backgroundX = this.cameraTransform.position.x;
				float backgroundY = this.cameraTransform.position.y + this.defaultCamera.orthographicSize * 1.05f;
				anchorPosition = new Vector3(backgroundX, backgroundY, 0f);
			}
			this.m_Transform.position = anchorPosition;
		}
		if (this.SkyScaleY)
		{
			float skyBottomY = this.m_Transform.position.y;
			float cameraTopY = this.cameraTransform.position.y + this.defaultCamera.orthographicSize;
			// The sky is stretched from its own y up to the camera's top edge, and never to less
			// than half its default height.
			this.m_Transform.localScale = new Vector3(this.m_Transform.localScale.x, Mathf.Max(cameraTopY - skyBottomY, this.WaterDefaultHeight * 0.5f) / this.WaterDefaultHeight, 1f);
			float brightness = this.m_arrRenderers[0].color.r;
			if (Frog.instance.m_InCave)
			{
				brightness -= Time.deltaTime * 3f;
			}
			else
			{
				brightness += Time.deltaTime;
			}
			brightness = Mathf.Clamp01(brightness);
			this.m_arrRenderers[0].color = new Color(brightness, brightness, brightness);
		}
		if (this.bFirstTimeUpdate)
		{
			// Callers reading GetLastDelta see zero for the first update, because that update used
			// the camera's total movement.
			this.m_LastDelta = new Vector3(0f, 0f, 0f);
		}
		else
		{
			this.m_LastDelta = delta;
		}
		this.bFirstTimeUpdate = false;
	}

	public void AdjustLayerOffset(int newOffset)
	{
		this.LayerOrderOffset = newOffset;
		float offsetFromCenter = this.StartingPos.y - this.CenterLayerY;
		// For example, startY -1 gives -1000 + 2000 = 1000 and startY -4 gives 2000, so lower
		// layers draw in front. A positive OverrideLayerSort replaces this base order.
		int baseOrder = Mathf.FloorToInt(-offsetFromCenter / this.MaxParallaxRange * 1000f) + this.LayerOrderOffset + 2000;
		if (this.OverrideLayerSort > 0)
		{
			baseOrder = this.OverrideLayerSort + this.LayerOrderOffset;
		}
		int sortOrder = baseOrder;
		for (int i = 0; i < this.m_arrRenderers.Length; i++)
		{
			SpriteRenderer spriteRenderer = this.m_arrRenderers[i];
			if (this.KeepChildrenRelativeSortOrder)
			{
				spriteRenderer.sortingOrder = sortOrder + this.ArrayChildrenRelativeSortOrder[i];
			}
			else
			{
				// Without relative offsets, the children get consecutive orders in
				// GetComponentsInChildren order, stepping down if ChildrenAreBehind and up
				// otherwise.
				spriteRenderer.sortingOrder = sortOrder;
				if (this.ChildrenAreBehind)
				{
					sortOrder--;
				}
				else
				{
					sortOrder++;
				}
			}
		}
	}

	private void AdjustScale()
	{
		float offsetFromCenter = this.StartingPos.y - this.CenterLayerY;
		if (this.ManipulateScale)
		{
			float scale = 1f;
			// For example, startY -1 gives 1 - 0.75 = 0.25 times BaseScale. The current local
			// scale is multiplied rather than replaced, so the scale must already be restored
			// before each Init.
			scale -= offsetFromCenter / this.MaxParallaxRange * 0.75f;
			scale *= this.BaseScale;
			this.GameObjectToDestroy.transform.localScale = new Vector3(scale * this.GameObjectToDestroy.transform.localScale.x, scale * this.GameObjectToDestroy.transform.localScale.y, 1f);
		}
		else
		{
			this.GameObjectToDestroy.transform.localScale = new Vector3(this.BaseScale * this.GameObjectToDestroy.transform.localScale.x, this.BaseScale * this.GameObjectToDestroy.transform.localScale.y, 1f);
		}
	}

	public void SetDistanceAfter(float d)
	{
		this.ExtraDistanceAfterMeForNextObject = d;
	}

	public float GetDistanceAfter()
	{
		return this.ExtraDistanceAfterMeForNextObject;
	}

	private Vector3 StartingPos;

	private Vector3 StartingScale;

	private float StartingBaseScale;

	/// <summary>
	/// Scales FrogCamera's kill distance for this object in the off-screen check.
	/// </summary>
	[HideInInspector]
	public float m_KillDistanceMultiplier = 1f;

	private GameObject ParentPrefab;

	public GameObject GameObjectToDestroy;

	public bool NoDestroyOnSceneReset;

	public bool NoDestroyOnLeaveScene;

	public bool UseSmartTinting;

	public int TinterIndex;

	public SmartTintParams TintingParams;

	private int SaturationID;

	private int TexLerpID;

	public bool ManipulateScale;

	public bool StaticParallax;

	public bool KeepOnHorizon;

	public bool WaterScaleY;

	public bool SkyScaleY;

	public bool WaterRays;

	public bool FogOrMist;

	public bool CavePart;

	private Color m_FogColor;

	public int LayerOrderOffset;

	public bool UnderwaterBackground;

	public bool ChildrenAreBehind;

	public bool KeepChildrenRelativeSortOrder;

	private int[] ArrayChildrenRelativeSortOrder;

	public int OverrideLayerSort;

	public float OverrideParallax;

	public float ScrollSpeed;

	private float BottomWaterParallaxScale;

	private float ExtraDistanceAfterMeForNextObject;

	public bool ForegroundGrassYParallax;

	private Rigidbody2D m_RigidBody2D;

	private Transform m_Transform;

	private Renderer m_Render;

	[HideInInspector]
	public SpriteRenderer[] m_arrRenderers;

	private SpriteRenderer m_RightMostRenderer;

	private OptionalElement[] m_arrOptionalElements;

	private Camera defaultCamera;

	private Transform cameraTransform;

	private Bounds m_AllSpriteBounds;

	private bool m_bInitWasCalled;

	public bool DynamicallyCreated = true;

	public float BaseScale = 1f;

	/// <summary>
	/// This is the start y at which the parallax factor is exactly 1.
	/// </summary>
	private float CenterLayerY = -4f;

	/// <summary>
	/// This is the height above CenterLayerY over which the factor falls from 1 to 0.
	/// </summary>
	private float MaxParallaxRange = 3f;

	public float CurParralaxScale = 1f;

	public float RealParallaxScale = 1f;

	private float WaterDefaultHeight = 1f;

	/// <summary>
	/// KeepOnHorizon layers reuse this field for their offset above the horizon.
	/// </summary>
	private float WaterTopY = float.MinValue;

	private float WaterBottomY = float.MinValue;

	private Vector3 m_LastDelta = new Vector3(0f, 0f, 0f);

	private bool bFirstTimeUpdate = true;

	private MaterialPropertyBlock[] m_MatPropertyBlocks;

	private static Rigidbody2D[] m_TempRigidbody2DArray;

	private static Platform[] m_TempPlatfromArray;

	private bool m_bCreatedFromPool;
}
