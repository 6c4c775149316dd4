/*
 * Start caches the child particle system and the mesh object and stops the particles. OnCollect
 * then plays the particles and deactivates the mesh, so Start must run before OnCollect.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/PowerUp")]
public class PowerUp : MonoBehaviour 
{
    public PowerUpTypes type;

    private GameObject _gfx = null;
    private ParticleSystem _ps = null;

    void Start()
    {
        _ps = GetComponentInChildren<ParticleSystem>();
        _ps.Stop();
        _gfx = GetComponentInChildren<MeshRenderer>().gameObject;
    }
    
    public void OnCollect()
    {
        _ps.Play();
        _gfx.SetActiveRecursively(false);
    }
}
