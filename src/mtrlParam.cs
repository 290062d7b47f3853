/*
 * Holds serialisable material settings and compares them field by field. mtrlParam carries colour,
 * texture names and lighting values, plus an optional mtrlExParam of extra texture, rotation and
 * distortion settings. Its IsEqual defers to mtrlExParam.IsEqual when both values have one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class mtrlExParam {
	public float _additiveFactor;	// 0 ~ 10.
	public float _distMaskFactor;	// 0 ~ 1.
	public float _textureAlpha;	// 0 ~ 1.
	public float _maskTexAlpha;	// 0 ~ 1.

	public float _mainTexRot;
	public float _maskTexRot;
	public float _maskAddRot;
	public float _distortRot;

	public float _distortPower;
	public float _distScrRot;
	public float _distScrBump;

	public string _maskTex;
	public string _maskAdd;
	public string _uvDistortTex;
	public string _distScrMap;

	public Color _exColor;
	public Color _exColor2;

	/// <summary>
	/// Floats and Colors are compared exactly, and string.Compare treats two nulls as equal. c must
	/// not be null.
	/// </summary>
	public bool IsEqual(mtrlExParam c) {
		if (_additiveFactor != c._additiveFactor) return false;
		if (_distMaskFactor != c._distMaskFactor) return false;
		if (_textureAlpha != c._textureAlpha) return false;
		if (_maskTexAlpha != c._maskTexAlpha) return false;
		if (_mainTexRot != c._mainTexRot) return false;
		if (_maskTexRot != c._maskTexRot) return false;
		if (_maskAddRot != c._maskAddRot) return false;
		if (_distortRot != c._distortRot) return false;
		if (_distortPower != c._distortPower) return false;
		if (_distScrRot != c._distScrRot) return false;
		if (_distScrBump != c._distScrBump) return false;
		if (_exColor != c._exColor) return false;
		if (_exColor2 != c._exColor2) return false;
		if (string.Compare(_maskTex, c._maskTex) != 0) return false;
		if (string.Compare(_maskAdd, c._maskAdd) != 0) return false;
		if (string.Compare(_uvDistortTex, c._uvDistortTex) != 0) return false;
		if (string.Compare(_distScrMap, c._distScrMap) != 0) return false;
		return true;
	}
}
[System.Serializable]
public struct mtrlParam {
	public Color _color;
	public string _base;
	public string _normalMap;
	public float _rimBright;	// 0 ~ 5.
	public float _shininess;	// 0 ~ 5.

	public mtrlExParam _exValue;
	
	/// <summary>
	/// _base and _normalMap are not compared, so values that differ only there count as equal.
	/// </summary>
	public bool IsEqual(mtrlParam c) {
		if (_color != c._color) return false ;
		if (_rimBright != c._rimBright) return false;
		if (_shininess != c._shininess) return false;
		// Both null counts as equal; exactly one null counts as different.
		if (_exValue == null && c._exValue != null || _exValue != null && c._exValue == null || _exValue != null && _exValue.IsEqual(c._exValue) == false) return false;
		return true;
	}
	/// <summary>
	/// Copies the same four fields IsEqual checks. _exValue is a class, so both values then share
	/// one mtrlExParam instance.
	/// </summary>
	public void Copy(mtrlParam c) {
		_color = c._color;
		_rimBright = c._rimBright;
		_shininess = c._shininess;
		_exValue = c._exValue;
	}
}
