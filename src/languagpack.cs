/*
 * Stores localized strings for one language as languageData entries, each keyed by a hash rather
 * than by the key text. AddString hashes the key minus its first character, logs a warning and
 * returns false if that hash is already present, and otherwise builds an entry. Rich text is
 * resized when the entry is built. GetString hashes the key the same way and scans the list
 * linearly, returning the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class languageData {
	/// <summary>
	/// _ex is true only when the constructor taking font size, type, style, shadow and color was
	/// used.
	/// </summary>
	public bool	_ex;
	
	public int	_hc;
	public string	_data;

	public int	_fontSize;
	public float	_fontScale;
	public fontType	_fontType;
	public FontStyle _fontStyle;
	public fontShadow _fontShadow;
	public Color _color;
	
	public bool	_richText;
	
	public static string[] _paragraph = new string[]{"\\p"};

	public static string _charname = "\\c";
	public static string _p1 = "\\1";
	public static string _p2 = "\\2";

	public languageData(int hc, string d){
		_ex = false;
		
		_hc = hc;
		_data = d;
		_fontScale = 1f;
		
		_richText = gu.IsRichText(_data)? true:false;
		
		// The size is written into _data at construction, using the UI scale current at that
		// moment.
		if(_richText){
			_data = gu.SetRichTextSize(d, gu._defFontScale * UIElement._UIscale);
		}
	}
	
	public languageData(int hc, string d, float scale){
		_ex = false;
		
		_hc = hc;
		_data = d;
		// A scale of 0 falls back to 1, so the rich-text factor becomes gu._defFontScale *
		// UIElement._UIscale, as in the first constructor.
		_fontScale = (scale != 0)? scale:1;
		
		_richText = gu.IsRichText(_data)? true:false;

		if(_richText){
			_data = gu.SetRichTextSize(d, gu._defFontScale * UIElement._UIscale * _fontScale);
		}
	}
	
	public languageData(int hc, string d, float scale, int size, fontType t, FontStyle s, fontShadow g, 
	                    Color c){
		_ex = true;
		
		_hc = hc;
		_data = d;
		_fontScale = (scale != 0)? scale:1;
		
		_fontSize = size;
		_fontType = t;
		_fontStyle = s;
		_fontShadow = g;
		_color = c;

		_richText = gu.IsRichText(_data)? true:false;
		
		if(_richText){
			_data = gu.SetRichTextSize(d, gu._defFontScale * UIElement._UIscale * _fontScale);
		}
	}
}

public class LanguagePack {
	
	public languageType _language;

	public List<languageData>	_data = new List<languageData>();
	
	public LanguagePack(languageType language){
		_language = language;
	}

	public bool AddString(string key, string text){
		// The first character of key is dropped before hashing, so an empty key throws. Any entry
		// with an equal hash counts as a duplicate, even when the key text differs.
		int hc = key.Substring(1).GetHashCode();

		foreach(languageData data in _data){
			if(hc == data._hc){
				Debug.LogWarning(_language + ": " + key + " 이미 존재합니다");
				return false;
			}
		}

		_data.Add(new languageData(hc, text));
		
		return true;
	}

	public bool AddString(string key, string text, float fontScale){
		int hc = key.Substring(1).GetHashCode();
		
		foreach(languageData data in _data){
			if(hc == data._hc){
				Debug.LogWarning(_language + ": " + key + " 이미 존재합니다");
				return false;
			}
		}
		
		_data.Add(new languageData(hc, text, fontScale));
		
		return true;
	}

	public bool AddString(string key, string text, float fontScale, int fontSize, fontType fontType, FontStyle fontStyle, fontShadow fontShadow,
	                      Color color){
		int hc = key.Substring(1).GetHashCode();
		
		foreach(languageData data in _data){
			if(hc == data._hc){
				Debug.LogWarning(_language + ": " + key + " 이미 존재합니다");
				return false;
			}
		}
		
		_data.Add(new languageData(hc, text, fontScale, fontSize, fontType, fontStyle, fontShadow, color));
		
		return true;
	}

	public languageData GetString(string key, bool nullMsg){
		int hc = key.Substring(1).GetHashCode();
		
		foreach(languageData data in _data){
			if(hc == data._hc){
				return data;
			}
		}

		return null;
	}

	public languageData getString(string key, bool nullMsg){
		// Unlike GetString, this hashes the whole key, so it finds an entry only when given the
		// key already stripped of its leading character.
		int hc = key.GetHashCode();
		
		foreach(languageData data in _data){
			if(hc == data._hc){
				return data;
			}
		}
		
		return null;
	}
}
