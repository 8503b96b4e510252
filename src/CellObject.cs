using UnityEngine;

[System.Serializable]
public class CellObject : MonoBehaviour
{
	public ObjectType type;
	/// <summary>
	/// Set on the player only.
	/// </summary>
	public PlayerStats playerStats;

	/// <summary>
	/// The style of this object's own attack: the player's attack or the enemy's.
	/// </summary>
	public virtual AttackStyle AttackStyle()
	{
		if (type == ObjectType.Player)
			return playerStats.attack.style;
		return GetComponent<EnemyStats>().attack.style;
	}

	public virtual AttackStyle PlayerMegaAttackStyle()
	{
		return playerStats.megaAttack.style;
	}
}
