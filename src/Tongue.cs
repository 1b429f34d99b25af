/*
 * Animates the frog's tongue as a sprite sequence and turns it toward a target direction.
 * StartTongue applies the tap rules, sets the target angle and starts playback. Update steps
 * frames at 30 per second of real time, scaled by TongueSpeed, and hides the tongue after the last
 * frame. LateUpdate rotates the parent toward the target plus any aim assist BugNearby set that
 * frame, and queued swallow sounds play one at a time while the tongue is in.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tongue : MySingleton<Tongue>
{
	public delegate void TongueUsed(bool bActivatedByTapping);
	public static event TongueUsed OnTongueUsed;

	public SpriteRenderer m_Renderer;
	public Sprite[] sprites;
	private int iCurSprite;
	private float fTime;
    private float fTimeSinceLastFrame;
	private bool bTongueActive;
	private float fTargetAngle;
	private float fCurAngle;
	private float fCurAngleVelocity;
	private float fAngleAimAssist;
	public float m_AimAssistAngle = 45.0f;
	private float fTongueFrameTime = 1.0f / 30.0f;
	
	public float TongueScale= 1.0f;
	public float TongueSpeed = 1.0f;

	public Vector3[] TongueAnchors;
    public Vector3[] ToungeHotspots;
    public GameObject TongueHotSpot;

    public AudioClip SwallowClip;
    AudioSource SwallowSource;

    List<AudioClip> SwallowSoundsList;

    int m_iLastBugCatchAudioClipUsed = -1;

	// Use this for initialization
	void Start ()
	{
		m_Renderer = GetComponent<SpriteRenderer>();
		m_Renderer.enabled = false;

        SwallowSoundsList = new List<AudioClip>();

        SwallowSource = this.gameObject.AddComponent<AudioSource>();
    }

	public bool IsActive()
	{
		return bTongueActive;
	}

    /// <summary>
    /// Swaps in sprites whose names match existing ones. Unmatched entries keep their old sprite,
    /// and the array length never changes.
    /// </summary>
    public void ReplaceSkin(Sprite[] arrNewSkin)
    {
        for (int j = 0; j < sprites.Length; ++j)
        {
            for (int k = 0; k < arrNewSkin.Length; ++k)
            {
                if (arrNewSkin[k].name == sprites[j].name)
                {
                    sprites[j] = arrNewSkin[k];
                }
            }
        }
    }

    // returns where the bug will get hit when the tongue hits the tip
    public Vector3 GetTongueHotSpot()
    {
        return TongueHotSpot.transform.position;
    }

    /// <summary>
    /// Stores the tongue's local x and y and its z rotation for the frog's current sprite index,
    /// which the revert method writes back.
    /// </summary>
    public void EditorCopyCurrentFrameConfig()
    {
        Frog.instance.Initialize();
        int index = Frog.instance.CurFrogSpriteIndex;

        TongueAnchors[index] = new Vector3((transform.localPosition.x), (transform.localPosition.y), transform.eulerAngles.z);
    }

    public void EditorRevertCurrentFrameConfig()
    {
        Frog.instance.Initialize(); 
        int index = Frog.instance.CurFrogSpriteIndex;

        transform.localPosition = new Vector3(TongueAnchors[index].x, TongueAnchors[index].y, 0.1f);
        transform.eulerAngles = new Vector3(0.0f, 0.0f, TongueAnchors[index].z);
    }


    // Update is called once per frame
    void Update()
	{

        // A queued swallow sound waits until the previous one ends and the tongue is retracted.
        if (SwallowSoundsList.Count > 0 && !SwallowSource.isPlaying && !bTongueActive)
        {
            SwallowSource.clip = (SwallowSoundsList[0]);
            SwallowSource.Play();
            SwallowSoundsList.RemoveAt(0);
        }

        if (bTongueActive && Time.timeScale > 0.0f && !GameManager.instance.IsGamePaused())
		{
            // Dividing by timeScale runs the animation in real time during slow motion, and the
            // loop can skip several frames after a long frame.
            fTimeSinceLastFrame += Time.deltaTime / Time.timeScale * TongueSpeed;
			fTime += Time.deltaTime / Time.timeScale * TongueSpeed;
			while (fTimeSinceLastFrame >= fTongueFrameTime)
			{
                iCurSprite++;
                fTimeSinceLastFrame -= fTongueFrameTime;
			}
			if (iCurSprite >= sprites.Length)
			{
				// Resetting to frame 0 keeps the indexing below in range on this last frame.
				HideTongue();
				iCurSprite = 0;
				fTimeSinceLastFrame = 0.0f;
				fTime = 0.0f;
			}
							
			Transform parent = transform.parent;
            // Detaching while the parent is at unit scale makes the scale set here the tongue's
            // world scale, with height 0.75 of width.
            transform.parent.localScale = new Vector3(1, 1, 1);
            transform.parent = null;
            transform.localScale = new Vector3(TongueScale, TongueScale * 0.75f, TongueScale);
            transform.parent = parent;

            TongueHotSpot.transform.localPosition = ToungeHotspots[iCurSprite];
            m_Renderer.sprite = sprites[iCurSprite];
		}
	}

    public void PlayCatchSound()
    {
        MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(ToadSounds.instance.BugCaught, ref m_iLastBugCatchAudioClipUsed), 1.0f, null, 0.0f);
        SwallowSoundsList.Add(MusicManager.PickRandomFromArray(ToadSounds.instance.BugSwallowed));
    }

	public void StartTongue(Vector2 Direction, bool bTapActivatedTongue)
	{
		// Taps work only mid-jump and when the last jump size is at least 0.2. Other callers
		// always pass.
		if (!Frog.instance.IsInJump() && bTapActivatedTongue)
		{
			return;
		}

		if (Frog.instance.IsInJump() && bTapActivatedTongue && Frog.instance.m_fLastJumpSize < 0.2f)
		{
			return;
		}



		fCurAngle = 0.0f;
		fCurAngleVelocity = 0.0f;
		// Angle of Direction from +x in degrees, positive upward. (0,1) gives 90, (0,-1) gives
		// -90, and (-1,0) gives -180 because Sign(0) is 1.
		fTargetAngle = -Vector2.Angle(Direction, new Vector2(1.0f, 0.0f)) *
				Mathf.Sign(Vector3.Cross(Direction, new Vector3(1.0f, 0.0f, 0.0f)).z);

		// A call while the tongue is out only retargets it, so the sound and event fire only on a
		// new start.
		if (!bTongueActive)
		{
			m_Renderer.enabled = true;
			iCurSprite = 0;
			fTimeSinceLastFrame = 0.0f;
			fTime = 0.0f;

			bTongueActive = true;

			MusicManager.instance.PlayGeneralClip(ToadSounds.instance.ToadTongue, 1.0f, null, 0.0f);


			if (OnTongueUsed != null)
	        {
				OnTongueUsed(bTapActivatedTongue);
	        }
		}
	}

	public void UpdateTongueDirection(Vector2 Direction)
	{
        fTargetAngle = -Vector2.Angle(Direction, new Vector2(1.0f, 0.0f)) *
                Mathf.Sign(Vector3.Cross(Direction, new Vector3(1.0f, 0.0f, 0.0f)).z);
	}

	public void BugNearby(Vector3 bugPos)
	{
		Vector2 Direction = bugPos - transform.position;
		float fToBugAngle = -Vector2.Angle(Direction, new Vector2(1.0f, 0.0f)) *
				Mathf.Sign(Vector3.Cross(Direction, new Vector3(1.0f, 0.0f, 0.0f)).z);

		// The last bug within m_AimAssistAngle degrees of the aim in a frame sets the assist,
		// which LateUpdate clears every frame.
		float fAngleDiff = Mathf.DeltaAngle(fTargetAngle, fToBugAngle);

		if (Mathf.Abs(fAngleDiff) < m_AimAssistAngle)
		{
			fAngleAimAssist = fAngleDiff;
		}
	}
	
	void LateUpdate()
	{
		if (GameManager.instance.IsGamePaused())
		{
			return;
		}

		if (bTongueActive)
		{
			// For the first 80% of the animation the tongue steers to the target with a smooth
			// time of one tenth of its length, then swings back to 0 with two tenths. With 12
			// sprites the length is 0.4 s, giving 0.04 s and 0.08 s.
			float fTotalTime = sprites.Length * fTongueFrameTime;
			float fT = fTime / fTotalTime;
			
			for (int i = 0; i < 1; ++i)
			{

				if (fT < 0.8f)
				{
					
					fCurAngle = Mathf.SmoothDampAngle(fCurAngle, fTargetAngle+fAngleAimAssist,
						ref fCurAngleVelocity, fTotalTime*0.1f);
						
				}
				else
				{
					fCurAngle = Mathf.SmoothDampAngle(fCurAngle, 0,
						ref fCurAngleVelocity, fTotalTime*0.2f);
				}
			}

			if (float.IsNaN(fCurAngle) || float.IsNaN(fCurAngleVelocity))
			{
				fCurAngleVelocity = fCurAngle = 0.0f;
			}

            float fCurScaleY = transform.parent.localScale.y;
            transform.parent.localScale = new Vector3(fCurScaleY, fCurScaleY, 1.0f);

			Vector3 eulerAngles = transform.parent.eulerAngles;
			eulerAngles.z = fCurAngle;

            // Past 110 or -100 degrees the parent is mirrored on x and turned 180 degrees, so the
            // tongue points the same way without showing upside down.
            if (fCurAngle > 110 || fCurAngle < -100)
			{
				eulerAngles.z -= 180.0f;
				transform.parent.localScale = new Vector3(-fCurScaleY, fCurScaleY, 1.0f);
			}
            else
            {
                transform.parent.localScale = new Vector3(fCurScaleY, fCurScaleY, 1.0f);
            }

            transform.parent.eulerAngles = eulerAngles;
		}

		fAngleAimAssist = 0.0f;
	}

	public void HideTongue()
	{
		if (bTongueActive)
		{
			m_Renderer.enabled = false;

			bTongueActive = false;
		}
	}
}
