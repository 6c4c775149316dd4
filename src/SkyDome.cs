using UnityEngine;

[AddComponentMenu ("Norreno Studios/Environment/SkyDome")]
public class SkyDome : MonoBehaviour
{
    public Transform mainCharacter;
    public float yOffset = -5;
    Vector3 _position;
    
	/// <summary>
	/// Each frame, the dome's position is set to the character's position with the height replaced
	/// by yOffset, so it follows horizontally at a fixed height.
	/// </summary>
	void Start ()
    {
	
	}
	
	void Update ()
    {
        // mainCharacter has no null check, so it must be assigned.
        this._position = this.mainCharacter.position;
        this._position.y = this.yOffset;

        this.transform.position = this._position;
	
	}
}
