/*
 * Scenes.Enemy adds these stats; CellUtil reads the attack values and AttackAnimation lowers
 * health.
 */
using UnityEngine;

[System.Serializable]
public class EnemyStats : MonoBehaviour
{
	public EnemyType type;
	public Health health;
	public Attack attack;
	public int attackRange;
	public int attackBlindness;
}
