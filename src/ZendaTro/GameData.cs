/*
 * Holds one game's state in memory, namely board tiles, player stats, score counters and level
 * number, and persists it as XML. Gameplay code fills the sections through StoreTileStates,
 * StorePlayerState, the Score methods and IncrementCurrentLevelNumber. SaveToFile then writes
 * every public field with XmlSerializer. LoadFromFile reads them back into this same instance, and
 * AssignPlayerStateToStats pushes the player section back onto live stats. The Clear methods null
 * a single section, and DeleteStateFile removes the file without touching memory.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZendaTro
{
	/// <summary>
	/// The game in memory; its public fields are what SaveToFile writes.
	/// </summary>
	[System.Serializable]
	public class GameData
	{
		public TileState[] tileStates;
		public PlayerState playerState;
		public ScoreInfo scoreInfo = new ScoreInfo();
		public int currentLevelNumber = 1;
		
		/// <summary>
		/// Load, save and delete all use this one path under Application.persistentDataPath, which
		/// persists between app runs.
		/// </summary>
		string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "gamedata.xml");
		}
		
		/// <summary>
		/// Without a file this stays a new game.
		/// </summary>
		public virtual void LoadFromFile()
		{
			if (!File.Exists(FilePath()))
				return;
			// Deserialize throws InvalidOperationException on a malformed file before any field is
			// assigned, so a failed load leaves this instance unchanged.
			GameData data;
			using (FileStream stream = File.OpenRead(FilePath()))
				data = (GameData)new XmlSerializer(typeof(GameData)).Deserialize(stream);
			// Values are copied onto this instance instead of replacing it, so references to it
			// stay valid; elements missing from the file keep the new instance's initial values,
			// such as level 1 and zero counts.
			tileStates = data.tileStates;
			playerState = data.playerState;
			scoreInfo = data.scoreInfo;
			currentLevelNumber = data.currentLevelNumber;
		}
		
		public virtual void SaveToFile()
		{
			// File.Create overwrites any earlier save.
			using (FileStream stream = File.Create(FilePath()))
				new XmlSerializer(typeof(GameData)).Serialize(stream, this);
		}
		
		public virtual void DeleteStateFile()
		{
			// File.Delete does nothing when the file is absent; memory keeps its state, so a later
			// SaveToFile writes it back.
			File.Delete(FilePath());
		}
		
		public virtual void StoreTileStates(GridManager grid)
		{
			List<TileState> states = new List<TileState>();
			// Builds a fresh array on every call, one entry per object in the grid's
			// object-to-cell map, in that map's enumeration order.
			foreach (KeyValuePair<CellObject, Cell> entry in grid.ObjectCellDict())
			{
				TileState state = new TileState();
				state.objectType = entry.Key.type;
				// Only enemies get an enemyType; other entries keep that field's default.
				if (entry.Key.type == ObjectType.Enemy)
					state.enemyType = entry.Key.GetComponent<EnemyStats>().type;
				state.r = entry.Value.r;
				state.q = entry.Value.q;
				state.rotation = entry.Key.transform.rotation;
				states.Add(state);
			}
			tileStates = states.ToArray();
		}
		
		public virtual TileState[] TileStates()
		{
			return tileStates;
		}
		
		public virtual void ClearTileStates()
		{
			tileStates = null;
		}
		
		public virtual void StorePlayerState(PlayerStats stats)
		{
			// A new PlayerState each time, so an instance returned earlier by PlayerState() keeps
			// its old values.
			playerState = new PlayerState();
			playerState.healthCurrent = stats.health.current;
			playerState.healthMax = stats.health.max;
			playerState.jumpCurrent = stats.jump.current;
			playerState.jumpMax = stats.jump.max;
			playerState.jumpRange = stats.jump.range;
			playerState.megaAttackCurrent = stats.megaAttack.current;
			playerState.megaAttackMax = stats.megaAttack.max;
			playerState.megaAttackRange = stats.megaAttack.range;
		}
		
		public virtual void AssignPlayerStateToStats(PlayerStats stats)
		{
			// playerState must be set by StorePlayerState or a load, or this throws
			// NullReferenceException.
			stats.health.current = playerState.healthCurrent;
			stats.health.max = playerState.healthMax;
			stats.jump.current = playerState.jumpCurrent;
			stats.jump.max = playerState.jumpMax;
			stats.jump.range = playerState.jumpRange;
			stats.megaAttack.current = playerState.megaAttackCurrent;
			stats.megaAttack.max = playerState.megaAttackMax;
			stats.megaAttack.range = playerState.megaAttackRange;
		}
		
		public virtual PlayerState PlayerState()
		{
			return playerState;
		}
		
		public virtual void ClearPlayerState()
		{
			playerState = null;
		}
		
		public virtual void ScoreSoldier()
		{
			scoreInfo.soldierCount++;
		}
		
		public virtual void ScoreBomber()
		{
			scoreInfo.bomberCount++;
		}
		
		public virtual void ScoreSniper()
		{
			scoreInfo.sniperCount++;
		}
		
		public virtual void ScoreHeavy()
		{
			scoreInfo.heavyCount++;
		}
		
		public virtual void ScoreSuperSoldier()
		{
			scoreInfo.superSoldierCount++;
		}
		
		public virtual void ScoreAllEnemiesCleared()
		{
			scoreInfo.allEnemiesClearCount++;
		}
		
		public virtual void ScoreStageCleared()
		{
			scoreInfo.stageClearCount++;
		}
		
		public virtual void ScoreDataCubePicked()
		{
			scoreInfo.dataCubeCount++;
		}
		
		public virtual ScoreInfo ScoreInfo()
		{
			return scoreInfo;
		}
		
		public virtual int GetCurrentLevelNumber()
		{
			return currentLevelNumber;
		}
		
		public virtual void IncrementCurrentLevelNumber()
		{
			// Starts at 1 on a new game.
			currentLevelNumber++;
		}
	}
}
