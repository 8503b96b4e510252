using UnityEngine;

[System.Serializable]
public class AttackAnimation : Anim
{
	public CellObject target;
	public AttackStyle style;
	
	public AttackAnimation (CellObject source, CellObject target, AttackStyle style)
	{
		this.source = source;
		this.target = target;
		this.style = style;
	}
	
	/// <summary>
	/// Fires at the target and takes 1 from its health; at 0 or less it is destroyed and the manager
	/// told. Done in one frame.
	/// </summary>
	public virtual bool Play (AnimationQueue queue)
	{
		if (source == null || !source.gameObject.activeSelf || target == null || !target.gameObject.activeSelf)
			return true;
		SoundManager sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
		if (style == AttackStyle.LaserBeam)
			sound.PlayLaser(source.transform.position);
		else
			sound.PlayPlasma(source.transform.position);
		
		EnemyStats enemyStats = target.GetComponent<EnemyStats>();
		int health;
		if (target.type == ObjectType.Player)
		{
			target.playerStats.DecreaseCurrentHealth(1);
			health = target.playerStats.CurrentHealth();
		}
		else
		{
			enemyStats.health.current--;
			health = enemyStats.health.current;
		}
		sound.PlayHit(target.transform.position);
		if (health > 0)
			return true;
		
		sound.PlayExplosion(target.transform.position);
		GridManager grid = (GridManager)Object.FindObjectOfType(typeof(GridManager));
		grid.ObjectCellDict()[target].occupant = null;
		grid.RemoveFromObjectCellDict(target);
		// Gone at once, so the managers see neither it nor its cell for the rest of the frame.
		target.gameObject.SetActive(false);
		Object.DestroyImmediate(target.gameObject);
		GameObject manager = GameObject.FindGameObjectWithTag(Constants.MANAGER_TAG);
		if (target.type == ObjectType.Player)
			manager.SendMessage("PlayerDied");
		else
			manager.SendMessage("SomeEnemyKilled", enemyStats.type);
		return true;
	}
}
