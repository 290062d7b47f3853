using UnityEngine;
using System;

/// <summary>
/// The ground of a plant map as a grid of square cells: each cell holds the ID (SimplePlaneObj._id)
/// of the object whose footprint covers it, 0 when free. Placing an object checks its footprint
/// against the grid (DecisionPos); the walkable cells for path finding are rebuilt from the grid by
/// UpdatePathFind.
/// </summary>
public class mapArray
{
	float	_unit;			// the side of a cell in world units (the placement snap)
	int		_halfCells;		// cells from the map's centre to an edge
	int		_cells;			// cells along a side
	int		_clearance;		// free cells a walker needs between itself and an object
	int[]	_map;			// object ID per cell, x-major: index = z * _cells + x
	bool[]	_walkable;		// cells a character can walk on

	public mapArray()
	{
	}

	/// <summary>
	/// A map that reaches size world units from the origin along x and z, made of cells of unit
	/// world units; walkers keep clearance cells away from objects.
	/// </summary>
	public void Init(int size, int clearance, float unit)
	{
		_unit = unit;
		_halfCells = (int)(size / unit + 0.5f);
		_cells = _halfCells * 2;
		_clearance = clearance;

		_map = new int[_cells * _cells];
		_walkable = new bool[_cells * _cells];
	}

	/// <summary>
	/// Frees every cell held by the object with this ID.
	/// </summary>
	public void Clear(int id)
	{
		for (int i = 0, max = _map.Length; i < max; i++)
		{
			if (_map[i] == id)
			{
				_map[i] = 0;
			}
		}
	}

	/// <summary>
	/// Marks the object's footprint at its current position with its ID. With clearPrev, the cells
	/// it held before (at its previous position) are freed first.
	/// </summary>
	public void SetData(SimplePlaneObj obj, bool clearPrev)
	{
		if (clearPrev)
		{
			Clear(obj._id);
		}

		int x0, z0, x1, z1;
		GetFootprint(obj, out x0, out z0, out x1, out z1);

		// Cells outside the map are left out.
		if (x0 < 0) x0 = 0;
		if (z0 < 0) z0 = 0;
		if (x1 > _cells) x1 = _cells;
		if (z1 > _cells) z1 = _cells;

		for (int z = z0; z < z1; z++)
		{
			for (int x = x0; x < x1; x++)
			{
				_map[z * _cells + x] = obj._id;
			}
		}
	}

	/// <summary>
	/// True when the object can stand where it is: its footprint lies inside the map and covers no
	/// cell that another object holds.
	/// </summary>
	public bool DecisionPos(SimplePlaneObj obj)
	{
		int x0, z0, x1, z1;
		GetFootprint(obj, out x0, out z0, out x1, out z1);

		if (x0 < 0 || z0 < 0 || x1 > _cells || z1 > _cells)
		{
			return false;
		}

		for (int z = z0; z < z1; z++)
		{
			for (int x = x0; x < x1; x++)
			{
				int id = _map[z * _cells + x];
				if (id != 0 && id != obj._id)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Rebuilds the walkable cells from the placed objects: a cell is walkable when no object holds
	/// a cell within _clearance of it.
	/// </summary>
	public void UpdatePathFind()
	{
		for (int i = 0, max = _walkable.Length; i < max; i++)
		{
			_walkable[i] = true;
		}

		for (int z = 0; z < _cells; z++)
		{
			for (int x = 0; x < _cells; x++)
			{
				if (_map[z * _cells + x] == 0)
				{
					continue;
				}

				int bx0 = Mathf.Max(x - _clearance, 0), bx1 = Mathf.Min(x + _clearance, _cells - 1);
				int bz0 = Mathf.Max(z - _clearance, 0), bz1 = Mathf.Min(z + _clearance, _cells - 1);
				for (int bz = bz0; bz <= bz1; bz++)
				{
					for (int bx = bx0; bx <= bx1; bx++)
					{
						_walkable[bz * _cells + bx] = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// The cells [x0, x1) x [z0, z1) under the object's footprint: _w by _h world units about its
	/// field position. Positions snap to the cell size, so the footprint is counted in whole cells
	/// from the cell at the position; objects set side by side at their widths then share no cell.
	/// </summary>
	void GetFootprint(SimplePlaneObj obj, out int x0, out int z0, out int x1, out int z1)
	{
		Vector3 pos = obj.GetPos();
		int w = Mathf.RoundToInt(obj._proto._w / _unit);
		int h = Mathf.RoundToInt(obj._proto._h / _unit);

		x0 = Mathf.RoundToInt(pos.x / _unit) - w / 2 + _halfCells;
		z0 = Mathf.RoundToInt(pos.z / _unit) - h / 2 + _halfCells;
		x1 = x0 + w;
		z1 = z0 + h;
	}
}
