/*
 * Object pool that keeps deactivated copies of prefabs, one queue per prefab name, under this
 * GameObject. Spawn takes from the queue or instantiates a new copy, and Despawn deactivates an
 * object and puts it back in the queue for its name. A single instance, set in Awake, sits behind
 * static wrappers. The pool is filled in Awake from poolElements or later through AddObjectToPool,
 * disabling the component destroys every queued object, and
 * RegenerateInitialObjectPoolPrefabsIfMissing rebuilds the entries configured in the Inspector.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


// Game object pool is a system to spawn/despawn game objects 
// without instantiate and destroy useless garbage collector operations
//
// Shared Singleton Script
//
public class GameObjectPool : MonoBehaviour
{
	public bool disablePoolingOnDespawn = false;

	/// <summary>
	/// When false, GeneratePool is not called in Awake, and the pool fills only through
	/// AddObjectToPool, RegenerateInitialObjectPoolPrefabsIfMissing or despawned objects.
	/// </summary>
	public bool generatePoolDuringAwake = true;

	public PoolElement[] poolElements;

			
/// <summary>
/// Both dictionaries are keyed by GameObject name, so two prefabs that share a name share one
/// queue.
/// </summary>
private Dictionary<string, GameObject> _prefabs;
private Dictionary<string, Queue<GameObject>> _instances;

/// <summary>
/// Scratch fields reused between calls; Spawn's return value is read from _tempGO right after it is
/// set.
/// </summary>
private string _tempName;
private GameObject _tempGO;

#region Static and singleton stuff

/// <summary>
/// The static wrappers SpawnObject, DeSpawnObject and DespawnAllActiveChildren use this without a
/// null check and throw before Awake or after OnDestroy, while the other static entry points check
/// it first.
/// </summary>
private static GameObjectPool _instance = null;



	public static GameObject SpawnObject(GameObject prefab){
		return _instance.Spawn(prefab);
	}
	
	public static void DeSpawnObject(GameObject prefab){
		_instance.Despawn(prefab);
	}
	
	public static void DespawnAllActiveChildren()
    {
		_instance.DespawnAllActiveChildrenGO();
	}



/// <summary>
/// Any other script that spawns from its own Awake may run before this Awake has set the instance.
/// </summary>
void Awake(){
	
     	_instance = this;
	_prefabs = new Dictionary<string, GameObject>();
	_instances = new Dictionary<string, Queue<GameObject>>();
	
	if(generatePoolDuringAwake)GeneratePool();
}

#endregion


void Start () {
					
}

void OnDestroy()
{
		_instance = null;
		
		Resources.UnloadUnusedAssets();
}

private void DespawnAllActiveChildrenGO()
{
 
        // Despawn does not reparent, so the child count and indices stay stable while this loop
        // runs.
        for (int count = 0; count < transform.childCount; count++)
        {
            GameObject gameObject = transform.GetChild(count).gameObject;
			
			if(gameObject.active){
				Despawn (gameObject);
			}
        }
}

#region Reload and unload pool after disabling the component

/// <summary>
/// Disabling the component empties the pool, and enabling it again does not refill it; call
/// RegenerateInitialObjectPoolPrefabsIfMissing to rebuild the configured entries.
/// </summary>
void OnDisable()
{
	InternalUnloadPool();
}

public static void UnloadPool()
{
    if (_instance)
    {
        _instance.InternalUnloadPool();
    }
}

//Destroy and unload all from pool, after destroy everythings
private void InternalUnloadPool()
{
	
			_prefabs.Clear();

			// Only objects sitting in the queues are destroyed; objects that are spawned and
			// active at that moment are left in place.
			foreach(KeyValuePair<string, Queue<GameObject>> iterator in _instances){
				
					while(_instances[iterator.Key].Count>0){					
						GameObject gameObject = iterator.Value.Dequeue();
			            UnityEngine.Object.Destroy(gameObject);
						gameObject = null;
					}
					
					_instances[iterator.Key].Clear();
			}
			_instances.Clear();

			_tempGO = null;
		
			Resources.UnloadUnusedAssets();
}

	
#endregion

// genera il pool in base alle entry disponibili nell'editor
private void GeneratePool(){

		_prefabs.Clear();
		_instances.Clear();
				
		foreach(PoolElement pool in poolElements){

			int allocCount = pool.allocCount;
			GameObject prefabRef = pool.prefab;
			String prefabRefName = prefabRef.name;

	        // A second pool element with the same prefab name replaces the earlier queue, and its
	        // instances stay children but are no longer tracked.
	        _prefabs[ prefabRefName ] = prefabRef;
	        _instances[ prefabRefName ] = new Queue<GameObject>();

	        for (int i = 0; i < allocCount; ++i)
	        {
				_tempGO = (Instantiate(prefabRef) as GameObject);
			   	_tempGO.SetActiveRecursively(false);
				// Instantiate adds "(Clone)" to the name; setting it back to the prefab name lets
				// Despawn find the right queue by name.
				_tempGO.name = prefabRef.name;
				_tempGO.transform.parent = transform;
				_instances[ prefabRefName ].Enqueue(_tempGO);
	        }
		}
}

// aggiunge  tempo reale al pool un gameobject e ne alloca un numero
public static void AddObjectToPool(GameObject prefabRef, int allocCount){
	
	if(_instance)_instance.InternalAddObjectToPool(prefabRef, allocCount);
}

private void InternalAddObjectToPool(GameObject prefabRef, int allocCount){

        string prefabRefName = prefabRef.name;
        _prefabs[ prefabRefName ] = prefabRef;
        // Replaces any queue already held under this name, so objects queued under it before are
        // no longer tracked.
        _instances[ prefabRefName ] = new Queue<GameObject>();

        for (int i = 0; i < allocCount; ++i)
        {
			_tempGO = (Instantiate(prefabRef) as GameObject);
		   	_tempGO.SetActiveRecursively(false);
			_tempGO.name = prefabRef.name;
			_tempGO.transform.parent = transform;
			_instances[ prefabRefName ].Enqueue(_tempGO);
		    _tempGO = null;
        }
}

// rigenera, nel caso mancassero, i prefab di partenza del objcet pool
public static void RegenerateInitialObjectPoolPrefabsIfMissing(){
	
	if(_instance)_instance.InternalRegenerateInitialObjectPoolPrefabsIfMissing();
}

private void InternalRegenerateInitialObjectPoolPrefabsIfMissing(){
	
	foreach(PoolElement pool in poolElements){
		
		// Rebuilds only the configured prefabs that have no queue, such as after
		// InternalUnloadPool has cleared them all.
		if(!_instances.ContainsKey( pool.prefab.name )){
			int allocCount = pool.allocCount;
			GameObject prefabRef = pool.prefab;
			String prefabRefName = prefabRef.name;
	
		    _prefabs[ prefabRefName ] = prefabRef;
		    _instances[ prefabRefName ] = new Queue<GameObject>();
	
		    for (int i = 0; i < allocCount; ++i)
		    {
				_tempGO = (Instantiate(prefabRef) as GameObject);
			   	_tempGO.SetActiveRecursively(false);
				_tempGO.name = prefabRef.name;
				_tempGO.transform.parent = transform;
				_instances[ prefabRefName ].Enqueue(_tempGO);
		    }
		}
	}
}

// Spawna il gameobject
GameObject Spawn(GameObject prefabRef){
	
	// The lookup key is the prefab's name, so the object passed in must carry the same name as the
	// pooled copies.
	_tempName = prefabRef.name;

	
	    if ( _instances.ContainsKey( _tempName ) && 
	        _instances[_tempName].Count > 0)
	    {
	        _tempGO = _instances[_tempName].Dequeue();
			_tempGO.SetActiveRecursively(true);
			
	        return _tempGO;
	    }
	
	    // When the queue is missing or empty, a new copy is made and returned active; it joins a
	    // queue only once it is despawned.
	    _tempGO = (Instantiate(prefabRef) as GameObject);
		_tempGO.name = _tempName;
		_tempGO.transform.parent = transform;
		
	    return _tempGO;
}

// Despawna il gameobject
void Despawn(GameObject gameObj){
		
		// Any object can be despawned, and one with an unknown name starts its own queue under
		// that name.
		gameObj.SetActiveRecursively(false);
				
		if(_instances.ContainsKey(gameObj.name)){
			_instances[gameObj.name].Enqueue(gameObj);
		}else{
			_instances[gameObj.name] = new Queue<GameObject>();
			_instances[gameObj.name].Enqueue(gameObj);
		}
}

}

/// <summary>
/// One Inspector entry that names a prefab and how many copies to make up front.
/// </summary>
[Serializable]
public class PoolElement {

    public GameObject prefab;

    public int allocCount;
}
