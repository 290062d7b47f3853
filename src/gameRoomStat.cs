/*
 * Parses a room listing from two caret-separated strings into public fields.
 */
using System;
using UnityEngine;

public class gameRoomStat
{
	public gameRoomStat(string nameId, string param)
	{
		this.Set(nameId, param);
	}

	public void Set(string nameId, string param)
	{
		this._nameId = nameId;
		int num = 0;
		int i = 0;
		int length = nameId.Length;
		// Keeps the last caret, so 'A^B^7' gives name 'A^B' and id 7. With no caret, num stays 0,
		// the name is empty and the id is parsed from the key minus its first character.
		while (i < length)
		{
			if (nameId[i] == '^')
			{
				num = i;
			}
			i++;
		}
		this._name = nameId.Remove(num);
		this._id = Convert.ToInt32(nameId.Remove(0, num + 1));
		// For '3^8^w^p^2' this gives 3 actors, 8 max users, password required, playing and zone 2.
		// Any other flag letters give false.
		string[] array = param.Split(new char[]
		{
			'^'
		});
		this._actorCount = Convert.ToInt32(array[0]);
		this._maxUser = Convert.ToInt32(array[1]);
		this._reqPassword = ((!(array[2] == "w")) ? false : true);
		this._isPlaying = ((!(array[3] == "p")) ? false : true);
		this._zoneId = Convert.ToInt32(array[4]);
		if (this._name == "hidden")
		{
			this._name = "매칭게임";
		}
	}

	public string _nameId;

	public string _name;

	public int _id;

	public int _actorCount;

	public int _maxUser;

	public bool _reqPassword;

	public bool _isPlaying;

	public int _zoneId;
}
