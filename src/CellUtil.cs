using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CellUtil
{
	private GridManager grid;

	/// <summary>
	/// Axial steps to the six neighbours, as (r, q) pairs.
	/// </summary>
	private static readonly int[] directionR = { 1, -1, 0, 0, 1, -1 };
	private static readonly int[] directionQ = { 0, 0, 1, -1, -1, 1 };

	public virtual void Initialize()
	{
		grid = (GridManager)Object.FindObjectOfType(typeof(GridManager));
	}

	/// <summary>
	/// Hex distance of an axial offset.
	/// </summary>
	int Distance(int dr, int dq)
	{
		return (Mathf.Abs(dr) + Mathf.Abs(dq) + Mathf.Abs(dr + dq)) / 2;
	}

	public virtual int DistanceBetween(Cell a, Cell b)
	{
		return Distance(a.r - b.r, a.q - b.q);
	}

	/// <summary>
	/// The grid's cells farther than blindness and no farther than radius from (r, q), whatever
	/// stands on them.
	/// </summary>
	public virtual List<Cell> NeighbourCells(int r, int q, int radius, int blindness)
	{
		List<Cell> cells = new List<Cell>();
		for (int dq = -radius; dq <= radius; dq++)
		{
			for (int dr = -radius; dr <= radius; dr++)
			{
				int distance = Distance(dr, dq);
				if (distance <= blindness || distance > radius)
					continue;
				Cell cell = grid.CellAtPosition(r + dr, q + dq);
				if (cell != null)
					cells.Add(cell);
			}
		}
		return cells;
	}

	public virtual List<Cell> AllEmptyCells()
	{
		List<Cell> cells = new List<Cell>();
		for (int row = 0; row < grid.rows; row++)
		{
			for (int column = 0; column < grid.columns; column++)
			{
				Cell cell = grid.CellAtIndex(row, column);
				if (cell.occupant == null)
					cells.Add(cell);
			}
		}
		return cells;
	}

	/// <summary>
	/// Empty cells, and for the player also cells holding the Exit or the DataCube.
	/// </summary>
	bool CanEnter(CellObject cellObject, Cell cell)
	{
		if (cell.occupant == null)
			return true;
		return cellObject.type == ObjectType.Player
			&& (cell.occupant.type == ObjectType.Exit || cell.occupant.type == ObjectType.DataCube);
	}

	List<Cell> EnterableCells(CellObject cellObject, List<Cell> cells)
	{
		List<Cell> enterable = new List<Cell>();
		foreach (Cell cell in cells)
		{
			if (CanEnter(cellObject, cell))
				enterable.Add(cell);
		}
		return enterable;
	}

	public virtual List<Cell> MovementCellsForObject(CellObject cellObject)
	{
		Cell cell = grid.ObjectCellDict()[cellObject];
		return EnterableCells(cellObject, NeighbourCells(cell.r, cell.q, 1, 0));
	}

	public virtual List<Cell> JumpCellsForPlayer(CellObject player)
	{
		Cell cell = grid.ObjectCellDict()[player];
		Jump jump = player.playerStats.jump;
		return EnterableCells(player, NeighbourCells(cell.r, cell.q, jump.range, jump.blindness));
	}

	public virtual List<Cell> MegaAttackCellsForPlayer(CellObject player)
	{
		Cell cell = grid.ObjectCellDict()[player];
		return NeighbourCells(cell.r, cell.q, player.playerStats.megaAttack.range, 0);
	}

	/// <summary>
	/// Area attacks reach every cell in the ring from blindness to range. Line attacks go out along
	/// the six directions and stop at the grid's edge or before the first obstacle.
	/// </summary>
	public virtual List<Cell> AttackCellsForObject(CellObject cellObject)
	{
		AttackType type;
		int range;
		int blindness;
		if (cellObject.type == ObjectType.Player)
		{
			PlayerAttack attack = cellObject.playerStats.attack;
			type = attack.type;
			range = attack.range;
			blindness = attack.blindness;
		}
		else
		{
			EnemyStats stats = cellObject.GetComponent<EnemyStats>();
			type = stats.attack.type;
			range = stats.attackRange;
			blindness = stats.attackBlindness;
		}

		Cell origin = grid.ObjectCellDict()[cellObject];
		if (type == AttackType.Area)
			return NeighbourCells(origin.r, origin.q, range, blindness);

		List<Cell> cells = new List<Cell>();
		for (int direction = 0; direction < 6; direction++)
		{
			for (int step = 1; step <= range; step++)
			{
				Cell cell = grid.CellAtPosition(origin.r + directionR[direction] * step, origin.q + directionQ[direction] * step);
				if (cell == null)
					break;
				if (cell.occupant != null && cell.occupant.type == ObjectType.Obstacle)
					break;
				if (step > blindness)
					cells.Add(cell);
			}
		}
		return cells;
	}

	public virtual Cell CellNearestTo(Cell target, List<Cell> cells)
	{
		Cell nearest = null;
		foreach (Cell cell in cells)
		{
			if (nearest == null || DistanceBetween(target, cell) < DistanceBetween(target, nearest))
				nearest = cell;
		}
		return nearest;
	}

	public virtual Cell CellFarthestFrom(Cell target, List<Cell> cells)
	{
		Cell farthest = null;
		foreach (Cell cell in cells)
		{
			if (farthest == null || DistanceBetween(target, cell) > DistanceBetween(target, farthest))
				farthest = cell;
		}
		return farthest;
	}
}
