/*
 * Placement records for level objects and characters: a prototype ID, a position and a facing
 * flag. They also carry runtime prototype and instance references, which serialization skips.
 */
using SmoothMoves;
using UnityEngine;

// -----------------------------------
// オブジェクト配置
// -----------------------------------
public class fieldObj {
  public int _protoID;
  public Vector3 _pos;
  public bool _hFlip;
  [System.NonSerialized]
  public protoObjSNG _proto;
  [System.NonSerialized]
  public SimplePlaneObj _obj;
};
// -----------------------------------
// キャラクタ配置
// -----------------------------------
public class fieldChar {
  public int _protoID;
  public Vector3 _pos;
  public bool _left;
  [System.NonSerialized]
  public protoCharSNG _proto;
  [System.NonSerialized]
  public charObj _char;
};
