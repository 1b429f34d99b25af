/*
 * Runs one wing-flap cycle per Flap call. The frame counter starts at 6, advances at WingsFPS
 * while wings are shown, wraps at the front-wing array length, and stops on returning to 6.
 */
using UnityEngine;

public class Wings : MonoBehaviour
{
    public Sprite[] FrontWingArray;
    public Sprite[] BackWingArray;

    public Sprite[] FrontWingArrayDark;
    public Sprite[] BackWingArrayDark;

    public Sprite WingsIdleSprite;
    public Sprite WingsIdleSpriteDark;

	public GameObject BackWing;
	public GameObject FrontWing;
    public bool DayTime = true;

    public Vector3[] WingLocationArray;

    private bool FlappingWings;
    private int CurFrame = 0;
    private int StartFrame = 6;
    public float WingsFPS = 30.0f;
    private float FrameTime;

	private bool WingsEnabled;

	// Use this for initialization
	void Start ()
	{
		BackWing.GetComponent<SpriteRenderer>().enabled = false;
		FrontWing.GetComponent<SpriteRenderer>().enabled = false;
	}

	public void ShowWings(bool bShow = true)
	{
		WingsEnabled = bShow;
	}

	public bool IsFlapping()
	{
		return FlappingWings;
	}

	public bool Flap()
	{
		// Returns false without restarting when a flap is already running.
		if (!FlappingWings)
		{
			MusicManager.instance.PlayGeneralClip(ToadSounds.instance.WingFlaps, 1.0f, null, 0.0f);
			FlappingWings = true;
			CurFrame = StartFrame;

			return true;
		}
		return false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (FlappingWings && WingsEnabled)
		{
			FrameTime += Time.deltaTime;

			// Advances at most one frame per Update, so with 12 frames at 30 per second a flap
			// lasts 0.4 s.
			if (FrameTime >= 1.0f / WingsFPS - Mathf.Epsilon)
			{
				FrameTime -= 1.0f / WingsFPS;

				CurFrame++;
				if (CurFrame >= FrontWingArray.Length)
				{
					CurFrame -= FrontWingArray.Length;
				}
				if (CurFrame == StartFrame)
				{
					FlappingWings = false;
				}
			}
		}
	}
}
