/*
 * Counts scored events and converts each count to points at a fixed rate per event; TotalScore
 * sums all eight products.
 */
using UnityEngine;

namespace ZendaTro
{
	[System.Serializable]
	public class ScoreInfo
	{
		public int soldierCount;
		public int bomberCount;
		public int sniperCount;
		public int heavyCount;
		public int superSoldierCount;
		public int dataCubeCount;
		public int stageClearCount;
		public int allEnemiesClearCount;
		
		public virtual int SoldierScore()
		{
			return soldierCount * 100;
		}
		
		public virtual int BomberScore()
		{
			return bomberCount * 150;
		}
		
		public virtual int SniperScore()
		{
			return sniperCount * 200;
		}
		
		public virtual int HeavyScore()
		{
			return heavyCount * 300;
		}
		
		public virtual int SuperSoldierScore()
		{
			return superSoldierCount * 500;
		}
		
		public virtual int DataCubeScore()
		{
			return dataCubeCount * 5000;
		}
		
		public virtual int StageClearScore()
		{
			return stageClearCount * 500;
		}
		
		public virtual int AllEnemiesClearScore()
		{
			return allEnemiesClearCount * 200;
		}
		
		/// <summary>
		/// Example: 3 soldiers, 1 data cube and 2 stage clears give 300 + 5000 + 1000 = 6300.
		/// </summary>
		public virtual int TotalScore()
		{
			return SoldierScore() + BomberScore() + SniperScore() + HeavyScore() + SuperSoldierScore()
				+ DataCubeScore() + StageClearScore() + AllEnemiesClearScore();
		}
	}
}
