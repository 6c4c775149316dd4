using UnityEngine;

public class StoreManagerSelect : MonoBehaviour 
{
	public GameObject idsManagers;
	
	// Use this for initialization
	void Awake () 
	{
		// Enables the id managers in Awake so that they exist before other objects start.
		idsManagers.SetActive(true);
	}

}
