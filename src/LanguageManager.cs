using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class LanguageManager
{
	public static languageType _currentLanguage = languageType.Unknown;
	private static char[] _splitChar1 = new char[1] { '=' };
	private static char[] _splitChar2 = new char[1] { ' ' };
	private const string _defBundle = "font";
	public static bool _packLoaded;
	private static LanguagePack _loadedLanguagePack;

	/// <summary>
	/// Looks up only keys starting with '@', '$' or '#'. Anything else, or no loaded pack, returns
	/// null.
	/// </summary>
	public static languageData GetData(string key, bool nullMsg = true)
	{
		if (key == null || key.Length == 0 || (key[0] != '@' && key[0] != '$' && key[0] != '#'))
		{
			return null;
		}
		if (_packLoaded)
		{
			return _loadedLanguagePack.GetString(key, nullMsg);
		}
		return null;
	}

	/// <summary>
	/// Unlike GetData, any non-empty key is passed to the pack's getString.
	/// </summary>
	public static languageData getData(string key, bool nullMsg = true)
	{
		if (key == null || key.Length == 0)
		{
			return null;
		}
		if (_packLoaded)
		{
			return _loadedLanguagePack.getString(key, nullMsg);
		}
		return null;
	}

	/// <summary>
	/// retKey also serves as the pack's nullMsg flag. A missing entry returns the key itself, or
	/// null when retKey is false.
	/// </summary>
	public static string GetText(string key, bool retKey = true)
	{
		languageData data = GetData(key, retKey);
		if (data == null)
		{
			return retKey ? key : null;
		}
		return data._data;
	}

	public static string getText(string key, bool retKey = true)
	{
		languageData data = getData(key, retKey);
		if (data == null)
		{
			return retKey ? key : null;
		}
		return data._data;
	}

	/// <summary>
	/// Reloads only when the language changes, so calling it again with the current language keeps
	/// the loaded pack and fonts.
	/// </summary>
	public static void LoadLanguageFile(languageType language)
	{
		if (_currentLanguage != language)
		{
			_loadedLanguagePack = LoadToPack(language);
			// LoadToPack has already set _currentLanguage to the new language, so this stores the
			// enum value plus one.
			SaveData._language = (byte)(_currentLanguage + 1);
		}
	}

	/// <summary>
	/// Resets all three font slots, then parses the pack line by line. The first character picks
	/// the format: '@' plain, '$' scaled, '#' styled, '!' command. Empty lines and any other
	/// leading character are skipped.
	/// </summary>
	public static LanguagePack LoadToPack(languageType language)
	{
		_currentLanguage = language;
		// Fonts from the previous pack are unloaded before the references are cleared, so they
		// don't stay in memory once the slots point elsewhere.
		if (gu._defFont != null)
		{
			Resources.UnloadAsset(gu._defFont);
		}
		if (gu._font2 != null)
		{
			Resources.UnloadAsset(gu._font2);
		}
		if (gu._font3 != null)
		{
			Resources.UnloadAsset(gu._font3);
		}
		gu._defFont = null;
		gu._defFontAx = 0f;
		gu._defFontAy = 0f;
		gu._defFontScale = 1f;
		gu._font2 = null;
		// The second and third fonts reset their X value to float.MaxValue rather than 0, unlike
		// the default font.
		gu._font2Ax = float.MaxValue;
		gu._font2Ay = 0f;
		gu._font2Scale = 1f;
		gu._font3 = null;
		gu._font3Ax = float.MaxValue;
		gu._font3Ay = 0f;
		gu._font3Scale = 1f;
		// The asset name is the enum value plus one, an underscore, then the enum name. For
		// example, value 2 named X gives "3_X".
		TextAsset textAsset = (TextAsset)wwwManager.Load("UIRes2", (int)(language + 1) + "_" + language, wwwLoadType.TextAsset);
		if (textAsset == null)
		{
			UnityEngine.Debug.LogError("Languages/" + ((int)language + 1) + "_" + language + " 언어팩을 찾을 수 없습니다.");
			// On a missing asset the flag is cleared, so every lookup returns null until a later
			// load succeeds.
			_packLoaded = false;
			return null;
		}
		LanguagePack languagePack = new LanguagePack(language);
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length <= 0)
			{
				continue;
			}
			if (text[0] == '@')
			{
				string[] array = text.Split(_splitChar1, 2);
				// Trims trailing spaces and tabs from the key, so "@title  = Hi" stores the key
				// "@title".
				int num = array[0].Length - 1;
				for (int i = num; i >= 0; i--)
				{
					if (array[0][i] != ' ' && array[0][i] != '\t')
					{
						if (i != num)
						{
							array[0] = array[0].Remove(i + 1);
						}
						break;
					}
				}
				// Strips leading spaces and tabs from the value. The loop stops before the last
				// character, so a value made only of whitespace is left as it is.
				num = array[1].Length - 1;
				for (int j = 0; j < num; j++)
				{
					if (array[1][j] != ' ' && array[1][j] != '\t')
					{
						if (j != num)
						{
							array[1] = array[1].Remove(0, j);
						}
						break;
					}
				}
				// Escapes are expanded after trimming, so a "\s" at the start becomes a space that
				// survives trimming.
				array[1] = array[1].Replace("\\n", "\n");
				array[1] = array[1].Replace("\\s", " ");
				// A leading '~' marks where the value begins and is dropped. Text placed after it
				// keeps its leading whitespace.
				if (array[1].Length > 0 && array[1][0] == '~')
				{
					array[1] = array[1].Substring(1);
				}
				languagePack.AddString(array[0], array[1]);
			}
			else if (text[0] == '$')
			{
				string[] array2 = text.Split(_splitChar1, 2);
				int num2 = array2[0].Length - 1;
				for (int k = num2; k >= 0; k--)
				{
					if (array2[0][k] != ' ' && array2[0][k] != '\t')
					{
						if (k != num2)
						{
							array2[0] = array2[0].Remove(k + 1);
						}
						break;
					}
				}
				num2 = array2[1].Length - 1;
				for (int l = 0; l < num2; l++)
				{
					if (array2[1][l] != ' ' && array2[1][l] != '\t')
					{
						if (l != num2)
						{
							array2[1] = array2[1].Remove(0, l);
						}
						break;
					}
				}
				// The value is "<scale> <text>". For example, "1.5 Hello" stores "Hello" with
				// scale 1.5.
				string[] array3 = array2[1].Split(_splitChar2, 2);
				if (array3.Length < 2)
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				array3[1] = array3[1].Replace("\\n", "\n");
				array3[1] = array3[1].Replace("\\s", " ");
				if (array3[1][0] == '~')
				{
					array3[1] = array3[1].Substring(1);
				}
				languagePack.AddString(array2[0], array3[1], Convert.ToSingle(array3[0], CultureInfo.InvariantCulture));
			}
			else
			{
				if (text[0] != '#')
				{
					if (text[0] != '!')
					{
						continue;
					}
					string[] array7 = text.Split(_splitChar1, 2);
					int num7 = array7[0].Length - 1;
					for (int n = num7; n >= 0; n--)
					{
						if (array7[0][n] != ' ' && array7[0][n] != '\t')
						{
							if (n != num7)
							{
								array7[0] = array7[0].Remove(n + 1);
							}
							break;
						}
					}
					num7 = array7[1].Length - 1;
					for (int num8 = 0; num8 < num7; num8++)
					{
						if (array7[1][num8] != ' ' && array7[1][num8] != '\t')
						{
							if (num8 != num7)
							{
								array7[1] = array7[1].Remove(0, num8);
							}
							break;
						}
					}
					array7[1] = array7[1].Replace("\\n", "\n");
					array7[1] = array7[1].Replace("\\s", " ");
					// "!language" must name the language being loaded, otherwise an error is
					// logged. Only Korean, English and Chinese are accepted.
					if (array7[0] == "!language")
					{
						if (_currentLanguage == languageType.Korean && array7[1] == languageType.Korean.ToString())
						{
							continue;
						}
						if ((_currentLanguage == languageType.English && array7[1] == languageType.English.ToString()) || (_currentLanguage == languageType.Chinese && array7[1] == languageType.Chinese.ToString()))
						{
							continue;
						}
						UnityEngine.Debug.LogError(array7[1] + " : 언어 설정이 잘못되었습니다.");
					}
					else if (array7[0] == "!defFont")
					{
						if (array7[1] != "null")
						{
							// Six space-separated fields: scale, X offset, Y offset, two further
							// offsets, font name. The four offsets are multiplied by
							// UIElement._UIscale. "Default" or "null" as the name leaves the font
							// slot null.
							string[] array8 = array7[1].Split(_splitChar2, 6);
							gu._defFontScale = Convert.ToSingle(array8[0], CultureInfo.InvariantCulture);
							gu._defFontAx = Convert.ToSingle(array8[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontAy = Convert.ToSingle(array8[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontEAx = Convert.ToSingle(array8[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontEAy = Convert.ToSingle(array8[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (array8[5] == "Default" || array8[5] == "null")
							{
								gu._defFont = null;
							}
							else
							{
								gu._defFont = (Font)wwwManager.Load("font", array8[5], wwwLoadType.Font);
							}
							// Only the default font is copied into the shared GUI style. The
							// second and third fonts are only stored.
							gu._FontStyle.font = gu._defFont;
						}
						else
						{
							// The default font line can't be "null". Use "Default" to keep the
							// built-in font.
							UnityEngine.Debug.LogError(array7[1] + " : 기본 폰트는 null로 설정할수 없습니다. 이름을 설정하거나 Default로 설정하세요.");
						}
					}
					else if (array7[0] == "!font2")
					{
						if (array7[1] != "null")
						{
							string[] array9 = array7[1].Split(_splitChar2, 6);
							gu._font2Scale = Convert.ToSingle(array9[0], CultureInfo.InvariantCulture);
							gu._font2Ax = Convert.ToSingle(array9[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2Ay = Convert.ToSingle(array9[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2EAx = Convert.ToSingle(array9[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2EAy = Convert.ToSingle(array9[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (array9[5] == "Default" || array9[5] == "null")
							{
								gu._font2 = null;
							}
							else
							{
								gu._font2 = (Font)wwwManager.Load("font", array9[5], wwwLoadType.Font);
							}
						}
					}
					else if (array7[0] == "!font3")
					{
						if (array7[1] != "null")
						{
							string[] array10 = array7[1].Split(_splitChar2, 6);
							gu._font3Scale = Convert.ToSingle(array10[0], CultureInfo.InvariantCulture);
							gu._font3Ax = Convert.ToSingle(array10[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3Ay = Convert.ToSingle(array10[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3EAx = Convert.ToSingle(array10[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3EAy = Convert.ToSingle(array10[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (array10[5] == "Default" || array10[5] == "null")
							{
								gu._font3 = null;
							}
							else
							{
								gu._font3 = (Font)wwwManager.Load("font", array10[5], wwwLoadType.Font);
							}
						}
					}
					else
					{
						UnityEngine.Debug.LogError(array7[0] + " : 잘못된 명령어 입니다.");
					}
					continue;
				}
				// Styled line: "key = margin size font style shadow color text". For example, "#t
				// = 0 24 n b o white Hi" gives margin 0, size 24, default font, bold, outline,
				// white.
				string[] array4 = text.Split(_splitChar1, 2);
				int num3 = array4[0].Length - 1;
				for (int m = num3; m >= 0; m--)
				{
					if (array4[0][m] != ' ' && array4[0][m] != '\t')
					{
						if (m != num3)
						{
							array4[0] = array4[0].Remove(m + 1);
						}
						break;
					}
				}
				num3 = array4[1].Length - 1;
				for (int num4 = 0; num4 < num3; num4++)
				{
					if (array4[1][num4] != ' ' && array4[1][num4] != '\t')
					{
						if (num4 != num3)
						{
							array4[1] = array4[1].Remove(0, num4);
						}
						break;
					}
				}
				string[] array5 = array4[1].Split(_splitChar2, 7);
				if (array5.Length < 7)
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				// The margin is parsed as an integer, so the pack can't give it a fractional
				// value.
				float margin = Convert.ToInt32(array5[0]);
				int size = Convert.ToInt32(array5[1]);
				fontType font = fontType.Default;
				// Font codes are "n", "2" and "3". An unknown code is logged and the default font
				// is kept.
				if (array5[2] == "n")
				{
					font = fontType.Default;
				}
				else if (array5[2] == "2")
				{
					font = fontType.type2;
				}
				else if (array5[2] == "3")
				{
					font = fontType.type3;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				FontStyle style = FontStyle.Normal;
				// Style codes are "n", "b", "i" and "bi". An unknown code is logged and falls back
				// to Normal.
				if (array5[3] == "n")
				{
					style = FontStyle.Normal;
				}
				else if (array5[3] == "b")
				{
					style = FontStyle.Bold;
				}
				else if (array5[3] == "i")
				{
					style = FontStyle.Italic;
				}
				else if (array5[3] == "bi")
				{
					style = FontStyle.BoldAndItalic;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				fontShadow shadow = fontShadow.Default;
				// Shadow codes are "n", "s", "g", "o", "so" and "go". An unknown code is logged
				// and falls back to Default.
				if (array5[4] == "n")
				{
					shadow = fontShadow.Default;
				}
				else if (array5[4] == "s")
				{
					shadow = fontShadow.Shadow;
				}
				else if (array5[4] == "g")
				{
					shadow = fontShadow.Glow;
				}
				else if (array5[4] == "o")
				{
					shadow = fontShadow.Outline;
				}
				else if (array5[4] == "so")
				{
					shadow = fontShadow.ShadowOutline;
				}
				else if (array5[4] == "go")
				{
					shadow = fontShadow.GlowOutline;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				// A colour name uses one field, so array5[6] is the whole text. Named colours take
				// the predefined gu colours.
				if (array5[5] == "black")
				{
					array5[6] = array5[6].Replace("\\n", "\n");
					array5[6] = array5[6].Replace("\\s", " ");
					if (array5[6][0] == '~')
					{
						array5[6] = array5[6].Substring(1);
					}
					languagePack.AddString(array4[0], array5[6], margin, size, font, style, shadow, gu._colorBlack);
					continue;
				}
				if (array5[5] == "white")
				{
					array5[6] = array5[6].Replace("\\n", "\n");
					array5[6] = array5[6].Replace("\\s", " ");
					if (array5[6][0] == '~')
					{
						array5[6] = array5[6].Substring(1);
					}
					languagePack.AddString(array4[0], array5[6], margin, size, font, style, shadow, gu._colorWhite);
					continue;
				}
				if (array5[5] == "red")
				{
					array5[6] = array5[6].Replace("\\n", "\n");
					array5[6] = array5[6].Replace("\\s", " ");
					if (array5[6][0] == '~')
					{
						array5[6] = array5[6].Substring(1);
					}
					languagePack.AddString(array4[0], array5[6], margin, size, font, style, shadow, gu._colorRed);
					continue;
				}
				if (array5[5] == "green")
				{
					array5[6] = array5[6].Replace("\\n", "\n");
					array5[6] = array5[6].Replace("\\s", " ");
					if (array5[6][0] == '~')
					{
						array5[6] = array5[6].Substring(1);
					}
					languagePack.AddString(array4[0], array5[6], margin, size, font, style, shadow, gu._colorGreen);
					continue;
				}
				if (array5[5] == "blue")
				{
					array5[6] = array5[6].Replace("\\n", "\n");
					array5[6] = array5[6].Replace("\\s", " ");
					if (array5[6][0] == '~')
					{
						array5[6] = array5[6].Substring(1);
					}
					languagePack.AddString(array4[0], array5[6], margin, size, font, style, shadow, gu._colorBlue);
					continue;
				}
				// Otherwise the colour is four 0–255 integers "r g b a" followed by the text. The
				// red value sits in array5[5] and the rest are split from array5[6].
				string[] array6 = array5[6].Split(_splitChar2, 4);
				// Each channel is multiplied by 1/255. For example, "255 128 0 255" gives (1,
				// about 0.502, 0, 1).
				Color color = new Color(0.003921569f * (float)Convert.ToInt32(array5[5]), 0.003921569f * (float)Convert.ToInt32(array6[0]), 0.003921569f * (float)Convert.ToInt32(array6[1]), 0.003921569f * (float)Convert.ToInt32(array6[2]));
				array6[3] = array6[3].Replace("\\n", "\n");
				array6[3] = array6[3].Replace("\\s", " ");
				if (array6[3].Length > 0 && array6[3][0] == '~')
				{
					array6[3] = array6[3].Substring(1);
				}
				languagePack.AddString(array4[0], array6[3], margin, size, font, style, shadow, color);
			}
		}
		stringReader.Close();
		_packLoaded = true;
		return languagePack;
	}
}
