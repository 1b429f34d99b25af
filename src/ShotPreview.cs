/*
 * Draws the predicted jump arc with a LineRenderer by stepping gravity and drag from the frog's
 * jump vector. It places 256 points evenly spaced by path length, and it raycasts against
 * platforms and lotus leaves to end the line where the frog would land. Update fades the line in
 * while charging and out afterwards. PredictJumpOnPlatform runs the same simulation silently to
 * ask whether a given charge lands on something.
 */
using UnityEngine;

public class ShotPreview : MySingleton<ShotPreview>
{
	#region Fields

	private LineRenderer m_Renderer;

	private float m_fLineIntensity;
	RaycastHit2D[] m_arrRayCastHits;
	int m_PlatformsLayerMask = 0;
	Vector3[] m_arrPathPositions;

	/// <summary>
	/// Also the fixed vertex count of the renderer, so every unused point is collapsed onto the
	/// last real one instead of being removed.
	/// </summary>
	const int m_PathMaxPoints = 256;
	#endregion

	public bool m_bLastTestInWater;
	bool m_bLastTestWasWithLineOfSight;
	public Color m_Color;

	#region Unity Callbacks

	// Use this for initialization
	void Start()
	{
		m_arrRayCastHits = new RaycastHit2D[16];

		m_Renderer = GetComponent<LineRenderer>();
		m_Renderer.sortingLayerName = "Elements";
		m_Renderer.sortingOrder = 2001;

		m_PlatformsLayerMask |= 1 << LayerMask.NameToLayer("Platforms");
		m_PlatformsLayerMask |= 1 << LayerMask.NameToLayer("Lotus Leaves");

		m_arrPathPositions = new Vector3[m_PathMaxPoints];
		m_Renderer.SetVertexCount(m_PathMaxPoints);
	}

	/// <summary>
	/// Saves and restores m_bLastTestInWater so this query does not overwrite the visible preview's
	/// result. It returns true when the silent run reached a landing surface.
	/// </summary>
	public bool PredictJumpOnPlatform(float fChargeTime)
	{
		bool last = m_bLastTestInWater;

		CalculatePathPoints(true, Frog.instance.GetJumpForceAmountForCharge(fChargeTime));

		bool ret = !m_bLastTestInWater;
		m_bLastTestInWater = last;
		return ret;
	}

	void CalculatePathPoints(bool bSilent = false, float fForce = -1.0f)
	{
		Frog frog = Frog.instance;
		Rigidbody2D body = frog.GetComponent<Rigidbody2D>();

		float fSpeed = frog.GetCurrenJumpForceAmount();
		// A non-positive force means the frog's current charge is used.
		if (fForce > 0)
		{
			fSpeed = fForce;
		}
		Vector3 vel = new Vector3(frog.m_JumpOutVector.x, frog.m_JumpOutVector.y, 0) * fSpeed;

		// Velocity divided by mass, so curVel is the launch velocity of an impulse and is
		// updated with gravity and drag each step.
		Vector3 curVel = vel / body.mass;
		Vector3 pos = frog.m_Transform.position;

		Vector3 prevRealPos = pos;
		Vector3 partPos = prevRealPos;

		int pathPoints = 0;
		float totalDistance = 0;
		float nextDistance = 0;
		float estimatedDistance = 0;
		// Spacing between points. Silent runs keep this value, while visible runs without line of
		// sight replace it below.
		float fTravelDistance = 0.1f * frog.m_FrogGlobalScale * frog.m_ToadSkillJumpScaleCoeff;

		float fTimeDelta = Time.fixedDeltaTime;

		Vector3 stepMove = new Vector3(0, 0, 0);
		float fTrueDist = 0;

		if (!bSilent)
		{
			if (frog.GetNumSeeLineOfSight() == 0)
			{
				m_bLastTestWasWithLineOfSight = false;

				// The power term is always 1, so the factor is 1 - 0.75r with r = charge/max: r =
				// 0.5 gives 0.625 and r = 1 gives 0.25, shortening the spacing and the line as
				// charge grows.
				fTravelDistance = Frog.instance.m_ToadSkillShotPreviewCoeff
				* (2.0f - (1.0f + 0.75f * Mathf.Max(0.0f, frog.m_ChargingTime / frog.m_MaxCharge))
				* Mathf.Pow((frog.m_ChargingTime / frog.m_MaxCharge), 0))
				* frog.m_FrogGlobalScale * frog.GetCurrenJumpForceAmount();
			}
			else
			{
				m_bLastTestWasWithLineOfSight = true;
			}
		}

		// A zero or negative spacing parks every vertex far off screen instead of drawing.
		if (fTravelDistance < Mathf.Epsilon)
		{
			for (int i = 0; i < m_PathMaxPoints; ++i)
			{
				m_Renderer.SetPosition(i, new Vector3(-10000 + i, 50000, 0));
			}
			return;
		}

		bool bHitLilypad = false;
		for (int i = 0; i < m_PathMaxPoints; ++i)
		{
			// Takes fixed physics steps, with gravity and clamped drag as on the body, until the
			// distance travelled passes the next spacing mark.
			while (nextDistance < fTravelDistance)
			{
				prevRealPos = pos;
				Vector3 grav = Physics2D.gravity * body.gravityScale;
				curVel += grav * fTimeDelta;
				curVel *= Mathf.Clamp01(1 - fTimeDelta * body.drag);
				stepMove = curVel * fTimeDelta + 0.5f * grav * fTimeDelta * fTimeDelta;
				pos += stepMove;
				fTrueDist = stepMove.magnitude;
				nextDistance += fTrueDist;
				totalDistance += fTrueDist;
			}
			// backtrack
			float extra = nextDistance - fTravelDistance;
			// Interpolates back inside the last step: with a step of 0.3 and an overshoot of 0.1,
			// the point lies two thirds along it. The overshoot carries into the next point.
			Vector3 truePos = (pos - prevRealPos) * ((fTrueDist - extra) / fTrueDist) + prevRealPos;
			prevRealPos = truePos;
			fTrueDist = extra;
			nextDistance -= fTravelDistance;

			m_arrPathPositions[i] = truePos;
			estimatedDistance += fTravelDistance;

			bool bStop = false;
			// Collision checks run in batches, every 2 units of path or after 0.5 units below the
			// death line. Each batch casts from the last checkpoint, and only when the path is
			// descending.
			if (truePos.y < frog.m_fDeathY - 0.5f && estimatedDistance >= 0.5f)
			{
				bStop = true;
			}
			if (estimatedDistance >= 2.0f)
			{
				bStop = true;
			}

			if (bStop)
			{
				int iHits = 0;
				if (truePos.y < partPos.y)
				{
					iHits = Physics2D.RaycastNonAlloc(partPos, truePos - partPos, m_arrRayCastHits, estimatedDistance, m_PlatformsLayerMask);
				}

				for (int h = 0; h < iHits; ++h)
				{
					RaycastHit2D hit = m_arrRayCastHits[h];
					if (hit.collider.isTrigger)
					{
						continue;
					}
					// raycast collider seems to shrink. let's just assume we don't go through lilypads.
					if (hit.normal.y > 0.5f && !hit.collider.OverlapPoint(hit.point + hit.normal*0.05f))
					{
						int iN = pathPoints;
						// Picks the last point of the batch that is still above the hit, snaps it
						// to the surface height and copies it into every remaining vertex.
						for (int b = pathPoints; b < i; ++b)
						{
							if (m_arrPathPositions[b].y > hit.point.y)
							{
								iN = b;
							}
						}

						m_arrPathPositions[iN].y = hit.point.y;
						if (!bSilent)
						{
							m_Renderer.SetPosition(iN, m_arrPathPositions[iN]);
						}

						iN++;
						for (; iN < m_PathMaxPoints; ++iN)
						{
							m_arrPathPositions[iN] = m_arrPathPositions[iN - 1];
							if (!bSilent)
							{
								m_Renderer.SetPosition(iN, m_arrPathPositions[iN]);
							}
						}
						// Rescales the drawn length to a full line: ending at point 128 doubles
						// it. Setting i to 255 and h to iHits ends both loops.
						totalDistance *= 256.0f / i;
						i = 255;
						truePos = m_arrPathPositions[255];
						h = iHits;
						bHitLilypad = true;
						break;
					}
				}
				partPos = truePos;
				estimatedDistance = 0;
				pathPoints = i;
			}

			// Below the death line the remaining points are frozen here and the loop ends.
			if (truePos.y < frog.m_fDeathY - 0.5f && i != 255)
			{
				int iN = i + 1;
				if (!bSilent)
				{
					m_Renderer.SetPosition(i, truePos);
				}
				for (; iN < m_PathMaxPoints; ++iN)
				{
					m_arrPathPositions[iN] = m_arrPathPositions[iN - 1];
					if (!bSilent)
					{
						m_Renderer.SetPosition(iN, m_arrPathPositions[iN]);
					}
				}
				totalDistance *= 256.0f / i;
				i = 255;
			}

			if (!bSilent)
			{
				m_Renderer.SetPosition(i, truePos);
			}
		}

		// No accepted landing means the jump is predicted to end in water.
		m_bLastTestInWater = !bHitLilypad;

		if (!bSilent)
		{
			m_Renderer.useWorldSpace = true;
			// Texture tiling grows with path length, about 3 repeats per unit.
			m_Renderer.material.mainTextureScale = new Vector2(totalDistance * 3.0f, 1);
		}
	}

	// Update is called once per frame
	void Update()
	{
		Frog frog = Frog.instance;

		// The line builds up only after 0.1 s of charge. At 5 per second it reaches full strength
		// in 0.2 s.
		if (frog.IsCharging() && frog.m_ChargingTime >= 0.1f && !frog.IsDead())
		{
			m_fLineIntensity += Time.deltaTime * 5.0f;

			CalculatePathPoints(false);
		}
		else
		{
			if (frog.IsAboutToJump())
			{
				// Refreshes m_bLastTestInWater just before launch without drawing.
				CalculatePathPoints(true);
			}
			if (frog.IsInJump() && m_bLastTestWasWithLineOfSight)
			{
				// After a line-of-sight preview the line lingers about 4 s in the air. Otherwise
				// it fades in about 0.67 s.
				m_fLineIntensity -= Time.deltaTime * 0.25f;
			}
			else
			{
				m_fLineIntensity -= Time.deltaTime * 1.5f;
			}
		}

		m_fLineIntensity = Mathf.Clamp01(m_fLineIntensity);

		Color start = TimeOfDayManager.instance.m_ShotLineColor;
		start.a *= m_fLineIntensity;
		Color end = start;

		// Without line of sight the start is made four times as opaque and the end transparent, so
		// the line fades along its length.
		if (frog.GetNumSeeLineOfSight() == 0)
		{
			start.a *= 4;
			end.a = 0;
		}

		m_Renderer.SetColors(start, end);

		if (m_fLineIntensity < Mathf.Epsilon)
		{
			m_Renderer.enabled = false;
		}
		else
		{
			m_Renderer.enabled = true;
		}
	}

	#endregion
}
