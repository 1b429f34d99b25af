/*
 * Handles a platform's one-way collision with the main frog. Collision with the frog's collider is
 * ignored from spawn, turned on in Update once the falling frog comes down over the trigger, and
 * turned off again when the frog drops below it, passes to its left while moving, starts a big or
 * water jump, or is in water. Init must run after each spawn before Update does anything, and
 * OnDespawn restores state and re-arms Init so a reused object starts clean. Optional behaviours
 * build on this: scrolling by transform or spring anchor, clouds that sink under the frog,
 * breaking platforms that crack and scatter bits, and drowning platforms that fall and play a
 * fading sound loop.
 */
using UnityEngine;
using System.Collections;

public class Platform : MonoBehaviour {
  /// <summary>
  /// Values are explicit; a platform holds a set of them in m_Types, and NumPlatformTypes is a
  /// count marker rather than a real type.
  /// </summary>
  public enum PlatformType {
    Rock = 0,
    Lily = 1,
    Cloud = 2,
    FloatingRock = 3,
    Wooden = 4,
    Flower = 5,
    Mushroom = 6,
    Barrel = 7,
    Turtle = 8,
    Totem = 9,
    Birdhouse = 10,
    Boat = 11,
    TreeTrunk = 12,
    Leaf = 13,
    RedSpottedMushroom = 14,
    Branch = 15,
    Cave = 16,
    CavePlatform = 17,
    TutorialRock = 18,
    GoldenLily = 19,
    Log = 20,
    DistanceSign = 21,
    NumPlatformTypes = 22,
  }

  /// <summary>
  /// A platform can have several types, and IsOfType scans them in order; an empty array matches no
  /// type.
  /// </summary>
  public PlatformType[] m_Types;
  /// <summary>
  /// Captured in Awake and used as the raycast mask 1 &lt;&lt; layer, so the stand-on raycasts hit
  /// only objects on this platform's starting layer.
  /// </summary>
  private int OriginalCollisionLayerIndex;
  public bool FrogOverlapsTrigger;
  /// <summary>
  /// Set only when DisableCollision turns collision off. It blocks the re-enable check in the next
  /// Update pass, which clears it afterwards.
  /// </summary>
  private bool CollisionJustDisabled;
  public bool NeverDisableCollision;
  public bool MovingPlatform;
  public bool DrowningPlatform;
  public bool CloudPlatform;
  public bool BreakingPlatform;
  private Sprite m_OriginalSpriteBeforeBreak;
  public Sprite[] m_ArrayOfBreakingSprites;
  public GameObject[] m_ArrayOfBrokenBits;
  private Vector3[] m_ArrayOfBitStartLocalPositions;
  private Vector3[] m_ArrayOfBitVelocities;
  /// <summary>
  /// Seconds the frog has spent on the platform. Breaking platforms treat 0 as not started, and
  /// clouds use it to ramp up sinking.
  /// </summary>
  public float m_TimeOnPlatform;
  private bool m_Broken;
  private bool m_BrokenSplashPlayed;
  private AudioSource m_DrowningLoopSource;
  private Collider2D m_Collider;
  private Collider2D m_Trigger;
  private Transform m_Transform;
  private Rigidbody2D m_RigidBody2D;
  private SpringJoint2D m_LocationAnchorSpring;
  private Vector3 m_LocationAnchorStartPos;
  private bool m_AbleToStandOn;
  private bool m_FloatingPlatform;
  private ParallaxSprite m_ParallaxSprite;
  /// <summary>
  /// The ParallaxSprite's LayerOrderOffset. A positive value makes this a front platform, and 0
  /// skips the layer adjustment in Update.
  /// </summary>
  private int m_SpriteOffset;
  private Vector3 PreviousPosition;
  public float ScrollSpeed;
  private Poster m_Poster;
  private bool m_bDisabledCollisionWhenJumpedFromMe;
  /// <summary>
  /// float.MinValue means no contact yet; Update keeps the sprite's layer offset for 0.5 s after
  /// the last contact.
  /// </summary>
  private float LastTimeOfFrogColliding = float.MinValue;
  public bool CollisionEnabled = true;
  private Vector3 CurrentVelocity = Vector3.zero;
  /// <summary>
  /// The defaults put min above max, so OnSpawn rotates only when both are set with min &lt; max.
  /// </summary>
  public float m_RandomAngleMin = float.MaxValue;
  public float m_RandomAngleMax = float.MinValue;
  /// <summary>
  /// Update returns at once while this is true. Init clears it and OnDespawn sets it again.
  /// </summary>
  private bool m_bNeedsInit = true;

  /// <summary>
  /// A single buffer shared by every platform for RaycastNonAlloc. It holds up to 32 hits and is
  /// filled and read within one Update call.
  /// </summary>
  private static RaycastHit2D[] arrTempHits = new RaycastHit2D[32];

  private void Awake() {
    OriginalCollisionLayerIndex = gameObject.layer;
    // Every non-trigger collider is taken as the physics collider and every trigger as the
    // trigger; if there are several of a kind, the last one found wins.
    foreach (Collider2D col in GetComponents<Collider2D>()) {
      if (col.isTrigger) {
        m_Trigger = col;
      } else {
        m_Collider = col;
      }
    }

    m_ParallaxSprite = GetComponentInParent<ParallaxSprite>();
    if (m_ParallaxSprite == null) {
      m_ParallaxSprite = GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(gameObject);
    }
    if (m_ParallaxSprite != null) {
      m_SpriteOffset = m_ParallaxSprite.LayerOrderOffset;
    }

    if (m_Collider == null) {
      Debug.Log(name + " does not have a collider!");
    }
    if (m_Trigger == null) {
      Debug.Log(name + " does not have a trigger!");
    }

    m_RigidBody2D = GetComponent<Rigidbody2D>();
    m_Transform = transform;

    // Starting local positions are cached so OnDespawn and Init can put the bits back before they
    // are hidden.
    if (m_ArrayOfBrokenBits.Length > 0) {
      m_OriginalSpriteBeforeBreak = GetComponent<SpriteRenderer>().sprite;
      m_ArrayOfBitStartLocalPositions = new Vector3[m_ArrayOfBrokenBits.Length];
      for (int i = 0; i < m_ArrayOfBrokenBits.Length; i++) {
        m_ArrayOfBitStartLocalPositions[i] = m_ArrayOfBrokenBits[i].transform.localPosition;
      }
    }
  }

  public bool IsFrontPlatform() {
    return m_SpriteOffset > 0;
  }

  void OnSpawn() {
    if (DrowningPlatform) {
      transform.position = Vector3.zero;
    }
    if (m_RandomAngleMin < m_RandomAngleMax) {
      transform.eulerAngles = new Vector3(0, 0, Random.Range(m_RandomAngleMin, m_RandomAngleMax));
    }
    m_LocationAnchorSpring = null;
    // Collision starts off, so the frog can land only after Update's enable check passes.
    if (!NeverDisableCollision) {
      CollisionEnabled = false;
      Physics2D.IgnoreCollision(m_Collider, Frog.GetMainFrog().m_Collider2D, true);
    }
  }

  void OnDespawn() {
    FrogOverlapsTrigger = false;
    LastTimeOfFrogColliding = float.MinValue;

    // A spring with a connected body gets that body's local position back, as recorded in Init.
    SpringJoint2D spring = GetComponent<SpringJoint2D>();
    if (spring != null && spring.connectedBody != null) {
      spring.connectedBody.transform.localPosition = m_LocationAnchorStartPos;
    }

    if (m_ArrayOfBrokenBits != null && m_ArrayOfBrokenBits.Length > 0) {
      for (int i = 0; i < m_ArrayOfBrokenBits.Length; i++) {
        m_ArrayOfBrokenBits[i].transform.localPosition = m_ArrayOfBitStartLocalPositions[i];
        m_ArrayOfBrokenBits[i].transform.localEulerAngles = Vector3.zero;
        m_ArrayOfBitVelocities[i] = Vector3.zero;
        m_ArrayOfBrokenBits[i].SetActive(false);
      }
      GetComponent<SpriteRenderer>().enabled = true;
    }

    if (DrowningPlatform) {
      if (m_DrowningLoopSource != null) {
        StopCoroutine(PlayDrowningLoop());
        m_DrowningLoopSource.Stop();
      }
      // Stops a drowning platform from falling until OnTriggerEnter2D sets gravity to 1 again.
      m_RigidBody2D.gravityScale = 0;
    }

    m_LocationAnchorSpring = null;
    m_AbleToStandOn = false;
    m_bNeedsInit = true;

    if (m_ArrayOfBrokenBits != null && m_ArrayOfBrokenBits.Length > 0) {
      GetComponent<SpriteRenderer>().sprite = m_OriginalSpriteBeforeBreak;
      // Init may have cleared BreakingPlatform after its chance roll, so the flag is restored here
      // for the next Init to roll again.
      BreakingPlatform = true;
      m_Broken = false;
      m_BrokenSplashPlayed = false;
      m_TimeOnPlatform = 0;
    }
  }

  /// <summary>
  /// Outside play mode it calls Awake itself to fill the cached references. After that it does its
  /// work only once per spawn.
  /// </summary>
  public void Init() {
    if (Application.isPlaying == false) {
      Awake();
    }
    if (!m_bNeedsInit) {
      return;
    }
    m_bNeedsInit = false;

    // Floating rocks and clouds must pass a raycast check before collision is enabled for them.
    m_FloatingPlatform = IsOfType(PlatformType.FloatingRock);
    m_FloatingPlatform |= IsOfType(PlatformType.Cloud);
    PreviousPosition = m_Transform.position;
    CurrentVelocity = Vector3.zero;

    SpringJoint2D spring = GetComponent<SpringJoint2D>();
    // A spring with no connected body is a location anchor pinned to the current rigidbody
    // position, which scrolling and cloud sinking move later. A spring with a connected body
    // instead records that body's start position for OnDespawn.
    if (spring != null) {
      if (spring.connectedBody == null) {
        m_LocationAnchorSpring = spring;
        m_LocationAnchorSpring.connectedAnchor = GetComponent<Rigidbody2D>().position;
      } else {
        m_LocationAnchorStartPos = spring.connectedBody.transform.localPosition;
      }
    }

    // Only the first child that has a Poster is kept.
    for (int i = 0; i < m_Transform.childCount; i++) {
      Poster poster = m_Transform.GetChild(i).GetComponent<Poster>();
      if (poster != null) {
        m_Poster = poster;
        break;
      }
    }

    if (BreakingPlatform) {
      // The further the frog gets, the more likely platforms break
      float breakChance = Frog.instance.m_fGameProgress / 150f;
      if (m_ArrayOfBrokenBits == null || m_ArrayOfBrokenBits.Length == 0 || m_ArrayOfBreakingSprites == null || m_ArrayOfBreakingSprites.Length == 0) {
        Debug.LogError("Platform is breaking but not sprites / parts were provided!");
        return;
      }
      GetComponent<ParallaxSprite>().m_KillDistanceMultiplier = 1.5f;
      m_ArrayOfBitVelocities = new Vector3[m_ArrayOfBrokenBits.Length];
      for (int i = 0; i < m_ArrayOfBrokenBits.Length; i++) {
        m_ArrayOfBrokenBits[i].transform.localPosition = m_ArrayOfBitStartLocalPositions[i];
        m_ArrayOfBrokenBits[i].transform.localEulerAngles = Vector3.zero;
        m_ArrayOfBitVelocities[i] = Vector3.zero;
        m_ArrayOfBrokenBits[i].SetActive(false);
      }
      GetComponent<SpriteRenderer>().enabled = true;
      if (Random.value > breakChance) {
        BreakingPlatform = false;
      }
    } else if (DrowningPlatform) {
      m_DrowningLoopSource = GetComponent<AudioSource>();
    }
  }

  public Collider2D GetCollider2D() {
    return m_Collider;
  }

  public bool IsOfType(PlatformType type) {
    for (int i = 0; i < m_Types.Length; i++) {
      if (m_Types[i] == type) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// The timestamp keeps the front layer offset alive, and the poster is taken only while it is
  /// active and not yet taken.
  /// </summary>
  public void FrogIsCollidingWithYou() {
    LastTimeOfFrogColliding = Time.time;
    if (m_Poster != null && !m_Poster.m_bTaken && m_Poster.gameObject.activeSelf) {
      m_Poster.Take();
    }
  }

  /// <summary>
  /// Setting the overlap flag blocks Update's enable check while the frog is inside the trigger.
  /// </summary>
  void OnTriggerEnter2D(Collider2D col) {
    if (col.gameObject == Frog.GetMainFrog().gameObject) {
      FrogOverlapsTrigger = true;
      if (DrowningPlatform) {
        StartCoroutine(PlayDrowningLoop());
        m_RigidBody2D.gravityScale = 1;
      }
    }
  }

  /// <summary>
  /// Volume follows distance: 1 unit or less gives 1, 5 units gives 0.5, and 9 units or more gives
  /// 0, which ends the loop and stops the source.
  /// </summary>
  IEnumerator PlayDrowningLoop() {
    if (m_DrowningLoopSource != null) {
      m_DrowningLoopSource.volume = 1;
      m_DrowningLoopSource.Play();
      // fade out as the frog moves away
      while (m_DrowningLoopSource.volume >= Mathf.Epsilon) {
        float fDist = (Frog.instance.m_Transform.position - m_Transform.position).magnitude;
        fDist = Mathf.Clamp01((fDist - 1f) / 8f);
        m_DrowningLoopSource.volume = 1f - fDist;
        yield return null;
      }
      m_DrowningLoopSource.Stop();
    }
  }

  void OnTriggerExit2D(Collider2D col) {
    if (col.gameObject == Frog.GetMainFrog().gameObject) {
      FrogOverlapsTrigger = false;
    }
  }

  /// <summary>
  /// The platform advances one crack stage every 0.9 s. With 3 breaking sprites, it shows sprite 0
  /// at 0.9 s, sprite 1 at 1.8 s and sprite 2 at 2.7 s, then breaks at 3.6 s, when the stage
  /// exceeds the sprite count.
  /// </summary>
  private void HandleBreakingPlatform() {
    Frog frog = Frog.instance;
    if (!m_Broken) {
      if (m_TimeOnPlatform == 0) {
        // The timer starts only when the frog is grounded on this platform. Using deltaTime as the
        // first value makes it nonzero, and from then on it keeps counting even after the frog
        // leaves.
        if (!frog.IsInJump() && frog.m_CollidingPlatform == m_Transform) {
          m_TimeOnPlatform = Time.deltaTime;
        }
      } else if (m_TimeOnPlatform > 0) {
        int previousStage = Mathf.FloorToInt(m_TimeOnPlatform / 0.9f);
        m_TimeOnPlatform += Time.deltaTime;
        int stage = Mathf.FloorToInt(m_TimeOnPlatform / 0.9f);

        if (stage > m_ArrayOfBreakingSprites.Length) {
          m_Broken = true;
          DisableCollision();
          GetComponent<SpriteRenderer>().enabled = false;
          MusicManager.instance.PlayGeneralClip(ToadSounds.instance.FloatingPlatform_Break, 1f, m_Transform, 0f);
          if (Frog.instance.m_CollidingPlatform == m_Transform) {
            FrogCamera.instance.StartCamShake(0.25f, 0.15f);
          }

          // bits fly apart to the left, right and straight down
          for (int i = 0; i < m_ArrayOfBrokenBits.Length; i++) {
            m_ArrayOfBrokenBits[i].SetActive(true);
            // With 5 bits, indices 0 and 1 go left, 3 and 4 go right and 2 drops straight down.
            // With 4 bits, 0 and 1 go left, 2 goes down and 3 goes right.
            if (i < m_ArrayOfBrokenBits.Length / 2) {
              m_ArrayOfBitVelocities[i] = new Vector3(-1.5f, -1f, 0);
            } else if (i > m_ArrayOfBrokenBits.Length / 2) {
              m_ArrayOfBitVelocities[i] = new Vector3(1.5f, -1f, 0);
            } else {
              m_ArrayOfBitVelocities[i] = new Vector3(0, -1f, 0);
            }
          }
          Frog.instance.PlatformJustBroke(this);
        } else if (stage >= 1 && stage != previousStage) {
          MusicManager.instance.PlayGeneralClip(ToadSounds.instance.FloatingPlatform_Crack, 1f, m_Transform, 0f);
          FrogCamera.instance.StartCamShake(0.25f, 0.035f * stage);
          GetComponent<SpriteRenderer>().sprite = m_ArrayOfBreakingSprites[stage - 1];
        }
      }
    }

    if (m_Broken) {
      for (int i = 0; i < m_ArrayOfBrokenBits.Length; i++) {
        // The bits fall at twice Physics2D gravity.
        m_ArrayOfBitVelocities[i] += new Vector3(0, 2f, 0) * Physics2D.gravity.y * Time.deltaTime;

        Vector3 pos = m_ArrayOfBrokenBits[i].transform.position;
        pos += m_ArrayOfBitVelocities[i] * Time.deltaTime;
        m_ArrayOfBrokenBits[i].transform.position = pos;

        Vector3 eulers = m_ArrayOfBrokenBits[i].transform.localEulerAngles;
        // Spin follows horizontal speed: a bit moving at -1.5 turns 45 degrees per second one way,
        // and one moving at +1.5 turns the same amount the other way.
        eulers.z += m_ArrayOfBitVelocities[i].x * Time.deltaTime * -30f;
        m_ArrayOfBrokenBits[i].transform.localEulerAngles = eulers;

        // The splash plays once, when the first bit reaches world y -4.
        if (!m_BrokenSplashPlayed && pos.y <= -4f) {
          m_BrokenSplashPlayed = true;
          MusicManager.instance.PlayGeneralClip(ToadSounds.instance.FloatingPlatform_Splash, 1f, m_Transform, 0f);
        }
      }
    }
  }

  void Update() {
    if (m_bNeedsInit) {
      return;
    }
    if (GameManager.instance.IsGamePaused()) {
      return;
    }

    Frog frog = Frog.instance;

    // Enable collision when the falling frog is above the platform
    if (!CollisionEnabled && !m_Broken && !FrogOverlapsTrigger) {
      if (frog.GetVelocity().y < 0 && !CollisionJustDisabled) {
        if (frog.m_Collider2D.bounds.max.x >= m_Trigger.bounds.min.x
            && frog.m_Collider2D.bounds.min.x <= m_Trigger.bounds.max.x
            && frog.m_Collider2D.bounds.max.y >= m_Trigger.bounds.min.y
            && frog.m_Collider2D.bounds.min.y <= m_Trigger.bounds.max.y + 5f) {
          if (m_FloatingPlatform) {
            // The ray starts 5 units above the frog, offset by its width, and casts 10 units down.
            // A hit on this trigger more than 5 units away means the surface lies below the frog's
            // origin.
            int hitCount = Physics2D.RaycastNonAlloc((Vector2)frog.m_Transform.position + new Vector2(frog.GetWidth(), 5f), new Vector2(0, -10f), arrTempHits, 10f, 1 << OriginalCollisionLayerIndex);
            for (int i = 0; i < Mathf.Min(hitCount, arrTempHits.Length); i++) {
              RaycastHit2D hit = arrTempHits[i];
              if (hit.collider == m_Trigger && hit.distance > 5f) {
                EnableCollision();
                m_AbleToStandOn = true;
                m_Collider.sharedMaterial = GameManager.instance.m_StandOnPhysicsMaterial;
              }
            }
          } else {
            // Other platforms enable at once with the bounce material; the block below can upgrade
            // them to stand-on later.
            EnableCollision();
            m_AbleToStandOn = false;
            m_Collider.sharedMaterial = GameManager.instance.m_BounceFromPhysicsMaterial;
          }
        }
      }
    }
    CollisionJustDisabled = false;

    // A bouncing platform becomes stand-on once the same raycast finds its surface below the frog.
    if (CollisionEnabled && !m_AbleToStandOn) {
      if (frog.m_Collider2D.bounds.max.x >= m_Trigger.bounds.min.x
          && frog.m_Collider2D.bounds.min.x <= m_Trigger.bounds.max.x
          && frog.m_Collider2D.bounds.max.y >= m_Trigger.bounds.min.y
          && frog.m_Collider2D.bounds.min.y <= m_Trigger.bounds.max.y + 5f) {
        int hitCount = Physics2D.RaycastNonAlloc((Vector2)frog.m_Transform.position + new Vector2(frog.GetWidth(), 5f), new Vector2(0, -10f), arrTempHits, 10f, 1 << OriginalCollisionLayerIndex);
        for (int i = 0; i < Mathf.Min(hitCount, arrTempHits.Length); i++) {
          RaycastHit2D hit = arrTempHits[i];
          if (hit.collider == m_Trigger && hit.distance > 5f) {
            m_AbleToStandOn = true;
            m_Collider.sharedMaterial = GameManager.instance.m_StandOnPhysicsMaterial;
          }
        }
      }
    }

    // The layer offset stays while collision is on or within 0.5 s of the last contact; otherwise
    // it is reset to 0.
    if (m_SpriteOffset != 0) {
      if (CollisionEnabled) {
        m_ParallaxSprite.AdjustLayerOffset(m_SpriteOffset);
      } else if (Time.time > LastTimeOfFrogColliding + 0.5f) {
        m_ParallaxSprite.AdjustLayerOffset(0);
      } else {
        m_ParallaxSprite.AdjustLayerOffset(m_SpriteOffset);
      }
    }

    // Disable collision when the frog is below or jumping through the platform
    if (CollisionEnabled && !NeverDisableCollision) {
      // Order matters only for readability, since each branch just disables collision. A squared
      // speed above 0.5 is a speed of about 0.71 or more.
      if (frog.m_Collider2D.bounds.max.y < m_Trigger.bounds.min.y) {
        DisableCollision();
      } else if (frog.m_Collider2D.bounds.max.x < m_Trigger.bounds.min.x && frog.GetVelocity().sqrMagnitude > 0.5f) {
        DisableCollision();
      } else if (frog.GetVelocity().y > 0 && !frog.m_bPastJumpHighPoint && !DrowningPlatform && frog.m_bJumping
                 && (frog.m_bLastJumpIsBig || frog.IsInWater())) {
        DisableCollision();
      } else if (frog.IsInWater()) {
        DisableCollision();
      }
    }

    if (Mathf.Abs(ScrollSpeed) > Mathf.Epsilon) {
      Vector3 scrollOffset = new Vector3(ScrollSpeed * Time.deltaTime, 0, 0);
      // For a spring-anchored platform the anchor moves, and the spring pulls the body after it;
      // WakeUp makes a sleeping body respond. Otherwise the transform moves and the rigidbody is
      // given the matching velocity.
      if (m_LocationAnchorSpring != null) {
        m_LocationAnchorSpring.connectedAnchor += (Vector2)scrollOffset;
        m_RigidBody2D.WakeUp();
      } else {
        m_Transform.position += scrollOffset;
        m_RigidBody2D.velocity = new Vector2(ScrollSpeed, 0);
      }
    }

    // Clouds sink while the frog stands on them
    if (CloudPlatform && frog.m_CollidingPlatform == m_Transform) {
      m_TimeOnPlatform += Time.deltaTime;
      Vector2 anchor = m_LocationAnchorSpring.connectedAnchor;
      float sinkRate = Frog.instance.m_fGameProgress / 200f;
      // The sink rate is progress / 200. It ramps from 0 at 0.5 s on the platform to full at 1.5
      // s, so progress 100 sinks 0.5 units per second. This uses the location anchor spring.
      anchor.y -= sinkRate * Mathf.Clamp(m_TimeOnPlatform - 0.5f, 0, 1) * Time.deltaTime;
      m_LocationAnchorSpring.connectedAnchor = anchor;
    }

    if (BreakingPlatform) {
      // Processing continues after the frog leaves, once the timer has started or the platform has
      // broken, so cracking finishes and the bits keep falling.
      if (frog.m_CollidingPlatform == m_Transform || m_Broken || m_TimeOnPlatform > 0) {
        HandleBreakingPlatform();
      }
    }

    // Velocity comes from the position change over the frame: moving 0.1 units in 0.02 s gives 5
    // units per second.
    CurrentVelocity = (m_Transform.position - PreviousPosition) / Time.deltaTime;
    PreviousPosition = m_Transform.position;
  }

  /// <summary>
  /// Returns null unless Init found a spring with no connected body.
  /// </summary>
  public SpringJoint2D GetAnchorSpring() {
    return m_LocationAnchorSpring;
  }

  public Vector3 GetCurrentVelocity() {
    return CurrentVelocity;
  }

  public void FrogJumpedFromMe() {
    if (!DrowningPlatform) {
      if (Frog.instance.m_bLastJumpIsBig || Frog.instance.IsInWater()) {
        if (!NeverDisableCollision) {
          m_bDisabledCollisionWhenJumpedFromMe = true;
          DisableCollision();
        }
      }
    }
  }

  public void DisableCollision() {
    if (NeverDisableCollision) {
      return;
    }
    // CollisionJustDisabled is set only on a real on-to-off change, so repeated calls don't keep
    // blocking re-enabling.
    if (CollisionEnabled) {
      CollisionJustDisabled = true;
    }
    CollisionEnabled = false;
    Physics2D.IgnoreCollision(m_Collider, Frog.GetMainFrog().m_Collider2D, true);
  }

  /// <summary>
  /// Unlike DisableCollision, this does not check NeverDisableCollision.
  /// </summary>
  public void EnableCollision() {
    if (m_bDisabledCollisionWhenJumpedFromMe) {
      m_bDisabledCollisionWhenJumpedFromMe = false;
    }
    CollisionEnabled = true;
    Physics2D.IgnoreCollision(m_Collider, Frog.GetMainFrog().m_Collider2D, false);
  }
}
