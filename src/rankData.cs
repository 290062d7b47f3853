/*
 * Holds one ranking entry for a character as public fields with no logic, so callers fill and read
 * it directly.
 */
using UnityEngine;
public class rankData
{
	public long _charID;
	public long _memberID;
	public string _charName;
	public byte _class;
	public byte _level;
	public int _point;
	public int _value;
	public string _country;
	/// <summary>
	/// The _s_ fields are four shorts followed by seven floats.
	/// </summary>
	public short _s_physical;
	public short _s_mental;
	public short _s_attPoint;
	public short _s_dex;
	public float _s_movespeed;
	public float _s_attspeed;
	public float _s_critical;
	public float _s_accuracy;
	public float _s_freeze;
	public float _s_infection;
	public float _s_luck;
	/// <summary>
	/// Eight numbered _avatar_pid_ fields, one per slot from 1 to 8.
	/// </summary>
	public short _avatar_pid_1;
	public short _avatar_pid_2;
	public short _avatar_pid_3;
	public short _avatar_pid_4;
	public short _avatar_pid_5;
	public short _avatar_pid_6;
	public short _avatar_pid_7;
	public short _avatar_pid_8;
	public short _satellite1;
	public int _type;
	public int _curRank;
}
