/*
 * Loads a language pack text asset and answers localized string lookups from it. LoadLanguageFile
 * or LoadToPack reads the asset line by line. Lines starting with '@' give plain strings, '$'
 * lines give strings with a scale, and '#' lines give strings with margin, size, font, style,
 * shadow and colour. Lines starting with '!' check the language and set the three fonts held in
 * gu. Entries go into a LanguagePack that GetData/getData and GetText/getText query, which works
 * only after a load has set _packLoaded.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class LanguageManager
{
	/// <summary>
	/// Set inside LoadToPack before the asset is read, so it already holds the new language even
	/// when that load fails.
	/// </summary>
	public static languageType _currentLanguage = languageType.Unknown;
	/// <summary>
	/// Separates key from value and directive name from arguments; Split is called with a count of
	/// 2, so later '=' characters stay in the value.
	/// </summary>
	private static char[] _splitChar1 = new char[1] { '=' };
	/// <summary>
	/// Separates space-delimited arguments such as scale, style fields, colour components and font
	/// arguments.
	/// </summary>
	private static char[] _splitChar2 = new char[1] { ' ' };
	private const string _defBundle = "font";
	/// <summary>
	/// False until a parse completes, and reset to false when the asset is missing; every lookup
	/// returns null while it is false.
	/// </summary>
	public static bool _packLoaded;
	private static LanguagePack _loadedLanguagePack;

	/// <summary>
	/// Accepts only keys whose first character is '@', '$' or '#', the same prefixes LoadToPack
	/// stores, so any other key returns null without touching the pack.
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
	/// Differs from GetData only in skipping the prefix check: any non-empty key reaches the pack's
	/// getString.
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
	/// retKey does two things: it is passed on as the pack's nullMsg flag, and on a null lookup it
	/// makes the method return the key itself. For example, GetText("plain") returns "plain"
	/// because the key has no valid prefix.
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

	/// <summary>
	/// Same fallback rule as GetText, but built on getData, so unprefixed keys are looked up too.
	/// </summary>
	public static string getText(string key, bool retKey = true)
	{
		languageData data = getData(key, retKey);
		if (data == null)
		{
			return retKey ? key : null;
		}
		return data._data;
	}

	public static void LoadLanguageFile(languageType language)
	{
		// Asking again for the current language does nothing. Because LoadToPack sets
		// _currentLanguage even on failure, a failed language is not retried by calling this
		// again.
		if (_currentLanguage != language)
		{
			_loadedLanguagePack = LoadToPack(language);
			// _currentLanguage already equals language here, so the saved value is language + 1.
			SaveData._language = (byte)(_currentLanguage + 1);
		}
	}

	public static LanguagePack LoadToPack(languageType language)
	{
		// Unloads the three fonts and restores their defaults, so a pack without a !font2 or
		// !font3 line keeps font2Ax and font3Ax at float.MaxValue and the fonts null. The EAx/EAy
		// values are not reset.
		_currentLanguage = language;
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
		gu._font2Ax = float.MaxValue;
		gu._font2Ay = 0f;
		gu._font2Scale = 1f;
		gu._font3 = null;
		gu._font3Ax = float.MaxValue;
		gu._font3Ay = 0f;
		gu._font3Scale = 1f;
		// The asset name is the enum value plus one, an underscore, then the enum name; an enum
		// value of 2 named X gives "3_X".
		TextAsset textAsset = (TextAsset)wwwManager.Load("UIRes2", (int)(language + 1) + "_" + language, wwwLoadType.TextAsset);
		if (textAsset == null)
		{
			UnityEngine.Debug.LogError("Languages/" + ((int)language + 1) + "_" + language + " 언어팩을 찾을 수 없습니다.");
			_packLoaded = false;
			return null;
		}
		LanguagePack languagePack = new LanguagePack(language);
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			// Empty lines are skipped. A non-empty line that starts with none of '@', '$', '#' or
			// '!' falls through to the continue below.
			if (text.Length <= 0)
			{
				continue;
			}
			// Plain string line "@key = value". The key loses trailing spaces and tabs, the value
			// loses leading ones, and the literal escapes \n and \s become a newline and a space.
			if (text[0] == '@')
			{
				string[] keyValue = text.Split(_splitChar1, 2);
				int last = keyValue[0].Length - 1;
				for (int end = last; end >= 0; end--)
				{
					if (keyValue[0][end] != ' ' && keyValue[0][end] != '\t')
					{
						if (end != last)
						{
							keyValue[0] = keyValue[0].Remove(end + 1);
						}
						break;
					}
				}
				last = keyValue[1].Length - 1;
				for (int start = 0; start < last; start++)
				{
					if (keyValue[1][start] != ' ' && keyValue[1][start] != '\t')
					{
						if (start != last)
						{
							keyValue[1] = keyValue[1].Remove(0, start);
						}
						break;
					}
				}
				keyValue[1] = keyValue[1].Replace("\\n", "\n");
				keyValue[1] = keyValue[1].Replace("\\s", " ");
				// The '~' is stripped after escape replacement, so "~\sHi" is stored as " Hi" with
				// its leading space.
				if (keyValue[1].Length > 0 && keyValue[1][0] == '~')
				{
					keyValue[1] = keyValue[1].Substring(1);
				}
				languagePack.AddString(keyValue[0], keyValue[1]);
			}
			else if (text[0] == '$')
			{
				string[] keyValue = text.Split(_splitChar1, 2);
				int last = keyValue[0].Length - 1;
				for (int end = last; end >= 0; end--)
				{
					if (keyValue[0][end] != ' ' && keyValue[0][end] != '\t')
					{
						if (end != last)
						{
							keyValue[0] = keyValue[0].Remove(end + 1);
						}
						break;
					}
				}
				last = keyValue[1].Length - 1;
				for (int start = 0; start < last; start++)
				{
					if (keyValue[1][start] != ' ' && keyValue[1][start] != '\t')
					{
						if (start != last)
						{
							keyValue[1] = keyValue[1].Remove(0, start);
						}
						break;
					}
				}
				string[] scaleAndText = keyValue[1].Split(_splitChar2, 2);
				if (scaleAndText.Length < 2)
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				scaleAndText[1] = scaleAndText[1].Replace("\\n", "\n");
				scaleAndText[1] = scaleAndText[1].Replace("\\s", " ");
				if (scaleAndText[1][0] == '~')
				{
					scaleAndText[1] = scaleAndText[1].Substring(1);
				}
				languagePack.AddString(keyValue[0], scaleAndText[1], Convert.ToSingle(scaleAndText[0], CultureInfo.InvariantCulture));
			}
			else
			{
				// '!' lines are directives that change state in gu, not strings. After any
				// directive the loop continues to the next line.
				if (text[0] != '#')
				{
					if (text[0] != '!')
					{
						continue;
					}
					string[] command = text.Split(_splitChar1, 2);
					int commandLast = command[0].Length - 1;
					for (int end = commandLast; end >= 0; end--)
					{
						if (command[0][end] != ' ' && command[0][end] != '\t')
						{
							if (end != commandLast)
							{
								command[0] = command[0].Remove(end + 1);
							}
							break;
						}
					}
					commandLast = command[1].Length - 1;
					for (int start = 0; start < commandLast; start++)
					{
						if (command[1][start] != ' ' && command[1][start] != '\t')
						{
							if (start != commandLast)
							{
								command[1] = command[1].Remove(0, start);
							}
							break;
						}
					}
					command[1] = command[1].Replace("\\n", "\n");
					command[1] = command[1].Replace("\\s", " ");
					// Passes silently only when the current language is Korean, English or Chinese
					// and the argument names it. Any other pairing, including every other
					// language, logs an error, but parsing goes on.
					if (command[0] == "!language")
					{
						if (_currentLanguage == languageType.Korean && command[1] == languageType.Korean.ToString())
						{
							continue;
						}
						if ((_currentLanguage == languageType.English && command[1] == languageType.English.ToString()) || (_currentLanguage == languageType.Chinese && command[1] == languageType.Chinese.ToString()))
						{
							continue;
						}
						UnityEngine.Debug.LogError(command[1] + " : 언어 설정이 잘못되었습니다.");
					}
					else if (command[0] == "!defFont")
					{
						// Expects "!defFont = scale ax ay eax eay name". The four offsets are
						// multiplied by UIElement._UIscale; a name of "Default" or "null" leaves
						// the font null.
						if (command[1] != "null")
						{
							string[] fontArgs = command[1].Split(_splitChar2, 6);
							gu._defFontScale = Convert.ToSingle(fontArgs[0], CultureInfo.InvariantCulture);
							gu._defFontAx = Convert.ToSingle(fontArgs[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontAy = Convert.ToSingle(fontArgs[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontEAx = Convert.ToSingle(fontArgs[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._defFontEAy = Convert.ToSingle(fontArgs[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (fontArgs[5] == "Default" || fontArgs[5] == "null")
							{
								gu._defFont = null;
							}
							else
							{
								gu._defFont = (Font)wwwManager.Load("font", fontArgs[5], wwwLoadType.Font);
							}
							// Only the default font is pushed into gu._FontStyle; font2 and font3
							// are just stored.
							gu._FontStyle.font = gu._defFont;
						}
						else
						{
							UnityEngine.Debug.LogError(command[1] + " : 기본 폰트는 null로 설정할수 없습니다. 이름을 설정하거나 Default로 설정하세요.");
						}
					}
					else if (command[0] == "!font2")
					{
						// Unlike !defFont, an argument of "null" here is accepted silently and
						// keeps the defaults set at the top of LoadToPack.
						if (command[1] != "null")
						{
							string[] fontArgs = command[1].Split(_splitChar2, 6);
							gu._font2Scale = Convert.ToSingle(fontArgs[0], CultureInfo.InvariantCulture);
							gu._font2Ax = Convert.ToSingle(fontArgs[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2Ay = Convert.ToSingle(fontArgs[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2EAx = Convert.ToSingle(fontArgs[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font2EAy = Convert.ToSingle(fontArgs[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (fontArgs[5] == "Default" || fontArgs[5] == "null")
							{
								gu._font2 = null;
							}
							else
							{
								gu._font2 = (Font)wwwManager.Load("font", fontArgs[5], wwwLoadType.Font);
							}
						}
					}
					else if (command[0] == "!font3")
					{
						if (command[1] != "null")
						{
							string[] fontArgs = command[1].Split(_splitChar2, 6);
							gu._font3Scale = Convert.ToSingle(fontArgs[0], CultureInfo.InvariantCulture);
							gu._font3Ax = Convert.ToSingle(fontArgs[1], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3Ay = Convert.ToSingle(fontArgs[2], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3EAx = Convert.ToSingle(fontArgs[3], CultureInfo.InvariantCulture) * UIElement._UIscale;
							gu._font3EAy = Convert.ToSingle(fontArgs[4], CultureInfo.InvariantCulture) * UIElement._UIscale;
							if (fontArgs[5] == "Default" || fontArgs[5] == "null")
							{
								gu._font3 = null;
							}
							else
							{
								gu._font3 = (Font)wwwManager.Load("font", fontArgs[5], wwwLoadType.Font);
							}
						}
					}
					else
					{
						UnityEngine.Debug.LogError(command[0] + " : 잘못된 명령어 입니다.");
					}
					continue;
				}
				// Styled line "#key = margin size font style shadow colour text". For example, "#t
				// = 2 24 n b s white Hi" gives margin 2, size 24, the default font, bold, shadow,
				// gu._colorWhite and the text "Hi".
				string[] keyValue = text.Split(_splitChar1, 2);
				int last = keyValue[0].Length - 1;
				for (int end = last; end >= 0; end--)
				{
					if (keyValue[0][end] != ' ' && keyValue[0][end] != '\t')
					{
						if (end != last)
						{
							keyValue[0] = keyValue[0].Remove(end + 1);
						}
						break;
					}
				}
				last = keyValue[1].Length - 1;
				for (int start = 0; start < last; start++)
				{
					if (keyValue[1][start] != ' ' && keyValue[1][start] != '\t')
					{
						if (start != last)
						{
							keyValue[1] = keyValue[1].Remove(0, start);
						}
						break;
					}
				}
				// Split is capped at 7 parts, so spaces inside the text stay in styleArgs[6].
				string[] styleArgs = keyValue[1].Split(_splitChar2, 7);
				if (styleArgs.Length < 7)
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				// Margin is parsed as an integer and then held as a float, so "2.5" is not
				// accepted here.
				float margin = Convert.ToInt32(styleArgs[0]);
				int size = Convert.ToInt32(styleArgs[1]);
				fontType font = fontType.Default;
				// Font codes: n is the default font, 2 is type2, 3 is type3. An unknown code logs
				// an error and keeps Default.
				if (styleArgs[2] == "n")
				{
					font = fontType.Default;
				}
				else if (styleArgs[2] == "2")
				{
					font = fontType.type2;
				}
				else if (styleArgs[2] == "3")
				{
					font = fontType.type3;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				FontStyle style = FontStyle.Normal;
				// Style codes n, b, i and bi select Normal, Bold, Italic and BoldAndItalic;
				// anything else logs and keeps Normal.
				if (styleArgs[3] == "n")
				{
					style = FontStyle.Normal;
				}
				else if (styleArgs[3] == "b")
				{
					style = FontStyle.Bold;
				}
				else if (styleArgs[3] == "i")
				{
					style = FontStyle.Italic;
				}
				else if (styleArgs[3] == "bi")
				{
					style = FontStyle.BoldAndItalic;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				fontShadow shadow = fontShadow.Default;
				// Shadow codes n, s, g, o, so and go select Default, Shadow, Glow, Outline,
				// ShadowOutline and GlowOutline; anything else logs and keeps Default.
				if (styleArgs[4] == "n")
				{
					shadow = fontShadow.Default;
				}
				else if (styleArgs[4] == "s")
				{
					shadow = fontShadow.Shadow;
				}
				else if (styleArgs[4] == "g")
				{
					shadow = fontShadow.Glow;
				}
				else if (styleArgs[4] == "o")
				{
					shadow = fontShadow.Outline;
				}
				else if (styleArgs[4] == "so")
				{
					shadow = fontShadow.ShadowOutline;
				}
				else if (styleArgs[4] == "go")
				{
					shadow = fontShadow.GlowOutline;
				}
				else
				{
					UnityEngine.Debug.LogError(text + " : 파라미터 설정이 잘못 되었습니다.");
				}
				// A colour name uses one field, so styleArgs[6] is the whole text. Named colours take
				// the predefined gu colours.
				if (styleArgs[5] == "black")
				{
					styleArgs[6] = styleArgs[6].Replace("\\n", "\n");
					styleArgs[6] = styleArgs[6].Replace("\\s", " ");
					if (styleArgs[6][0] == '~')
					{
						styleArgs[6] = styleArgs[6].Substring(1);
					}
					languagePack.AddString(keyValue[0], styleArgs[6], margin, size, font, style, shadow, gu._colorBlack);
					continue;
				}
				if (styleArgs[5] == "white")
				{
					styleArgs[6] = styleArgs[6].Replace("\\n", "\n");
					styleArgs[6] = styleArgs[6].Replace("\\s", " ");
					if (styleArgs[6][0] == '~')
					{
						styleArgs[6] = styleArgs[6].Substring(1);
					}
					languagePack.AddString(keyValue[0], styleArgs[6], margin, size, font, style, shadow, gu._colorWhite);
					continue;
				}
				if (styleArgs[5] == "red")
				{
					styleArgs[6] = styleArgs[6].Replace("\\n", "\n");
					styleArgs[6] = styleArgs[6].Replace("\\s", " ");
					if (styleArgs[6][0] == '~')
					{
						styleArgs[6] = styleArgs[6].Substring(1);
					}
					languagePack.AddString(keyValue[0], styleArgs[6], margin, size, font, style, shadow, gu._colorRed);
					continue;
				}
				if (styleArgs[5] == "green")
				{
					styleArgs[6] = styleArgs[6].Replace("\\n", "\n");
					styleArgs[6] = styleArgs[6].Replace("\\s", " ");
					if (styleArgs[6][0] == '~')
					{
						styleArgs[6] = styleArgs[6].Substring(1);
					}
					languagePack.AddString(keyValue[0], styleArgs[6], margin, size, font, style, shadow, gu._colorGreen);
					continue;
				}
				if (styleArgs[5] == "blue")
				{
					styleArgs[6] = styleArgs[6].Replace("\\n", "\n");
					styleArgs[6] = styleArgs[6].Replace("\\s", " ");
					if (styleArgs[6][0] == '~')
					{
						styleArgs[6] = styleArgs[6].Substring(1);
					}
					languagePack.AddString(keyValue[0], styleArgs[6], margin, size, font, style, shadow, gu._colorBlue);
					continue;
				}
				// Otherwise the colour is four 0–255 integers "r g b a" followed by the text. The
				// red value sits in styleArgs[5] and the rest are split from styleArgs[6].
				string[] colorText = styleArgs[6].Split(_splitChar2, 4);
				// 0.003921569 is 1/255, which maps each component to the 0–1 range. For "255 128 0
				// 255 Hi", the components become 1, about 0.502, 0 and 1, and the text is "Hi".
				Color color = new Color(0.003921569f * Convert.ToInt32(styleArgs[5]), 0.003921569f * Convert.ToInt32(colorText[0]), 0.003921569f * Convert.ToInt32(colorText[1]), 0.003921569f * Convert.ToInt32(colorText[2]));
				colorText[3] = colorText[3].Replace("\\n", "\n");
				colorText[3] = colorText[3].Replace("\\s", " ");
				// Unlike the named-colour branches, this one checks the length first, so an empty
				// text is stored as empty.
				if (colorText[3].Length > 0 && colorText[3][0] == '~')
				{
					colorText[3] = colorText[3].Substring(1);
				}
				languagePack.AddString(keyValue[0], colorText[3], margin, size, font, style, shadow, color);
			}
		}
		stringReader.Close();
		// Set only after every line has been read, so lookups start using the new pack once
		// LoadLanguageFile stores it.
		_packLoaded = true;
		return languagePack;
	}
}
