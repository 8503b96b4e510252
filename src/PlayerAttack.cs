/*
 * Range and blindness feed the ring test in CellUtil.NeighbourCells.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAttack : Attack
{
	public int range;
	public int blindness;
}
