/*
 * Keeps the game's options, login strings, selected character and equipped item ids in static
 * fields and stores them in PlayerPrefs as a fixed-size block of ints. Save writes the fields in a
 * fixed order with tPacket into a 3072-byte buffer. It scrambles every byte after the first six
 * with Crypt, using a freshly drawn random key, and stores the buffer as 768 big-endian ints under
 * keys "100" to "867". Load reverses each step and falls back to Clear when the block is missing
 * or carries a version other than _usVer, then caps shadow and shader levels at what the device
 * supports. Save and Load must keep the exact same field order, because nothing in the block marks
 * where a field starts.
 */
using UnityEngine;
using System;
using System.IO;

public class SaveData
{
		/// <summary>
		/// Format version, written unscrambled as the first two bytes; Load treats any other stored
		/// value as no save, so a layout change without a new value here would make Load misread
		/// older blocks.
		/// </summary>
		private static ushort _usVer = 100;
		/// <summary>
		/// Key of the last save or load; it sits unscrambled right after the version so Load can
		/// read it before undoing Crypt.
		/// </summary>
		private static uint _uiCryptKey;
		/// <summary>
		/// Block size in bytes; it must stay a multiple of 4 because it is stored as _dSize
		/// &gt;&gt; 2 ints.
		/// </summary>
		private const int _dSize = 3072;
		/// <summary>
		/// PlayerPrefs key of the first int; int i of the block is stored under the decimal string
		/// of i + 100.
		/// </summary>
		private const int _stKey = 100;
		/// <summary>
		/// Fixed byte widths reserved for the id and gcm id strings (_idLength) and the pw string
		/// (_pwLength); Load reads back exactly these many bytes, so the later fields sit at fixed
		/// offsets.
		/// </summary>
		private const int _idLength = 1028;
		private const int _pwLength = 260;
		private const int _gcmLength = 1028;

		/// <summary>
		/// Set by a Save that wrote PlayerPrefs without flushing; a later Save(true, true) does its
		/// work only while this is set.
		/// </summary>
		public static bool _saveDelayed;
		/// <summary>
		/// Set after a Save or a successful Load; Load returns at once while it is set, so the
		/// stored block is read only until one of these succeeds.
		/// </summary>
		public static bool _isOk;
		public static bool _isDownload;
		public static byte _language;
		public static byte _dPad;
		/// <summary>
		/// Shadow and shader levels; Load caps them at the device's limits of 0 to 2, and
		/// shaderLevel picks a material shader from this pair.
		/// </summary>
		public static byte _optShadow   = 2;
		public static byte _optShader   = 2;
		public static bool _optBGM      = true;
		public static bool _optEFS      = true;
		public static bool _optVIB      = true;
		public static bool _optPush     = true;

		public static bool _cosAllShow;
		public static bool _weaAllShow;

		public static byte _loginType;
		public static string _id;
		public static string _pw;
		public static string _gcmID;

		/// <summary>
		/// 255 means no character is selected; IsFirstExec relies on this value.
		/// </summary>
		public static byte _selectChar = 255;
		public static long _lastCharID;
		public static long   _HED_id;
		public static long   _HAR_id;
		public static long   _COT_id;
		public static long   _PAN_id;
		public static long   _FOT_id;
		public static long   _GLV_id;
		public static long   _RIN_id;
		public static long   _WEP_id;

		public static long   _ITEM01_id;
		public static long   _ITEM02_id;
		public static long   _ITEM03_id;
		public static long   _SKILL01_id;
		public static long   _SKILL02_id;
		public static long   _SKILL03_id;
		public static long   _SAT01_id;
		public static long   _SAT02_id;

		/// <summary>
		/// Four values saved and loaded as they are, without the negative-to-zero clamp the item
		/// ids get.
		/// </summary>
		public static long[] _mission_field = new long [4];
		public static bool _country;

		public SaveData()
		{
		}

		/// <summary>
		/// True only when no character is selected and the id is null or empty; for example
		/// _selectChar 0 with no id still returns false.
		/// </summary>
		public static bool IsFirstExec()
		{
				if (_selectChar == 255)
				{
						if ((_id == null) || (_id.Length == 0))
						{
								return true;
						}
				}
				return false;
		}

		public static bool GetGoogleLoginType()
		{
				if ((_loginType == 1) || (_loginType == 2))
				{
						return true;
				}
				return false;
		}

		public static bool GetGameCenterType()
		{
				if ((_loginType == 3) || (_loginType == 4))
				{
						return true;
				}
				return false;
		}

		/// <summary>
		/// True for login types 1 to 4, the union of the two checks above.
		/// </summary>
		public static bool GetGoogleLoginGameCenterType()
		{
				if ((_loginType == 1) || (_loginType == 2) || (_loginType == 3) || (_loginType == 4))
				{
						return true;
				}
				return false;
		}

		/// <summary>
		/// Zeroes each equipment, item, skill and _SAT slot id; _mission_field is left as it is.
		/// </summary>
		public static void ResetItem()
		{
				_HED_id         = 0;
				_HAR_id         = 0;
				_COT_id         = 0;
				_PAN_id         = 0;
				_FOT_id         = 0;
				_GLV_id         = 0;
				_RIN_id         = 0;
				_WEP_id         = 0;
				_ITEM01_id      = 0;
				_ITEM02_id      = 0;
				_ITEM03_id      = 0;
				_SKILL01_id     = 0;
				_SKILL02_id     = 0;
				_SKILL03_id     = 0;
				_SAT01_id       = 0;
				_SAT02_id       = 0;
		}

		/// <summary>
		/// Restores the defaults used when Load finds no valid block; _loginType, _mission_field
		/// and _saveDelayed keep their values.
		/// </summary>
		private static void Clear()
		{
				_isOk = false;
				_isDownload = false;
				_optShadow = 2;
				_optShader = 2;
				_optBGM = true;
				_optEFS = true;
				_optVIB = true;
				_optPush = true;
				_language = 0;
				// The pad default depends on UIElement._tabletSize: 51 when it is false, 38 when
				// it is true.
				if (UIElement._tabletSize == false)
						_dPad = 51;
				else
						_dPad = 38;
				_cosAllShow = false;
				_weaAllShow = false;

				_id = null;
				_pw = null;
				_gcmID = null;
				_selectChar = 255;
				_lastCharID = 0;
				_country = false;

				ResetItem();
		}

		/// <summary>
		/// XORs each byte from startCrypt to the end with its index plus one key byte, cycling
		/// through the key bytes from high to low. Since + binds tighter than ^, byte 6 becomes
		/// data[6] ^ (6 + key1), cut to a byte. Because XOR with the same value undoes itself, a
		/// second call with the same key restores the data. A zero key leaves the data untouched
		/// and returns false.
		/// </summary>
		private static bool Crypt(byte[] data, uint cryptKey, int startCrypt)
		{
				if (cryptKey == 0)
				{
						return false;
				}
				byte key1 = (byte)((cryptKey >> 24) & 0xff);
				byte key2 = (byte)((cryptKey >> 16) & 0xff);
				byte key3 = (byte)((cryptKey >>  8) & 0xff);
				byte key4 = (byte)((cryptKey      ) & 0xff);
				byte key;
				int i;
				int _n;
				int j = startCrypt;
				for (i = 0, _n = data.Length; j < _n; j++)
				{
						switch (i)
						{
						case  0: key = key1; break;
						case  1: key = key2; break;
						case  2: key = key3; break;
						case  3: key = key4; break;
						default: key = key1; break;
						}
						if (++i == 4)
						{
								i = 0;
						}
						data[j] = (byte)(data[j] ^ j + key);
				}
				return true;
		}

		/// <summary>
		/// Deletes keys "100", "101" and onward until the first key that is missing, so a gap in
		/// the sequence stops it there; nothing is flushed here.
		/// </summary>
		public static void DeleteAll()
		{
				int i = 0;
				while(true)
				{
						int key = i + _stKey;
						if (PlayerPrefs.HasKey(key.ToString()))
						{
								PlayerPrefs.DeleteKey(key.ToString());
								i++;
						}
						else
						{
								break;
						}
				}
		}

		/// <summary>
		/// With imm false it writes the block and sets _saveDelayed without flushing, and with imm
		/// true it writes and then calls PlayerPrefs.Save. When chackDelayed is also true, the call
		/// returns at once unless an unflushed save is pending. Example: Save() then Save(true,
		/// true) writes twice and flushes once, and another Save(true, true) right after does
		/// nothing.
		/// </summary>
		public static void Save(bool imm = false, bool chackDelayed = false)
		{
				if ((imm == true) && (chackDelayed == true) && (_saveDelayed == false))
				{
						return;
				}
				if (imm == false)
				{
						_saveDelayed = true;
				}
				// A new key for each save; Random.value lies in [0,1], so the key spans the uint
				// range, and a key of 0 leaves the block unscrambled, which Load's matching Crypt
				// call also leaves as is.
				_uiCryptKey = (uint)(UnityEngine.Random.value * 4294967295.0f);
				byte[] data = new byte [_dSize];
				// The stream writes straight into data; fields go in the exact order Load reads
				// them.
				MemoryStream ms = new MemoryStream(data);
				tPacket.from_ushort(ms, _usVer);
				tPacket.from_uint(ms, _uiCryptKey);
				tPacket.from_byte(ms, _optShadow);
				tPacket.from_byte(ms, _optShader);
				tPacket.from_bool(ms, _optBGM);
				tPacket.from_bool(ms, _optEFS);
				tPacket.from_bool(ms, _optVIB);
				tPacket.from_byte(ms, _language);
				tPacket.from_byte(ms, _dPad);
				tPacket.from_bool(ms, _cosAllShow);
				tPacket.from_bool(ms, _weaAllShow);
				tPacket.from_byte(ms, _loginType);

				// Each string is copied into a zeroed array of fixed length so the fields after it
				// keep fixed offsets.
				byte[] id_b     = new byte [_idLength];
				byte[] pw_b     = new byte [_pwLength];
				byte[] gcmID_b  = new byte [_idLength];

				// Null strings are written as gu._strEmpty.
				tPacket.string2byte(ref id_b,    (_id   != null) ? _id   : gu._strEmpty);
				tPacket.string2byte(ref pw_b,    (_pw   != null) ? _pw   : gu._strEmpty);
				tPacket.string2byte(ref gcmID_b, (_gcmID != null) ? _gcmID : gu._strEmpty);
				tPacket.from_byteArray(ms, id_b);
				tPacket.from_byteArray(ms, pw_b);
				tPacket.from_byteArray(ms, gcmID_b);
				tPacket.from_byte(ms, _selectChar);
				tPacket.from_long(ms, _lastCharID);
				tPacket.from_long(ms, _HED_id);
				tPacket.from_long(ms, _HAR_id);
				tPacket.from_long(ms, _COT_id);
				tPacket.from_long(ms, _PAN_id);
				tPacket.from_long(ms, _FOT_id);
				tPacket.from_long(ms, _GLV_id);
				tPacket.from_long(ms, _RIN_id);
				tPacket.from_long(ms, _WEP_id);
				tPacket.from_long(ms, _ITEM01_id);
				tPacket.from_long(ms, _ITEM02_id);
				tPacket.from_long(ms, _ITEM03_id);
				tPacket.from_long(ms, _SKILL01_id);
				tPacket.from_long(ms, _SKILL02_id);
				tPacket.from_long(ms, _SKILL03_id);
				tPacket.from_long(ms, _SAT01_id);
				tPacket.from_long(ms, _SAT02_id);
				tPacket.from_long(ms, _mission_field[0]);
				tPacket.from_long(ms, _mission_field[1]);
				tPacket.from_long(ms, _mission_field[2]);
				tPacket.from_long(ms, _mission_field[3]);
				tPacket.from_bool(ms, _optPush);
				tPacket.from_bool(ms, _isDownload);
				tPacket.from_bool(ms, _country);

				ms.Close();
				// Starts at byte 6, past the two-byte version and the four-byte key, so Load can
				// read both before descrambling.
				Crypt(data, _uiCryptKey, 6);

				// Packs each four bytes big-endian into one int: bytes 0x12 0x34 0x56 0x78 give
				// 0x12345678. A first byte of 0x80 or more yields a negative int, which Load turns
				// back into the same bytes through its uint cast.
				int[] values = new int [_dSize >> 2];
				for (int i = 0, _n = values.Length, dataIndex = 0; i < _n; i++)
				{
						int key = i + _stKey;

						int value = (data[dataIndex++] << 24)
								  + (data[dataIndex++] << 16)
								  + (data[dataIndex++] <<  8)
								  + (data[dataIndex++]);

						PlayerPrefs.SetInt(key.ToString(), value);
				}
				if (imm == true)
				{
						_saveDelayed = false;
						PlayerPrefs.Save();
				}
				_isOk = true;
		}

		/// <summary>
		/// Reads the stored block until one read succeeds. It returns true when a block with the
		/// current version was found, and false after resetting to defaults.
		/// </summary>
		public static bool Load()
		{
				if (_isOk == true)
				{
						return true;
				}
				bool res = true;
				// The option_win support flags set the highest shadow and shader levels this
				// device allows; these caps are applied at the end, after loading.
				option_win.GetSystemInfo();
				byte default_optShadow = 2;
				byte default_optShader = 2;
				if (option_win._support2 == false)
				{
						default_optShader = 0;
						default_optShadow = 0;
				}
				else if (option_win._support3 == false)
				{
						default_optShader = 1;
						default_optShadow = 1;
				}
				else if (option_win._support4 == false)
				{
						default_optShader = 2;
						default_optShadow = 1;
				}
				else
				{
						default_optShader = 2;
						default_optShadow = 2;
				}
				// The quality default from option_win maps 0 to 0/0, 1 to 1/1, 2 to shader 2 with
				// shadow 1, and anything else to 2/2.
				if (option_win._qSetDef == 0)
				{
						_optShader = 0;
						_optShadow = 0;
				}
				else if (option_win._qSetDef == 1)
				{
						_optShader = 1;
						_optShadow = 1;
				}
				else if (option_win._qSetDef == 2)
				{
						_optShader = 2;
						_optShadow = 1;
				}
				else
				{
						_optShader = 2;
						_optShadow = 2;
				}
				// Without key "100" nothing was ever saved.
				if (PlayerPrefs.HasKey(_stKey.ToString()) == false)
				{
						res = false;
				}
				else
				{
						int[] values = new int [_dSize >> 2];
						for (int i = 0, _n = values.Length; i < _n; i++)
						{
								int key = i + _stKey;
								values[i] = PlayerPrefs.GetInt(key.ToString());
						}

						// Unpacks each int big-endian back into four bytes, mirroring Save.
						byte[] data = new byte [values.Length << 2];
						for (int i = 0, _n = values.Length, dataIndex = 0; i < _n; i++)
						{
								uint val = (uint)values[i];
								data[dataIndex++] = (byte)((val >> 24) & 0xff);
								data[dataIndex++] = (byte)((val >> 16) & 0xff);
								data[dataIndex++] = (byte)((val >>  8) & 0xff);
								data[dataIndex++] = (byte)( val        & 0xff);
						}

						int offset = 0;
						ushort usVer = 0;
						// The version is read before descrambling, since Crypt starts at byte 6
						// and never changed it.
						tPacket.to_ushort(ref usVer, data, ref offset);
						if (_usVer != usVer)
						{
								res = false;
						}
						else
						{
								tPacket.to_uint(ref _uiCryptKey, data, ref offset);
								// The same call as in Save undoes the XOR, given the key just
								// read.
								Crypt(data, _uiCryptKey, 6);
								tPacket.to_byte(ref _optShadow, data, ref offset);
								tPacket.to_byte(ref _optShader, data, ref offset);
								tPacket.to_bool(ref _optBGM, data, ref offset);
								tPacket.to_bool(ref _optEFS, data, ref offset);
								tPacket.to_bool(ref _optVIB, data, ref offset);
								tPacket.to_byte(ref _language, data, ref offset);
								tPacket.to_byte(ref _dPad, data, ref offset);
								tPacket.to_bool(ref _cosAllShow, data, ref offset);
								tPacket.to_bool(ref _weaAllShow, data, ref offset);
								tPacket.to_byte(ref _loginType, data, ref offset);

								byte[] id_b     = new byte [_idLength];
								byte[] pw_b     = new byte [_pwLength];
								byte[] gcmID_b  = new byte [_idLength];

								tPacket.to_byteArray(ref id_b,    data, ref offset, _idLength);
								tPacket.to_byteArray(ref pw_b,    data, ref offset, _pwLength);
								tPacket.to_byteArray(ref gcmID_b, data, ref offset, _idLength);

								// Strings are decoded as UTF-8 from their fixed-length fields and
								// passed through gu.CutStringNullCR.
								_id    = gu.CutStringNullCR(System.Text.Encoding.UTF8.GetString(id_b));
								_pw    = gu.CutStringNullCR(System.Text.Encoding.UTF8.GetString(pw_b));
								_gcmID = gu.CutStringNullCR(System.Text.Encoding.UTF8.GetString(gcmID_b));

								tPacket.to_byte(ref _selectChar, data, ref offset);
								tPacket.to_long(ref _lastCharID, data, ref offset);
								// Negative ids read back are stored as 0.
								tPacket.to_long(ref _HED_id,     data, ref offset);	if (_HED_id    < 0) _HED_id     = 0;
								tPacket.to_long(ref _HAR_id,     data, ref offset);	if (_HAR_id    < 0) _HAR_id     = 0;
								tPacket.to_long(ref _COT_id,     data, ref offset);	if (_COT_id    < 0) _COT_id     = 0;
								tPacket.to_long(ref _PAN_id,     data, ref offset);	if (_PAN_id    < 0) _PAN_id     = 0;
								tPacket.to_long(ref _FOT_id,     data, ref offset);	if (_FOT_id    < 0) _FOT_id     = 0;
								tPacket.to_long(ref _GLV_id,     data, ref offset);	if (_GLV_id    < 0) _GLV_id     = 0;
								tPacket.to_long(ref _RIN_id,     data, ref offset);	if (_RIN_id    < 0) _RIN_id     = 0;
								tPacket.to_long(ref _WEP_id,     data, ref offset);	if (_WEP_id    < 0) _WEP_id     = 0;

								tPacket.to_long(ref _ITEM01_id,   data, ref offset);	if (_ITEM01_id   < 0) _ITEM01_id    = 0;
								tPacket.to_long(ref _ITEM02_id,   data, ref offset);	if (_ITEM02_id   < 0) _ITEM02_id    = 0;
								tPacket.to_long(ref _ITEM03_id,   data, ref offset);	if (_ITEM03_id   < 0) _ITEM03_id    = 0;
								tPacket.to_long(ref _SKILL01_id,  data, ref offset);	if (_SKILL01_id  < 0) _SKILL01_id   = 0;
								tPacket.to_long(ref _SKILL02_id,  data, ref offset);	if (_SKILL02_id  < 0) _SKILL02_id   = 0;
								tPacket.to_long(ref _SKILL03_id,  data, ref offset);	if (_SKILL03_id  < 0) _SKILL03_id   = 0;
								tPacket.to_long(ref _SAT01_id,    data, ref offset);	if (_SAT01_id    < 0) _SAT01_id     = 0;
								tPacket.to_long(ref _SAT02_id,    data, ref offset);	if (_SAT02_id    < 0) _SAT02_id     = 0;
								tPacket.to_long(ref _mission_field[0],    data, ref offset);
								tPacket.to_long(ref _mission_field[1],    data, ref offset);
								tPacket.to_long(ref _mission_field[2],    data, ref offset);
								tPacket.to_long(ref _mission_field[3],    data, ref offset);
								tPacket.to_bool(ref _optPush, data, ref offset);

								tPacket.to_bool(ref _isDownload, data, ref offset);
								tPacket.to_bool(ref _country, data, ref offset);
						}
				}
				// Missing or wrong-version data falls back to Clear, which leaves _isOk false, so
				// the next Load reads PlayerPrefs again.
				if (res == false)
				{
						Clear();
				}
				if (res == true)
				{
						_isOk = true;
				}

				// The caps apply on every path; for example a saved shadow of 2 on a device where
				// _support2 is true but _support3 is false is lowered to 1.
				if (_optShadow > default_optShadow)
				{
						_optShadow = default_optShadow;
				}
				if (_optShader > default_optShader)
				{
						_optShader = default_optShader;
				}
				return res;
		}
}
