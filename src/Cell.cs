/*
 * A single board tile. It holds axial coordinates, the piece standing on it, and a model child
 * whose Renderer colour every highlight method sets. Host.Screen tells the movement, attack and
 * selected-enemy highlights apart by comparing that colour with these fields, so two fields given
 * the same colour would print the same mark.
 */
using UnityEngine;

[System.Serializable]
public class Cell : MonoBehaviour
{
	/// <summary>
	/// Axial coordinates, set by GridManager.CreateGrid.
	/// </summary>
	public int r;
	public int q;
	public CellObject occupant;
	/// <summary>
	/// Child object whose Renderer shows the tile.
	/// </summary>
	public GameObject model;
	public Color normalColor = new Color(1f, 1f, 1f);
	public Color movementColor = new Color(0f, 1f, 0f);
	public Color attackColor = new Color(1f, 0f, 0f);
	public Color playerColor = new Color(0f, 0f, 1f);
	public Color enemyColor = new Color(1f, 0.5f, 0f);
	public Color selectedEnemyColor = new Color(1f, 1f, 0f);

	public virtual void Deselect()
	{
		SetColor(normalColor);
	}

	public virtual void HighlightForMovement()
	{
		SetColor(movementColor);
	}

	public virtual void HighlightForAttack()
	{
		SetColor(attackColor);
	}

	public virtual void HighlightForPlayer()
	{
		SetColor(playerColor);
	}

	public virtual void HighlightForEnemy()
	{
		SetColor(enemyColor);
	}

	public virtual void HighlightEnemyDueToPlayerSelection()
	{
		SetColor(selectedEnemyColor);
	}

	/// <summary>
	/// The colour is written on the model's material; no other state records the highlight.
	/// </summary>
	void SetColor(Color color)
	{
		model.GetComponent<Renderer>().material.color = color;
	}
}
