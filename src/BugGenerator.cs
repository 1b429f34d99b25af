using UnityEngine;
using Lean;
public class BugGenerator : MySingleton<BugGenerator>
{
	public GameObject BugPrefab;									    // Bug making prefab
	public GameObject[] Butterflies;
	public Transform CreateInParent;									// Where to create bugs as child
	private float m_LastBugDistance;									// Last time a bug was created
	private int m_NumCreatedBugs;										// Total bugs created
	private int m_NumBugCreations;										// Total creations of a bug
	private float m_fLastGoldenWingsBugDistanceX=-1;					// X distance of last creation when in golden wings bounce mode
	private float m_fNextGoldenWingsBugDistanceX=-1;					// X distance of next creation when in golden wings bounce mode
	void Awake()
	{
		OnSceneReset ();
		Frog.OnSceneReset += new Frog.SceneReset(OnSceneReset);
	}
	void Update()
	{
		// Golden wings?
		if(Frog.instance.m_GoldenWings || Frog.instance.m_InUnderWater)
		{
			// Get where the camera is
			float fCameraX = FrogCamera.instance.m_Transform.position.x;
			// Right edge is camera x plus the orthographic half-height times aspect; e.g. size 10 at
			// aspect 1.6 gives 16 units to the right.
			float fCameraRightX = fCameraX + (FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect);

			// If first one, set next on next frame after the first one is created
			if(m_fLastGoldenWingsBugDistanceX<0)
			{
				// A negative last position means nothing has spawned since reset, so the first bug
				// lands one unit past the right edge this frame.
				m_fNextGoldenWingsBugDistanceX = fCameraRightX+1.0f;
			}
			// If we are, create next bug
			if(m_fNextGoldenWingsBugDistanceX<=(fCameraRightX+1.0f))
			{
				// Instante a bug
				GameObject NewBug=null;
				NewBug = LeanPool.Spawn(BugPrefab);		
				Bug TempBug = NewBug.GetComponent<Bug>();

				// Set who it's target is
				TempBug.target = Frog.instance.transform;

				if(Frog.instance.m_GoldenWings)
				{	
					// Golden bees
					TempBug.AssignRandomFly(true, Bug.FlyType.LadyBug);
					// Flying mode puts bugs high, between y 16 and 27.
					TempBug.SetLocation(new Vector3(m_fNextGoldenWingsBugDistanceX,Random.Range(16.0f,27.0f),0.0f),new Vector3(1,1,0));
				}
				else
				{
					// Fish
					TempBug.AssignRandomFly(true, Bug.FlyType.Fish);
					// Underwater mode puts fish low, between y -38 and -32.
					TempBug.SetLocation(new Vector3(m_fNextGoldenWingsBugDistanceX,Random.Range(-38.0f,-32.0f),0.0f),new Vector3(1,1,0));
				}
				// Assign parent
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}

				// Misc effects
				m_NumCreatedBugs++;					// Increment created bugs
				// This is set non-negative here, so the first-spawn branch above runs only once
				// per reset.
				m_fLastGoldenWingsBugDistanceX = m_fNextGoldenWingsBugDistanceX;		// Set last bug created
				// The next spawn point is 5 to 15 units past the current right edge; it is reached
				// once the camera advances that far.
				m_fNextGoldenWingsBugDistanceX = fCameraRightX+1.0f+Random.Range(5.0f,15.0f);
			}
		}
	}

	// Create a single bug to stay in middle of tut
	public void GenerateTutorialBugs()
	{
		GameObject NewBug=null;
		NewBug = LeanPool.Spawn(BugPrefab);		
		Bug TempBug = NewBug.GetComponent<Bug>();
		TempBug.target = Frog.instance.transform;
		TempBug.AssignRandomFly(true, Bug.FlyType.FireFly);
		// Fixed tutorial spot with a near-zero second vector, unlike the (1,1,0) used for normal
		// spawns.
		TempBug.SetLocation(new Vector3(1.75f,-0.5f,0),new Vector3(0.1f,0.1f,0));	
		if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
		m_NumCreatedBugs++;
		TempBug.StayPut(true);
		// Counts the tutorial bug as the last placed, so spacing in PlatformCreated is measured
		// from the frog's current x.
		m_LastBugDistance = Frog.instance.m_Transform.position.x;
	}

	// Add butterfly to platform
	public void AddButterfly(GameObject platform)
	{
		// NO butterflies when in golden wings mode!
		if(Frog.instance.m_GoldenWings)
		{
			return;
		}

		// Check we are not on cave platform
		Platform platformSingle = platform.GetComponentInChildren<Platform>();
		// Butterflies are never seated on cave platforms.
		if(platformSingle.IsOfType(Platform.PlatformType.CavePlatform))
		{
			return;
		}

		// Create
		GameObject NewBug = LeanPool.Spawn(BugPrefab);		
		Bug TempBug = NewBug.GetComponent<Bug>();
		TempBug.target = Frog.instance.transform;
		TempBug.AssignRandomFly(true, Bug.FlyType.ButterFly);
		TempBug.SetLocation(platform.transform.position, new Vector3(0,0,0));

		ButterFly TempButterfly = TempBug.m_ButterFly.GetComponent<ButterFly>();
		TempButterfly.m_ObjectToStandOn = platform;
		TempButterfly.AttachToCollider();

		// Draw in front of or behind the platform
		if(platformSingle.IsFrontPlatform())
		{
			// Sorting order 1990 draws the butterfly for a front platform; 2050 is used for all
			// others.
			TempBug.m_ButterFly.GetComponent<SpriteRenderer>().sortingOrder = 1990;
		}
		else
		{
			TempBug.m_ButterFly.GetComponent<SpriteRenderer>().sortingOrder = 2050;
		}

		// Parenting happens after AttachToCollider, which records its anchor in world space from
		// the platform collider.
		if( CreateInParent!=null ){ NewBug.transform.parent = CreateInParent;}
	}

	/// <summary>
	/// Called per new platform; decides whether the gap to it gets a bug, spaced by game progress
	/// since the last bug.
	/// </summary>
	public void PlatformCreated(float PrevPlatformEndX, float NewPlatformStartX, float PlatformAvgY, float PrevPlatformY)
	{
		if(Frog.instance.m_GoldenWings)
		{
			return;
		}
		if(Frog.instance.m_InCave)
		{
			// Cave platforms above y 100 get a cluster of four bug types at the end of the
			// previous platform, ignoring progress spacing.
			if(PlatformAvgY>100.0f)
			{
				float fX = PrevPlatformEndX-1.0f;
				float fY = PrevPlatformY+0.2f;
				GameObject NewBug=null;
				Bug TempBug=null;
				NewBug = LeanPool.Spawn(BugPrefab);		
				TempBug = NewBug.GetComponent<Bug>();
				TempBug.target = Frog.instance.transform;
				TempBug.AssignRandomFly(true, Bug.FlyType.DragonFly);
				TempBug.SetLocation(new Vector3(fX,fY,0),new Vector3(1,1,0));
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
				m_NumCreatedBugs++;					// Increment created bugs
				NewBug = LeanPool.Spawn(BugPrefab);		
				TempBug = NewBug.GetComponent<Bug>();
				TempBug.target = Frog.instance.transform;
				TempBug.AssignRandomFly(true, Bug.FlyType.Fly);
				TempBug.SetLocation(new Vector3(fX,fY,0),new Vector3(1,1,0));
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
				m_NumCreatedBugs++;					// Increment created bugs
				NewBug = LeanPool.Spawn(BugPrefab);		
				TempBug = NewBug.GetComponent<Bug>();
				TempBug.target = Frog.instance.transform;
				TempBug.AssignRandomFly(true, Bug.FlyType.LadyBug);
				TempBug.SetLocation(new Vector3(fX,fY,0),new Vector3(1,1,0));
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
				m_NumCreatedBugs++;					// Increment created bugs
				NewBug = LeanPool.Spawn(BugPrefab);		
				TempBug = NewBug.GetComponent<Bug>();
				TempBug.target = Frog.instance.transform;
				TempBug.AssignRandomFly(true, Bug.FlyType.FireFly);
				TempBug.SetLocation(new Vector3(fX,fY,0),new Vector3(1,1,0));
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
				m_NumCreatedBugs++;					// Increment created bugs
			}
			// Cave mode always returns here and never advances the last bug distance.
			return;
		}
		// No bugs during first tutorial
		if( (MySingleton<Tutorial>.instance.m_ShowFirstTutorial) && 
		   (MySingleton<Tutorial>.instance.m_Complete!=true) )
		{
			return;
		}
		// How frequently to generate bugs
		float fRequiredFreq;
		float fProgress = Frog.instance.m_fGameProgress;
		// Spacing in progress units widens as the game goes on: 2.3 below 15, 4 below 30, then 5.
		if(fProgress<15.0f)
		{
			fRequiredFreq = 2.3f;
		}
		else if(fProgress<30.0f)
		{
			fRequiredFreq = 4f;
		}
		else
		{
			fRequiredFreq = 5.0f;
		}

		// Special case stuff
		bool bOnlyTongue = false;
		// The first bug of a run ignores spacing.
		if(m_NumCreatedBugs==0)
		{
			// Always generate new
			fRequiredFreq=0.0f;
		}
		else if( (m_NumBugCreations==1) || (m_NumBugCreations==4) )
		{
			// On the second and fifth normal creation, toad 0 gets a close-spaced ladybug with no
			// pair.
			if( SaveGame.instance.m_PlayerSettings.SelectedToad==0 )
			{
				bOnlyTongue = true;
				fRequiredFreq=1.0f;
			}
		}

		// Check we have move far enough to generate
		if( Frog.DistanceToProgress(NewPlatformStartX) > (Frog.DistanceToProgress(m_LastBugDistance)+fRequiredFreq) )
		{
			// Decide where to place bug in the middle or at end?
			float GenerateX;
			float GenerateY;
			if(Random.value > 0.5f)
			{
				// Half the time the bug sits 1 to 2 units onto the new platform.
				GenerateX = NewPlatformStartX + 1.0f + (1.0f*Random.value);	
				GenerateY = PlatformAvgY + (2.0f*Random.value);
			}
			else
			{
				GenerateX = PrevPlatformEndX + ((NewPlatformStartX - PrevPlatformEndX) * Random.Range(0.25f, 0.75f));	
				// Otherwise it sits 25-75% across the gap, raised by half the gap width; e.g. a 4
				// unit gap lifts it 2 units.
				GenerateY = PlatformAvgY + ((NewPlatformStartX - PrevPlatformEndX)*0.5f) + (2.0f*Random.value);
			}
			
			// Instante a bug
			GameObject NewBug=null;
			NewBug = LeanPool.Spawn(BugPrefab);		
			Bug TempBug = NewBug.GetComponent<Bug>();

			// Set who it's target is
			TempBug.target = Frog.instance.transform;

			// Force fire fly on first
			if(m_NumCreatedBugs==0)
			{
				// Fire fly first
				GenerateX = NewPlatformStartX + 2.0f;	
				GenerateY = PlatformAvgY;
				TempBug.AssignRandomFly(true, Bug.FlyType.FireFly);
			}

			// Force ladybug in tutorial
			else if(bOnlyTongue)
			{
				// lady bug second
				GenerateX = NewPlatformStartX + 1.0f + (Random.value);	
				GenerateY = PlatformAvgY;
				TempBug.AssignRandomFly(true, Bug.FlyType.LadyBug);
			}

			// Otherwise create dragon fly
			else
			{
				//Get random mix
				TempBug.AssignRandomFly(false, Bug.FlyType.DragonFly);
			}
			TempBug.SetLocation(new Vector3(GenerateX,GenerateY,0),new Vector3(1,1,0));
			if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
			m_NumCreatedBugs++;					// Increment created bugs
			// Counts placements only, so pairs do not shift the tutorial ladybug indices 1 and 4.
			m_NumBugCreations++;				// Increment num creations of bugs

			// Tiny chance to generate a pair
			if( (Random.value>0.75f) && (bOnlyTongue==false) )
			{
				// Get type of bug we created last and our position
				Bug.FlyType TempType = TempBug.GetFlyType();

				NewBug = LeanPool.Spawn(BugPrefab);		
				TempBug = NewBug.GetComponent<Bug>();
				TempBug.target = Frog.instance.transform;
				TempBug.AssignRandomFly(true, TempType);
				TempBug.SetLocation(new Vector3(GenerateX,GenerateY,0),new Vector3(1,1,0));
				if( CreateInParent!=null ){ TempBug.transform.parent = CreateInParent;}
				m_NumCreatedBugs++;					// Increment created bugs
			}
			// Update last bug time
			m_LastBugDistance = GenerateX;
		}
	}
	public void OnSceneReset()
	{
		// Reset last bug
		m_LastBugDistance = 0f;
		m_NumCreatedBugs = 0;
		m_NumBugCreations = 0;
		m_fLastGoldenWingsBugDistanceX = -1;
		m_fNextGoldenWingsBugDistanceX = -1;
	}
}
