/*
 * A segment with several lanes ahead, each with its own spline and next spawn point, held in
 * parallel arrays indexed by lane. ChooseDirection commits to one lane and tells the director to
 * resume world generation.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/Fork")]
public class Fork : Segment
{
	public enum Directions
	{
		Left = -1,
		None,
		Right
	}

	public Directions[] directions;

	public MegaShape[] splines;

	public Transform[] nextSpawnTargets;

	private void Awake()
	{
		this.OnAwake();
	}

	private void Update()
	{
		this.OnUpdate();
	}

	public override bool IsAFork()
	{
		return true;
	}

	public void ChooseDirection(int laneIndex)
	{
		this._spline = this.splines[laneIndex];
		this._nextSpawnTranform = this.nextSpawnTargets[laneIndex];
		this._director.ReactivateWorldGeneration();
	}

	public int GetFirstValidLane()
	{
		for (int i = 0; i < this.splines.Length; i++)
		{
			if (this.splines[i] != null)
			{
				return i;
			}
		}
		// Returns -1 when every spline slot is null.
		return -1;
	}
}
