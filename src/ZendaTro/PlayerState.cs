/*
 * Plain snapshot of player health, jump and mega-attack counters for XML saving.
 */
using UnityEngine;

namespace ZendaTro
{
	[System.Serializable]
	public class PlayerState
	{
		public int healthCurrent;
		public int healthMax;
		public int jumpCurrent;
		public int jumpMax;
		public int jumpRange;
		public int megaAttackCurrent;
		public int megaAttackMax;
		public int megaAttackRange;
	}
}
