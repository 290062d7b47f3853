/*
 * Starts the static collision, sound and effect managers once, then ticks sound every frame and
 * collision and effects in the fixed physics step.
 */
using UnityEngine;

public class beforeMoveManager : MonoBehaviour
{
    void Start()
    {
        collManager.Start();
        sndManager.Start();
        effManager.Start();
    }

    void Update()
    {
        sndManager.Update(false);
    }

    void FixedUpdate()
    {
        collManager.Update(true);
        effManager.Update(true);
    }
}
