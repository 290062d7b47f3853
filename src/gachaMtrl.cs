/*
 * Moves one reward-item model around a gachaCenterAxis. Init places it at _radius from the axis in
 * a random, nearly horizontal direction and makes its meshes fade in through objVisible. Each
 * Update then pulls it inward with growing speed while it revolves and spins. When it leaves the
 * band between the collision distance and _radius plus 0.5, it reports to the axis, spawning an
 * effect unless the flare has begun, and destroys itself; it does the same once the axis is gone.
 */
using UnityEngine;
using System;

public class gachaMtrl : MonoBehaviour
{
    public float _radius;
    public float _moveSpeed;
    public float _closerSpeed;
    public float _accSpeed;

    private gachaCenterAxis _target;
    private GameObject _obj;
    private float _sqrtRadius;
    private Vector3 _rotDir;
    private Vector3 _revDir;
    private float _curAcc = 1;
    private Color _objColor = gu._colorWhiteA0;

    private GameObject _prefabEffect;
    private objVisible[] _objVisible;

    public void Init(gachaCenterAxis target, GameObject prefabEffect, int idx)
    {
        _target = target;
        _prefabEffect = prefabEffect;
        // This is the squared escape distance, compared against squared distances in Update; a
        // _radius of 4 gives 20.25.
        _sqrtRadius = (_radius + 0.5f) * (_radius + 0.5f);

        // create material
        _obj = UIManagerGame._this.Create_UpgradeItemObj(gameObject, idx);
        _obj.transform.localScale *= 0.1f;
        _obj.transform.localPosition = gu._v3up * UIManagerGame._this._gachaItemObjAY[idx] * 0.1f;

        MeshRenderer[] _objMeshes = _obj.GetComponentsInChildren<MeshRenderer>();
        _objVisible = new objVisible[_objMeshes.Length];
        int i = 0;
        foreach (MeshRenderer r in _objMeshes)
        {
            _objVisible[i] = r.gameObject.AddComponent<objVisible>();
            _objVisible[i].Init();
            _objVisible[i].Default2AlphadShader();
            i++;
        }

        Vector3 dir = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-1.0f, 1.0f));
        transform.position = target.transform.position + dir.normalized * _radius;

        _rotDir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
        _rotDir.y = UnityEngine.Random.Range(-1.0f, 1.0f);
        _rotDir.z = UnityEngine.Random.Range(-1.0f, 1.0f);
        _revDir = gu._v3up;
    }
    private void Update()
    {
        if (_target == null)
        {
            if (_obj != null)
                GameObject.DestroyImmediate(_obj);
            GameObject.DestroyImmediate(gameObject);
            return;
        }
        float _adv = gu._deltaTime * _curAcc;
        _curAcc += _accSpeed * _target._boostSpeed * gu._deltaTime;
        Vector3 dir = transform.position - _target.transform.position;
        // The offset is scaled by one minus a factor that grows with _curAcc and _boostSpeed, so
        // the object closes in faster over time. disSqr below is measured from the offset before
        // this move.
        transform.position = _target.transform.position + dir * (1 - _closerSpeed * _target._boostSpeed * 2 * _adv);
        float disSqr = dir.sqrMagnitude;       
        // With _collision at 1 the hit distance is 0.5 units, since 0.25 is 0.5 squared; as the
        // axis raises _collision to 2.25, the hit distance becomes 0.75.
        if (disSqr > _sqrtRadius || disSqr < 0.25f * _target._collision)
        {
            if (_target._isFlare == false)
            {
                GameObject effect = (GameObject)Instantiate(_prefabEffect, transform.position, gu._qIdentity);
                _target.Collision(effect);
            }
            if (_obj != null)
                GameObject.DestroyImmediate(_obj);
            GameObject.DestroyImmediate(gameObject);
            return;
        }
        if (disSqr < 9)
            _rotDir *= 1 + _adv * 0.04f;
        _obj.transform.Rotate(_rotDir);
        transform.RotateAround(_target.transform.localPosition, _revDir, _moveSpeed * _adv);

        // An alpha of float.MaxValue marks the fade-in as done, after the meshes have been
        // switched back to their default shaders.
        if (_objColor.a != float.MaxValue)
        {
            _objColor.a += _target._boostSpeed * gu._deltaTime;
            foreach (objVisible r in _objVisible) { r.UpdateAlpha(_objColor); }
            if (_objColor.a > 1)
            {
                _objColor.a = float.MaxValue;
                foreach (objVisible r in _objVisible) { r.Alphad2DefaultShader(); }
            }
        }

    }
}
