/*
 * Spawns a stream of sprite objects ahead of the camera for one scrolling layer, choosing prefabs
 * either in array order or by weights that decay when picked, and placing each object after the
 * previous one using sprite bounds plus random gaps. Layers form a doubly linked chain taken from
 * the transform hierarchy, with the first child as next and the parent as previous. Only an
 * enabled layer spawns. When its object limit, its progress limit, or the next layer's start
 * progress is reached, it hands its last object to the next layer and disables itself. The main
 * platform layer also places distance signs and the high-score pole and reports platform gaps to
 * BugGenerator. Generation runs from Update in play mode and from GenerateLayerInEditor in the
 * editor.
 */
using UnityEngine;

public class GraphicsLayer : MonoBehaviour
{
    [System.Serializable]
    public class ObjectProperties
    {
        /// <summary>
        /// Relative pick chance for PickIndexByWeights, and the base value that current weights are
        /// pulled back towards after every random pick.
        /// </summary>
        public float Weight;

        /// <summary>
        /// When false, this entry's other fields are ignored and m_DefaultProperties is used
        /// instead; only overriding entries count towards m_MinDistanceOfAllObjects.
        /// </summary>
        public bool bOverriderDefaults;

        public float YMin;
        public float YMax;

        /// <summary>
        /// Multiplier applied to the sprite's BaseScale, drawn uniformly between min and max;
        /// ValidateData logs values below 0.01.
        /// </summary>
        public float ScaleMin;
        public float ScaleMax;

        /// <summary>
        /// Random gap added between the previous object's right extent and this object's left
        /// extent.
        /// </summary>
        public float DistanceMin;
        public float DistanceMax;

        /// <summary>
        /// Drawn per object, stored on its sprite through SetDistanceAfter, and added to the gap in
        /// front of the next object.
        /// </summary>
        public float AfterDistanceMin;
        public float AfterDistanceMax;

        public ObjectProperties()
        {
            // Only Weight gets a non-zero default, so new entries start equally likely and every
            // range starts at zero.
            Weight = 1.0f;
        }
    }

    public bool m_NotPartOfSection = false;

    /// <summary>
    /// When set, each prefab is emitted once in array order, with m_CurObjectInSequence as the next
    /// index, and generation stops after the last one.
    /// </summary>
    public bool m_CreateObjectsInSequence = false;
    int m_CurObjectInSequence = 0;

    public bool m_CreateOnlyOneObject = false;

    /// <summary>
    /// Progress used for the first object's position when there is no last object; it is set by
    /// SceneReset, ContinueFrom(float) and ActivateLayerMidGame, and it is used only when positive.
    /// </summary>
    float m_MidGameStartingProgress = 0.0f;
    /// <summary>
    /// Progress at which the previous layer hands over to this one; a positive value on a layer
    /// with a parent layer makes it start disabled.
    /// </summary>
    public float m_StartAtProgress = 0.0f;

    /// <summary>
    /// Most recently spawned object and its extents right and left of its pivot; the next object is
    /// placed from these, and ContinueFrom moves them to another layer.
    /// </summary>
    public GameObject m_LastObject;
    public float m_LastObjectWidthAfterPivot;
    public float m_LastObjectWidthBeforePivot;

    /// <summary>
    /// Smallest DistanceMin over the defaults and the overriding entries; Update keeps spawning
    /// while the last object's right edge plus this value is left of the camera's right border.
    /// </summary>
    float m_MinDistanceOfAllObjects = 0.0f;

    /// <summary>
    /// Captured once per Update before the spawn loop; while true, GenerateNewObject skips the push
    /// to the camera border for that whole batch.
    /// </summary>
    bool m_bLastObjectWasNull = false;

    public bool m_AlwaysStartWithFirstObject = false;

    public GameObject[] m_arrPrefabs;
    /// <summary>
    /// Working weights, starting as each entry's Weight; a picked weight drops to a quarter and
    /// then relaxes back through ReNormalizeWeights.
    /// </summary>
    float[] m_arrCurrentPrefabWeights;
    public ObjectProperties[] m_arrProperties;

    public ObjectProperties m_DefaultProperties = new ObjectProperties();

    public GraphicsLayer m_PrevLayer;
    public GraphicsLayer m_NextLayer;

    public bool m_IsMainPlatformLayer = false;
    public Transform m_CreateInParent;

    public bool m_Disabled = false;

    bool m_DisabledStateOnSceneStart = false;
    
    public int m_NameHash;

    int m_NumCreatedObjects = 0;
    float m_CreatedObjectsTotalDistance = 0.0f;

    /// <summary>
    /// Update of the main platform layer creates the next distance sign whenever this is null.
    /// </summary>
    [HideInInspector]
    public static GameObject m_NextDistanceSign;

    [HideInInspector]
    public static GraphicsLayer m_CurrentMainPlatformsLayer = null;

    /// <summary>
    /// When either limit is positive, TestNextLayerActivation uses the limits instead of the next
    /// layer's start progress; m_ProgressLimit is also the divisor in GetLayerProgress.
    /// </summary>
    public int m_ObjectLimit = 0;
    public float m_ProgressLimit = 0.0f;

    public bool m_Finished = false;

    public bool m_RemoveWhenDone = false;

    /// <summary>
    /// World x of the first created object's left edge and the zero point for GetLayerProgress;
    /// ClearHistory sets it to 0.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]    
    public float m_FirstObjectDistance = -1.0f;

    /// <summary>
    /// Index of the last chosen prefab; random picks are retried to avoid repeating it when there
    /// are more than two prefabs.
    /// </summary>
    public int m_LastIndex = -1;

	void Awake()
	{
        m_NameHash = Animator.StringToHash("name");

        // Weights are rebuilt only when they are missing or their count differs from the prefab
        // count.
        if (m_arrCurrentPrefabWeights == null ||
            m_arrCurrentPrefabWeights.Length != m_arrPrefabs.Length)
        {
            if (m_arrPrefabs.Length != m_arrProperties.Length)
            {
                Debug.LogError("IncorrectParameters for GraphicsLayer " + name);
            }
            m_arrCurrentPrefabWeights = new float[m_arrPrefabs.Length];
            for (int i = 0; i < m_arrCurrentPrefabWeights.Length; i++)
            {
                m_arrCurrentPrefabWeights[i] = m_arrProperties[i].Weight;
            }
        }

        // calc m_MinDistanceOfAllObjects
        m_MinDistanceOfAllObjects = m_DefaultProperties.DistanceMin;
        // Example: a default DistanceMin of 2 and one overriding entry with 0.5 give 0.5; entries
        // that do not override are not checked, even though they then use the default.
        for (int i = 0; i < m_arrProperties.Length; i++)
        {
            if (m_arrProperties[i].bOverriderDefaults)
            {
                m_MinDistanceOfAllObjects = Mathf.Min(m_arrProperties[i].DistanceMin, m_MinDistanceOfAllObjects);
            }
        }

        ClearHistory();

        // The chain comes from the hierarchy: the first child's layer is next and the parent's
        // layer is previous, and GetComponent yields null when that object has no layer, which
        // ends the chain.
        if (transform.childCount > 0)
        {
            m_NextLayer = transform.GetChild(0).GetComponent<GraphicsLayer>();
        }
        if (transform.parent != null)
        {
            m_PrevLayer = transform.parent.GetComponent<GraphicsLayer>();
        }

        if (!m_Disabled)
        {
            // A delayed layer under a parent waits for the parent's handover; the result is stored
            // so SceneReset can restore it.
            m_Disabled = (m_StartAtProgress > 0.0f && m_PrevLayer != null); 
        }
        
        m_DisabledStateOnSceneStart = m_Disabled;

        if (!m_Disabled && m_IsMainPlatformLayer)
        {
            m_CurrentMainPlatformsLayer = this;
        }

        // Only layers outside a section subscribe to the frog's scene reset event.
        if (m_NotPartOfSection)
        {
            Frog.OnSceneReset += this.SceneReset;
        }        
    }

    void Start()
    {
        {
            // Removes objects that editor generation left under this transform, keeping the child
            // that is the next layer.
            DeleteGeneratedObjectsInLayer();
        }
    }

    /// <summary>
    /// Returns the fraction, clamped to 0–1, of m_ProgressLimit that the main frog has covered past
    /// the first object's left edge, and 0 before any object exists. Example: a limit of 10 and a
    /// frog 4 progress units past that edge give 0.4.
    /// </summary>
    public float GetLayerProgress()
    {
        if (m_NumCreatedObjects == 0)
        {
            return 0.0f;
        }
        
        float fDistanceFromFirst = Frog.GetMainFrog().m_Transform.position.x - m_FirstObjectDistance;
        float fProgress = Mathf.Clamp01(Frog.DistanceToProgress(fDistanceFromFirst) / m_ProgressLimit);

        return fProgress;
    }
    
	/// <summary>
	/// Restores the disabled state from scene start and clears history, and makes the first new
	/// object start at m_StartAtProgress; only the next link is rebuilt, not the previous one.
	/// </summary>
	public void SceneReset()
	{
	    m_Disabled = m_DisabledStateOnSceneStart;
        
        ClearHistory();

        m_MidGameStartingProgress = m_StartAtProgress;

        if (transform.childCount > 0)
        {
            m_NextLayer = transform.GetChild(0).GetComponent<GraphicsLayer>();
        }

        if (!m_Disabled && m_IsMainPlatformLayer)
        {
            m_CurrentMainPlatformsLayer = this;
        }
	}

    /// <summary>
    /// Splices newLayer between this layer and its previous one. If this layer was active and
    /// bGainActiveIfRelevant is set, newLayer takes over spawning from this layer's last object and
    /// this layer is disabled.
    /// </summary>
    public void LayerChain_AddBefore(GraphicsLayer newLayer, bool bGainActiveIfRelevant = true)
    {
        newLayer.m_NextLayer = this;
        newLayer.m_PrevLayer = m_PrevLayer;
        if (newLayer.m_PrevLayer != null)
        {
            newLayer.m_PrevLayer.m_NextLayer = newLayer;
        }
        m_PrevLayer = newLayer;
        
        if (!m_Disabled && bGainActiveIfRelevant)
        {
            m_Disabled = true;
            newLayer.m_Disabled = false;
            newLayer.ContinueFrom(this);
        }
    }
    
    /// <summary>
    /// Moves the last-object state from prevLayer to this layer. prevLayer's last object becomes
    /// null and its widths become -1, so only this layer continues placing from that object.
    /// </summary>
    public void ContinueFrom(GraphicsLayer prevLayer)
    {
        m_LastObject = prevLayer.m_LastObject;
        m_LastObjectWidthAfterPivot = prevLayer.m_LastObjectWidthAfterPivot;
        m_LastObjectWidthBeforePivot = prevLayer.m_LastObjectWidthBeforePivot;

        prevLayer.m_LastObject = null;
        prevLayer.m_LastObjectWidthAfterPivot = -1.0f;
        prevLayer.m_LastObjectWidthBeforePivot = -1.0f;
    }

    public void ContinueFrom(float fDistance)
    {
        // Example: a distance that converts to progress 3 with m_StartAtProgress 1 makes the first
        // object start at progress 4.
        m_MidGameStartingProgress = Frog.DistanceToProgress(fDistance) + m_StartAtProgress;
    }

    /// <summary>
    /// Joins the neighbours to each other and detaches this layer; its disabled state is left
    /// unchanged.
    /// </summary>
    public void LayerChain_Remove()
    {
        if (m_NextLayer != null)
        {
            m_NextLayer.m_PrevLayer = m_PrevLayer;
        }
        if (m_PrevLayer != null)
        {
            m_PrevLayer.m_NextLayer = m_NextLayer;
        }

        m_PrevLayer = m_NextLayer = null;
    }

    void TestNextLayerActivation()
    {
        if (m_NextLayer != null)
        {
            bool bActivate = false;

            // m_CreatedObjectsTotalDistance is in progress units and excludes the first object, so
            // the progress limit is measured from the first object onwards.
            if (m_ObjectLimit > 0  || m_ProgressLimit > 0.0f)
            {
                if ((m_ProgressLimit > 0.0f && m_CreatedObjectsTotalDistance > m_ProgressLimit) ||
                    (m_ObjectLimit > 0 && m_NumCreatedObjects >= m_ObjectLimit))
                {
                    bActivate = true;
                }
            }
            else
            {
                // Without limits, handover happens once the last object's right edge reaches the
                // next layer's start progress, or once the frog's position does when this layer
                // has no object yet.
                if (m_LastObject != null)
                {
                    if (Frog.DistanceToProgress(m_LastObject.transform.position.x + m_LastObjectWidthAfterPivot) >= m_NextLayer.m_StartAtProgress)
                    {
                        bActivate = true;
                    }
                }
                else
                {
                    if (Frog.DistanceToProgress(Frog.GetMainFrog().m_Transform.position.x) >= m_NextLayer.m_StartAtProgress)
                    {
                        bActivate = true;
                    }
                }
            }

            if (bActivate)
            {
                // The next layer continues from this layer's last object, so its first object is
                // placed right after it.
                m_NextLayer.m_Disabled = false;

                m_NextLayer.ContinueFrom(this);

                m_Disabled = true;
                m_Finished = true;
            }
        }
    }

    public void ActivateLayerMidGame()
    {
        m_Disabled = false;
        // Without a last object, the first object starts at the camera's right border, which is
        // the camera x plus orthographicSize times aspect. Example: x 10, size 5 and aspect 1.6
        // give 18.
        if (m_LastObject == null)
        {
            float fCameraPosition = FrogCamera.instance.m_Transform.position.x;
            float fRight = fCameraPosition + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
            
            m_MidGameStartingProgress = Frog.DistanceToProgress(fRight);
        }
    }

    void Update()
    {
        if (m_Disabled || Frog.instance.GameOver)
        {
            return;
        }

        if (m_IsMainPlatformLayer && m_NextDistanceSign == null)
        {
            CreateNextDistanceSign();
        }

        // The activation test may hand over and disable this layer, so the check is repeated
        // before spawning.
        TestNextLayerActivation();
        if (m_Disabled)
        {
            return;
        }

        if (m_CreateOnlyOneObject && m_LastObject != null)
        {
            return;
        }

        if (m_IsMainPlatformLayer)
        {
            m_CurrentMainPlatformsLayer = this;
        }
        
        float fCameraPositionX = FrogCamera.instance.m_Transform.position.x;
        float fRight = fCameraPositionX + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
        
        float fMinDistance = m_MinDistanceOfAllObjects;

        m_bLastObjectWasNull = (m_LastObject == null);

        // Example: a last object at x 12 with a right extent of 3 and a minimum distance of 1
        // reaches 16, so with a border at 18 another object is spawned.
        while (m_LastObject == null || m_LastObject.transform.position.x + m_LastObjectWidthAfterPivot + fMinDistance < fRight)
        {
            GameObject lastObject = m_LastObject;

            GenerateNewObject();

            // GenerateNewObject creates nothing at the end of a sequence or when the spawn returns
            // null; breaking here keeps the loop from running forever.
            if (lastObject == m_LastObject)
            {
                break;
            }

            if (m_CreateOnlyOneObject)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Only logs problems; scales below 0.01 in the defaults or in overriding entries are reported
    /// with the section name.
    /// </summary>
    public void ValidateData()
    {
        if (m_DefaultProperties.ScaleMax < 0.01f || m_DefaultProperties.ScaleMin < 0.01f)
        {
            Debug.LogError("Default scale too close to zero in Layer " + name + " in Section " + transform.parent.name);
            Debug.LogError(" FIX THIS NOW! ");
        }

        for (int i = 0; i < m_arrProperties.Length; i++)
        {
            if (m_arrProperties[i].bOverriderDefaults)
            {
                if (m_arrProperties[i].ScaleMin < 0.01f || m_arrProperties[i].ScaleMax < 0.01f)
                {
                    Debug.LogError("Scale too close to zero for object " + m_arrPrefabs[i].name + " in Layer " + name + " in Section " + transform.parent.name);
                    Debug.LogError(" FIX THIS NOW! ");
                }
            }
        }        
    }

    GameObject MakeObjectFromPrefab(GameObject prefab)
    {
        GameObject go = null;

        bool bIsGame = false;
        if (Application.isPlaying)
        {
            bIsGame = true;
        }

        // Play mode takes instances from LeanPool; the editor creates plain instances with
        // Object.Instantiate.
        if (bIsGame)
        {
            go = Lean.LeanPool.Spawn(prefab);
        }
        else
        {
            
            go = Object.Instantiate(prefab);

            if (Application.isPlaying)
            {
                go.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            }
        }

        return go;
    }

    void CreateHighScorePole()
    {
        // With a best distance under 1, the pole is marked as created without placing one, so it
        // is not attempted again.
        if (StatsManager.instance.m_AllTimeStats.m_BestDistance < 1.0f)
        {
            GameManager.instance.m_HighScorePoleCreated = true;
            return;
        }

        float Distance = Frog.ProgressToDistance(StatsManager.instance.m_AllTimeStats.m_BestDistance);

        GameObject go = MakeObjectFromPrefab(GameManager.instance.m_HighScorePolePrefab);
        
        ParallaxSprite newps = GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(go);

        newps.SetParentPrefab(GameManager.instance.m_HighScorePolePrefab);        
        
        go.transform.position = new Vector3(Distance + 0.5f, -4.8f, 0);

        newps.Init();

        // Shifts the pole by its offset from the camera times (CurParralaxScale − 1). Example: a
        // pole at 100.5, a camera at 20.5 and a scale of 1.1 add 8.
        float extraMoveForBack = ((Distance + 0.5f) - FrogCamera.instance.m_Transform.position.x) * (newps.CurParralaxScale - 1.0f);

        go.transform.position = new Vector3(Distance + 0.5f + extraMoveForBack, -4.8f, 0);

        newps.InitPlatforms();

        go.transform.parent = GameManager.instance.m_DynamicPlatformsRoot;

        GameManager.instance.m_HighScorePoleCreated = true;
    }

    void CreateNextDistanceSign()
    {
        // After the last sign only the pole may still be placed, and no further sign is created.
        if (GameManager.instance.m_CurDistanceSign >= GameManager.instance.m_DistanceSigns.Length)
        {
            if (!GameManager.instance.m_HighScorePoleCreated)
            {
                CreateHighScorePole();
            }

            return;
        }

        int nPlaceInArray = GameManager.instance.m_DistanceSigns[GameManager.instance.m_CurDistanceSign];
        float Distance = Frog.ProgressToDistance(nPlaceInArray);

        // Spacing between the last two sign entries; this needs at least two entries.
        float spaceFromPrev = GameManager.instance.m_DistanceSigns[GameManager.instance.m_DistanceSigns.Length - 1] -
                              GameManager.instance.m_DistanceSigns[GameManager.instance.m_DistanceSigns.Length - 2];

        // The pole is created while placing the first sign that the best distance does not exceed
        // by a full spacing. Example: signs ending 400 and 500 give a spacing of 100, so at sign
        // 300 a best of 350 gives 250 < 300 and the pole is created.
        if (!GameManager.instance.m_HighScorePoleCreated && 
            (StatsManager.instance.m_AllTimeStats.m_BestDistance - spaceFromPrev) < nPlaceInArray)
        {
            CreateHighScorePole();
        }        
        
        // Distance signs always use the first prefab.
        int nPrefab = 0;

        GameObject go = MakeObjectFromPrefab(GameManager.instance.m_DistanceSignPrefabs[nPrefab]);
        
        ParallaxSprite newps = GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(go);

        newps.SetParentPrefab(GameManager.instance.m_DistanceSignPrefabs[nPrefab]);        
        
        go.transform.position = new Vector3(Distance, -4.0f, 0);
        newps.BaseScale *= Random.Range(0.7f, 0.9f);

        newps.Init();
        newps.InitPlatforms();

        go.transform.parent = GameManager.instance.m_DynamicPlatformsRoot;
        
        go.GetComponent<DistanceSign>().SetDistance(nPlaceInArray);
        
        m_NextDistanceSign = go;
        
        // Advancing the index here means the next null m_NextDistanceSign creates the following
        // sign.
        GameManager.instance.m_CurDistanceSign++;
    }

    void GenerateNewObject()
    {
        // Determine Object type and prefab
        int nObjIndex;
        if (m_CreateObjectsInSequence)
        {
            nObjIndex = m_CurObjectInSequence;
            if (nObjIndex >= m_arrPrefabs.Length)
            {
                // end of sequence!!
                return;
            }
            m_CurObjectInSequence++;
            m_LastIndex = nObjIndex;
        }
        else
        {
            nObjIndex = PickIndexByWeights(m_arrCurrentPrefabWeights, 0.0f);
            // The retry only avoids an immediate repeat when more than two prefabs exist.
            while (nObjIndex == m_LastIndex && m_arrPrefabs.Length > 2)
            {
                nObjIndex = PickIndexByWeights(m_arrCurrentPrefabWeights, 0.0f);
            }

            m_LastIndex = nObjIndex;

            // Example: with three weights of 1, picking index 0 gives 0.25, and ReNormalizeWeights
            // then gives 0.4375 for it and 1 for the others.
            m_arrCurrentPrefabWeights[nObjIndex] *= 0.25f;

            ReNormalizeWeights();               
        }

        // The first object is forced to index 0, although the weights and m_LastIndex were already
        // updated for the random pick.
        if (m_AlwaysStartWithFirstObject && m_NumCreatedObjects == 0)
        {
            nObjIndex = 0;
        }

        GameObject go = null;
        GameObject prefab = null;

        // A PrefabGroup chooses the concrete prefab, given the parent prefab of the previous
        // object, or null when there is none.
        if (m_arrPrefabs[nObjIndex].GetComponent<PrefabGroup>())
        {
            if (m_LastObject != null)
            {
                prefab = m_arrPrefabs[nObjIndex].GetComponent<PrefabGroup>().SelectObject(GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(m_LastObject).GetParentPrefab());
            }
            else
            {
                prefab = m_arrPrefabs[nObjIndex].GetComponent<PrefabGroup>().SelectObject(null);                                
            }
        }
        else
        {
            prefab = m_arrPrefabs[nObjIndex];
        }

        // Create prefab, update PS stuff (e.g. randomize other images of same set and position in front etc)
        go = MakeObjectFromPrefab(prefab);
        if (go == null)
        {
            return;
        }
        
        ParallaxSprite ps = GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(go);

        ps.SetParentPrefab(prefab);

        // Scale
        ObjectProperties properties = m_arrProperties[nObjIndex];
        if (properties.bOverriderDefaults == false)
        {
            properties = m_DefaultProperties;
        }
        float fScale = properties.ScaleMin + Random.value * (properties.ScaleMax - properties.ScaleMin);

        ps.BaseScale *= fScale;

        // Y
        float fY = properties.YMin + Random.value * (properties.YMax - properties.YMin);

        // The pivot is set to x 0 before Init; the y value is read back afterwards so that any
        // change Init makes to it is kept.
        go.transform.position = new Vector3(0, fY, 0);

        ps.Init();

        fY = go.transform.position.y;

        float fPrevX = 0;

        float fCurrCameraPosition = 0;
        float fCurrCameraBorder = 0;
        
        float fCameraRightBeforeMoving = 0;
        
        if (!Application.isPlaying)
        {
            fPrevX = this.transform.position.x;
        }
        else
        {
            fCurrCameraPosition = FrogCamera.instance.m_Transform.position.x;
            fCurrCameraBorder = fCurrCameraPosition + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
            // Fallback start in play mode: one camera view width left of the camera centre.
            // Example: a centre of 10 with a half width of 8 gives -6.
            fPrevX = fCurrCameraPosition - (fCurrCameraBorder - fCurrCameraPosition) * 2.0f;
            
            if (m_MidGameStartingProgress > 0.0f && m_LastObject == null)
            {
                fPrevX = Frog.ProgressToDistance(m_MidGameStartingProgress);
            }
        }
        fCameraRightBeforeMoving = fCurrCameraBorder;
        
        float fObjMinX = float.MaxValue;
        float fObjMaxX = float.MinValue;
        float fObjMaxY = float.MinValue;

        // Horizontal bounds come from enabled, active renderers; a renderer without a sprite
        // counts as the object's pivot point.
        foreach (SpriteRenderer sr in ps.m_arrRenderers)
        {
            if (!sr.enabled || !sr.gameObject.activeSelf)
                continue;

            if (sr.sprite == null)
            {
                fObjMinX = Mathf.Min(fObjMinX, go.transform.position.x);
                fObjMaxX = Mathf.Max(fObjMaxX, go.transform.position.x);
                fObjMaxY = Mathf.Max(fObjMaxY, go.transform.position.y);
            }
            else
            {
                fObjMinX = Mathf.Min(fObjMinX, sr.bounds.min.x);
                fObjMaxX = Mathf.Max(fObjMaxX, sr.bounds.max.x);
                fObjMaxY = Mathf.Max(fObjMaxY, sr.bounds.max.y);
            }
        }

        float fObjWidthAfterX = fObjMaxX - go.transform.position.x;
        float fObjWidthBeforeX = go.transform.position.x - fObjMinX;

        // On the main platform layer, an object reaching more than 20 units from its pivot on
        // either side is forced to y -4.
        if (fObjWidthAfterX > 20.0f || fObjWidthBeforeX > 20.0f)
        {
            if(m_IsMainPlatformLayer)
                fY = -4.0f;
        }
        float fObjHeightAfterY = fObjMaxY - go.transform.position.y;
        if (m_IsMainPlatformLayer)
        {
            // Platform height uses the collider top instead of the sprite top.
            Collider2D col = GameManager.GetComponentInChildren_NoAlloc<Collider2D>(go);

            fObjHeightAfterY = col.bounds.max.y - go.transform.position.y;
        }

        // The offset starts as this object's left extent and then gains the previous object's
        // right extent, the random gap and the previous AfterDistance. Example: a previous pivot
        // of 10, a right extent of 3, a gap of 1, an after-distance of 0.5 and a left extent of 2
        // give a pivot of 16.5.
        float fObjWidthAfterPivot = ps.transform.position.x - fObjMinX;

        if (m_LastObject != null)
        {
            fObjMinX = float.MaxValue;
            fObjMaxX = float.MinValue;
            fObjMaxY = float.MinValue;

            ParallaxSprite lastPS = m_LastObject.GetComponentInChildren<ParallaxSprite>();

            foreach (SpriteRenderer sr in lastPS.m_arrRenderers)
            {
                if (!sr.enabled || !sr.gameObject.activeSelf)
                    continue;

                if (sr.sprite == null)
                {
                    fObjMinX = Mathf.Min(fObjMinX, m_LastObject.transform.position.x);
                    fObjMaxX = Mathf.Max(fObjMaxX, m_LastObject.transform.position.x);
                    fObjMaxY = Mathf.Max(fObjMaxY, m_LastObject.transform.position.y);
                }
                else
                {
                    fObjMinX = Mathf.Min(fObjMinX, sr.bounds.min.x);
                    fObjMaxX = Mathf.Max(fObjMaxX, sr.bounds.max.x);
                    fObjMaxY = Mathf.Max(fObjMaxY, sr.bounds.max.y);
                }
            }

            fObjWidthAfterPivot += (fObjMaxX - m_LastObject.transform.position.x);

            // Placement is measured from the previous object's pivot.
            fPrevX = m_LastObject.transform.position.x;
        }

        fObjWidthAfterPivot += properties.DistanceMin + Random.value * (properties.DistanceMax - properties.DistanceMin);

        float fAfterDistance = properties.AfterDistanceMin + Random.value * (properties.AfterDistanceMax - properties.AfterDistanceMin);

        ps.SetDistanceAfter(fAfterDistance);

        if (m_LastObject != null)
        {
            ParallaxSprite lastPS = GameManager.GetComponentInChildren_NoAlloc<ParallaxSprite>(m_LastObject);
            
            if (lastPS == null)
            {
                Debug.Log("IPAD BUG " + gameObject.name + " object " + m_LastObject.name);
            }
            else
            {
                fObjWidthAfterPivot += lastPS.GetDistanceAfter();
            }
        }

        // HACK
        if (Application.isPlaying && m_IsMainPlatformLayer && m_LastObject == null && (m_StartAtProgress == 0.0f))
        {
            // The first main platform of a run gets no gap and starts at the frog's x in a cave,
            // and otherwise at a fixed x that depends on the tutorial.
            fObjWidthAfterPivot = 0;
            if (Frog.instance.m_InCave)
            {
                fPrevX = Frog.GetMainFrog().transform.position.x;
            }
            else
            {
                if (Tutorial.instance.m_ShowFirstTutorial)
                {
                    fPrevX = -0.75f;
                }
                else
                {
                    fPrevX = 0.5f;
                }
            }
        }

        if (!m_bLastObjectWasNull)
        {
            if (Application.isPlaying)
                if (fPrevX + fObjWidthAfterPivot - fObjWidthBeforeX < fCameraRightBeforeMoving)
                {
                    fPrevX += (fCameraRightBeforeMoving - (fPrevX + fObjWidthAfterPivot - fObjWidthBeforeX));
                }
        }

        go.transform.position = new Vector3(fPrevX + fObjWidthAfterPivot, fY, 0);

        if (Application.isPlaying)
        {
            if (m_LastObject != null && m_IsMainPlatformLayer)
            {
                // Both heights start from the same fallback and are replaced by collider tops when
                // colliders exist.
                float fLastHeight = fObjHeightAfterY + fY;
                float fThisHeight = fObjHeightAfterY + fY;

                Collider2D lastCol = GameManager.GetComponentInChildren_NoAlloc<Collider2D>(m_LastObject);
                if (lastCol != null)
                {
                    fLastHeight = lastCol.bounds.max.y;
                }

                Collider2D thisCol = GameManager.GetComponentInChildren_NoAlloc<Collider2D>(go);
                if (thisCol != null)
                {
                    fThisHeight = thisCol.bounds.max.y;
                }

                // Reports the gap from the previous object's right edge to the new object's left
                // edge, together with the mean of the two heights and the previous height.
                BugGenerator.instance.PlatformCreated(fPrevX + m_LastObjectWidthAfterPivot,
                                                                    fPrevX + fObjWidthAfterPivot - fObjWidthBeforeX,
                                                                    (fThisHeight + fLastHeight) / 2.0f,
                                                                    fLastHeight);
            }

            Platform platform = GameManager.GetComponentInChildren_NoAlloc<Platform>(go);

            if (platform != null)
            {
                // Range gives 0–7, so after subtracting 5 and clamping, 0 butterflies come up with
                // chance 6/8, and 1 or 2 each with chance 1/8.
                int nButterflies = Random.Range(0, 8);
                nButterflies -= 5;
                nButterflies = Mathf.Clamp(nButterflies, 0, 3);

                for (int i = 0; i < nButterflies; i++)
                {
                    BugGenerator.instance.AddButterfly(go);
                }
            }
        }
        
        // Called only after the final position is set.
        ps.InitPlatforms();

        m_LastObject = go;
        m_LastObjectWidthAfterPivot = fObjWidthAfterX;
        m_LastObjectWidthBeforePivot = fObjWidthBeforeX;

        if (Application.isPlaying)
        {
            if (m_CreateInParent != null)
            {
                go.transform.parent = m_CreateInParent;
            }
        }
        else
        {
            // Editor objects go under this transform, where DeleteGeneratedObjectsInLayer can find
            // them.
            go.transform.parent = this.transform;
        }

        // Each later object adds its spacing in progress units; the first object instead records
        // its left edge as the starting point.
        if (m_NumCreatedObjects > 0)
        {
            m_CreatedObjectsTotalDistance += Frog.DistanceToProgress(fObjWidthAfterPivot);
        }
        else
        {
            m_FirstObjectDistance = ps.transform.position.x - m_LastObjectWidthBeforePivot;
        }
        
        m_NumCreatedObjects++;
    }

    void ReNormalizeWeights()
    {
        for (int i = 0; i < m_arrCurrentPrefabWeights.Length; i++)
        {
            // Each weight moves a quarter of the way back to its base. Example: a base of 1 and a
            // current weight of 0.25 give 0.4375.
            m_arrCurrentPrefabWeights[i] = (m_arrProperties[i].Weight * 0.25f) + (m_arrCurrentPrefabWeights[i] * 0.75f);
        }
    }
    
    /// <summary>
    /// Roulette selection: a Sum of 0 means the sum is computed here, and -1 is returned for an
    /// empty array. Example: weights 1, 2, 1 with a draw of 2 select index 1, because ties move on
    /// to the next index; rounding overflow ends at the last index.
    /// </summary>
    public static int PickIndexByWeights(float[] Weights, float Sum = 0.0f)
    {
        if (Weights.Length == 0)
        {
            return -1;
        }

        if (Sum == 0.0f)
        {
            for (int i = 0; i < Weights.Length; i++)
            {
                Sum += Weights[i];
            }
        }

        float r1 = Random.value * Sum;
        float cumulative = Weights[0];
        int weightsIndex = 0;
        while (cumulative <= ( r1 ) && weightsIndex < Weights.Length - 1)
        {            
            weightsIndex++;
            cumulative += Weights[weightsIndex];
        }

        return weightsIndex;
    }

    public void GenerateLayerInEditor(Section sec = null)
    {
        if (m_Disabled)
        {
            return;
        }

        ClearHistory();

        // A sequence emits every prefab once. Otherwise objects are added until they pass the
        // section platform layer's end or the section length, and without a section one object is
        // made per prefab.
        if (m_CreateObjectsInSequence)
        {
            for (int i = 0; i < m_arrPrefabs.Length; i++)
            {
                GenerateNewObject();
            }
        }
        else
        {
            if (m_arrCurrentPrefabWeights == null ||
                m_arrCurrentPrefabWeights.Length != m_arrPrefabs.Length)
            {
                if (m_arrPrefabs.Length != m_arrProperties.Length)
                {
                    Debug.LogError("IncorrectParameters for GraphicsLayer " + name);
                }
                m_arrCurrentPrefabWeights = new float[m_arrPrefabs.Length];
                for (int i = 0; i < m_arrCurrentPrefabWeights.Length; i++)
                {
                    m_arrCurrentPrefabWeights[i] = m_arrProperties[i].Weight;
                }
            }

            if (sec != null && sec.m_PlatformsLayer != null && sec.m_PlatformsLayer != this)
            {
                // This needs the section's platform layer to have generated first, so that its
                // last object exists.
                float fTargetDistance = sec.m_PlatformsLayer.m_LastObject.transform.position.x + sec.m_PlatformsLayer.m_LastObjectWidthAfterPivot;

                bool bDone = false;
                while (!bDone)
                {
                    GenerateNewObject();
                    if (m_LastObject.transform.position.x + m_LastObjectWidthAfterPivot > fTargetDistance)
                    {
                        bDone = true;
                    }
                }
            }
            else if (sec != null)
            {
                float fTargetDistance = Frog.ProgressToDistance(sec.m_SectionLengthMax) + sec.transform.position.x;

                bool bDone = false;
                while (!bDone)
                {
                    GenerateNewObject();
                    if (m_LastObject.transform.position.x + m_LastObjectWidthAfterPivot > fTargetDistance)
                    {
                        bDone = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_arrPrefabs.Length; i++)
                {
                    GenerateNewObject();
                }
            }
        }
    }

    public void DeleteGeneratedObjectsInLayer()
    {
        while(transform.childCount > (m_NextLayer != null ? 1 : 0))
        {
            // Destroys one child at a time because the child count drops immediately; the first
            // child is kept when it is the next layer of the chain.
            Object.DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject);
        }        
    }

    public void ClearHistory()
    {
        // Weights, m_Disabled and m_MidGameStartingProgress are left unchanged.
        m_LastObject = null;
        m_LastObjectWidthAfterPivot = 0;
        m_LastObjectWidthBeforePivot = 0;
        m_LastIndex = -1;
        m_CurObjectInSequence = 0;

        m_NumCreatedObjects = 0;
        m_CreatedObjectsTotalDistance = 0.0f;
        
        m_FirstObjectDistance = 0;

        m_Finished = false;
    }
}
