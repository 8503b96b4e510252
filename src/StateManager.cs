/*
 * Serves one lazily created StateManager that wraps GameData, the store for saved tiles, player
 * state, score and level number. Most methods pass straight through to GameData. The first call to
 * Instance loads saved data from file. PrepareForNextLevel drops the tile layout, keeps the
 * player's stats and advances the level counter.
 */
using System;
using ZendaTro;

[System.Serializable]
public class StateManager
{
	[System.NonSerialized]
	private static StateManager instance;
	private GameData gameData;
	
	
	public StateManager()
	{
		gameData = new GameData();
		// Loading happens in the constructor, so it runs once, on the first Instance call.
		gameData.LoadFromFile();
	}
		
	public static StateManager Instance()
	{
		if (instance == null)
			instance = new StateManager();
	
		return instance;
	}
	
	public virtual void ResetGameData()
	{
		// Deletes the saved file and swaps in a fresh GameData without loading it, so in-memory
		// state starts empty.
		this.gameData.DeleteStateFile();
		this.gameData = new GameData();
	}		
	
	public virtual void StoreTileStates(GridManager grid)
	{
		this.gameData.StoreTileStates(grid);	
	}

	public virtual bool IsTileDataAvailable()
	{
		// Null and empty arrays both count as having no saved tiles.
		return this.TileStates() != null && this.TileStates().Length > 0;
	}
	
	public virtual TileState[] TileStates()
	{
		return this.gameData.TileStates();
	}
	
	public virtual void ClearTileStates()
	{
		this.gameData.ClearTileStates();
	}
	
	public virtual void StorePlayerState(PlayerStats stats)
	{
		this.gameData.StorePlayerState(stats);
	}
	
	public virtual void AssignPlayerStateToStats(PlayerStats stats)
	{
		this.gameData.AssignPlayerStateToStats(stats);
	}
	
	public virtual bool IsPlayerStateAvailable()
	{
		return this.gameData.PlayerState() != null;
	}
	
	public virtual PlayerState PlayerState()
	{
		return this.gameData.PlayerState();
	}
	
	public virtual void ClearPlayerState()
	{
		this.gameData.ClearPlayerState();
	}
	
	public virtual void ScoreSoldier()
	{
		this.gameData.ScoreSoldier();
	}
	
	public virtual void ScoreBomber()
	{
		this.gameData.ScoreBomber();
	}
	
	public virtual void ScoreSniper()
	{
		this.gameData.ScoreSniper();
	}
	
	public virtual void ScoreHeavy()
	{
		this.gameData.ScoreHeavy();
	}
	
	public virtual void ScoreSuperSoldier()
	{
		this.gameData.ScoreSuperSoldier();
	}
	
	public virtual void ScoreAllEnemiesCleared()
	{
		this.gameData.ScoreAllEnemiesCleared();
	}
	
	public virtual void ScoreStageCleared()
	{
		this.gameData.ScoreStageCleared();
	}
	
	public virtual void ScoreDataCubePicked()
	{
		this.gameData.ScoreDataCubePicked();
	}
	
	public virtual ScoreInfo ScoreInfo()
	{
		return this.gameData.ScoreInfo();
	}
	
	// Level number
	
	public virtual int CurrentLevelNumber() 
	{ 
		return this.gameData.GetCurrentLevelNumber(); 
	}
			
	public virtual void PrepareForNextLevel(PlayerStats stats)
	{
		// Tiles are cleared so the next level builds a new layout, while the player's stats are
		// stored to carry over.
		ClearTileStates();
		StorePlayerState(stats);
		this.gameData.IncrementCurrentLevelNumber();
	}
	
	public virtual void SaveToFile()
	{
		this.gameData.SaveToFile();
	}
}
