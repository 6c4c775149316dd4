/*
 * Holds only a reference to the main character controller, set in the inspector.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Trigger Message Broadcaster")]
public class MainCharacterTriggerMessageBroadcaster : MonoBehaviour {
	public MainCharacterController mainCharController;
}
