/*
 * The cannon's reach plus its remaining and maximum charges.
 */
using UnityEngine;

[System.Serializable]
public class MegaAttack : Attack
{
	public int range;
	public int current;
	public int max;
}
