/*
 * Turns raw touches, plus the mouse and space bar on devices without touch support, into per-frame
 * requests for the frog: a tongue swipe with a direction, jump charge start, keep, end or cancel,
 * and powerup activation. ProcessControls calls Controls_AnySwipeIsTongue, which first clears
 * every request flag. It then tracks each finger in a list of FingerHistory records keyed by
 * finger id and classifies each finger by how far it has moved from its start point and how long
 * it has been held. It also folds recent movement into averaged swipe vectors. The getters below
 * only read what the last call wrote, so callers must query them after ProcessControls has run in
 * the same frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToadController : MySingleton<ToadController>
{
    /// <summary>
    /// Length of each finger's ring buffer of positions, with one sample stored per processed
    /// frame. Half of it (15) is the look-back used for release swipes and for velocity.
    /// </summary>
    private const int FINGER_POS_HISTORY_LEN = 30;

    private void Awake()
    {
    }

    public bool IsAppleTVControllerClickDown()
    {

        return false;
    }

    public void ProcessControls()
    {

        Controls_AnySwipeIsTongue();
    }
    /// <summary>
    /// Common shape for a real touch or the mouse, so both go through the same per-finger code.
    /// </summary>
    public struct myTouch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        public int tapCount;
    };
    /// <summary>
    /// Touch rebuilt from the mouse and space bar on each call. Its id is set to int.MaxValue so it
    /// does not match a real touch id.
    /// </summary>
    myTouch mouseTouch = new myTouch();
    myTouch tempTouch = new myTouch();
    /// <summary>
    /// Per-finger tracking record. It is a struct, so a change made to a copy read from
    /// m_FingersHistoryList only takes effect once it is written back to the list, as the loop does
    /// after each edit. tongue, charge and poweup record what this press has already triggered, so
    /// the move handling does not trigger them again.
    /// </summary>
    public struct FingerHistory
    {
        public int fingerId;
        public Vector2 startPos;
        public float totalTime;
        public bool tongue;
        public bool charge;
        public bool poweup;
        public int history_idx;
        public Vector2[] posHistory;
    };
    /// <summary>
    /// Fingers being tracked. An entry is added on Began for an unknown id and removed on Ended or
    /// Canceled.
    /// </summary>
    List<FingerHistory> m_FingersHistoryList = new List<FingerHistory>();

    /// <summary>
    /// Screen rectangles, tested with m_UICamera, inside which a newly began touch is not tracked.
    /// </summary>
    public RectTransform m_RectTransformExcludeFromInput;
    public RectTransform m_RectTransformExcludeFromInput2;

    /// <summary>
    /// Swipe threshold in centimetres, converted to pixels with Screen.dpi. Example: 1 cm at 326
    /// dpi is 326 / 2.54, or about 128 pixels.
    /// </summary>
    public float m_SwipeMinimum_cm = 1.0f;
    /// <summary>
    /// A finger held below the swipe threshold for longer than this starts a charge or a powerup.
    /// </summary>
    public float m_ChargeStartSeconds = 0.2f;
    /// <summary>
    /// A finger must pass the swipe threshold within this time to fire the tongue. It is also the
    /// tap time limit for firing a powerup on release.
    /// </summary>
    public float m_SwipeMaximumTimeSeconds = 0.25f;
    /// <summary>
    /// Request flags, all cleared at the start of each call and read through the getters below.
    /// </summary>
    bool m_bActivatePowerup;
    bool m_bActivateTongue;
    bool m_bTapActivatedTongue;
    bool m_bStartCharge;
    bool m_bKeepCharge;
    bool m_bEndCharge;
    bool m_bCancelCharge;
    bool m_bNewSwipeDirection;
    /// <summary>
    /// Direction of the latest tongue or swipe update. Unlike the flags it is never cleared, so it
    /// keeps its last value.
    /// </summary>
    Vector2 m_vSwipeDirection;
    float m_LastTutorialTapTime; // prevent edge case isssue with multiple touch

    // checks really fast consecutive taps

    public void Controls_AnySwipeIsTongue()
    {
        bool bWalkthrough = false;
        Frog frog = Frog.instance;

        bool bButtonStay, bButtonDown, bButtonUp;

		// Without touch support, the mouse and space bar are read and handled as one extra finger.
		// On touch devices all three button flags stay false.
		bool bEditor = true;
		if( Input.touchSupported )
		{
			bEditor = false;
		}

		if (bWalkthrough)
        {
            bButtonStay = Input.GetButton("Fire") || Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0);
            bButtonDown = Input.GetButtonDown("Fire") || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0);
            bButtonUp = Input.GetButtonUp("Fire") || Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0);
        }
		else if (bEditor)
		{
			bButtonStay = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0);
			bButtonDown = Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0);
			bButtonUp = Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0);
        }
        else
        {
		    bButtonStay = bButtonDown = bButtonUp = false;
        }

        if (bWalkthrough)
        {
            if (bButtonStay == false && bButtonUp == false) m_bWaitForFingerUpToPlay = false;
            bEditor = true;
        }

        int iTouchCount;

        if (bEditor)
        {
            // One more slot than there are real touches; the last index is filled from mouseTouch.
            iTouchCount = Input.touchCount + 1;
        }
        else
        {
            iTouchCount = Input.touchCount;
        }

        mouseTouch.fingerId = int.MaxValue;
        mouseTouch.phase = TouchPhase.Moved; // default "on going" touch.
        // The phase comes from the button state: pressed this frame gives Began, held gives Moved,
        // and released or not held gives Ended. An idle mouse is therefore reported as Ended every
        // frame, which only has an effect while its id is in the tracked list.
        if (bButtonDown)
        {
            mouseTouch.phase = TouchPhase.Began;
        }
        if (bButtonUp || bButtonStay == false)
        {
            mouseTouch.phase = TouchPhase.Ended;
        }

        if (bButtonStay == false && bButtonDown == false && bButtonUp == false)
        {
            mouseTouch.phase = TouchPhase.Ended;
        }

        mouseTouch.position = Input.mousePosition;
        if (bWalkthrough) mouseTouch.position = new Vector2(Screen.width / 2, Screen.height / 2);

        m_bActivatePowerup = false;
        m_bActivateTongue = false;
        m_bTapActivatedTongue = false;
        m_bStartCharge = false;
        m_bKeepCharge = false;
        m_bEndCharge = false;
        m_bCancelCharge = false;
        m_bNewSwipeDirection = false;

        // The vectors are reset only when no finger is tracked. Otherwise m_AverageSwipe keeps
        // adding each frame's movement, so with one finger it sums that finger's movement since it
        // began.
        if (m_FingersHistoryList.Count == 0)
        {
            m_AverageSwipe = m_AverageSwipeBase = m_AverageSwipeLastVel = new Vector2(0, 0);
        }

        int numStayFingers = 0;

        m_bDuringSwipe = false;
        // Velocity is rebuilt from scratch on each call, unlike m_AverageSwipe.
        m_AverageSwipeLastVel = new Vector2(0, 0);

        for (int fingerIndex = 0; fingerIndex < iTouchCount; fingerIndex++)
        {
            tempTouch.fingerId = -1; // invalid
            tempTouch.phase = TouchPhase.Canceled;
            tempTouch.position = new Vector2(0, 0);
            tempTouch.tapCount = 0;

            bool isMouse = false;
            bool isDuringEditor = false;

            // The index equal to the real touch count is the extra mouse slot, which exists only
            // when iTouchCount was raised by one.
            if (fingerIndex == Input.touchCount)
            {
                tempTouch = mouseTouch;
                if (bWalkthrough)
                {
                    isMouse = true;
                }
            }
            else
            {
                Touch touch = Input.GetTouch(fingerIndex);

                tempTouch.fingerId = touch.fingerId;
                tempTouch.phase = touch.phase;
                tempTouch.position = touch.position;
                if (bWalkthrough)
                {
                    isDuringEditor = true;
                }
            }


            // Cache History
            float swipeMin = m_SwipeMinimum_cm / 2.54f;
            bool isKnownFinger = false;

            // Look for this finger id among the tracked records. A record is only added for an id
            // that is not already known.
            for (int cacheIndex = 0; cacheIndex < m_FingersHistoryList.Count; cacheIndex++)
            {
                FingerHistory fh = m_FingersHistoryList[cacheIndex];
                if (m_FingersHistoryList[cacheIndex].fingerId == tempTouch.fingerId)
                {
                    isKnownFinger = true;

                    // Advance the ring buffer first and then store the newest position, so
                    // history_idx always points at the latest sample.
                    fh.totalTime += Time.unscaledDeltaTime;
                    fh.history_idx += 1;
                    fh.history_idx %= FINGER_POS_HISTORY_LEN;
                    fh.posHistory[fh.history_idx] = tempTouch.position;
                    m_FingersHistoryList[cacheIndex] = fh;

                    // swipeMin is the threshold in inches, so multiplying it by dots per inch
                    // gives pixels.
                    float screenSwipeMin = Screen.dpi * swipeMin;
                    // Movement is measured from where the finger first touched, not from the
                    // previous frame.
                    Vector2 v2ScreenMovement = tempTouch.position - m_FingersHistoryList[cacheIndex].startPos;

                    if (bWalkthrough)
                    {
                        screenSwipeMin = 200; // so it recognizes a swipe
                        v2ScreenMovement.y *= 2;
                    }

                    switch (tempTouch.phase)
                    {
                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
                            // Release handling. While the game is paused, only the powerup demo
                            // pause reacts: a quick tap with an activatable powerup fires it and
                            // unpauses the game.
                            if (GameManager.instance.IsGamePaused())
                            {
                                if (GameManager.instance.GetPauseReason() == GameManager.PauseReason.TutorialPowerupDemo && fh.totalTime < m_SwipeMaximumTimeSeconds && frog.HasActivatablePowerup() && !isDuringEditor)
                                {
                                    m_bActivatePowerup = true;
                                    GameManager.instance.SetGamePause(false, GameManager.PauseReason.TutorialPowerupDemo);
                                }
                            }
                            else if (frog.IsCharging())
                            {
                                // Releasing a finger while the frog is charging always ends the
                                // charge.
                                m_bEndCharge = true;
                                // This is the slot written 15 samples before the newest. Example:
                                // with idx 3, (3 + 15) % 30 = 18. Slots not yet overwritten still
                                // hold startPos, so a short press compares against its start
                                // point.
                                int history_idx = ( fh.history_idx + FINGER_POS_HISTORY_LEN / 2 ) % FINGER_POS_HISTORY_LEN;
                                Vector2 v2HistoryScreenMovement = tempTouch.position - fh.posHistory[history_idx];
                                // If the finger moved past the threshold over those last 15
                                // samples, the release also fires the tongue in that direction.
                                if (v2HistoryScreenMovement.magnitude > screenSwipeMin)
                                {
                                    m_bActivateTongue = true;
                                    m_bTapActivatedTongue = false;
                                    m_vSwipeDirection = v2HistoryScreenMovement;
                                    m_bNewSwipeDirection = true;
                                }
                            }
                            else if (fh.tongue == false && fh.poweup == false && m_bWaitForFingerUpToPlay == false)
                            {
                                if (frog.IsStatic() && frog.m_CollidingPlatform != null)
                                {
                                    if (Tutorial.instance.m_ShowFirstTutorial == false || Tutorial.instance.m_ToadCanHop == true)
                                    {
                                        if (isDuringEditor == false)
                                        {

                                            // Start and end are set in the same call, so a tap is
                                            // reported as a zero-length charge.
                                            m_bStartCharge = true;
                                            m_bEndCharge = true;

                                            // At most one tutorial tap is counted per 0.05 s, so
                                            // several fingers released in the same frame add only
                                            // one.
                                            if (Time.time - m_LastTutorialTapTime > 0.05f)
                                            {
                                                ++Tutorial.instance.m_TutTapCounter;
                                                m_LastTutorialTapTime = Time.time;
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // When the frog is not resting on a platform, a quick tap uses
                                    // the powerup instead.
                                    if (fh.totalTime < m_SwipeMaximumTimeSeconds && frog.HasActivatablePowerup() && !isDuringEditor)
                                    {
                                        m_bActivatePowerup = true;
                                    }
                                }
                            }

                            // Released fingers still feed this frame's averages: last-frame
                            // movement goes into m_AverageSwipe and the 15-sample velocity into
                            // m_AverageSwipeLastVel.
                            int temp_history_idx_0 = (fh.history_idx + FINGER_POS_HISTORY_LEN - 1) % FINGER_POS_HISTORY_LEN;
                            m_AverageSwipe += fh.posHistory[fh.history_idx] - fh.posHistory[temp_history_idx_0];
                            int temp_history_idx_1 = (fh.history_idx + FINGER_POS_HISTORY_LEN / 2) % FINGER_POS_HISTORY_LEN;
                            // Dividing by deltaTime * 15 turns the 15-frame displacement into
                            // pixels per second, assuming a steady frame time. Example: 300 px
                            // over 15 frames at 1/60 s gives 300 / 0.25 = 1200 px/s.
                            m_AverageSwipeLastVel += ((fh.posHistory[fh.history_idx] - fh.posHistory[temp_history_idx_1]) / (Time.deltaTime * (float)FINGER_POS_HISTORY_LEN / 2.0f));
                            m_bDuringSwipe = true;

                            numStayFingers += 1;

                            // Removing an entry shifts the later entries down, so the index steps
                            // back to avoid skipping the next record.
                            m_FingersHistoryList.Remove(m_FingersHistoryList[cacheIndex]);
                            cacheIndex--;
                            break;
                        // A Began for an id that is already tracked changes nothing. New fingers
                        // are handled after this loop.
                        case TouchPhase.Began:
                            break;
                        case TouchPhase.Stationary:
                        case TouchPhase.Moved:

                            numStayFingers += 1;
                            int temp_history_idx_2 = (fh.history_idx + FINGER_POS_HISTORY_LEN - 1) % FINGER_POS_HISTORY_LEN;
                            m_AverageSwipe += fh.posHistory[fh.history_idx] - fh.posHistory[temp_history_idx_2];
                            int temp_history_idx_3 = (fh.history_idx + FINGER_POS_HISTORY_LEN / 2) % FINGER_POS_HISTORY_LEN;
                            m_AverageSwipeLastVel += ((fh.posHistory[fh.history_idx] - fh.posHistory[temp_history_idx_3]) / (Time.deltaTime * (float)FINGER_POS_HISTORY_LEN / 2.0f));
                            m_bDuringSwipe = true;


                            // Past the swipe threshold, the finger counts as a swipe.
                            if (v2ScreenMovement.magnitude > screenSwipeMin)
                            {
                                if (fh.tongue == false && fh.poweup == false)
                                {
                                    // finger is a tongue swipe
                                    if (fh.totalTime < m_SwipeMaximumTimeSeconds)
                                    {
                                        // A swipe that is fast enough cancels any charge in
                                        // progress and fires the tongue. Setting fh.tongue means
                                        // later frames of the same press only update the
                                        // direction.
                                        if (Frog.instance.IsCharging())
                                        {
                                            m_bCancelCharge = true;
                                        }

                                        if (isMouse == false)
                                        {

                                            m_vSwipeDirection = v2ScreenMovement;
                                            m_bActivateTongue = true;
                                            m_bTapActivatedTongue = false;
                                            fh.tongue = true;
                                            m_FingersHistoryList[cacheIndex] = fh;
                                        }
                                    }
                                }
                                else
                                {
                                    // A finger that has already fired the tongue or a powerup
                                    // keeps steering through the new-direction flag.
                                    m_vSwipeDirection = v2ScreenMovement;
                                    m_bNewSwipeDirection = true;
                                }

                                // A charging finger that drifts past the threshold keeps charging,
                                // unless this call cancelled the charge.
                                if (fh.charge && !m_bCancelCharge)
                                {
                                    m_bKeepCharge = true;
                                }
                            }
                            else
                            {
                                // finger is a charge swipe
                                if (fh.charge == false && fh.tongue == false && fh.poweup == false && fh.totalTime > m_ChargeStartSeconds && !Frog.instance.IsCharging() && fh.tongue == false)
                                {
                                    if (isDuringEditor == false)// tutorial walk through
                                    {
                                        // A finger held still past m_ChargeStartSeconds fires the
                                        // powerup if the frog is in the air or water, and starts a
                                        // jump charge if it is on the ground. Each happens once
                                        // per press, because the flag is stored back into the
                                        // record.
                                        if (frog.IsInJump() || frog.IsInWater())
                                        {
                                            // powerup mode and toad is in the air!
                                            if (frog.HasActivatablePowerup())
                                            {
                                                fh.poweup = true;
                                                m_FingersHistoryList[cacheIndex] = fh;
                                                m_bActivatePowerup = true;
                                            }
                                        }
                                        else
                                        {
                                            if (Tutorial.instance.m_ShowFirstTutorial == false || Tutorial.instance.m_ToadCanJump == true)
                                            {
                                                fh.charge = true;
                                                m_FingersHistoryList[cacheIndex] = fh;
                                                Frog.instance.m_PreLandingJumpChargeAllowed = true;
                                                m_bStartCharge = true;
                                            }
                                        }
                                    }
                                }
                                else if (fh.charge)
                                {
                                    // Later frames of the charging finger report keep-charge.
                                    m_bKeepCharge = true;
                                }
                            }

                            break;
                    } // switch phase


                } // if finger id match

            } // for [cached finger index]

            // A new finger is tracked only if it begins outside both exclude rects and the game is
            // not paused, or is paused for the swipe instruction or the powerup demo.
            if (isKnownFinger == false && tempTouch.phase == TouchPhase.Began)
            {
                // This is set even when the finger is rejected below.
                m_bDuringSwipe = true;

                FingerHistory fh;
                fh = new FingerHistory();

                bool fingerRejected = false;

                // exlude zones
                if (m_RectTransformExcludeFromInput != null)
                {
                    bool isInside = RectTransformUtility.RectangleContainsScreenPoint(m_RectTransformExcludeFromInput, tempTouch.position, m_UICamera);
                    if (isInside)
                    {
                        fingerRejected = true;
                    }
                }
                if (m_RectTransformExcludeFromInput2 != null)
                {
                    bool isInside = RectTransformUtility.RectangleContainsScreenPoint(m_RectTransformExcludeFromInput2, tempTouch.position, m_UICamera);
                    if (isInside)
                    {
                        fingerRejected = true;
                    }
                }
                if ( GameManager.instance.IsGamePaused() && GameManager.instance.GetPauseReason() != GameManager.PauseReason.SwipeInstruction && GameManager.instance.GetPauseReason() != GameManager.PauseReason.TutorialPowerupDemo )
                {
                    fingerRejected = true;
                }
                

                if (fingerRejected == false)
                {
                    fh.fingerId = tempTouch.fingerId;
                    fh.startPos = tempTouch.position;
                    fh.totalTime = 0;
                    fh.tongue = false;
                    fh.charge = false;
                    fh.poweup = false;
                    fh.history_idx = 0;
                    // Every slot starts at the start position, so look-backs during the first 30
                    // samples compare against it.
                    fh.posHistory = new Vector2[FINGER_POS_HISTORY_LEN];
                    for (int i = 0; i < FINGER_POS_HISTORY_LEN; i++)
                    {
                        fh.posHistory[i] = fh.startPos;
                    }

                    // new finger, to cache
                    m_FingersHistoryList.Add(fh);
                }
                else // tip : need to remove any tip upon tap somewhere else on the screen
                {
                    // A rejected touch during a tutorial tip pause tries to dismiss the tip.
                    if (GameManager.instance.GetPauseReason() == GameManager.PauseReason.TutorialTip)
                    {
                        BugTips.instance.TryUnPause();
                    }
                }
            }
        } // for [touch finger index]

        // Turn the per-finger sums into means. Example: two fingers at 1000 and 600 px/s give a
        // velocity of 800 px/s.
        if (m_bDuringSwipe && numStayFingers > 0)
        {
            float fFactor = 1.0f / numStayFingers;
            m_AverageSwipe *= fFactor;
            m_AverageSwipeBase *= fFactor;
            m_AverageSwipeLastVel *= fFactor;

        }
    }
    /// <summary>
    /// True when any finger was tracked, began or was released during the last call.
    /// </summary>
    bool m_bDuringSwipe;
    Vector2 m_AverageSwipe;
    Vector2 m_AverageSwipeBase;
    Vector2 m_AverageSwipeLastVel;

    public Camera m_UICamera;
    /// <summary>
    /// While this is true, a plain release neither starts a hop nor fires a powerup.
    /// </summary>
    bool m_bWaitForFingerUpToPlay;

    public bool IsDuringSwipe()
    {
        return m_bDuringSwipe;
    }

    public Vector2 GetAverageSwipe()
    {
        return m_AverageSwipe + m_AverageSwipeBase;
    }

    public Vector2 GetAverageSwipeVel()
    {
        return m_AverageSwipeLastVel;
    }

    public bool ActivatePowerup()
    {
        return m_bActivatePowerup;
    }
    /// <summary>
    /// The direction is returned whether or not the tongue fired; it is only fresh when the result
    /// is true.
    /// </summary>
    public bool ActivateTongue( out Vector2 vDirection, out bool bTapActivated )
    {
        bTapActivated = m_bTapActivatedTongue;
        vDirection = m_vSwipeDirection;
        return m_bActivateTongue;
    }
    public bool StartCharge()
    {
        return m_bStartCharge;
    }
    public bool KeepCharge()
    {
        return m_bKeepCharge;
    }
    public bool EndCharge()
    {
        return m_bEndCharge;
    }
    public bool CancelCharge()
    {
        return m_bCancelCharge;
    }
    public bool GetNewSwipeDirection(out Vector2 vDirection)
    {
        vDirection = m_vSwipeDirection;
        return m_bNewSwipeDirection;
    }
}
