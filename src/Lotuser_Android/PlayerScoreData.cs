namespace Lotuser_Android
{
    /// <summary>
    /// One row of the score page. TotalTimeData holds the play time in milliseconds, TotalTime the text
    /// shown for it.
    /// </summary>
    public class PlayerScoreData
    {
        public string PlayerName { get; set; }
        public int Score { get; set; }
        public int Level { get; set; }
        public bool IsWon { get; set; }
        public string GameMode { get; set; }
        public long TotalTimeData { get; set; }
        public string TotalTime { get; set; }
    }
}
