/*
 * Adds nothing to AttackAnimation, so AnimationQueue plays it exactly like a normal attack.
 */
using UnityEngine;

[System.Serializable]
public class MegaAttackAnimation : AttackAnimation
{
	public MegaAttackAnimation (CellObject source, CellObject target, AttackStyle style) : base(source, target, style)
	{
	}
}
