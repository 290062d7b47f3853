/*
 * Each physics step updates the character's _moveRigid velocity using the character's fixed delta
 * time.
 */
using UnityEngine;

public class moveRigid : MonoBehaviour
{
    private charBase _obj;

    void Start()
    {
        _obj = GetComponent<charBase>();
    }


    void FixedUpdate()
    {
        _obj._moveRigid.UpdateVelocity(_obj.getFixedDeltaTime());
    }
}
