// Stand-in for the Locomotion System asset: LegAnimator and its AlignmentTracker.
// They keep their values and move no legs.
using System;
using UnityEngine;

public class LegAnimator : MonoBehaviour
{
	public bool useIK = true;
	public bool _useIK;
	[NonSerialized] public AlignmentTracker _tr = new AlignmentTracker();

	public void LateUpdate()
	{
	}
}

// Follows the character's position and rotation.
public class AlignmentTracker
{
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;

	public void Reset(Transform t)
	{
		position = t.position;
		rotation = t.rotation;
	}
}
