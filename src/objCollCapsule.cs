/*
 * Component holding a runtime-only charBase reference, excluded from Unity serialization.
 */
using UnityEngine;

public class objCollCapsule : MonoBehaviour {
	[System.NonSerialized]
	public	charBase					_obj;

	//------------------------------------------------
	public static void DestroyAll () {
	}
}
