/*
 * Relays a trigger to every attShoot found under a target character. Start caches them, and
 * SetShoot calls each one's SetShoot. Whenever _target is missing, at start, each frame or on
 * SetShoot, this object deactivates itself.
 */
using UnityEngine;

public class attShootTarget : MonoBehaviour
{
    public charBase _target;
    private attShoot[] _targetAttShoots;

    void Start()
    {
        if (_target == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _targetAttShoots = _target.GetComponentsInChildren<attShoot>();
    }

    void Update()
    {
        if (_target == null)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    public void SetShoot()
    {
        if (_target == null)
        {
            gameObject.SetActive(false);
            return;
        }

        foreach (attShoot take in _targetAttShoots)
        {
            // Entries cached at Start are checked again, because the components can be gone by the
            // time of the call.
            if (take != null)
            {
                take.SetShoot();
            }
        }
    }
}
