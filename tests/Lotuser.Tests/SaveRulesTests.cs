/*
 * Checks the three save files kept in isolated storage. Each test saves, changes memory, loads and
 * compares, then overwrites the file with WriteForeign and loads again. The base constructor
 * deletes the files and zeroes the state first, so every test starts with no saved data. A foreign
 * file makes the game and score loaders fall back to defaults or an empty list, while the coin
 * loader leaves the count in memory as it was.
 */
using System.IO;
using System.IO.IsolatedStorage;
using LotuserLib;
using Xunit;

namespace Lotuser.Tests
{
    /// <summary>
    /// The three save files: what goes in comes back, and a file with another marker is not read.
    /// </summary>
    public class SaveRulesTests : PhoneTest
    {
        public SaveRulesTests(PhoneFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Replaces a save file with two ints and two booleans that none of the loaders below
        /// accepts as its own data.
        /// </summary>
        static void WriteForeign(string file)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (BinaryWriter writer = new BinaryWriter(store.OpenFile(file, FileMode.Create)))
            {
                writer.Write(1234);
                writer.Write(77);
                writer.Write(false);
                writer.Write(false);
            }
        }

        [Fact]
        public void GameSaveKeepsScoreAndSoundUnlessTheMarkerDiffers()
        {
            SoundManager sound = SoundManager.GetInstance();
            // Score 120 and music off are saved, then memory is changed, so the values after
            // LoadGame can only come from the file.
            ScoreManager.GetInstance().AddScore(120);
            sound.IsMusicEnable = false;
            Game.SaveGame();
            ScoreManager.GetInstance().ResetScore();
            sound.IsMusicEnable = true;
            Game.LoadGame();
            Assert.Equal(120, ScoreManager.GetInstance().Score);
            Assert.False(sound.IsMusicEnable);
            Assert.True(sound.IsSfxEnable);

            WriteForeign("data");
            ScoreManager.GetInstance().ResetScore();
            // The foreign file turns music and sound back on and leaves the score at 0.
            Game.LoadGame();
            Assert.Equal(0, ScoreManager.GetInstance().Score);
            Assert.True(sound.IsMusicEnable && sound.IsSfxEnable);
        }

        [Fact]
        public void ScoreSaveKeepsEveryFieldUnlessTheMarkerDiffers()
        {
            // TotalTime is above the int range, so the long must survive the round trip intact.
            Game.PlayerScoreManager.Add(new PlayerScore { PlayerName = "Ann", Score = 40, GameMode = "Easy", IsWon = true, Level = 3, TotalTime = 5000000000L });
            ScoreManager.GetInstance().SaveScore();
            Game.PlayerScoreManager.Clear();
            ScoreManager.GetInstance().LoadScore();
            PlayerScore read = Assert.Single(Game.PlayerScoreManager);
            Assert.Equal(new object[] { "Ann", 40, "Easy", true, 3, 5000000000L },
                         new object[] { read.PlayerName, read.Score, read.GameMode, read.IsWon, read.Level, read.TotalTime });

            WriteForeign("scoredata");
            ScoreManager.GetInstance().LoadScore();
            // The foreign file empties the list instead of keeping the entry loaded before.
            Assert.Empty(Game.PlayerScoreManager);
        }

        [Fact]
        public void CoinSaveKeepsTheCountAndAMissingOrForeignFileLeavesIt()
        {
            CoinManager coins = CoinManager.GetInstance();
            // With no file present, LoadCoin leaves the count at 0.
            coins.LoadCoin();
            Assert.Equal(0, coins.Coin);
            coins.AddCoin(7);
            coins.SaveCoin();
            // SetRemoveCoinAnim takes the 5 at once, 7 to 2, without saving, so the load that
            // follows brings back the saved 7.
            coins.SetRemoveCoinAnim(5);
            Assert.Equal(2, coins.Coin);
            coins.LoadCoin();
            Assert.Equal(7, coins.Coin);

            WriteForeign("coindata");
            // The foreign file leaves the 7 in memory untouched.
            coins.LoadCoin();
            Assert.Equal(7, coins.Coin);
        }
    }
}
