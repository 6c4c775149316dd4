/*
 * Holds one environment's segment prefabs, split into straight, corner, after-corner, first and
 * last lists, plus name arrays that Environment_Resources turns into those lists.
 * GenerateDictionaries groups the straight, corner and after-corner segments by their
 * startAvailableLanes, so the GetRandomConnectable methods can pick a prefab whose start matches a
 * given lane layout. The first and last lists are not grouped. GenerateDictionaries must run
 * before any lookup, and ClearDictionaries empties the groups without dropping the maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Environment : MonoBehaviour
{
	public Segment[] straightSegments;

	public Segment[] afterCornerSegments;

	public Segment[] cornerSegments;

	public Segment[] lastEnvironmentSegments;

	public Segment[] firstEnvironmentSegments;

	/// <summary>
	/// Resource names of the segments; Environment_Resources loads them from a folder named after
	/// this object and resolves each one into the Segment array of the same kind, index for index.
	/// </summary>
	public string[] straightSegmentsStr;

	public string[] afterCornerSegmentsStr;

	public string[] cornerSegmentsStr;

	public string[] lastEnvironmentSegmentsStr;

	public string[] firstEnvironmentSegmentsStr;

	public string[] tutorialSegmentsStr;

	public string selectSpriteTitle;

	public int minEnvironmentSegments = 10;

	public int maxEnvironmentSegments = 30;

	public bool behaviourBranches;

	public int order;

	/// <summary>
	/// Excluded from Unity serialization, so it is not saved with the object.
	/// </summary>
	[NonSerialized]
	public int index;

	/// <summary>
	/// Filled in Awake from the CharacterInfos component on the same object, and read by ToString.
	/// </summary>
	[NonSerialized]
	public CharacterInfos cinfo;

	private Dictionary<Segment.Lanes, List<Segment>> straightSegmentsDic;

	private Dictionary<Segment.Lanes, List<Segment>> afterCornerSegmentsDic;

	private Dictionary<Segment.Lanes, List<Segment>> cornerSegmentsDic;

	private void Awake()
	{
		this.cinfo = base.GetComponent<CharacterInfos>();
	}

	/// <summary>
	/// Rebuilds all three maps from scratch, so a second call after the arrays change keeps no
	/// stale entries. Segments that share a startAvailableLanes value go into one list in array
	/// order, and a lane layout with no segment gets no key.
	/// </summary>
	public void GenerateDictionaries()
	{
		this.straightSegmentsDic = new Dictionary<Segment.Lanes, List<Segment>>();
		for (int i = 0; i < this.straightSegments.Length; i++)
		{
			if (this.straightSegments[i] == null)
			{
				Debug.Log(base.gameObject.name + " ha l'elemento " + i + "nullo");
			}
			if (!this.straightSegmentsDic.ContainsKey(this.straightSegments[i].startAvailableLanes))
			{
				this.straightSegmentsDic.Add(this.straightSegments[i].startAvailableLanes, new List<Segment>());
			}
			this.straightSegmentsDic[this.straightSegments[i].startAvailableLanes].Add(this.straightSegments[i]);
		}
		this.cornerSegmentsDic = new Dictionary<Segment.Lanes, List<Segment>>();
		for (int i = 0; i < this.cornerSegments.Length; i++)
		{
			if (!this.cornerSegmentsDic.ContainsKey(this.cornerSegments[i].startAvailableLanes))
			{
				this.cornerSegmentsDic.Add(this.cornerSegments[i].startAvailableLanes, new List<Segment>());
			}
			this.cornerSegmentsDic[this.cornerSegments[i].startAvailableLanes].Add(this.cornerSegments[i]);
		}
		this.afterCornerSegmentsDic = new Dictionary<Segment.Lanes, List<Segment>>();
		for (int i = 0; i < this.afterCornerSegments.Length; i++)
		{
			if (!this.afterCornerSegmentsDic.ContainsKey(this.afterCornerSegments[i].startAvailableLanes))
			{
				this.afterCornerSegmentsDic.Add(this.afterCornerSegments[i].startAvailableLanes, new List<Segment>());
			}
			this.afterCornerSegmentsDic[this.afterCornerSegments[i].startAvailableLanes].Add(this.afterCornerSegments[i]);
		}
	}

	public void ClearDictionaries()
	{
		if (this.straightSegmentsDic != null)
		{
			this.straightSegmentsDic.Clear();
		}
		if (this.cornerSegmentsDic != null)
		{
			this.cornerSegmentsDic.Clear();
		}
		if (this.afterCornerSegmentsDic != null)
		{
			this.afterCornerSegmentsDic.Clear();
		}
	}

	/// <summary>
	/// Returns false after ClearDictionaries too, since the map is emptied; a true result means
	/// GetRandomConnectableCornerPrefab will find a list for these lanes.
	/// </summary>
	public bool ThereIsAConnectableCorner(Segment.Lanes lanes)
	{
		return this.cornerSegmentsDic.ContainsKey(lanes);
	}

	public bool ThereIsAConnectableAfterCorner(Segment.Lanes lanes)
	{
		return this.afterCornerSegmentsDic.ContainsKey(lanes);
	}

	public GameObject GetRandomConnectableStraightPrefab(Segment.Lanes lanes)
	{
		List<Segment> list = this.straightSegmentsDic[lanes];
		// Random.Range with int bounds excludes the upper one, so a list of 3 gives index 0, 1 or
		// 2 with equal chance.
		return list[UnityEngine.Random.Range(0, list.Count)].gameObject;
	}

	public GameObject GetRandomConnectableCornerPrefab(Segment.Lanes lanes)
	{
		List<Segment> list = this.cornerSegmentsDic[lanes];
		return list[UnityEngine.Random.Range(0, list.Count)].gameObject;
	}

	public GameObject GetRandomConnectableAfterCornerPrefab(Segment.Lanes lanes)
	{
		List<Segment> list = this.afterCornerSegmentsDic[lanes];
		return list[UnityEngine.Random.Range(0, list.Count)].gameObject;
	}

	public override string ToString()
	{
		return string.Format("Env<{0},{1}>", base.name, this.cinfo.nameID);
	}
}
