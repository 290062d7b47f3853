/*
 * Does nothing but disable itself on Awake.
 */
using UnityEngine;

public class saveActorPrefab : MonoBehaviour
{
    void Awake()
    {
        enabled = false;
    }
}
