/*
 * Shows one sprite as either the moon or the sun, chosen by the current time of day. While its
 * time window is active, the sprite swings across a rotation arc, fades in and out at the window's
 * edges and is dimmed by cloud cover. Each frame it also places its parent just above the horizon,
 * under the camera. The moon window is tested first, so it takes priority wherever the two windows
 * overlap. Outside both windows the sprite is turned 180 degrees and keeps whatever sprite and
 * color it last had.
 */
using UnityEngine;

public class Moon : MonoBehaviour
{
	private void Start()
	{
		this.m_Transform = base.transform;
	}

	private void LateUpdate()
	{
		// Scaling by four puts the time into the units of the cycle fields: by default the moon
		// shows from 2 to 3.5 and the sun from 0 to 1.5, since m_SunCycleStart defaults to 0. The
		// comparisons are strict, so the exact window edges count as outside.
		float cyclePosition = TimeOfDayManager.instance.NativeTimeOfDay * 4f;
		if (cyclePosition > this.m_MoonCycleStart && cyclePosition < this.m_MoonCycleEnd)
		{
			this.m_MoonSprite.sprite = this.m_MoonGraphics;
			float moonAlpha = 1f - RainManager.instance.GetCloudAmount() * 0.4f;
			// Progress runs from 0 to 1 across the window. For example, at cyclePosition 2.75 it
			// is 0.5, which gives a rotation of 35 - 22.5 = 12.5 degrees; the full arc goes from
			// 35 to -10 degrees.
			float moonProgress = (cyclePosition - this.m_MoonCycleStart) / (this.m_MoonCycleEnd - this.m_MoonCycleStart);
			this.m_Transform.localEulerAngles = new Vector3(0f, 0f, 35f - 45f * moonProgress);
			float fadeInEnd = 0.1f;
			float fadeOutStart = 0.9f;
			if (moonProgress < fadeInEnd)
			{
				this.m_MoonSprite.color = new Color(1f, 1f, 1f, moonProgress / fadeInEnd * moonAlpha);
			}
			else if (moonProgress > fadeOutStart)
			{
				// Over the last 10 percent the alpha falls linearly. For example, progress 0.95
				// gives (1 - 0.05 / 0.1) = 0.5 times the cloud-dimmed alpha, mirroring the fade-in
				// over the first 10 percent.
				this.m_MoonSprite.color = new Color(1f, 1f, 1f, (1f - (moonProgress - fadeOutStart) / (1f - fadeOutStart)) * moonAlpha);
			}
			else
			{
				this.m_MoonSprite.color = new Color(1f, 1f, 1f, moonAlpha);
			}
		}
		else if (cyclePosition > this.m_SunCycleStart && cyclePosition < this.m_SunCycleEnd)
		{
			this.m_MoonSprite.sprite = this.m_SunGraphics;
			float sunAlpha = 1f - RainManager.instance.GetCloudAmount() * 0.75f;
			float sunProgress = (cyclePosition - this.m_SunCycleStart) / (this.m_SunCycleEnd - this.m_SunCycleStart);
			this.m_Transform.localEulerAngles = new Vector3(0f, 0f, 35f - 45f * sunProgress);
			float sunFadeInEnd = 0.1f;
			float sunFadeOutStart = 0.9f;
			// Green and blue drop only after 70 percent of the sun window, which reddens the sun
			// toward its end. At progress 0.9 they are 0.5, and at 1 they reach 0.25.
			float redShift = Mathf.Max(0f, sunProgress - 0.7f) * 2.5f;
			if (sunProgress < sunFadeInEnd)
			{
				this.m_MoonSprite.color = new Color(1f, 1f - redShift, 1f - redShift, sunProgress / sunFadeInEnd * sunAlpha);
			}
			else if (sunProgress > sunFadeOutStart)
			{
				this.m_MoonSprite.color = new Color(1f, 1f - redShift, 1f - redShift, (1f - (sunProgress - sunFadeOutStart) / (1f - sunFadeOutStart)) * sunAlpha);
			}
			else
			{
				this.m_MoonSprite.color = new Color(1f, 1f - redShift, 1f - redShift, 1f * sunAlpha);
			}
		}
		else
		{
			this.m_Transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		}
		// This runs after the color was chosen, so being in a cave or under water always hides the
		// sprite, whichever window is active.
		if (Frog.instance.m_InCave || Frog.instance.m_InUnderWater)
		{
			this.m_MoonSprite.color = new Color(1f, 1f, 1f, 0f);
		}
		Vector3 position = FrogCamera.instance.m_Transform.position;
		position.z = 0f;
		float heightScale = 0.2f;
		float heightPower = 1f;
		float heightMultiplier = 2f;
		if (Frog.instance.m_fGameProgress < 1f)
		{
			// The camera height is clamped just above -4 so the base stays positive. For example,
			// camera y 1 gives (5 * 0.2) * 2 = 2, so at progress 0 the y is -0.6. The lift shrinks
			// to nothing as game progress reaches 1.
			position.y = -2.6f + Mathf.Pow((Mathf.Max(position.y, -3.99f) + 4f) * heightScale, heightPower) * heightMultiplier * (1f - Frog.instance.m_fGameProgress);
		}
		else
		{
			position.y = -2.6f;
		}
		if (FrogCamera.instance.m_WaterRenderer != null)
		{
			// When a water renderer is registered, its top edge replaces the default horizon of
			// -2.6. The blend ramps from 0 at 0.5 seconds to 1 at 4.5 seconds after the game
			// starts, fading out the camera-height lift.
			position.y = FrogCamera.instance.m_WaterRenderer.bounds.max.y;
			float introBlend = Mathf.Clamp01((Frog.instance.GetTimeSinceStartOfGame() - 0.5f) * 0.25f);
			introBlend = Mathf.SmoothStep(0f, 1f, introBlend);
			if (introBlend < 1f)
			{
				position.y += Mathf.Pow((Mathf.Max(FrogCamera.instance.m_Transform.position.y, -3.99f) + 4f) * heightScale, heightPower) * heightMultiplier * (1f - introBlend);
			}
		}
		this.m_Transform.parent.position = position;
	}

	private Transform m_Transform;

	public SpriteRenderer m_MoonSprite;

	public Sprite m_MoonGraphics;

	public Sprite m_SunGraphics;

	public float m_SunCycleStart;

	public float m_MoonCycleStart = 2f;

	public float m_MoonCycleEnd = 3.5f;

	public float m_SunCycleEnd = 1.5f;
}
