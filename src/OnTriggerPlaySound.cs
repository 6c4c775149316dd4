/*
 * When OnTriggerIn is called, it passes the assigned audio source and clip array to
 * Functions.PlayRandom.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/On Trigger Emit Particle")]
public class OnTriggerPlaySound : MonoBehaviour
{

    public AudioClip[] sounds;
    public AudioSource source;

    public void OnTriggerIn()
    {
        Functions.PlayRandom(source, sounds);

    }

}
