/*
 * Replaces the materials of a SmoothMoves BoneAnimation with materials loaded by name from an
 * asset bundle through wwwManager. It caches them, so later Init calls only reapply them. On its
 * first Update it swaps them in by material source and then disables itself.
 */
using UnityEngine;
using SmoothMoves;
using System;

public class smMtrlBundle : MonoBehaviour
{
	public bool _awakeLoad;
	public string _bundle;
	public string[] _base;
	Material[] _m;

	void Awake()
	{
		if(_awakeLoad==true)	Init(_bundle);
	}
	/// <summary>
	/// When _awakeLoad is set, both Awake and Start call Init, and this second call reuses the
	/// cached materials.
	/// </summary>
	void Start()
	{
		if(_awakeLoad==true)	Init(_bundle);
	}
	void SetMaterial(Renderer r, Material newM, int idx)
	{
		// Renderer.materials returns a copy, so the array is edited and then assigned back;
		// writing into the returned array alone would leave the renderer unchanged.
		Material[] materials = new Material[r.materials.Length];
		r.materials.CopyTo(materials, 0);
		materials[idx] = newM;
		r.materials = materials;
	}
	BoneAnimation _ba;
	public void Init(string defBundle)
	{
		if(_ba==null)
			_ba=gameObject.GetComponent<BoneAnimation>();
		
		if(_ba.renderer.material==null)
			return;
		
		if(_m==null)
		{
			string bundle=(_bundle!=null && _bundle.Length>0 ?_bundle:defBundle);
			_m=new Material[_base.Length];
			// _base must have no more entries than the renderer has material slots or
			// _ba.mMaterials has entries, or the indexing throws.
			for(int i=0,cnt=_base.Length;i<cnt;++i)
			{
				_m[i]=(Material)wwwManager.Load(bundle,_base[i],wwwLoadType.Material);
				SetMaterial(renderer, _m[i], i);
				_ba.mMaterials[i]=_m[i];
			}
		}
		else
		{
			for(int i=0,cnt=_base.Length;i<cnt;++i)
			{
				SetMaterial(renderer, _m[i], i);
				_ba.mMaterials[i]=_m[i];
			}
		}
		renderer.material.color=gu._colorClear;
	}
	// Update is called once per frame
	void Update ()
	{
		// Relies on Init having filled _m; one pass is enough, so the component turns itself off
		// afterwards.
		for(int i=0,cnt=_base.Length;i<cnt;++i)
			_ba.SwapMaterial(_ba.mMaterialSource[i], _m[i]);

		enabled = false;
	}
}
