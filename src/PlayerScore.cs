/*
 * Plain data for one player's result: name, level, score, win flag, mode name and total time.
 */
namespace LotuserLib
{
	public class PlayerScore
	{
		public string PlayerName { get; set; }
		public int Level { get; set; }
		public int Score { get; set; }
		public bool IsWon { get; set; }

		public string GameMode { get; set; }
		public long TotalTime { get; set; }

		public PlayerScore ()
		{
		}
	}
}
