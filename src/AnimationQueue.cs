using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationQueue : MonoBehaviour
{
	public float cellOccupantYPos = 1;
	Queue<Anim> queue = new Queue<Anim>();
	
	public virtual void AddAnimation (Anim anim)
	{
		queue.Enqueue(anim);
	}
	
	/// <summary>
	/// Plays the head of the queue for this frame; once the queue is empty, target gets
	/// AnimationComplete.
	/// </summary>
	public virtual void AnimateWithDelegate (GameObject target)
	{
		if (queue.Count == 0)
		{
			target.SendMessage("AnimationComplete");
			return;
		}
		Anim anim = queue.Peek();
		bool done;
		if (anim is MoveAnimation)
			done = ((MoveAnimation)anim).Play(this);
		else
			done = ((AttackAnimation)anim).Play(this);
		if (done)
			queue.Dequeue();
	}
}
