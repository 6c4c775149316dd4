/*
 * Restarts the particle system from the beginning each time OnTriggerIn is called, even in the
 * middle of an emission.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/On Trigger Emit Particle")]
public class OnTriggerEmitParticle : MonoBehaviour
{
	public ParticleSystem pSystem;

	public void OnTriggerIn()
	{
		this.pSystem.Stop();
		this.pSystem.Play();
	}
}
