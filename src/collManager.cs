using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hit volumes of the stage: an attack starts one per trigger (coll), the fixed-rate step
/// (beforeMoveManager) runs them, and each leaves when its time is over or when its attack stops
/// (Delete with the attack's run id).
/// </summary>
public class collManager
{
	public static List<coll> _coll = new List<coll>();
	static List<coll> _step = new List<coll>();

	/// <summary>
	/// Starts a volume of att's trigger tPos for its current run, moved by addPos.
	/// </summary>
	public static coll coll( attAction att, int tPos, Vector3 addPos )
	{
		coll c = new coll( att, tPos, att._curAttID, addPos );
		_coll.Add( c );
		return c;
	}

	public static void Start()
	{
		_coll.Clear();
	}

	public static void Update( bool fixedUpdate )
	{
		// A hit can stop attacks, and so delete volumes, in the middle of the step: the step runs
		// over a copy of the list and passes over the volumes that have ended meanwhile.
		_step.Clear();
		_step.AddRange( _coll );
		for( int i = 0, cnt = _step.Count; i < cnt; i++ )
		{
			coll c = _step[i];
			if( c._isEnd )
				continue;
			if( !c.Update( fixedUpdate ) )
			{
				c.End();
				_coll.Remove( c );
			}
		}
		_step.Clear();
	}

	public static void Delete( int id )
	{
		for( int i = _coll.Count - 1; i >= 0; i-- )
		{
			coll c = _coll[i];
			if( c._attID == id )
			{
				c.End();
				_coll.RemoveAt( i );
			}
		}
	}
}
