/*
 * Relays argument-free callbacks to the character's other components. End-of-animation calls go to
 * MainCharacterController. Step and landing calls fire a particle burst on MainCharacterParticles
 * together with the matching sound on MainCharacterSounds. All three references are set in the
 * inspector.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Graphic Animation Event Broadcaster")]
public class MainCharacterGraphicAnimationEventBroadcaster : MonoBehaviour {

	public MainCharacterController mainCharController;
	public MainCharacterParticles mainCharParticle;
	public MainCharacterSounds mainCharacterSounds;

	public void JumpLandAnimationEnded() {
		mainCharController.OnJumpLandEnded();
	}

	public void OnCrouchAnimationEnded() {
		mainCharController.OnCrouchAnimationEnded();
	}

	/// <summary>
	/// Left and right steps play the same footstep sound lookup; only the particle system differs.
	/// </summary>
	public void EmitLeftStepParticle() {
		mainCharParticle.EmitLeftStepParticle();
		mainCharacterSounds.PlayLeftStepSound();
	}

	public void EmitRightStepParticle() {
		mainCharParticle.EmitRightStapParticle();
		mainCharacterSounds.PlayRightStepSound();
	}

	public void EmitLandingParticle() {
		mainCharParticle.EmitLandingParticle();
		mainCharacterSounds.PlayLandingSound();
	}

	public void OnDeadAnimationEnded() {
		mainCharController.OnDeadAnimationEnded();
	}

	public void OnStartAnimationEnd() {
		mainCharController.OnStartAnimationEnd();
	}

	public void OnSelectionOutAnimationEnd() {
		mainCharController.OnSelectionOutAnimationEnd();
	}

	public void OnSelectionInAnimationEnd() {
		mainCharController.OnSelectionInAnimationEnd();
	}

}
