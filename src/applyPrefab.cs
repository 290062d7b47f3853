/*
 * Only disables itself on Awake, so it never receives Update calls.
 */
using UnityEngine;

public class applyPrefab : MonoBehaviour {
	void Awake()
	{
		enabled = false;
	}
}
