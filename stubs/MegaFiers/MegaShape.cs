// Stand-in for MegaFiers' splines: MegaShape is a path through points given in its own space (the
// start builds them from lines and arcs), with its length and the position and direction at a
// distance along it. MegaShapeFollow places its transform on a target shape at a distance, with an
// offset; as the game uses it, it moves only when DoUpdate is called.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
	// Host-facing: the path's points, in the shape's local space.
	public Vector3[] points = new Vector3[0];

	public float length
	{
		get
		{
			float total = 0f;
			for (int i = 1; i < points.Length; i++)
				total += (points[i] - points[i - 1]).magnitude;
			return total;
		}
	}

	// The local segment at a distance, clamped to the path's ends.
	int Locate(float distance, out float t)
	{
		t = 0f;
		if (points.Length < 2)
			return -1;
		if (distance <= 0f)
			return 0;
		for (int i = 1; i < points.Length; i++)
		{
			float seg = (points[i] - points[i - 1]).magnitude;
			if (distance <= seg || i == points.Length - 1)
			{
				t = seg <= 0f ? 0f : Mathf.Clamp01(distance / seg);
				if (i == points.Length - 1 && distance > seg)
				{
					// Past the end the path goes on straight.
					t = seg <= 0f ? 1f : distance / seg;
				}
				return i - 1;
			}
			distance -= seg;
		}
		return points.Length - 2;
	}

	// World position at a distance along the path.
	public Vector3 PositionAt(float distance)
	{
		float t;
		int i = Locate(distance, out t);
		if (i < 0)
			return transform.position;
		return transform.TransformPoint(points[i] + (points[i + 1] - points[i]) * t);
	}

	// World direction of travel at a distance along the path.
	public Vector3 DirectionAt(float distance)
	{
		float t;
		int i = Locate(distance, out t);
		if (i < 0)
			return transform.forward;
		return transform.TransformDirection(points[i + 1] - points[i]).normalized;
	}
}

[System.Serializable]
public class MegaPathTarget
{
	public MegaShape shape;
}

public class MegaShapeFollow : MonoBehaviour
{
	public List<MegaPathTarget> Targets = new List<MegaPathTarget>();
	public float distance;
	// x goes to the path's left, y up, z along the path.
	public Vector3 localOffset;

	public void DoUpdate()
	{
		if (Targets.Count == 0 || Targets[0].shape == null)
			return;
		MegaShape shape = Targets[0].shape;
		Vector3 forward = shape.DirectionAt(distance);
		Vector3 left = Vector3.Cross(forward, Vector3.up).normalized;
		transform.position = shape.PositionAt(distance) + left * localOffset.x + Vector3.up * localOffset.y + forward * localOffset.z;
		transform.rotation = Quaternion.LookRotation(forward);
	}
}
