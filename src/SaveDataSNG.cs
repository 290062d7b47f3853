/*
 * Fills a plant scene's field objects, field characters and the stat totals from a block of 7680
 * ints. The block comes either from PlayerPrefs under keys starting at "65536" or, for a nonzero
 * map id, from that map's text asset. The ints are unpacked big-endian into bytes, and the bytes
 * after the first six are descrambled with Crypt using the key stored there. tPacket then reads a
 * count-prefixed list of objects, four stat ints and a count-prefixed list of characters,
 * appending each entry to scene._field as it is read.
 */
using UnityEngine;
using System;

public class SaveDataSNG
{
		private static ushort _usVer = 20001;
		private static uint _uiCryptKey;
		/// <summary>
		/// 30720 bytes, stored as 7680 ints.
		/// </summary>
		private const int _dSize = 30720;
		private const int _stKey = 65536;
		/// <summary>
		/// Base name of the text asset; "_" and the map id are appended to it.
		/// </summary>
		private static string _initializePlantFile   = "initializeMap";

		public static bool _isOk;

		public SaveDataSNG()
		{
		}

		private static void Clear()
		{
			_isOk = false;
		}

		/// <summary>
		/// Same scheme as SaveData.Crypt: from startCrypt on, byte j is XORed with j plus one of
		/// the four key bytes in turn, and a zero key changes nothing.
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
		/// Deletes keys "65536", "65537" and onward until the first missing key.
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
		/// A gameMapID of 0 loads the stored block, or map 1's layout if nothing is stored, and any
		/// other id loads that map's layout. Entries read before a failure stay in the scene lists.
		/// </summary>
		public static bool Load(ScenePlant scene, int gameMapID)
		{
				bool res = true;
				int[] values = new int [_dSize >> 2];
				if (gameMapID == 0)
				{
					if (PlayerPrefs.HasKey(_stKey.ToString()) == false)
					{
						gameMapID = 1;
					}
				}
				
				if (gameMapID == 0)
				{
					for (int i = 0, _n = values.Length; i < _n; i++)
					{
							int key = i + _stKey;
							values[i] = PlayerPrefs.GetInt(key.ToString());
					}
				}
				else
				{
					// Each line needs at least two space-separated fields, and the second is the
					// int value. The last element after splitting on SimpleParser._lf is skipped,
					// and more than 7680 remaining lines would run past values.
					TextAsset txt = (TextAsset)wwwManager.Load("UIRes2", _initializePlantFile + "_" + gameMapID, wwwLoadType.TextAsset);
					string[] parse = txt.text.Split(SimpleParser._lf);
					for (int i = 0, _n = parse.Length-1; i < _n; i++)
					{
						string[] initBuf = parse[i].Split(new char[] { ' ' });
						values[i] = Convert.ToInt32(initBuf[1]);
					}
				}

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
				tPacket.to_ushort(ref usVer, data, ref offset);
				// Only a stored block is checked against _usVer; text assets are read without a
				// version check.
				if (gameMapID == 0 && _usVer != usVer)
				{
						res = false;
				}
				else
				{
						tPacket.to_uint(ref _uiCryptKey, data, ref offset);
						Crypt(data, _uiCryptKey, 6);

						ushort cnt = 0;
						ushort protoID = 0;
						bool left = false;
						float posx = 0.0f;
						float posy = 0.0f;
						float posz = 0.0f;

						tPacket.to_ushort(ref cnt, data, ref offset);
						// At most 5000 entries; a larger count rejects the block.
						if ((cnt < 0) || (cnt > 5000))
						{
								res = false;
						}
						else
						{
							for (int i = 0; i < cnt; i++)
							{
									// Object entries are read as z, flip flag, proto id, x, while
									// character entries below use a different order, so each loop
									// must keep its own order.
									tPacket.to_float(ref posz, data, ref offset);
									// A coordinate outside ±10000 stops parsing, and setting i to
									// cnt ends the loop.
									if ((posz < -10000.0f)||(posz > 10000.0f))
									{
											res = false;
											i = cnt;
									}
									else
									{
										tPacket.to_bool(ref left, data, ref offset);
										tPacket.to_ushort(ref protoID, data, ref offset);
										tPacket.to_float(ref posx, data, ref offset);
										if ((posx < -10000.0f)||(posx > 10000.0f))
										{
												res = false;
												i = cnt;
										}
										else
										{
											fieldObj obj = new fieldObj();
											obj._protoID = protoID;
											// y is always 0; only x and z come from the data.
											obj._pos = new Vector3(posx, posy, posz);
											obj._hFlip = left;
											scene._field._listFieldObj.Add(obj);
										}
									}
							}
							if (res == true)
							{
								// The four stat totals sit between the two lists.
								tPacket.to_int(ref stat._gold, data, ref offset);
								tPacket.to_int(ref stat._star, data, ref offset);
								tPacket.to_int(ref stat._exp, data, ref offset);
								tPacket.to_int(ref stat._level, data, ref offset);
								tPacket.to_ushort(ref cnt, data, ref offset);
								if ((cnt < 0) || (cnt > 5000))
								{
										res = false;
								}
								else
								{
										for (int i = 0; i < cnt; i++)
										{
												tPacket.to_bool(ref left, data, ref offset);
												tPacket.to_float(ref posx, data, ref offset);
												// Here a bad coordinate ends the loop with break.
												if ((posx < -10000.0f)||(posx > 10000.0f))
												{
													res = false;
													break;
												}
												tPacket.to_float(ref posz, data, ref offset);
												if ((posz < -10000.0f)||(posz > 10000.0f))
												{
													res = false;
													break;
												}
												tPacket.to_ushort(ref protoID, data, ref offset);
												fieldChar obj = new fieldChar();
												obj._protoID = protoID;
												obj._pos = new Vector3(posx, posy, posz);
												obj._left = left;
												scene._field._listFieldChar.Add(obj);
										}
								}
							}
						}
				}
				if (res == false)
				{
						Clear();
				}

				// _isOk ends true whether or not parsing succeeded.
				_isOk = true;
				return res;
		}
}
