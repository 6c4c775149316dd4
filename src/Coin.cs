/*
 * A collectible pickup whose renderers spin every frame. Once a magnet area has touched it,
 * FixedUpdate pulls it toward that area at the character's speed times the magnet multiplier. When
 * the coin collector touches it, power-up types start their effect and hide the graphics. Other
 * types play particles and report their value through OnCollect.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin")]
public class Coin : MonoBehaviour {
	
	public CoinTypes type;
	public Renderer[] gfx;
	public float rotationSpeed = 0.1f;
	public bool canBeAttracted = true;

	Vector3 _tempVect = new Vector3 ();

	ParticleSystem _ps;
	bool _attractByMagnite;
	Transform _target;
	float _magniteAttractionSpeed;
	
#region MONO
	
	void Start ()
	{
		_ps = GetComponentInChildren<ParticleSystem>();
		_ps.Stop();
		
	}
	
	/// <summary>
	/// Coins come from GameObjectPool and are re-enabled for reuse, so the magnet state is cleared
	/// on every enable.
	/// </summary>
	void OnEnable()
	{
		_attractByMagnite = false;
		_target = null;
		_magniteAttractionSpeed = 0f;
		// The first enable comes before Start has found the particles.
		if(_ps != null)
			_ps.gameObject.SetActiveRecursively(false);
	}
	
	void Update ()
	{
		RotateGfx();
	}

	 void FixedUpdate()
	{
		if(_attractByMagnite)
		{
			// Assign the target object's position to a local variable.
			_tempVect = _target.position - transform.position;
			// Recomputed every step, so the pull keeps pace with the character. Because the
			// direction is normalized, speed 10 with multiplier 2 moves the coin 20 units per
			// second.
			_magniteAttractionSpeed = GameDirector.instance.mainCharacterController.speed * PowerUpManager.instance.magniteAttractionMultiplier;
			// Move this object to the target object's position.
			transform.Translate((_tempVect).normalized * _magniteAttractionSpeed * Time.fixedDeltaTime, Space.World);
		}


	}
#endregion
	
#region TRIGGER
	void OnTriggerEnter (Collider triggerCollider) {
		MainCharacterController mainCharacterController = triggerCollider.transform.parent.GetComponent<MainCharacterController>();
		
		if(triggerCollider.gameObject.CompareTag("CoinCollector")) {

			if(type == CoinTypes.PowerUpBurst)
			{
				// Each power-up counts as one collected power-up and starts the matching effect on
				// the character's MainCharacterPowerUpEffects.
				mainCharacterController.CollectPowerUp(1);
				triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects>().ActivateBurst();
				SetGfxActive(false);
			}
			else if(type == CoinTypes.PowerUpDouble)
			{
				mainCharacterController.CollectPowerUp(1);
				triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects>().ActvateDubleCoins();
				SetGfxActive(false);
			}
			else if(type == CoinTypes.PowerUpMagnet)
			{
				mainCharacterController.CollectPowerUp(1);
				triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects>().ActivateMagnet();
				SetGfxActive(false);
			}
			else if(type == CoinTypes.PowerUpShield)
			{
				mainCharacterController.CollectPowerUp(1);
				triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects>().ActivateShield();
				SetGfxActive(false);
			}
			else
			{
				mainCharacterController.CollectCoin(OnCollect());
			}
		}

		// Coins with canBeAttracted false ignore the magnet area.
		if(triggerCollider.gameObject.CompareTag("MaginiteEffectArea") && canBeAttracted)
		{
			_attractByMagnite = true;
			_target = triggerCollider.transform;
		}
		
	}
#endregion

	void SetGfxActive(bool value)
	{
		foreach(Renderer gfxPart in gfx)
		{
			gfxPart.gameObject.SetActiveRecursively(value);
		}
	}

	void RotateGfx()
	{
		foreach(Renderer gfxPart in gfx)
		{
			gfxPart.transform.RotateAroundLocal(Vector3.up, rotationSpeed * Time.deltaTime);
		}
	}

#region PUBLIC API
	/// <summary>
	/// Shows and plays the particles, hides the graphics and stops the magnet pull. It then returns
	/// the value GameData gives this coin type.
	/// </summary>
	public int OnCollect()
	{
		_ps.gameObject.SetActiveRecursively(true);
		_ps.Play();
		SetGfxActive(false);

		_attractByMagnite = false;
		
		return GameData.instance.GetFruitValue(type);
	}
#endregion
}
