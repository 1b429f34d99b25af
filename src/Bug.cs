/*
 * Runs one pooled bug: it picks a variant, flies it around a base point, lets the frog's tongue
 * catch it, and despawns it. Awake caches the frog, mutes every particle emitter, hides the
 * variant children and subscribes to Frog.OnSceneReset. A spawner calls AssignRandomFly, which
 * sets m_bInitialized, and SetLocation; until then Update, LateUpdate and the particle and tongue
 * helpers all return early. Each frame Update drives particles and movement, then LateUpdate tests
 * tongue contact, pins a grabbed bug to the tongue hot spot, and once the tongue retracts marks it
 * dead, feeds the frog and raises OnBugEaten. SceneReset returns the object to LeanPool, and
 * OnDespawn clears grab and stay-put state for reuse.
 */
using UnityEngine;

public class Bug : MonoBehaviour
{
	/// <summary>
	/// The numeric values are cast to int to index ToadSounds.instance.BugEatenPerType when the bug
	/// is eaten, so reordering them changes which sound plays.
	/// </summary>
	public enum FlyType
	{
		Fly = 0,
		LadyBug = 1,
		FireFly = 2,
		DragonFly = 3,
		ButterFly = 4,
		GoldenFly = 5,
		Fish = 6,
		NumFlyTypes
	};

	//	Default to day time.
	public bool DayTime = true;

	/// <summary>
	/// Chosen in AssignRandomFly; decides which child is shown, which emitters run and which
	/// movement branch Update takes.
	/// </summary>
	FlyType m_Type = FlyType.Fly;
	public GameObject m_FireFly;
	public GameObject m_DragonFly;
	public GameObject m_ButterFly;
	public GameObject m_Fly;
	public GameObject m_Bug;
	public GameObject m_GoldenFly;
	public GameObject m_Fish;
	public GameObject m_CurrentBugObject;
	public float SpriteFPS = 60.0f;
	private SpriteRenderer m_Sprite;
	private Sprite[] m_arrSprites;
	/// <summary>
	/// World units per second moved in the last frame; set from velocity times boost in Update,
	/// from pinned displacement while grabbed, and zeroed on death. The firefly dash pattern reads
	/// it.
	/// </summary>
	private float LastActualVelocity;

	//	What are we following, some of the time
	public Transform target;
	public float followRate = 1.0f;

	//	Velocity
	private Vector3 currentVelocity = new Vector3( 1.5f, 0.0f, 0.0f );

	//	This is where the mean doesn't cross the X axis
	Vector3 BaseLocation;
	/// <summary>
	/// Fish motion: x is leftward speed in 0.75..1.25, y the bob frequency in 1..14, z the bob
	/// amplitude in 0.5..1.5.
	/// </summary>
	Vector3 FishParams = new Vector3();

	//	So we don't turn TOO much
	float TurnDuration;
	/// <summary>
	/// The angular velocity (degrees per second) the current turn aims for; curAngularVelocity
	/// eases toward it.
	/// </summary>
	float TurnAngularVelocity;
	float curAngularVelocity;
	public float AngleOffset;

	//	Cache off our frog.
	Frog MainFrog;

	//	Tongue logic
	private bool bGrabbedByTongue = false;
	private bool bDead = false;
	/// <summary>
	/// Time.time at the moment of eating; Update despawns the bug 5 seconds later.
	/// </summary>
	private float fDeathTime;

	public ParticleSystem m_HeartParticles;
	public ParticleSystem m_UWHeartParticles;
	public ParticleSystem m_DashedLineParticles;
	public ParticleSystem m_WingsParticles;
	public ParticleSystem m_BubbleParticles;
   
	//	Particle system stuff
	float m_DashDistance;

	//	Butterfly crap
	bool m_bStayPut = false;
	Vector3 m_vStayPlace;

	/// <summary>
	/// One shared zero-rate curve, assigned wherever an emitter must stop emitting.
	/// </summary>
	ParticleSystem.MinMaxCurve m_EmissionZero = new ParticleSystem.MinMaxCurve(0.0f);

	void Awake()
    {
		MainFrog = Frog.instance;
		target = MainFrog.m_Transform;
		m_Sprite = GetComponent<SpriteRenderer>();

		// Each emitter goes on the Elements layer 10 orders below the bug's own renderer, so its
		// particles draw behind the bug.
		m_DashedLineParticles.GetComponent<Renderer>().sortingLayerName = "Elements";
		m_DashedLineParticles.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder - 10;
        // EmissionModule is a struct handle onto the particle system, so setting rate on this copy
        // takes effect; it is re-fetched for each system.
        m_CacheEmissionModule = m_DashedLineParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;
		m_DashDistance = 0.32f;

		m_HeartParticles.GetComponent<Renderer>().sortingLayerName = "Elements";
		m_HeartParticles.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder - 10;
        m_CacheEmissionModule = m_HeartParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;

		m_UWHeartParticles.GetComponent<Renderer>().sortingLayerName = "Elements";
		m_UWHeartParticles.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder - 10;
        m_CacheEmissionModule = m_UWHeartParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;

		m_WingsParticles.GetComponent<Renderer>().sortingLayerName = "Elements";
		m_WingsParticles.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder - 10;
        m_CacheEmissionModule = m_WingsParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;

		m_BubbleParticles.GetComponent<Renderer>().sortingLayerName = "Elements";
		m_BubbleParticles.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder - 10;
        m_CacheEmissionModule = m_BubbleParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;

		//	Speed up some of the animations 'cuz we can.  These bug animations are all way too long and at 24fps.
		m_DragonFly.GetComponent<Animation>()[ "DragonflyAnim" ].speed = 6;
		m_FireFly.GetComponent<Animation>()[ "FireflyAnim" ].speed = 4;
		m_Fly.GetComponent<Animation>()[ "FlyAnim" ].speed = 8;
		m_GoldenFly.GetComponent<Animation>()[ "FlyAnim" ].speed = 8;
		m_Bug.GetComponent<Animation>()[ "BugAnim" ].speed = 8;

		m_DragonFly.GetComponent<Animation>()[ "DragonflyAnim" ].wrapMode = WrapMode.Loop;
		m_FireFly.GetComponent<Animation>()[ "FireflyAnim" ].wrapMode = WrapMode.Loop;
		m_Fly.GetComponent<Animation>()[ "FlyAnim" ].wrapMode = WrapMode.Loop;
		m_GoldenFly.GetComponent<Animation>()[ "FlyAnim" ].wrapMode = WrapMode.Loop;
		m_Bug.GetComponent<Animation>()[ "BugAnim" ].wrapMode = WrapMode.Loop;

		//	These guys make up one bug.	There are several kinds of bugs so only one should be active at a time.
		m_Sprite.enabled = false;

		m_DragonFly.gameObject.SetActive( false );
		m_FireFly.gameObject.SetActive( false );
		m_Fly.gameObject.SetActive( false );
		m_Bug.gameObject.SetActive( false );
		m_ButterFly.gameObject.SetActive( false );
		m_Fish.gameObject.SetActive( false );

		// Static event, so every pooled instance stays subscribed while idle; SceneReset's
		// m_bInitialized check makes idle ones ignore it.
		Frog.OnSceneReset += SceneReset;
	}

	//	Whoever is in charge of bugs will need to tell us what our start location is.  But after that we're set.
	public void SetLocation( Vector3 _BaseLocation, Vector3 StartOffset )
	{
		BaseLocation = _BaseLocation;
		transform.position = BaseLocation + StartOffset;
	}

	public FlyType GetFlyType()
    {
		return m_Type;
    }
	
	/// <summary>
	/// Clearing m_bInitialized before despawning makes this run once per spawn and halts Update and
	/// LateUpdate at once. Update also calls it for off-screen and eaten bugs.
	/// </summary>
	public void SceneReset()
    {
		if (m_bInitialized)
        {
			m_bInitialized = false;
			Lean.LeanPool.Despawn( gameObject, 0.0f );
		}
	}

	/// <summary>
	/// Pool despawn hook: resets grab and stay-put state so a reused instance starts free; bDead is
	/// reset by AssignRandomFly instead.
	/// </summary>
	void OnDespawn()
    {
		StayPut( false );
		m_bInitialized = false;
		bGrabbedByTongue = false;
    }

	public delegate void BugEaten( FlyType type );
	public static event BugEaten OnBugEaten;

	/// <summary>
	/// Records the current position as a hover anchor; Update then steers toward it with a 0.02
	/// radius and 50000 pull instead of 2 and 1500. A butterfly moves its own child, so the request
	/// is forwarded to its ButterFly component.
	/// </summary>
	public void StayPut( bool bStay = true )
    {
		if ( bStay )
        {
			m_bStayPut = true;
			m_vStayPlace = transform.position;
		} else
        {
			m_bStayPut = false;
		}

		//	Need to TELL the butterfly to stay put
		if ( m_Type == FlyType.ButterFly )
        {
			m_ButterFly.GetComponent<ButterFly>().StayPut( bStay );
		}
	}

	//	Somebody needs to be in charge of figuring out what kind of bug is flying by.
	bool m_bInitialized;
	ParticleSystem.EmissionModule m_CacheEmissionModule;
	int numOptions;
	/// <summary>
	/// Fixed four slots; the override writes only slot 0 and sets numOptions to 1 so just that type
	/// can be drawn.
	/// </summary>
	FlyType[] arrOptions = new FlyType[4];

	/// <summary>
	/// Picks and shows one bug type and resets particles; puts the bug 5 units past the right
	/// screen edge, at the target's height. Always returns true.
	/// </summary>
	public bool AssignRandomFly( bool bOverrideFlyType = false, FlyType type = FlyType.DragonFly )
    {
		//	Just extra initial stuff to do when we first spawn for the first time
		m_bInitialized = true;

		// The integer Random.Range excludes its upper bound, so indices 0..numOptions-1 are drawn.
		numOptions = 4;
		arrOptions[0] = FlyType.LadyBug;
		arrOptions[1] = FlyType.DragonFly;
		arrOptions[2] = FlyType.FireFly;
		arrOptions[3] = FlyType.Fly;
		if ( bOverrideFlyType )
        {
			numOptions = 1;
			arrOptions[0] = type;
		}

		bDead = false;

        m_CacheEmissionModule = m_DashedLineParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;
        m_CacheEmissionModule = m_HeartParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;
        m_CacheEmissionModule = m_UWHeartParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;
        m_CacheEmissionModule = m_WingsParticles.emission;
        m_CacheEmissionModule.rate = m_EmissionZero;
		m_DashDistance = 0.32f;
        
		// Camera x plus half the view width (orthographicSize times aspect) is the right edge; the
		// bug starts 5 units past it at the target's height. Camera x 0, size 5, aspect 1.6 gives
		// x = 13.
		float fCamX = FrogCamera.instance.m_Transform.position.x;
		float fCamRight = fCamX + (FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect);
		transform.position = new Vector3( fCamRight + 5.0f, target.position.y, target.position.z );
		
		m_Bug.gameObject.SetActive( false );
		m_FireFly.gameObject.SetActive( false );
		m_Fly.gameObject.SetActive( false );
		m_DragonFly.gameObject.SetActive( false );
		m_ButterFly.gameObject.SetActive( false );
		m_GoldenFly.gameObject.SetActive( false );
		m_Fish.gameObject.SetActive( false );
		m_Type = arrOptions[ UnityEngine.Random.Range( 0, numOptions ) ];
		// Past progress 35 a plain Fly may turn golden. Base chance 0.15 drops to 0.05 if
		// m_EnterGoldenBugThisGo is set, then divides by (golden count + 1): with 2 golden
		// already, 0.05 becomes about 0.0167. Each golden raises the count and lowers the next
		// chance.
		if ( m_Type == FlyType.Fly && Frog.instance.m_fGameProgress > 35.0f )
        {
			float fGoldenChance = 0.15f;
			if ( Frog.instance.m_EnterGoldenBugThisGo )
            {
				fGoldenChance /= 3.0f;
			}
			if ( Frog.instance.m_HadGoldenBugThisGo > 0 )
            {
				fGoldenChance /= (float)( Frog.instance.m_HadGoldenBugThisGo + 1 );
			}
			if ( UnityEngine.Random.value < fGoldenChance )
            {
				m_Type = FlyType.GoldenFly;
				Frog.instance.m_HadGoldenBugThisGo++;
			}
		}

		if ( m_Type == FlyType.Fish )
        {
			FishParams.x = UnityEngine.Random.value * 0.5f + 0.75f;
			FishParams.y = UnityEngine.Random.value * 13.0f + 1.0f;
			FishParams.z = UnityEngine.Random.value + 0.5f;
		}

		// Exactly one variant child is switched on after all of them were hidden above, and it
		// becomes m_CurrentBugObject.
		switch ( m_Type )
        {
			case FlyType.LadyBug:
				m_Bug.gameObject.SetActive( true );
				m_CurrentBugObject = m_Bug;
				break;
			case FlyType.FireFly:
				m_FireFly.gameObject.SetActive( true );
				m_CurrentBugObject = m_FireFly;
				break;
			case FlyType.Fly:
				m_Fly.gameObject.SetActive( true );
				m_CurrentBugObject = m_Fly;
				break;
			case FlyType.GoldenFly:
				m_GoldenFly.gameObject.SetActive( true );
				m_CurrentBugObject = m_GoldenFly;
				break;
			case FlyType.DragonFly:
				m_DragonFly.gameObject.SetActive( true );
				m_CurrentBugObject = m_DragonFly;
				break;
			case FlyType.ButterFly:
				m_ButterFly.gameObject.SetActive( true );
				m_CurrentBugObject = m_ButterFly;
				break;
			case FlyType.Fish:
				m_Fish.gameObject.SetActive( true );
				m_CurrentBugObject = m_Fish;
				break;
		}

		return true;
	}

	/// <summary>
	/// Sets every emitter's rate and active state each frame from the type and the dead and grabbed
	/// flags, so changing m_Type is enough to switch effects.
	/// </summary>
	void UpdateParticleSystems()
    {
		//	Just a safety check
		if ( !m_bInitialized )
        {
			return;
		}

		//	The dashed line
		m_CacheEmissionModule = m_DashedLineParticles.emission;
		if ( m_Type == FlyType.FireFly )
        {
			m_DashedLineParticles.gameObject.SetActive( true );
			// Distance travelled is folded into 0..0.3; emission runs only while it is at most
			// 0.2, giving 0.2-unit dashes with 0.1-unit gaps. At 3 units/s and 60 fps it advances
			// 0.05 per frame: about four frames on, two off.
			m_DashDistance += UnityEngine.Time.deltaTime * LastActualVelocity;
			// A while loop rather than one subtraction handles frames that travel more than 0.3
			// units.
			while ( m_DashDistance >= 0.3f )
            {
				m_DashDistance -= 0.3f;
			}
			if ( m_DashDistance > 0.2f || bDead || bGrabbedByTongue )
            {
				m_CacheEmissionModule.rate = m_EmissionZero;
			}
			else
            {
				m_CacheEmissionModule.rate = new ParticleSystem.MinMaxCurve(30.0f);
			}

			// The dash colour follows the time-of-day line colour every frame.
			m_DashedLineParticles.startColor = TimeOfDayManager.instance.m_ShotLineColor;
		}else
        {
			m_DashedLineParticles.gameObject.SetActive( false );
			m_CacheEmissionModule.rate = m_EmissionZero;
		}

		//	Heart
		m_CacheEmissionModule = m_HeartParticles.emission;
		if ( m_Type == FlyType.LadyBug && !bDead )
        {
			m_CacheEmissionModule.rate = new ParticleSystem.MinMaxCurve(5.0f);
			m_HeartParticles.gameObject.SetActive( true );
		}
        else
        {
			m_CacheEmissionModule.rate = m_EmissionZero;
			m_HeartParticles.gameObject.SetActive( false );
		}
		//	Underwater Heart
        m_CacheEmissionModule = m_UWHeartParticles.emission;
        if ( m_Type == FlyType.Fish && !bDead )
        {
            m_CacheEmissionModule.rate = new ParticleSystem.MinMaxCurve(5.0f);
            m_UWHeartParticles.gameObject.SetActive( true );
		}
        else
        {
            m_CacheEmissionModule.rate = m_EmissionZero;
            m_UWHeartParticles.gameObject.SetActive( false );
        }
		
		//	Wings
		m_CacheEmissionModule = m_WingsParticles.emission;
		// Fly and GoldenFly share the wing emitter; only the start colour differs, yellow for
		// golden and white otherwise.
		if ( m_Type == FlyType.Fly || m_Type == FlyType.GoldenFly )
        {
			if ( !bDead )
            {
				m_WingsParticles.gameObject.SetActive( true );
				m_CacheEmissionModule.rate = new ParticleSystem.MinMaxCurve(5.0f);

				if ( m_Type == FlyType.GoldenFly )
                {
					m_WingsParticles.startColor = new Color(1.0f, 1.0f, 0.0f);
				}else
                {
					m_WingsParticles.startColor = new Color(1.0f, 1.0f, 1.0f);
				}
			}else
            {
				m_CacheEmissionModule.rate = m_EmissionZero;
				m_WingsParticles.gameObject.SetActive( false );
			}
		}else
        {
			m_CacheEmissionModule.rate = m_EmissionZero;
			m_WingsParticles.gameObject.SetActive( false );
		}

		//	Bubbles
		m_CacheEmissionModule = m_BubbleParticles.emission;
		if ( m_Type == FlyType.DragonFly && !bDead )
        {
			m_BubbleParticles.gameObject.SetActive( true );
			m_CacheEmissionModule.rate = new ParticleSystem.MinMaxCurve(3.0f);
		}
        else
        {
			m_CacheEmissionModule.rate = m_EmissionZero;
			m_BubbleParticles.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Measures the 2D distance from the bug to the segment from tongue tip to hot spot. A catch
	/// needs distance under 0.25 with the reported along-segment factor above 0.1; otherwise
	/// anything within 4 units is reported to Tongue.BugNearby.
	/// </summary>
	void TestCatchByTongue( Vector3 newPos )
    {
		//	Just a safety check
		if ( !m_bInitialized )
        {
			return;
		}

		if ( MainFrog.m_Tongue.IsActive() )
		{
			float fAlongSegmentFactor;
			Vector3 vTipPos = MainFrog.m_Tongue.transform.position; 
			Vector3 vHotSpot = MainFrog.m_Tongue.GetTongueHotSpot();
			// Forcing both ends onto the bug's z makes the distance purely planar.
			vTipPos.z = vHotSpot.z = newPos.z;  //	Because I'm lazy and that's the way it is in the 2D world
			float fDist = Distance.SegmentPoint( vTipPos, vHotSpot, newPos, out fAlongSegmentFactor );

			//	Did the frog hit it with his tongue?
			if ( fDist < 0.25f && fAlongSegmentFactor > 0.1f  )
            {
				// Only the first contact plays the catch sound; later frames find bGrabbedByTongue
				// already set.
				if ( !bGrabbedByTongue )
				{
					bGrabbedByTongue = true;

					//	Sound can start now.
					MainFrog.m_Tongue.PlayCatchSound();
                    if ( m_Type == FlyType.ButterFly )
                    {
                        m_ButterFly.GetComponent<ButterFly>().m_Flying = true;
                    }
				}
			}
            else if (fDist < 4.0f)
            {
                Tongue.instance.BugNearby( newPos );
			}
		}
	}

	/// <summary>
	/// Runs after Update so the catch test sees this frame's movement, and the pinning here
	/// overrides it.
	/// </summary>
	void LateUpdate()
    {
		//	Just a safety check
		if ( !m_bInitialized )
        {
			return;
		}

		//	If we've already been eaten, then do nothing.
		if ( bDead )
        {
			return;
		}

		//	If the game's paused, do nothing.
		if ( GameManager.instance.IsGamePaused() )
		{
			return;
		}

		bool bNotAButterfly = ( m_Type != FlyType.ButterFly );

		//	Current position
		Vector3 newPos = transform.position;
		// A butterfly moves its child object rather than this root, so its position is read from
		// that child.
		if ( !bNotAButterfly )
		{
			newPos = m_ButterFly.transform.position;
		}

		TestCatchByTongue( newPos );

		if ( bGrabbedByTongue )
		{
			// While the tongue is still out, the bug rides the hot spot; the first frame the
			// tongue is inactive counts as swallowed.
			if ( MainFrog.m_Tongue.IsActive() )
			{
				Vector3 vLastPos = transform.position;
				if ( bNotAButterfly )
                {
					transform.position = MainFrog.m_Tongue.GetTongueHotSpot();
				}
                else
                {
					m_ButterFly.GetComponent<ButterFly>().SetPos( MainFrog.m_Tongue.GetTongueHotSpot() );
				}
				// Speed is derived from how far the root moved while pinned, for the firefly dash
				// spacing.
				LastActualVelocity = ( ( transform.position - vLastPos ).magnitude / Time.deltaTime );
			}else
			{
				//	Mmmmmm.
				bDead = true;
				bGrabbedByTongue = false;
				fDeathTime = Time.time;

				// Guards the sound lookup so a type beyond the table length simply plays nothing.
				if ( (int)m_Type < ToadSounds.instance.BugEatenPerType.Length )
				{
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.BugEatenPerType[ (int)m_Type ], 1.0f, null, 0.0f);
				}
			
				//	Turn it all off.
				m_Fly.gameObject.SetActive( false );
				m_Bug.gameObject.SetActive( false );
				m_FireFly.gameObject.SetActive( false );
				m_DragonFly.gameObject.SetActive( false );
				m_ButterFly.gameObject.SetActive( false );
				m_GoldenFly.gameObject.SetActive( false );
				m_Fish.gameObject.SetActive( false );
				// The frog is credited before OnBugEaten fires, so listeners see the updated frog
				// state.
				MainFrog.FrogEatsFly( m_Type );

				LastActualVelocity = 0.0f;

				// Null when nobody is subscribed; invoking it then would throw.
				if ( OnBugEaten != null )
                {
					OnBugEaten( m_Type );
				}
			}
		}

    }

	/// <summary>
	/// Per frame: particles first, then movement while free and alive, then the two despawn checks.
	/// </summary>
	void Update()
    {
		//	Just a safety check
		if ( !m_bInitialized )
        {
			return;
		}

		bool bNotAButterfly = ( m_Type != FlyType.ButterFly );

		UpdateParticleSystems();

		Vector3 newPos;
		float curScreenCenter = FrogCamera.instance.m_Transform.position.x;
		// Camera x is taken as the screen centre: right edge = centre + half width
		// (orthographicSize * aspect) and left edge = centre - half width.
		float curScreenRight = curScreenCenter + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
		float curScreenLeft = curScreenCenter - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
		if ( !bGrabbedByTongue && !bDead )
        {
			if ( m_Type == FlyType.Fish )
            {
				//	Fish
				curAngularVelocity = 0.0f;
				// Constant leftward speed with a sine vertical bob. FishParams (1, 4, 1) gives vx
				// = -1 and vy = sin(4t); the tilt -vy*25 swings up to ±25 degrees.
				currentVelocity = new Vector3( -FishParams.x, FishParams.z * Mathf.Sin( Time.time * FishParams.y ), 0.0f );
				newPos = transform.position + currentVelocity*Time.deltaTime;
				transform.position = newPos;
				transform.localEulerAngles = new Vector3( 0.0f, 0.0f, -currentVelocity.y * 25.0f );
			}else
            {
				if ( bNotAButterfly )
                {
					//	Flying around
					Quaternion quatRot;
					TurnDuration -= Time.deltaTime;
					if ( TurnDuration <= 0.0f )
					{
						// Every 0.3 to 1 second a new turn speed is drawn and pushed 150 away from
						// zero: 40 becomes 190, -60 becomes -210, and 0 becomes 150 since
						// Mathf.Sign(0) is 1.
						TurnDuration = UnityEngine.Random.Range( 0.3f, 1.0f );
						TurnAngularVelocity = UnityEngine.Random.Range( -150.0f, 150.0f );
						TurnAngularVelocity += Mathf.Sign( TurnAngularVelocity ) * 150.0f;
					}

					Vector3 vTarget = BaseLocation;
					float fTurnFactor = 2.0f;
					float fTurnBack = 1500.0f;

					if ( m_bStayPut )
                    {
						vTarget = m_vStayPlace;
						fTurnFactor = 0.02f;
						fTurnBack = 50000.0f;
					}

					quatRot = new Quaternion();
					Vector3 toT = ( vTarget - transform.position );
					// Distance is floored at 0.1; dot maps heading onto 0..1, with 1 flying
					// straight at the target and 0 straight away.
					float distToT = Mathf.Max(toT.magnitude, 0.1f);
					float dot = 0.5f + Vector3.Dot(currentVelocity.normalized, (toT.normalized)) * 0.5f;
	
					// Easing is quicker near the target: at distance 6 the gap closes at 5 per
					// second, within 1 unit at 30.
					curAngularVelocity += ( TurnAngularVelocity - curAngularVelocity ) * ( 30.0f / Mathf.Max( 1.0f, distToT ) ) * Time.deltaTime;

					// While the frog is dead no pull toward the target is added.
					if ( Frog.instance.IsDead() )
					{
						distToT = 1.0f;
					}else if ( distToT > fTurnFactor )
					{
						// Beyond the radius, a pull proportional to the excess distance (capped at
						// 5) is added, signed by the cross product so the turn bends toward the
						// target. Distance 4 with radius 2 adds 2 × 1500 = 3000 per second.
						float fmod = distToT - fTurnFactor;
						Vector3 cross = Vector3.Cross(currentVelocity.normalized, (toT.normalized));
						fmod = Mathf.Clamp( fmod, 0.0f, 5.0f );
						fmod *= Mathf.Sign( cross.z );
						curAngularVelocity += fmod * fTurnBack * Time.deltaTime;
					}

					// Decays angular velocity at 5 per second, then bounds it to ±10000 degrees
					// per second.
					curAngularVelocity -= curAngularVelocity * 5.0f * Time.deltaTime;
					curAngularVelocity = Mathf.Clamp( curAngularVelocity, -10000.0f, 10000.0f );

					// Below y = -3 the bug is turned toward straight up, 5000 per second for each
					// unit under the floor.
					if ( transform.position.y < -3.0f )
					{
						float fmod = ( -3.0f - transform.position.y );
						Vector3 cross = Vector3.Cross(currentVelocity.normalized, new Vector3(0.0f, 1.0f, 0.0f));
						fmod *= Mathf.Sign( cross.z );
						curAngularVelocity += fmod * 5000.0f * Time.deltaTime;
					}

					quatRot.eulerAngles = new Vector3( 0.0f, 0.0f, curAngularVelocity * Time.deltaTime );
					
					// Rotating the velocity about z changes direction only; speed stays the same.
					currentVelocity = quatRot * currentVelocity;

					float angle = Vector3.Angle			(					currentVelocity.normalized, new Vector3(0.0f,1.0f,0.0f)) * Mathf.Sign(Vector3.Cross(currentVelocity.normalized,  new Vector3(0.0f,1.0f,0.0f)).z);
	 				// With bLockedOrientation false the sprite tilts by horizontal speed: vx 1.5
	 				// gives -22.5 degrees plus AngleOffset.
	 				bool bLockedOrientation = false;
					if (bLockedOrientation)
						transform.eulerAngles = new Vector3(0.0f,0.0f,-angle + AngleOffset);
					else
						transform.eulerAngles = new Vector3( 0.0f, 0.0f, -currentVelocity.x * 15.0f + AngleOffset );

					float boost = 1.0f + dot * 2.0f;
					boost = Mathf.Lerp( 1.0f, boost, distToT / 5.0f );

					// Left of the target, speed rises with the gap: mult = gap/4 capped at 3,
					// boost = 1 + dot*mult. A gap of 8 heading straight in gives boost 3; at or
					// past the target, boost is 1.
					if ( transform.position.x < vTarget.x )
                    {
						float mult = ( vTarget.x - transform.position.x ) / 4.0f;
						mult = Mathf.Min( 3.0f, mult );
						boost = 1.0f + dot * mult;
					}else
                    {
						boost = 1.0f;
					}

					//	This way if a fly is just so outrageously far away, it can recover and get back to us.
					if ( transform.position.x > curScreenRight + 1.0f || ( transform.position.x < curScreenLeft - 1.0f && !Frog.instance.IsDead() ) )
					{
						// Skips normalizing a near-zero vector when the bug sits on its target.
						if ( toT.magnitude > 0.01f )
                        {
							currentVelocity = toT.normalized * currentVelocity.magnitude;
							boost += Mathf.Max( transform.position.x - curScreenRight - 1.0f, curScreenLeft - 1.0f - transform.position.x );
						}
					}

					//	Move along our velocity
					newPos = transform.position + currentVelocity*Time.deltaTime * boost;
					transform.position = newPos;

					LastActualVelocity = currentVelocity.magnitude * boost;
				}else
                {
					//	Stuck to the butterfly
					newPos = ( m_ButterFly.transform.position );
				}
			}
		}

		// A butterfly's base tracks its child each frame so the kill test below follows the actual
		// butterfly.
		if ( !bNotAButterfly )
        {
			BaseLocation = m_ButterFly.transform.position;
		}

		//	That's it.
		if ( BaseLocation.x < curScreenCenter - FrogCamera.instance.m_KillDistanceFromCenter )
        {
			SceneReset();
		}

		// An eaten bug lingers hidden for 5 seconds; its movement and LateUpdate already stop,
		// while UpdateParticleSystems keeps turning the emitters off.
		if ( bDead && Time.time - fDeathTime > 5.0f )
        {
			SceneReset();
		}
    }
}
