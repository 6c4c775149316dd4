/*
 * Carries only a lane number set in the inspector and has no behaviour.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Environment/LianaIn Trigger")]
public class LianaInTrigger : MonoBehaviour
{
	public int lianaLane;
}
