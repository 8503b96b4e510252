/*
 * Abstract base naming the methods a scene manager provides. Several of them are reached by name
 * through SendMessage: AnimationComplete from AnimationQueue, PlayerDied and SomeEnemyKilled from
 * AttackAnimation, and PlayerReachedExit from MoveAnimation. Renaming one stops those calls
 * without a compile error. PlayerDied and AllEnemiesDestroyed return IEnumerator.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// What a scene's game manager does; TutorialManager is one.
/// </summary>
[System.Serializable]
public abstract class Manager : MonoBehaviour
{
	public abstract void Awake();
	public abstract void Start();
	public abstract void Update();
	public abstract void LateUpdate();
	public abstract void AlertDismissed(int tag);
	public abstract bool CanPlayerPerformAnyAction();
	public abstract void AnimationComplete();
	public abstract bool CanPlayerJump();
	public abstract void PrepareJumpMode();
	public abstract void PrepareNormalMode();
	public abstract void PrepareMegaAttackMode();
	public abstract void ProcessInput();
	public abstract void SomeEnemyKilled(EnemyType enemyType);
	public abstract void PauseGame();
	public abstract void ShowAlert(string text, string dismissText, int alertTag);
	public abstract void ShowAlert(string text, string dismissText);
	public abstract void ResumeGame();
	public abstract void PlayerReachedExit();
	public abstract IEnumerator AllEnemiesDestroyed();
	public abstract IEnumerator PlayerDied();
	public abstract void ExitTutorial();
	public abstract void Main();
}
