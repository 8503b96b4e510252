using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MoveAnimation : Anim
{
	public Cell cell;
	public float speed;
	bool started;
	float elapsed;
	Vector3 startPosition;
	
	public MoveAnimation (CellObject source, Cell cell, float speed)
	{
		this.source = source;
		this.cell = cell;
		this.speed = speed;
	}
	
	/// <summary>
	/// Glides the source to the cell at occupant height in 1 / speed seconds; returns true when done.
	/// </summary>
	public virtual bool Play (AnimationQueue queue)
	{
		if (source == null || !source.gameObject.activeSelf)
			return true;
		if (!started)
		{
			started = true;
			startPosition = source.transform.position;
			((SoundManager)Object.FindObjectOfType(typeof(SoundManager))).PlayMovement(startPosition);
		}
		elapsed += Time.deltaTime;
		Vector3 end = cell.transform.position;
		end.y = queue.cellOccupantYPos;
		source.transform.position = Vector3.Lerp(startPosition, end, elapsed * speed);
		if (elapsed * speed < 1)
			return false;
		if (source.type == ObjectType.Player)
			ReportLanding();
		return true;
	}
	
	/// <summary>
	/// Tells the manager when the player has landed on the Exit's or the DataCube's cell.
	/// </summary>
	void ReportLanding ()
	{
		GridManager grid = (GridManager)Object.FindObjectOfType(typeof(GridManager));
		string message = null;
		foreach (KeyValuePair<CellObject, Cell> entry in grid.ObjectCellDict())
		{
			if (entry.Value != cell)
				continue;
			if (entry.Key.type == ObjectType.Exit)
				message = "PlayerReachedExit";
			else if (entry.Key.type == ObjectType.DataCube)
				message = "PlayerReachedDataCube";
		}
		if (message != null)
			GameObject.FindGameObjectWithTag(Constants.MANAGER_TAG).SendMessage(message);
	}
}
