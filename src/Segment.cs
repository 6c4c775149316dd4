/*
 * A pooled track piece that links to the next piece and despawns itself once it has been used and
 * has gone off screen. OnAwake finds the child transforms "nextSpawn", "spline" and "terrain",
 * using a fallback path for the terrain. SetAsUsed sets the used flag and calls
 * WorldDirector.SegmentUsed, which spawns a replacement. From then on, OnUpdate waits until the
 * terrain renderer is no longer visible. It then returns every registered active object to
 * GameObjectPool, followed by the segment itself.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Norreno Studios/World/Segment")]
public class Segment : MonoBehaviour
{
    /// <summary>
    /// WorldDirector.AddSegment sets this field, which chains each spawned segment to the one
    /// placed after it.
    /// </summary>
    [HideInInspector]
    public Segment nextSegment = null;

    protected MegaShape _spline = null;
    protected Segment _nextSegment = null;
    protected Transform _nextSpawnTranform = null;

    public Transform nextSpawnTranform
    {
        get
        {
            return this._nextSpawnTranform;
        }
    }

    public MegaShape spline
    {
        get
        {
            return this._spline;
        }
    }

    protected WorldDirector _director = null;

    private Renderer _terrainRenderer = null;
    private Renderer _objectsRenderer = null;
    private bool _used = false;

    /// <summary>
    /// Objects registered through AddObjectToDespawnObjectList are returned to the pool together
    /// with this segment. OnDisable empties the list, so nothing carries over to the next time this
    /// pooled instance is spawned.
    /// </summary>
    private List<GameObject> gameObjectsToDespawn = null;

    void Awake() { this.OnAwake(); }
    void Update() { this.OnUpdate(); }

    void OnEnable()
    {
        // Pooled instances are re-enabled when they are reused, so the flag has to be cleared
        // here. Otherwise a respawned segment would despawn as soon as its terrain went off
        // screen.
        this._used = false;
    }

    void OnDisable()
    {
        this.gameObjectsToDespawn.Clear();
    }

    protected void OnAwake()
    {
        this.gameObjectsToDespawn = new List<GameObject>();

        this._director = WorldDirector.instance;

        this._nextSpawnTranform = this.transform.FindChild("nextSpawn");
        // The spline child has no null check, so every segment prefab needs a child named "spline"
        // with a MegaShape.
        this._spline = this.transform.FindChild("spline").GetComponent<MegaShape>();

        // ugly hack for fork segment
        Transform terrain = this.transform.FindChild("terrain");
        if (terrain == null)
        {
            // For an instance named "A(Clone)", the fallback looks for "A_gfx/terrain".
            string name = this.name;
            name = name.Replace("(Clone)", string.Empty);
            terrain = this.transform.FindChild(name + "_gfx").FindChild("terrain");
        }

        // If the terrain has no renderer, OnUpdate's condition never holds and the segment never
        // despawns itself.
        this._terrainRenderer = terrain.renderer;
    }

    protected void OnUpdate()
    {
        // the segment is not used more time after it should be visible
        // and it isn't visible anymore
        if ( this._used == true &&
              ( this._terrainRenderer != null && !this._terrainRenderer.isVisible )
             )
        {
            for ( int i = 0; i < this.gameObjectsToDespawn.Count; i++ )
            {
                // Objects that are already inactive are skipped, for example ones already returned
                // to the pool elsewhere.
                if ( this.gameObjectsToDespawn[i].active == true )
                {
                    GameObjectPool.DeSpawnObject( this.gameObjectsToDespawn[i] );
                }
            }
            this.gameObjectsToDespawn.Clear();

            // The segment itself is despawned last, after its registered objects have been
            // released and the list has been cleared.
            GameObjectPool.DeSpawnObject( this.gameObject );
        }
    }

    /// <summary>
    /// If no WorldDirector was found during OnAwake, only the flag is set and no replacement
    /// segment is spawned.
    /// </summary>
    public void SetAsUsed()
    {
        this._used = true;

        if ( this._director != null )
        {
            this._director.SegmentUsed();
        }
    }

    public Transform GetNextSpawnTransform()
    {
        return this.nextSpawnTranform;
    }

    /// <summary>
    /// Derived segments can return true here. WorldDirector stops spawning after placing a segment
    /// that returns true, and it reads that segment's next spawn point again when generation
    /// resumes.
    /// </summary>
    public virtual bool IsAFork()
    {
        return false;
    }

    public void AddObjectToDespawnObjectList( GameObject obj )
    {
        this.gameObjectsToDespawn.Add( obj );
    }

    public enum Lanes
    {
        _111,
        _100,
        _010,
        _001,
        _110,
        _011,
        _101,
    } ;

    public Lanes startAvailableLanes;
    /// <summary>
    /// WorldDirector passes the last segment's endAvailableLanes to the environment when it picks a
    /// connectable corner, after-corner or straight prefab.
    /// </summary>
    public Lanes endAvailableLanes;
    public bool isLastOfEnvironment = false;

    public Transform cameraDummy;
}
