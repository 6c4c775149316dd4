/*
 * Builds an endless track from pooled Segment prefabs grouped into environments. Reset places the
 * starting segment and spawns segments until visibleSegments are active. Each Segment.SetAsUsed
 * calls SegmentUsed, which lowers the count and spawns one more. ChooseNextSegment picks the next
 * prefab from counters: environment change first, then the environment's first segment, a corner,
 * an after-fork piece, or a straight piece. Adding a fork or changing environment suspends
 * spawning until ReactivateWorldGeneration is called. Low-memory devices load only the current
 * environment's resources; all other devices load every environment in Awake.
 */
using UnityEngine;
using System;

/// <summary>
/// WorldDirector class
/// </summary>
[AddComponentMenu("Norreno Studios/World/World Director")]
public class WorldDirector : MonoBehaviour
{
    #region Constants
    public float[] lanesOffsets;

    /// <summary>
    /// Reset and ReactivateWorldGeneration spawn segments until _activeSegments reaches this count,
    /// and SegmentUsed keeps it topped up.
    /// </summary>
    public int visibleSegments = 8;

    // if there are available multiple environments, change after a few segments
    bool _changeEnvironmentEnabled = false;

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so with 3 and 4 the corner countdown is
    /// always 3.
    /// </summary>
    public int minStraightSegments = 3;
    public int maxStraightSegments = 4;

    // to have a smooth start
    public Segment[] tutorialSegments = null;

    /// <summary>
    /// Assigned only through the environments setter. Awake reads it through LoadAllEnvironments on
    /// devices not flagged as low memory.
    /// </summary>
    Environment[] _environments = null;
    // the music for each environment
    public AudioClip[] environmentsSounds = null;
    public int startingEnvironment = 0;
    int _currentEnvironmentIndex = 0;
    public Camera gameCamera = null;
    public bool tutorialIsEnabled = false;
    /// <summary>
    /// -1 means no requested target. PrepareToChangeEnvironment sets it, and ChangeEnvironment
    /// clears it after switching.
    /// </summary>
    int _nextEnvironment = -1;
    /// <summary>
    /// The last index given to PrepareToChangeEnvironment. A replay Reset schedules a change back
    /// to it when it differs from startingEnvironment.
    /// </summary>
    int _sessionStartingEnv = -1;
    // the starting segment is always the same
    public GameObject startingSegmentPrefab = null;

    static WorldDirector _instance = null;
    /// <summary>
    /// The instance is found lazily with FindObjectOfType. When no WorldDirector exists, this logs
    /// an error and returns null.
    /// </summary>
    public static WorldDirector instance
    {
        get
        {
            if ( WorldDirector._instance == null )
            {
                WorldDirector._instance = FindObjectOfType( typeof( WorldDirector ) ) as WorldDirector;
            }

            if ( WorldDirector._instance == null )
            {
                Debug.LogError( "Could not locate an WorldDirector object" );
            }

            return WorldDirector._instance;
        }
    }

    public static bool ThereIsAnActiveInstance()
    {
        // Reads only the cached field and never searches the scene, so it stays false until Awake
        // or the instance getter has stored an instance.
        return WorldDirector._instance != null && WorldDirector._instance.gameObject != null;
    }

    public Environment[] environments
    {
        get
        {
            return this._environments;
        }

        set
        {
            // Each Environment gets its array position here, so the order of the assigned array
            // defines the environment indices used everywhere else.
            this._environments = value;
            for ( int i = 0; i < this._environments.Length; i++ )
            {
                this._environments[i].index = i;
            }
        }
    }

    public int currentEnvIndex
    {
        get
        {
            return this._currentEnvironmentIndex;
        }
    }

    public Environment nextEnvironment
    {
        get
        {
            // Falls back to the current environment when no change has been requested.
            if ( this._nextEnvironment < 0 )
                return currentEnvironment;

            return environments[this._nextEnvironment];

        }
    }

    Environment currentEnvironment
    {
        get
        {
            return this.environments[this._currentEnvironmentIndex];
        }
    }

    #endregion

    #region Private Data

    /// <summary>
    /// Counts down once for each non-tutorial segment spawned. An environment change happens once
    /// it reaches 0 or below, provided changes are enabled.
    /// </summary>
    float _segmentBeforeChangeEnvironment = 0;
    /// <summary>
    /// Counts straight pieces down to the next corner; it also keeps falling while no connectable
    /// corner exists, so a corner is tried on every pick.
    /// </summary>
    int _segmentBeforeCorner = 0;
    /// <summary>
    /// Indexes tutorialSegments. The starting segment is spawned directly in Reset and not through
    /// AddSegment, so tutorialSegments[0] is the first segment placed after it.
    /// </summary>
    int _segmentCount = 0;

    private Transform __nextSpawnTransform = null;

    /// <summary>
    /// The setter caches the transform's position and rotation when it is assigned, and AddSegment
    /// places the next segment at that cached pose. Assigning null keeps the previous cached pose.
    /// </summary>
    private Transform _nextSpawnTransform
    {
        get
        {
            return this.__nextSpawnTransform;
        }
        set
        {
            this.__nextSpawnTransform = value;
            if ( this.__nextSpawnTransform != null )
            {
                this._nextSpawnTransformPosition = this.__nextSpawnTransform.position;
                this._nextSpawnTransformRotation = this.__nextSpawnTransform.rotation;
            }
        }
    }

    private Segment _lastSpawnedSegment = null;

    /// <summary>
    /// Set when a fork is added or the environment changes. SpawnSegment spawns nothing while it is
    /// true.
    /// </summary>
    bool _worldGenerationSuspended = false;
    int _activeSegments = 0;

    private Segment _startingSegment;

    public Segment startingSegment { get { return _startingSegment; } }

    /// <summary>
    /// Set by ChangeEnvironment so that the next pick comes from the new environment's
    /// firstEnvironmentSegments.
    /// </summary>
    private bool _firstSegment = false;

    /// <summary>
    /// Last environment visited other than the branches one. The parameterless ChangeEnvironment
    /// steps forward from this index.
    /// </summary>
    private int _lastNotBasicEnvironmentIndex = 0;

    private Environment_Resources _envLoader;

    public Environment_Resources envLoader { get { return _envLoader; } }
    #endregion

    Vector3 _nextSpawnTransformPosition;
    Quaternion _nextSpawnTransformRotation;

    #region Unity Callbacks
    void Awake()
    {
        // Awake stores this component directly, so the instance getter does not need to search.
        _instance = this;
        _envLoader = new Environment_Resources();

        if (!InGameQualityManager.lowMemoryDevice)
            LoadAllEnvironments();
    }

    void OnDestroy()
    {
        // Clearing the field makes ThereIsAnActiveInstance return false and sends the instance
        // getter back to searching.
        _instance = null;
    }
    #endregion

    // to reload the level
    public void Reset( bool tutorial, bool replay = false )
    {
        this.tutorialIsEnabled = tutorial;

        this._currentEnvironmentIndex = this.startingEnvironment;
        this._lastNotBasicEnvironmentIndex = this._currentEnvironmentIndex;

        _changeEnvironmentEnabled = false;
        
        int availableEnvironments = 0;
        // -1 when no environment has behaviourBranches. If several have it, the last one found
        // wins.
        this.indexBranches = -1;
        for ( int i = 0; i < this.environments.Length; ++i )
        {
            Environment env = this.environments[i];

            if (env.behaviourBranches)
                indexBranches = i;

            if (env.cinfo.unlocked)
            {
                availableEnvironments++;

                // _changeEnvironmentEnabled is true if there is at least another unlocked environment
                if (availableEnvironments > 1)
                    _changeEnvironmentEnabled = true;
            }
        }

        this._activeSegments = 0;
        this._segmentCount = 0;

        // Example: the session started in environment 2 through PrepareToChangeEnvironment, and
        // startingEnvironment is 0. Then 2 becomes the target with a countdown of 0, so the first
        // non-tutorial pick switches to it, provided changes are enabled. In this branch the
        // corner countdown is not reset.
        if ( replay && this._sessionStartingEnv >= 0 && this._sessionStartingEnv != this._currentEnvironmentIndex )
        {
            this._nextEnvironment = this._sessionStartingEnv;
            this._segmentBeforeChangeEnvironment = 0;
        }
        else
        {
            this._segmentBeforeCorner = UnityEngine.Random.Range( this.minStraightSegments, this.maxStraightSegments );

            // does nothing if PrepareToChangeEnvironment has been called
            if ( this._nextEnvironment < 0 )
                this.RandomSegmentsBeforeChange();
        }

        // Loaded before any segment spawns, so on low-memory devices the current environment's
        // resources and pool prefabs exist before they are used.
        LoadEnvironment();

        // Spawned outside AddSegment, so it is not counted in _activeSegments or _segmentCount and
        // receives no SpawnCoinsAndBonuses message.
        GameObject startSeg = GameObjectPool.SpawnObject( this.startingSegmentPrefab );
        this._startingSegment = startSeg.GetComponent<Segment>();

        this._nextSpawnTransform =  this._startingSegment.nextSpawnTranform;
        this._lastSpawnedSegment = this._startingSegment;
        this._worldGenerationSuspended = false;

        this._firstSegment = false;
        // The loop ends early if a fork is placed, leaving fewer than visibleSegments active until
        // ReactivateWorldGeneration.
        while ( this._worldGenerationSuspended == false && this._activeSegments < visibleSegments )
        {
            this.SpawnSegment();
        }
        
        // The starting environment's clip, as ChangeEnvironment later picks by environment index.
        if (this.environmentsSounds != null)
        {
            this.gameCamera.audio.clip = this.environmentsSounds[this._currentEnvironmentIndex];
            this.gameCamera.audio.Play();
        }
    }

    void RandomSegmentsBeforeChange()
    {
        // The maximum is excluded; for example, a minimum of 10 and a maximum of 15 give 10 to 14.
        _segmentBeforeChangeEnvironment =
             UnityEngine.Random.Range( currentEnvironment.minEnvironmentSegments,
             currentEnvironment.maxEnvironmentSegments );
    }

    /// <summary>
    /// Clears the suspension and refills up to visibleSegments. It returns the first segment
    /// spawned, or null if the count was already full or a fork suspended generation again
    /// immediately.
    /// </summary>
    public GameObject ReactivateWorldGeneration()
    {
        GameObject segment = null;
        this._worldGenerationSuspended = false;

        if ( this._lastSpawnedSegment != null && this._lastSpawnedSegment.IsAFork() == true )
        {
            // When the tail is a fork, this re-assigns its next spawn transform, re-caching that
            // transform's current position and rotation.
            this._nextSpawnTransform = this._lastSpawnedSegment.GetNextSpawnTransform();
        }

        while ( this._worldGenerationSuspended == false && this._activeSegments < visibleSegments )
        {
            if ( segment == null )
            {
                segment = this.SpawnSegment();
            }
            else
            {
                this.SpawnSegment();
            }
        }

        return segment;
    }

    public void SegmentUsed()
    {
        // While generation is suspended, the count drops and nothing is spawned;
        // ReactivateWorldGeneration later refills the gap.
        this._activeSegments--;

        this.SpawnSegment();
    }

    public GameObject SpawnSegment()
    {
        GameObject segment = null;
        if ( this._worldGenerationSuspended == false )
        {
            // Tutorial segments are taken in order by _segmentCount and do not lower the
            // environment countdown.
            if ( this.tutorialIsEnabled == true &&
                 this.tutorialSegments != null &&
                 this._segmentCount < this.tutorialSegments.Length )
            {
                segment = GameObjectPool.SpawnObject( this.tutorialSegments[this._segmentCount].gameObject );
                this.AddSegment( segment );
            }
            else
            {
                segment = GameObjectPool.SpawnObject( ChooseNextSegment() );
                this.AddSegment( segment );
                this._segmentBeforeChangeEnvironment--;
            }
        }
        return segment;
    }
    private void AddSegment( GameObject obj )
    {
        // Uses the cached pose rather than reading the transform, so the spawn point stays valid
        // even after _nextSpawnTransform is set to null.
        obj.transform.position = this._nextSpawnTransformPosition;
        obj.transform.rotation = this._nextSpawnTransformRotation;

        if ( this._lastSpawnedSegment != null )
        {
            this._lastSpawnedSegment.nextSegment = obj.GetComponent<Segment>();
            this._lastSpawnedSegment = this._lastSpawnedSegment.nextSegment;
        }
        else
        {
            this._lastSpawnedSegment = obj.GetComponent<Segment>();
        }

        // Every spawned segment needs a "nextSpawn" child, or the next placement reuses the old
        // cached pose.
        this._nextSpawnTransform = this._lastSpawnedSegment.GetNextSpawnTransform();

        if ( this._worldGenerationSuspended == false )
        {
            // Once suspended, it stays suspended; a fork only ever sets the flag.
            this._worldGenerationSuspended = this._lastSpawnedSegment.IsAFork();
        }

        this._segmentCount++;
        this._activeSegments++;

        // DontRequireReceiver lets segments without a SpawnCoinsAndBonuses handler be placed
        // without an error.
        obj.SendMessage("SpawnCoinsAndBonuses", SendMessageOptions.DontRequireReceiver);
    }

    GameObject ChooseNextSegment()
    {
        if ( this.IsTimeToChangeEnvironment() )
        {
            // The closing segment comes from the outgoing environment, because it is picked before
            // ChangeEnvironment switches currentEnvironment. ChangeEnvironment also suspends
            // generation, so this segment is the last one placed before ReactivateWorldGeneration.
            GameObject segment = this.currentEnvironment.lastEnvironmentSegments[
                UnityEngine.Random.Range( 0, this.currentEnvironment.lastEnvironmentSegments.Length )].gameObject;
            
            // With no requested target, it alternates: from the branches environment (or with none)
            // it moves to the next other one, and from any other it returns to branches.
            if ( this._nextEnvironment >= 0 )
            {
                this.ChangeEnvironment( this._nextEnvironment );
            }
            else if ( _currentEnvironmentIndex == indexBranches || indexBranches < 0 )
            {
                this.ChangeEnvironment();
            }
            else
            {
                ChangeEnvironment(indexBranches);
            }

            return segment;
        }

        if ( this._firstSegment )
        {
            this._firstSegment = false;
            return this.currentEnvironment.firstEnvironmentSegments[
                UnityEngine.Random.Range( 0, this.currentEnvironment.firstEnvironmentSegments.Length )].gameObject;
        }

        // If the environment has no corner that connects to the tail's endAvailableLanes, the pick
        // falls through to the checks below.
        if ( this.IsTimeToSpawnACorner() == true &&
             this.currentEnvironment.ThereIsAConnectableCorner( this._lastSpawnedSegment.endAvailableLanes ) )
        {
            this._segmentBeforeCorner = UnityEngine.Random.Range( this.minStraightSegments, this.maxStraightSegments );

            return this.currentEnvironment.GetRandomConnectableCornerPrefab( this._lastSpawnedSegment.endAvailableLanes );
        }

        if ( this._lastSpawnedSegment.IsAFork() == true &&
             this.currentEnvironment.ThereIsAConnectableAfterCorner( this._lastSpawnedSegment.endAvailableLanes ) )
        {
            this._segmentBeforeCorner--;
            return this.currentEnvironment.GetRandomConnectableAfterCornerPrefab( this._lastSpawnedSegment.endAvailableLanes );
        }

        this._segmentBeforeCorner--;
        
        return this.currentEnvironment.GetRandomConnectableStraightPrefab( this._lastSpawnedSegment.endAvailableLanes );
    }

    bool IsTimeToSpawnACorner()
    {
        return this._segmentBeforeCorner <= 0;
    }

    bool IsTimeToChangeEnvironment()
    {
        return _changeEnvironmentEnabled && this._segmentBeforeChangeEnvironment <= 0;
    }

    void ChangeEnvironment()
    {
        // Advances by one and wraps to 1, not 0; for example, with three environments, 2 becomes
        // 3, which is at least 3, so it wraps to 1. The overload may move further forward if that
        // environment is locked.
        this._lastNotBasicEnvironmentIndex = ++this._lastNotBasicEnvironmentIndex >= this.environments.Length ?
            1 : this._lastNotBasicEnvironmentIndex;

        this._currentEnvironmentIndex = this._lastNotBasicEnvironmentIndex;

        ChangeEnvironment( this._currentEnvironmentIndex );
    }

    int indexBranches = 0;

    int _envIndexBeforeChange = -1;

    void ChangeEnvironment( int targetEnvironment )
    {       
        Environment env = this.environments[targetEnvironment];
        
        // Walks forward, wrapping to 0, until it reaches an unlocked environment. During this walk
        // the index saved by the previous change is never taken, because env keeps the locked
        // environment and the loop continues.
        while (env.cinfo.unlocked == false)
        {
            // try the next one
            if (++targetEnvironment >= environments.Length) // go to the first environment again
                targetEnvironment = 0;

            if (!(_envIndexBeforeChange >= 0 && targetEnvironment == _envIndexBeforeChange))
                env = this.environments[targetEnvironment];
        }
        // Visiting the branches environment leaves _lastNotBasicEnvironmentIndex alone, so the
        // next parameterless change continues from the environment before it.
        if ( targetEnvironment != this.indexBranches )
        {
            this._lastNotBasicEnvironmentIndex = targetEnvironment;
        }
        this._segmentBeforeCorner = UnityEngine.Random.Range( this.minStraightSegments, this.maxStraightSegments );
        this._currentEnvironmentIndex = targetEnvironment;
        // Generation stops here and resumes only through ReactivateWorldGeneration.
        this._worldGenerationSuspended = true;

        RandomSegmentsBeforeChange();
        
        // Both the first-segment flag and a cleared target take effect on the next pick, so a
        // pending request is used only once.
        this._firstSegment = true;
        this._nextEnvironment = -1;

        if (this.environmentsSounds != null )
        {
            gameCamera.audio.clip = this.environmentsSounds[targetEnvironment];
            gameCamera.audio.Play();
        }

        // Records the environment just entered, which the locked-environment walk in the next
        // change will never land on.
        _envIndexBeforeChange = _currentEnvironmentIndex;
    }

    public void PrepareToChangeEnvironment( int nextEnv )
    {
        Debug.Log( string.Format("PrepareToChangeEnvironment: curEnvIdx: {2}; nextEnv: {0} -> {1}", _nextEnvironment, nextEnv, _currentEnvironmentIndex ) );

        // Asking for the current environment cancels any pending target and draws a new countdown.
        // Any other index sets the countdown to 0, so the next non-tutorial pick switches,
        // provided changes are enabled.
        if ( nextEnv == _currentEnvironmentIndex )
        {
            this.RandomSegmentsBeforeChange();
            this._nextEnvironment = -1;
        }
        else
        {
            this._segmentBeforeChangeEnvironment = 0;
            this._nextEnvironment = nextEnv;
        }

        // Stored in every case, so a replay Reset can return to it.
        this._sessionStartingEnv = nextEnv;
    }

    public void OnTriggerToNextEnvironment( bool jump )
    {
        // Acts only on low-memory devices. It drops the tail segment and the spawn transform; the
        // cached spawn pose stays. It then pauses time and switches the UI to the
        // environment-loading state with the jump flag passed along.
        if ( InGameQualityManager.lowMemoryDevice )
        {
            _lastSpawnedSegment = null;
            _nextSpawnTransform = null;

            // currentEnvironment already refers to the new environment if ChangeEnvironment has
            // run.
            UIManager.instance.changeEnvironmentUIState.envToLoad = currentEnvironment;
            UIManager.instance.changeEnvironmentUIState.jump = jump;
            UIManager.instance.changeEnvironmentUIState.actionToDoAfterLoading = null;

            Time.timeScale = 0;
            UIManager.instance.currentState = UIManager.instance.changeEnvironmentUIState;

        }
    }

    public void LoadEnvironment()
    {
        if ( InGameQualityManager.lowMemoryDevice )
        {
            // Disposes all loaded resources before loading the current environment, so only one
            // environment's resources are held at a time, and then regenerates pool prefabs that
            // are missing.
            _envLoader.DisposeAll();

            _envLoader.LoadFromResources( currentEnvironment );

            GameObjectPool.RegenerateInitialObjectPoolPrefabsIfMissing();
        }
    }

    public void LoadAllEnvironments()
    {
        // Loads every environment without disposing any, which Awake does only when the device is
        // not flagged as low memory.
        for (int i = 0; i < environments.Length; i++)
            _envLoader.LoadFromResources(environments[i]);
    }
}
