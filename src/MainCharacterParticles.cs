/*
 * Owns the character's particle systems and restarts one on demand. Step and landing bursts first
 * take a material that MaterialImpactManager picks from the MegaMovePlayer's current
 * groundMaterial, so the dirt matches the surface underfoot. Splash and collision bursts keep
 * their own material.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Particles")]
[RequireComponent(typeof(MegaMovePlayer))]
public class MainCharacterParticles : MonoBehaviour {

	public ParticleSystem rightDirtParticle;
	public ParticleSystem leftDirtParticle;
	public ParticleSystem landingParticle;
	public ParticleSystem waterSplashParticle;
	public ParticleSystem eyeCollisionParticle;
	public ParticleSystem footCollisionParticle;

	private MegaMovePlayer _mmPlayer;

	void Start() {
		_mmPlayer = GetComponent<MegaMovePlayer>();
	}

	/// <summary>
	/// Clear removes live particles and Stop halts emission, leaving all six systems idle and
	/// empty.
	/// </summary>
	public void Reset() {
		rightDirtParticle.Clear();
		leftDirtParticle.Clear();
		landingParticle.Clear();
		waterSplashParticle.Clear();
		eyeCollisionParticle.Clear();
		footCollisionParticle.Clear();

		rightDirtParticle.Stop();
		leftDirtParticle.Stop();
		landingParticle.Stop();
		waterSplashParticle.Stop();
		eyeCollisionParticle.Stop();
		footCollisionParticle.Stop();
	}

	public void EmitLeftStepParticle() {
		leftDirtParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
		// Stop followed by Play restarts the system, so a new step fires even while the previous
		// burst is still playing.
		leftDirtParticle.Stop();
		leftDirtParticle.Play();
	}

	public void EmitRightStapParticle() {
		rightDirtParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
		rightDirtParticle.Stop();
		rightDirtParticle.Play();
	}

	public void EmitLandingParticle() {
		landingParticle.renderer.material = MaterialImpactManager.GetPlayerFootstepParticleMaterial(_mmPlayer.groundMaterial);
		landingParticle.Stop();
		landingParticle.Play();
	}

	public void EmitWaterSplashParticle() {
		waterSplashParticle.Stop();
		waterSplashParticle.Play();
	}
	public void EmitEyeCollisionParticle() {
		eyeCollisionParticle.Stop();
		eyeCollisionParticle.Play();
	}
	public void EmitFootCollisionParticle() {
		footCollisionParticle.Stop();
		footCollisionParticle.Play();
	}
}
