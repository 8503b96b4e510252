/*
 * Builds a hex grid of tile objects and keeps track of which object stands on which cell.
 * CreateGrid must run first: it fills cellArray, which every lookup reads. Storage is indexed
 * (row, column), while cells carry coordinates q = row and r = column - floor(row / 2).
 * CellAtPosition reverses that mapping. PositionLogically keeps objectCellDict and each cell's
 * occupant field in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GridManager : MonoBehaviour 
{
	public int rows;
	public int columns;
	public GameObject tilePrefab;
	public float tileXOffset = 0.9f;
	public float tileZOffset = 1.6f;
	private Cell[,] cellArray;
	private Dictionary<CellObject, Cell> objectCellDict = new Dictionary<CellObject, Cell>();
	public float cellOccupantYPos = 1;

	public virtual void CreateGrid()
	{
		// Replaces any earlier array, so calling this again loses track of tiles made before.
		cellArray = new Cell[rows, columns];
		float xPos = 0;
		float zPos = 0;
		for (int row = 0; row < rows; row++)
		{
			xPos = 0;
			// Odd rows shift right by half a tile so the rows interlock.
			if (row % 2 == 1)
				xPos += tileXOffset / 2;
			for (int column = 0; column < columns; column++)
			{
				Cell cell = Instantiate<GameObject>(tilePrefab).GetComponent<Cell>();
				// Example: row 3, column 2 gives r = 2 - 1 = 1, q = 3, so the tile is named "1_3".
				cell.r = (int)(column - Mathf.Floor(row / 2));
				cell.q = row;
				cell.gameObject.name = cell.r + "_" + cell.q;
				cellArray[row, column] = cell;
				zPos = row * tileZOffset;
				// For row 3, column 2: x = 0.45 + 2 * 0.9 = 2.25, z = 3 * 1.6 = 4.8.
				cell.transform.position = new Vector3(xPos, 0, zPos);
				xPos += tileXOffset;
			}
		}
	}

	public virtual int MinRForQ(int q)
	{
		// The r range for a row slides left by one every two rows: q = 3 gives -1, and with 5
		// columns MaxRForQ gives 3.
		return (int)(-Mathf.Floor(q / 2));
	}

	public virtual int MaxRForQ(int q)
	{
		return MinRForQ(q) + columns - 1;
	}

	public virtual int MinQ()
	{
		return 0;
	}

	public virtual int MaxQ()
	{
		return rows - 1;
	}

	public virtual Dictionary<CellObject, Cell> ObjectCellDict()
	{
		return objectCellDict;
	}

	public virtual void RemoveFromObjectCellDict(CellObject cellObject)
	{
		if (objectCellDict.ContainsKey(cellObject))
			objectCellDict.Remove(cellObject);
	}

	public virtual void PositionLogically(CellObject cellObject, Cell cell)
	{
		// Clears the object's previous cell before the mapping is overwritten, so no cell keeps a
		// stale occupant.
		if (objectCellDict.ContainsKey(cellObject))
			objectCellDict[cellObject].occupant = null;
		objectCellDict[cellObject] = cell;
		cell.occupant = cellObject;
	}

	public virtual Cell CellAtPosition(int r, int q)
	{
		Cell cell = null;
		int x = q;
		// Reverses the r mapping: r = 1, q = 3 gives y = 1 + 1 = 2, which is cellArray[3, 2].
		int y = (int)(r + Mathf.Floor(q / 2));
		// Coordinates outside the grid return null instead of indexing past the array.
		if (x >= 0 && x < rows && y >= 0 && y < columns)
			cell = CellAtIndex(x, y);
		return cell;
	}

	public virtual Cell CellAtIndex(int x, int y)
	{
		return cellArray[x, y];
	}

	public virtual void DeselectAllCells()
	{
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				Cell cell = CellAtIndex(row, column);
				// Skips slots whose tile prefab had no Cell component.
				if (cell != null)
					cell.Deselect();
			}
		}
	}

	public virtual void HighlightCellsForAttack(List<Cell> cells)
	{
		foreach (Cell cell in cells)
			cell.HighlightForAttack();
	}

	public virtual void HighlightCellsForMovement(List<Cell> cells)
	{
		foreach (Cell cell in cells)
			cell.HighlightForMovement();
	}

	public virtual void HighlightEnemyDueToPlayerSelection(Cell enemyCell)
	{
		enemyCell.HighlightEnemyDueToPlayerSelection();
	}

	public virtual Cell CenterCell()
	{
		return CellAtPosition(0, 0);
	}

	public virtual Cell LeftmostCell()
	{
		return CellAtPosition(0, 0);
	}

	public virtual Cell TopCell()
	{
		return CellAtPosition(0, 0);
	}

	public virtual Cell RightmostCell()
	{
		return CellAtPosition(0, 0);
	}

	public virtual Cell BottomCell()
	{
		return CellAtPosition(0, 0);
	}
}
