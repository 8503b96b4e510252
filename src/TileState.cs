/*
 * Serializable snapshot of one cell: coordinates, occupant type, and rotation.
 */
using UnityEngine;

[System.Serializable]
public class TileState 
{
	public int r;
	public int q;
	public ObjectType objectType;
	public EnemyType enemyType;
	public Quaternion rotation;
}
