/*
 * Caches Materials in a static list, so requests with equal shader type, name and parameter values
 * (per mtrlParam.IsEqual) receive the same instance; mtrlBundle.Init is the caller shown.
 */
using UnityEngine;
using System.Collections.Generic;

//=========================================
public class mtrlData
{
    public shaderType _type;
    public Material _mtrl;
    public string _name;
    public mtrlParam _value;
}

public class mtrlManager
{
    public static List<mtrlData> _mtrls = new List<mtrlData>();
    public static Material GetMaterial(shaderType type, string name, mtrlParam value)
    {
        //登録されているマテリアルを探す
        foreach(mtrlData em in _mtrls)
        {
            // Linear search where the first match wins; a miss creates a Material from
            // shaderManager._shader at the type's enum index and records a copy of value.
            if(em._type == type)
            {
                if(em._name == name)
                {
                    if(em._value.IsEqual(value)) return em._mtrl;
                }
            }
        }

        //ない場合作る
        mtrlData data = new mtrlData();
        data._type = type;
        data._mtrl = new Material(shaderManager._shader[(int)type]);
        if(data._mtrl != null)
        {
            data._mtrl.name = null;
            data._name = name;
            data._value.Copy(value);
            _mtrls.Add(data);
        }
        return data._mtrl;
    }
}
