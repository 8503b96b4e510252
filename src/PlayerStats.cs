/*
 * Holds the player's health, attack, mega attack and jump components; health queries and damage
 * pass straight to Health.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerStats : MonoBehaviour
{
	public Health health;
	public PlayerAttack attack;
	public MegaAttack megaAttack;
	public Jump jump;

	public virtual int CurrentHealth()
	{
		return health.current;
	}

	public virtual int MaxHealth()
	{
		return health.max;
	}

	public virtual void DecreaseCurrentHealth(int decrement)
	{
		health.current = health.current - decrement;
	}
}
