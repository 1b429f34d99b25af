/*
 * Each LateUpdate, while free, checks whether the frog is within m_GrabRadius of this transform.
 * On contact it records the frog's pose relative to the claw and calls KillFrog with a death type
 * picked from m_OnBlimp or m_OnOwl. From then on it closes the arms over a third of a second and
 * pulls the frog from its recorded spot to the claw point. A scene reset releases the frog and
 * restores the arm pose.
 */
using UnityEngine;

public class CraneToadGrabber : MySingleton<CraneToadGrabber> 
{
	public bool m_bCanGrab = true;
	public bool m_bGrabbingToad;
	public float m_GrabRadius = 0.5f;
	private Quaternion m_ToadRelativeRotation;
	private Vector3 m_ToadRelativePosition;
	public bool m_ReverseAngleOnGrab;
	private Transform m_Transform;
	public Transform m_LeftArm;
	public Transform m_RightArm;
	public Transform m_MiddleArm;
	private Vector3 m_LeftArmDefaultRot;
	private Vector3 m_RightArmDefaultRot;
	private Vector3 m_MiddleArmDefaultPos;
	public bool m_OnBlimp;
	public bool m_OnOwl;
	public bool m_OnNightOwl;
	private float m_fTimeSinceGrab;
	public AudioClip m_ClawGrabClip;

	void Start()
	{
		m_Transform = transform;
		Frog.OnSceneReset += new Frog.SceneReset(OnSceneReset);
		// The arms are optional, but only m_RightArm is checked, so the left and middle arms must
		// be set whenever the right one is.
		if(m_RightArm!=null)
		{
			m_MiddleArmDefaultPos = m_MiddleArm.localPosition;
			m_LeftArmDefaultRot = m_LeftArm.localEulerAngles;
			m_RightArmDefaultRot = m_RightArm.localEulerAngles;
			// localEulerAngles come back as 0 to 360; mapping to -180 to 180 makes Lerp toward 0
			// take the short way, so 350 becomes -10.
			if(m_LeftArmDefaultRot.z > 180)
			{
				m_LeftArmDefaultRot.z -= 360;
			}
			if(m_RightArmDefaultRot.z > 180)
			{
				m_RightArmDefaultRot.z -= 360;
			}
		}
		m_fTimeSinceGrab = 0;
	}
	/// <summary>
	/// Unsubscribes so the static reset event stops calling this object after it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		Frog.OnSceneReset -= new Frog.SceneReset(OnSceneReset);
	}
	public Vector3 GetGrabHotSpot()
	{
		return m_Transform.position;
	}
	void LateUpdate()
	{
		if(m_bGrabbingToad)
		{
			m_fTimeSinceGrab += Time.deltaTime;

			// The factor 3 means the grab completes after 1/3 second.
			float fGrabProgress = Mathf.Clamp01(m_fTimeSinceGrab*3);

			if(m_RightArm != null)
			{
				m_RightArm.transform.localEulerAngles = Vector3.Lerp(m_RightArmDefaultRot, new Vector3(0,0,0), fGrabProgress);
				m_LeftArm.transform.localEulerAngles = Vector3.Lerp(m_LeftArmDefaultRot, new Vector3(0,0,0), fGrabProgress);
				m_MiddleArm.transform.localPosition = m_MiddleArmDefaultPos + new Vector3(0,-0.25f*fGrabProgress,0);
			}

			// The recorded offset is re-applied through the claw's current transform, so the start
			// point moves with the claw while it is lerped to the hot spot.
			Frog.instance.m_Transform.position = Vector3.Lerp( transform.TransformPoint( m_ToadRelativePosition ), m_Transform.position, fGrabProgress);
			Frog.instance.m_Transform.rotation = m_ToadRelativeRotation * transform.rotation;

			if(m_ReverseAngleOnGrab)
			{
				Vector3 TempEulerAngle = Frog.instance.m_Transform.eulerAngles;
				if (TempEulerAngle.z > 180)
				{
					TempEulerAngle.z -= 360;
				}
				// Mirrors the frog's tilt and cuts it to a quarter; for example, 40 degrees
				// becomes -10.
				TempEulerAngle.z *= -0.25f;
				Frog.instance.m_Transform.eulerAngles = TempEulerAngle;
			}
		}
		else
		{
			m_fTimeSinceGrab = 0;

			// Runs only while not grabbing, so KillFrog fires once per grab until a scene reset.
			if( ( m_Transform.position - Frog.instance.m_Transform.position).magnitude <= m_GrabRadius )
			{
				m_ToadRelativeRotation = Frog.instance.m_Transform.rotation * Quaternion.Inverse( transform.rotation );
				m_ToadRelativePosition = transform.InverseTransformPoint( Frog.instance.m_Transform.position );
				m_bGrabbingToad = true;
				m_fTimeSinceGrab = 0;

				// A claw that is neither on a blimp nor on an owl is treated as a night owl.
				if(m_OnBlimp)
				{
					MusicManager.instance.PlayGeneralClip(m_ClawGrabClip,1.0f, null);
					Frog.instance.KillFrog(Frog.DeathTypes.Blimp);
				}
				else if(m_OnOwl)
				{
					Frog.instance.KillFrog(Frog.DeathTypes.Owl);
				}
				else
				{
					Frog.instance.KillFrog(Frog.DeathTypes.NightOwl);
				}
			}
		}	
	}
	private void OnSceneReset()
	{
		m_bGrabbingToad = false;
		if(m_RightArm != null)
		{
			m_RightArm.transform.localEulerAngles = m_RightArmDefaultRot;
			m_LeftArm.transform.localEulerAngles = m_LeftArmDefaultRot;
			m_MiddleArm.transform.localPosition = m_MiddleArmDefaultPos;
		}
		m_fTimeSinceGrab = 0;
	}
}
