/*
 * Puts a butterfly on a corner or edge of a platform's polygon colliders and keeps it pinned there
 * while it idles. It takes off when the frog comes within 2 units or when it falls below the
 * frog's death height. AttachToCollider needs m_ObjectToStandOn set first, as
 * BugGenerator.AddButterfly does. It stores a pose relative to the chosen collider's transform,
 * and ReAttach reapplies that pose every idle frame, so the butterfly follows a moving platform.
 * In flight, Update eases Velocity toward a TargetVel that is re-rolled at random times and moves
 * Pos with it; StayPut bends that target toward a fixed anchor.
 */
using UnityEngine;

public class ButterFly : MonoBehaviour
{
    public delegate void ButterflyScared();

    public static event ButterflyScared OnButterflyScared;
    /// <summary>
    /// Scratch buffer shared by every butterfly, created once with 256 slots and passed by ref to
    /// the collider lookup, so placement does not need a fresh array each call.
    /// </summary>
    private static PolygonCollider2D[] m_TempArrColliders = null;
    /// <summary>
    /// Added with the sign of the edge's vertical direction: a rising or flat edge gets -15 degrees
    /// and a falling edge gets +15.
    /// </summary>
    public float m_AngleOffset = -15f;
    public PolygonCollider2D m_AttachedToCollider;
    public Transform m_AttachedTransform;
    public CircleCollider2D m_BugCollider;
    public float BaseScale = 0.5f;
    private Animator m_Animator;
    public GameObject m_ObjectToStandOn;
    public bool m_Flying;
    /// <summary>
    /// Number of valid spots to pass over before settling, rolled as 0..24 per placement, so
    /// butterflies on the same platform tend to land on different spots.
    /// </summary>
    public int m_Skip;
    private Transform m_Transform;
    /// <summary>
    /// SmoothDamp's running rate of change for Velocity; it must persist between frames for the
    /// easing to stay smooth.
    /// </summary>
    private Vector3 Accel = new Vector3(0f, 0f, 0f);
    private Vector3 LocalDir;
    private Vector3 LocalPos;
    private Vector3 Pos;
    private float TimeToVelChange;
    private Vector3 TargetVel;
    private Vector3 Velocity = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Previous, current and next path vertices in the collider's local space, used while a spot is
    /// being tested.
    /// </summary>
    private Vector3 _P0;
    private Vector3 _P1;
    private Vector3 _P2;
    private bool m_bStayPut = false;
    private Vector3 m_vStayPlace;

    // Stay put (will become stationary about the placed point)
    public void StayPut(bool bStay = true)
    {
        if(bStay)
        {
            m_bStayPut = true;
            // The anchor is the current Pos, so call this after the butterfly has been placed; in
            // flight it then hovers within about 0.5 units of this point.
            m_vStayPlace = Pos;
        }
        else
        {
            m_bStayPut = false;
        }
    }
    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Transform = GetComponent<Transform>();
        // The parent must carry a CircleCollider2D, because Update moves that collider's offset to
        // follow this sprite.
        m_BugCollider = m_Transform.parent.GetComponent<CircleCollider2D>();
    }
    /// <summary>
    /// Pool despawn hook: puts the sprite back at its parent's origin, landed and at rest, so a
    /// respawned bug starts clean.
    /// </summary>
    void OnDespawn()
    {
        m_Transform.localPosition = new Vector3(0f, 0f, 0f);
        m_BugCollider.offset = new Vector2(0f, 0f);
        m_Flying = false;
        this.TargetVel = (this.Velocity = (this.Accel = (this.Pos = new Vector3(0f, 0f, 0f))));
        this.TimeToVelChange = 0f;
    }
    void RandomizeButterfly()
    {
        // The int overload of Random.Range excludes the top value, so this picks variant 0, 1 or 2
        // and then restarts at "New State".
        this.m_Animator.SetInteger("ButterflyType", Random.Range(0, 3));
        this.m_Animator.Play("New State");
    }
    /// <summary>
    /// Turns the stored local pose back into world space, so the sprite stays on its perch when the
    /// platform moves or rotates; it does nothing until a spot has been found.
    /// </summary>
    void ReAttach()
    {
        if (this.m_AttachedTransform == null)
        {
            return;
        }
        Vector3 position = this.m_AttachedTransform.TransformPoint(this.LocalPos);
        Vector3 right = this.m_AttachedTransform.TransformDirection(this.LocalDir);
        this.m_Transform.position = position;
        this.m_Transform.right = right;
    }
    /// <summary>
    /// Sets the flight position and the transform together and zeroes both velocities, so any
    /// flight starts from rest at pos.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        this.Pos = pos;
        this.m_Transform.position = pos;
        this.Velocity = new Vector3(0f, 0f, 0f);
        this.TargetVel = this.Velocity;
    }
    /// <summary>
    /// Visits the colliders in turn for up to 500 passes, skipping any whose OptionalElement
    /// reports it removed, and walks the first path of each. At each vertex a coin flip tests
    /// either the corner or the following edge. Each valid spot uses up one skip, and the first
    /// valid spot with no skips left is taken. With no colliders the loop never runs, nothing is
    /// placed and nothing is logged.
    /// </summary>
    public void AttachToCollider()
    {
        this.m_Skip = Random.Range(0, 25);
        int skipCount = this.m_Skip;
        if (ButterFly.m_TempArrColliders == null)
        {
            ButterFly.m_TempArrColliders = new PolygonCollider2D[256];
        }
        int numColliders = GameManager.GetComponentsInChildren_NoAlloc<PolygonCollider2D>(this.m_ObjectToStandOn, ref ButterFly.m_TempArrColliders);
        int colliderIndex = 0;
        int attempts = 0;
        while (attempts < 500 && numColliders > 0)
        {
            attempts++;
            if (attempts == 100)
            {
                Debug.LogError("WOW - too many attempts to place butterfly on " + this.m_ObjectToStandOn.name);
            }
            PolygonCollider2D polyCollider = ButterFly.m_TempArrColliders[colliderIndex];
            // Wraps round, so with 3 colliders the visits go 0, 1, 2, 0, 1 and so on.
            colliderIndex = (colliderIndex + 1) % numColliders;
            OptionalElement optional = polyCollider.GetComponent<OptionalElement>();
            if (optional == null || !optional.isRemoved())
            {
                Vector2[] path = polyCollider.GetPath(0);
                for (int i = 0; i < path.Length; i++)
                {
                    if (Random.value > 0.5f)
                    {
                        // Sit on a corner
                        this._P0 = path[(i - 1 + path.Length) % path.Length];
                        this._P1 = path[i];
                        this._P2 = path[(i + 1) % path.Length];
                        Vector3 prevPoint = polyCollider.transform.TransformPoint(this._P0);
                        Vector3 point = polyCollider.transform.TransformPoint(this._P1);
                        Vector3 nextPoint = polyCollider.transform.TransformPoint(this._P2);
                        Vector3 inDir = (point - prevPoint).normalized;
                        Vector3 outDir = (nextPoint - point).normalized;
                        // A positive cross z means the path turns left at this vertex, and dot
                        // below 0.9 means a turn of more than about 26 degrees. For example, prev
                        // (1,0), point (0,0), next (0,-1) gives inDir (-1,0), outDir (0,-1), cross
                        // 1 and dot 0. The chord from prev to next is (-1,-1), which points left,
                        // so the spot passes.
                        float turn = Vector3.Cross(inDir, outDir).z;
                        float dot = Vector3.Dot(inDir, outDir);
                        Vector3 edgeDir = (nextPoint - prevPoint).normalized;
                        if (turn > 0.01f && dot < 0.9f && edgeDir.x < 0f)
                        {
                            if (skipCount == 0)
                            {
                                Vector3 refDir;
                                if (edgeDir.y < 0f)
                                {
                                    // Negative x scale mirrors the sprite so it faces along a
                                    // falling edge.
                                    this.m_Transform.localScale = new Vector3(-this.BaseScale, this.BaseScale, 0f);
                                    refDir = new Vector3(-1f, -1f, 0f).normalized;
                                }
                                else
                                {
                                    this.m_Transform.localScale = new Vector3(this.BaseScale, this.BaseScale, 0f);
                                    refDir = new Vector3(-1f, 1f, 0f).normalized;
                                }
                                // Vector3.Angle is unsigned (0 to 180), so a negative cross flips
                                // it into a full 0 to 360 turn. For example, edgeDir equal to
                                // refDir (-1,-1)/sqrt2 gives 0, and the falling edge then adds
                                // +15, giving 15 degrees.
                                float angle = Vector3.Angle(refDir, edgeDir);
                                if (Vector3.Cross(refDir, edgeDir).z < 0f)
                                {
                                    angle = 360f - angle;
                                }
                                angle += this.m_AngleOffset * Mathf.Sign(edgeDir.y);
                                this.m_Transform.position = point;
                                this.m_Transform.localEulerAngles = new Vector3(0f, 0f, angle);
                                this.m_AttachedToCollider = polyCollider;
                                this.m_AttachedTransform = polyCollider.transform;
                                // Stores the pose in the collider's local space so that ReAttach
                                // can follow the platform.
                                this.LocalPos = this.m_AttachedTransform.InverseTransformPoint(this.m_Transform.position);
                                this.LocalDir = this.m_AttachedTransform.InverseTransformDirection(this.m_Transform.right);
                                this.RandomizeButterfly();
                                this.ReAttach();
                                return;
                            }
                            skipCount--;
                        }
                    }
                    else
                    {
                        // Sit somewhere along an edge
                        this._P0 = path[(i - 1 + path.Length) % path.Length];
                        this._P1 = path[i];
                        this._P2 = path[(i + 1) % path.Length];
                        Vector3 edgeStart = polyCollider.transform.TransformPoint(this._P1);
                        Vector3 edgeEnd = polyCollider.transform.TransformPoint(this._P2);
                        Vector3 edge = edgeEnd - edgeStart;
                        // Lands between 20% and 80% of the way from P1 to P2, away from the
                        // corners.
                        Vector3 placePos = edgeStart + edge * Random.Range(0.2f, 0.8f);
                        Vector3 edgeDir = edge.normalized;
                        // The edge must be longer than 0.05, run leftward, and have the landing
                        // point no lower than 0.2 below the death height. For example, an edge
                        // from (2,0) to (0,0) has length 2 and direction (-1,0), so it passes.
                        if (edge.magnitude > 0.05f && edgeDir.x < 0f && placePos.y > Frog.instance.m_fDeathY - 0.2f)
                        {
                            if (skipCount == 0)
                            {
                                Vector3 refDir;
                                if (edgeDir.y < 0f)
                                {
                                    this.m_Transform.localScale = new Vector3(-this.BaseScale, this.BaseScale, 0f);
                                    refDir = new Vector3(-1f, -1f, 0f).normalized;
                                }
                                else
                                {
                                    this.m_Transform.localScale = new Vector3(this.BaseScale, this.BaseScale, 0f);
                                    refDir = new Vector3(-1f, 1f, 0f).normalized;
                                }
                                float angle = Vector3.Angle(refDir, edgeDir);
                                if (Vector3.Cross(refDir, edgeDir).z < 0f)
                                {
                                    angle = 360f - angle;
                                }
                                angle += this.m_AngleOffset * Mathf.Sign(edgeDir.y);
                                this.m_Transform.position = placePos;
                                this.m_Transform.localEulerAngles = new Vector3(0f, 0f, angle);
                                this.m_AttachedTransform = polyCollider.transform;
                                this.LocalPos = this.m_AttachedTransform.InverseTransformPoint(this.m_Transform.position);
                                this.LocalDir = this.m_AttachedTransform.InverseTransformDirection(this.m_Transform.right);
                                this.RandomizeButterfly();
                                this.ReAttach();
                                return;
                            }
                            skipCount--;
                        }
                    }
                }
            }
        }
        // Hit only when all 500 passes ran without placing, because every successful placement
        // returns early.
        if (attempts == 500)
        {
            Debug.LogError("WOW - too many attempts to place butterfly on " + this.m_ObjectToStandOn.name);
        }
    }
    void Update()
    {
        if (!this.m_Flying)
        {
            this.ReAttach();
            this.TimeToVelChange -= Time.deltaTime;
            // Re-rolls the idle animation speed (0.4 to 2) after speed*8 seconds; for example,
            // speed 1.5 holds for 12 seconds.
            if (this.TimeToVelChange < 0f)
            {
                this.m_Animator.speed = Random.Range(0.4f, 2f);
                this.TimeToVelChange = this.m_Animator.speed * 8f;
            }
            // Take off when the frog is within 2 units or the perch has dropped below the death
            // height.
            if ((Frog.instance.m_Transform.position - this.m_Transform.position).magnitude < 2f || this.m_Transform.position.y < Frog.instance.m_fDeathY)
            {
                this.m_Flying = true;
                this.TimeToVelChange = 0.5f;
                // x from -2 to 2 and y from 0.25 to 0.5, normalised and then scaled by 2 to 3, so
                // flight is mostly sideways with a slight climb. For example, (2, 0.5) becomes
                // about (0.97, 0.24), and times 2.5 that is (2.43, 0.61).
                this.TargetVel = new Vector3(Random.Range(-2f, 2f), Random.Range(0.25f, 0.5f), 0f);
                this.TargetVel.Normalize();
                this.TargetVel *= Random.Range(2f, 3f);
                this.m_Animator.speed = 2f;
                // A 2 units/s upward burst at takeoff, which SmoothDamp then eases toward
                // TargetVel.
                this.Velocity = new Vector3(0f, 2f, 0f);
                GetComponent<Animator>().SetBool("Fly", true);
                // Flight moves Pos directly, so it must start from where the perched sprite
                // actually is.
                this.Pos = this.m_Transform.position;
                // Sound effect
                if(OnButterflyScared!=null)
                {
                    // The scare sound fires only for take-offs above the death height, so falling
                    // with a platform stays silent.
                    if(this.m_Transform.position.y > Frog.instance.m_fDeathY)
                    {
                        OnButterflyScared();
                    }
                }
            }
        }
        else
        {
            this.TimeToVelChange -= Time.deltaTime;
            if (this.TimeToVelChange < 0f)
            {
                this.TimeToVelChange = Random.Range(0.5f, 1.5f);
                this.TargetVel = new Vector3(Random.Range(-2f, 2f), Random.Range(0.25f, 0.5f), 0f);
                this.TargetVel.Normalize();
                this.TargetVel *= Random.Range(2f, 3f);
                this.m_Animator.speed = Random.Range(0.5f, 2f);
                // The anchor overrides the random heading: the butterfly aims at a random point
                // 0.5 units from the anchor at 1 to 2 units/s.
                if (this.m_bStayPut)
                {
                    float angle = Random.Range(0f, Mathf.PI * 2.0f);
                    Vector3 target = this.m_vStayPlace + (new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f) * 0.5f);
                    this.TargetVel = (target - this.Pos).normalized * Random.Range(1f, 2f);
                }
            }
            this.Velocity = Vector3.SmoothDamp(this.Velocity, this.TargetVel, ref this.Accel, 1f);
            // The fraction through the current animation loop sets the speed. Early in a wingbeat
            // the scale is near speed+0.5 and late in it near 0.5, so the motion pulses; for
            // example, speed 2 a quarter of the way through gives 0.75*2+0.5 = 2.
            float speedScale = (1f - this.m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f) * this.m_Animator.speed + 0.5f;
            this.Pos += this.Velocity * Time.deltaTime * speedScale;
            this.m_Transform.position = this.Pos;
            // Faces the way it travels and tilts 20 degrees per unit of x speed. At Velocity.x 1
            // the tilt is -20 degrees; at Velocity.x -1 it is -20+25 = 5 degrees.
            if (this.Velocity.x > 0f)
            {
                this.m_Transform.localScale = new Vector3(-this.BaseScale, this.BaseScale, 0f);
                this.m_Transform.localEulerAngles = new Vector3(0f, 0f, -this.Velocity.x * 20f);
            }
            else
            {
                this.m_Transform.localScale = new Vector3(this.BaseScale, this.BaseScale, 0f);
                this.m_Transform.localEulerAngles = new Vector3(0f, 0f, this.Velocity.x * 20f + 25f);
            }
        }
        // Keeps the parent's hit circle on the moving sprite.
        this.m_BugCollider.offset = this.m_Transform.localPosition;
    }
}
