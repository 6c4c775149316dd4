/*
 * Sets up a scene's gameplay: it spawns the selected character prefab, wires the clone into the
 * camera follower, sky dome and power-up upgrades, and resets coins, world and character before
 * each run. Awake registers the instance and the two music clips. Start reads the saved character
 * index from GameData, spawns that character and resets. StartRunning resets again and launches
 * the run. The class also counts revives, sets the time scale and hands game over to the UI.
 */
using UnityEngine;
using LionStudios.Modules.Localization;

public class GameDirector : MonoBehaviour {
	
	private static GameDirector _instance = null;
	public static GameDirector instance {
		get {
			if(_instance == null) {
				_instance = GameObject.FindObjectOfType(typeof(GameDirector)) as GameDirector;
			}
			
			if(_instance == null) {
				Debug.LogError("Could not locate an GameDirector object");    			
			}
			
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {
		return (_instance != null && _instance.gameObject != null);
	}
	
	private GameObject _mainCharacter = null;
	public GameObject[] characters = null;
	public string[] charactersStr = null;
	/// <summary>
	/// Outside play mode no clone has been spawned, so the getter returns the first prefab.
	/// </summary>
	public GameObject mainCharacter {
		get {
			if(Application.isPlaying) {
				return _mainCharacter;
			} else {
				return characters[0];
			}
		}
	}

	public FollowCharacterSpline followCharacterSpline;
	public SkyDome skyDome;
	public AudioClip menuMusic;
	public AudioClip inGameMusic;
	public AudioClip[] hitSounds;
	public AudioClip[] tripSounds;
	public AudioClip[] splashSounds;
	
	private MainCharacterController _mainCharacterController;
	public MainCharacterController mainCharacterController {
		get {return _mainCharacterController;}
	}
	
	private MegaMovePlayer _megaMovePlayer;
	public MegaMovePlayer megaMovePlayer {
		get {return _megaMovePlayer;}
	}
	
	public void LoadAllCharacters() {
	}

	public void LoadSingleCharacter(int index) {
	}
	
	public void UnloadCharactersButSelected(int index) {
	}
	
	void Awake () {
		Application.targetFrameRate = 30;
		_instance = this;
		Jukebox.Init();
		// Clips are keyed by their asset names, and StartRunning uses the same name to fade in the
		// in-game track.
		Jukebox.AddClip(menuMusic.name, menuMusic);
		Jukebox.AddClip(inGameMusic.name, inGameMusic);
	}
	
	void OnDestroy() {
		// Clearing the static lets the next instance lookup search the scene again instead of
		// returning a destroyed object.
		GameDirector._instance = null;
	}
	
	private int _reviveUsed = 0;
	public int reviveUsedCount {
		get {
			return _reviveUsed;
		}
	}
	
	private float _inGameTimeScale = 1.0f;
	public float inGameTimeScale {
		get { return _inGameTimeScale; }
	}
	
	public void SetInGameTileScale(float timeScale) {
		_inGameTimeScale = timeScale;
		// Time.timeScale is global, so this changes all scaled time in the game, not just the run.
		Time.timeScale = _inGameTimeScale;
	}

	public void Reset(bool replay = false) {
		Debug.Log(string.Format("{0}.Reset({1})", this, replay));
		
		_reviveUsed = 0;
		_inGameTimeScale = 1.0f;

		// Order matters: pooled objects are despawned first, coin spawning is reconfigured from
		// three upgrades, and the world is rebuilt, with the tutorial when tutorialDone is 0. Only
		// then is the character moved onto the world's new starting segment. The upgrades array
		// must hold each expected subclass at its UpgradeTypes index, or the as cast yields null.
		GameObjectPool.DespawnAllActiveChildren();
		CoinManager.instance.Reset((GameData.instance.upgrades[(int)UpgradeTypes.NewFruits] as NewFruitsUpgrade).GetProbability(), (GameData.instance.upgrades[(int)UpgradeTypes.FruitsDistances] as FruitsDistancesUpgrade).GetDistances(), (GameData.instance.upgrades[(int)UpgradeTypes.PowerUpsProbability] as PowerUpsProbabilityUpgrade).currentProbability);
		WorldDirector.instance.Reset(GameData.instance.tutorialDone == 0, replay);
		ResetCharacter();
		
	}
	
	private void ResetCharacter() {
		_mainCharacterController.startingSegment = WorldDirector.instance.startingSegment;
		_mainCharacter.GetComponent<MegaShapeFollow>().Targets[0].shape = WorldDirector.instance.startingSegment.spline;
		_mainCharacterController.ResetController();
		followCharacterSpline.mainCameraManager.Reset();
	}
	
	void Start () {
		GameData gd = GameData.instance;
		
		gd.LoadCharacters();

		ChangeCharacter(gd.selectedCharacterIndex);

		this.Reset(false);
	}
	
	public static void Quit() {
		Debug.Log("*** Quit ***");
		Application.Quit();
	}
	
	public void StartRunning(bool replay = false) {
		this.Reset(replay);
		_mainCharacterController.StartRunning(false);
		_mainCharacterController.GetComponent<MainCharacterBonusEffects>().Init(GameData.instance.tutorialDone == 0);
		
		UIManager.instance.BroadcastMessage("UpdateButtons");
		Jukebox.PlayWithFade(inGameMusic.name, 4.0f);
		// Only the first run is started with the tutorial. tutorialDone becomes 1 in memory here
		// and persists only when GameData.Save runs.
		if(GameData.instance.tutorialDone == 0) {
			GameData.instance.tutorialDone = 1;
		}
	}
	
	public void UseReviveWithCoins() {
		// reviveUsedCount exposes this count, and Reset returns it to 0. No coins are deducted
		// here.
		_reviveUsed++;
		_mainCharacterController.Revive();
	}
	
	// called by MainCharacterController when died
	public void OnGameOver() {
		UIManager.instance.postGameUIState.statsPending = true;
		UIManager.instance.currentState = UIManager.instance.postGameUIState;
	}

	public void ChangeCharacter(int index) {
		GameData gd = GameData.instance;
		
		/* Instantiates selected character and grabs needed components */
		_mainCharacter = GameObject.Instantiate(characters[index], Vector3.zero, Quaternion.identity) as GameObject;
		_mainCharacter.name = characters[index].name;
		_mainCharacterController = _mainCharacter.GetComponent<MainCharacterController>();
		_mainCharacterController.mcManager = followCharacterSpline.mainCameraManager;
		_mainCharacterController.timeManager = this.gameObject;
		followCharacterSpline.mainCharController = _mainCharacterController;
		followCharacterSpline.mainCameraManager.cameraTarget = _mainCharacterController.cameraTarget;
		_megaMovePlayer = _mainCharacter.GetComponent<MegaMovePlayer>();
		MainCharacterPowerUpEffects pcue = _mainCharacter.GetComponent<MainCharacterPowerUpEffects>();
		
		/* -------------------------------------------------- */

		pcue.magnetUpgrade = gd.upgrades[(int)UpgradeTypes.MagnetDuration] as MagnetDurationUpgrade;
		pcue.shieldUpgrade = gd.upgrades[(int)UpgradeTypes.ShieldDuration] as ShieldDurationUpgrade;
		pcue.burstUpgrade = gd.upgrades[(int)UpgradeTypes.BurstDuration] as BurstDurationUpgrade;
		/* -------------------------------------------------- */
		
		skyDome.mainCharacter = _mainCharacter.transform;
		
		_mainCharacterController.ResetController();
	}
}
