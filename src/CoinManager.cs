/*
 * Holds the coin and bonus spawning rules behind a scene-wide singleton. Reset loads per-level
 * probabilities and minimum distances into rareCoins and restarts the bonus timer, and Update
 * counts that timer down to zero. ShouldSpawnCoin and ShouldSpawnBonus decide whether to spawn,
 * while InstantiateCoin and InstantiateBonus take objects from GameObjectPool. CoinLine describes
 * one lane segment of coins, and CoinSpawnProbability describes one rare coin entry.
 */
using UnityEngine;

[System.Serializable]
public class CoinLine {
	public bool jumpLine;
	public int lane;
	public float start;
	public float end;
}

[RequireComponent(typeof(MegaShapeFollow))]
[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin Manager")]
public class CoinManager : MonoBehaviour {

#region STATIC

	static CoinManager _instance = null;
	/// <summary>
	/// Falls back to searching the scene when Awake has not set the instance yet. If nothing is
	/// found it logs an error and returns null.
	/// </summary>
	public static CoinManager instance
	{
		get 
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(CoinManager)) as CoinManager; 

			if (_instance == null)
			{	
				Debug.LogError("Could not locate an CoinManager object");
			}

			return _instance;
		}
	}

	public static bool ThereIsAnActiveInstance()
	{
		if(_instance != null && _instance.gameObject != null)
			return true;
		else
			return false;
	}
#endregion

#region public fields
	public CoinSpawnProbability[] rareCoins;
	public GameObject basicCoinPrefab;
	GameObject _coinToSpawn;

	public GameObject[] bonusPrefabs;

	float _spawnBonusTimer;
	
	public float basicCoinProbability = 100f;
	public float coinDistance = 1f;
	public float coinHeight = 1f;
	float _bonusSpawnFrequencyTime = 30f;
	
	bool _denyBonusSpawining;
	public float maxBonusHeight = 2.5f;
	public bool forceMaxBonusHeight;

#endregion

#region public API
	public bool denyBonusSpawining
	{
		get { return _denyBonusSpawining; }
		set { _denyBonusSpawining = value; }
	}
#endregion

#region private fields
	MegaShapeFollow _shapeFollow;

	public MegaShapeFollow shapeFollow
	{
		get { return _shapeFollow; }
	}
#endregion
	
#region MONO
	void Awake()
	{
		_instance = this;

		_shapeFollow = GetComponent<MegaShapeFollow>();
	}
	
	void Update ()
	{
		_spawnBonusTimer -= Time.deltaTime;

		if(_spawnBonusTimer <= 0)
			_spawnBonusTimer = 0;
	}

	void OnDestroy()
	{
		_instance = null;
	}

#endregion

#region PUBLIC
	public void Reset(float[] coinProbability, float[] coinMinDistances, float bonusSpawnFrequencyTime)
	{
		if(rareCoins.Length != coinProbability.Length)
		{
			Debug.LogError("L'array delle probabilità ha una lunghezza differente dall'array delle monete rare!!");
		}
			
		//Initizlize prefab with value specified in the Scene
		for(int i=0; i<rareCoins.Length; i++)
		{
			// Copies by index, so element i of each array configures rareCoins[i].
			rareCoins[i].probability = coinProbability[i];
			rareCoins[i].minumumDistance = coinMinDistances[i];
		}
		
		_denyBonusSpawining = false;
		
		_bonusSpawnFrequencyTime = bonusSpawnFrequencyTime;
		_spawnBonusTimer = bonusSpawnFrequencyTime;
	}

	public bool ShouldSpawnCoin()
	{
		// Integer Random.Range yields 0 to 99, so the default of 100 always spawns, and 30 spawns
		// about 30% of the time.
		if(Random.Range(0, 100) < basicCoinProbability)
			return true;
		else
			return false;
	}


	public bool ShouldSpawnBonus()
	{
		// se la generazione monete non è bloccata && power up non è attivo
		if(_denyBonusSpawining == false && _spawnBonusTimer <= 0)
		{
			// Granting a bonus restarts the countdown, so at most one bonus is granted per
			// bonusSpawnFrequencyTime seconds.
			_spawnBonusTimer = _bonusSpawnFrequencyTime;
			return true;
		}
		
		return false;
	}

	GameObject GetNextCoinPrefab()
	{
		// The roll is an integer from 0 to 99 checked against cumulative ranges. With shares 5 and
		// 10, rolls 0–4 pick the first entry, 5–14 the second, and higher rolls the basic coin. An
		// entry whose minimum distance the run has not passed is skipped. Each check compares only
		// against the running upper bound, so its rolls go to the next eligible entry.
		float randomNumber = Random.Range(0, 100);
		float currentCoinProbability = 0;
		float currentDistance = GameDirector.instance.mainCharacterController.runTotalDistance;

		for (int i = 0; i < rareCoins.Length; i++)
		{
			if (randomNumber < currentCoinProbability + rareCoins[i].probability && currentDistance > rareCoins[i].minumumDistance)
			{
				return rareCoins[i].coinTypePrefab;
			}
			
			currentCoinProbability = currentCoinProbability + rareCoins[i].probability;


			//In caso non sia contenuto, passo a valutare la probabilità del prossimo coin
		}

		return basicCoinPrefab;
	}

	GameObject GetNextBonusPrefab()
	{
		return bonusPrefabs[Random.Range(0, bonusPrefabs.Length)];
	}
	
	public GameObject InstantiateCoin(Vector3 position, Quaternion rotation)
	{
		GameObject tempClone = GameObjectPool.SpawnObject(GetNextCoinPrefab());
		tempClone.transform.position = position;
		tempClone.transform.rotation = rotation;
		return tempClone;
	}

	public GameObject InstantiateBonus(Vector3 position, Quaternion rotation)
	{
		// With no bonus prefabs configured, nothing is spawned and null is returned.
		if(bonusPrefabs.Length > 0)
		{
			GameObject tempClone = GameObjectPool.SpawnObject(GetNextBonusPrefab());
			tempClone.transform.position = position;
			tempClone.transform.rotation = rotation;
			return tempClone;
		}
		
		return null;
	}
#endregion
}

[System.Serializable]
public class CoinSpawnProbability
{
	public GameObject coinTypePrefab;
	public float probability;
	public float minumumDistance;
}
