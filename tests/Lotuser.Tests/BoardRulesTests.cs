using System.Collections.Generic;
using System.Linq;
using LotuserLib;
using Microsoft.Xna.Framework;
using Phone;
using Xunit;

namespace Lotuser.Tests
{
    /// <summary>
    /// The board's rules, on the game's own board while no game runs: which pairs join, how each level
    /// closes the board up, and what a cleared board brings.
    /// </summary>
    public class BoardRulesTests : PhoneTest
    {
        public BoardRulesTests(PhoneFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Lines are the board's five lines from the top, ten cells each: A the pair, B another face,
        /// # another tile, . an empty cell.
        /// </summary>
        [Theory]
        [InlineData(true, "##########", "##########", "#A...A####", "##########", "##########")]
        [InlineData(false, "##########", "##########", "#A.#.A####", "##########", "##########")]
        [InlineData(true, "##########", "###A######", "###.######", "###A######", "##########")]
        [InlineData(true, "##########", "#A...#####", "####.#####", "####A#####", "##########")]
        [InlineData(true, "##########", "#A..######", "###.######", "###...A###", "##########")]
        [InlineData(true, "#.####.###", "#A####A###", "##########", "##########", "##########")]
        [InlineData(true, "##########", "##########", "##########", "##########", "#A####A###")]
        [InlineData(true, "##########", "A#########", "##########", "A#########", "##########")]
        [InlineData(true, "##########", "#########A", "##########", "#########A", "##########")]
        [InlineData(false, "##########", "#A########", "##########", "######A###", "##########")]
        [InlineData(false, "##########", "##########", "#A....B###", "##########", "##########")]
        public void PairsJoinByAtMostThreeLinesRoundTheEdgesToo(bool joined, params string[] lines)
        {
            Board.InitMatrix();
            int[,] matrix = Field<int[,]>(Board, "_matrixBoard");
            List<CTile> ends = new List<CTile>();
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    char cell = lines[y][x];
                    matrix[x, y] = cell == '.' ? 0 : 1;
                    if (cell == 'A' || cell == 'B')
                    {
                        ends.Add(new CTile { m_nId = cell == 'A' ? 0 : 1, m_nRow = x, m_nCol = y, isActived = true });
                    }
                }
            }
            Assert.Equal(joined, (bool)Call(Board, "CheckPath", ends[0], ends[1]));
            Assert.Equal(joined, (bool)Call(Board, "CheckPath", ends[1], ends[0]));
        }

        /// <summary>
        /// Each level closes up in its own way and shares it with one other level. The line read back is
        /// column X (five cells from the top) or line Y (ten cells from the left).
        /// </summary>
        [Theory]
        [InlineData(1, 10, 3, 1, 3, 3, "x3", "15 . 17 . 19")]
        [InlineData(2, 8, 3, 1, 3, 3, "x3", "15 17 19 . .")]
        [InlineData(3, 13, 3, 1, 3, 3, "x3", ". . 15 17 19")]
        [InlineData(4, 11, 2, 1, 6, 1, "y1", "1 6 16 21 26 36 41 46 . .")]
        [InlineData(5, 9, 2, 1, 6, 1, "y1", ". . 1 6 16 21 26 36 41 46")]
        [InlineData(6, 14, 3, 0, 3, 1, "x3", ". . 17 18 19")]
        [InlineData(6, 14, 3, 1, 3, 4, "x3", "15 . . 17 18")]
        [InlineData(7, 12, 3, 2, 4, 2, "y2", "2 7 12 . . 27 32 37 42 47")]
        [InlineData(7, 12, 1, 2, 8, 2, "y2", "2 12 17 22 . . 27 32 37 47")]
        public void EachLevelPairClosesTheBoardUpItsWay(int level, int twin, int x1, int y1, int x2, int y2, string line, string expected)
        {
            foreach (int each in new[] { level, twin })
            {
                Board.InitMatrix();
                int[,] matrix = Field<int[,]>(Board, "_matrixBoard");
                List<CTile> tiles = Tiles;
                tiles.Clear();
                for (int x = 0; x < 10; x++)
                {
                    for (int y = 0; y < 5; y++)
                    {
                        tiles.Add(new CTile { m_nId = x * 5 + y, m_nRow = x, m_nCol = y, isActived = true });
                        matrix[x, y] = 1;
                    }
                }
                Game.Level = each;
                Call(Board, "ProcessEatenWithLevel", tiles[x1 * 5 + y1], tiles[x2 * 5 + y2]);

                IEnumerable<int> cells = line[0] == 'x'
                    ? Enumerable.Range(0, 5).Select(y => (line[1] - '0') * 5 + y)
                    : Enumerable.Range(0, 10).Select(x => x * 5 + (line[1] - '0'));
                Assert.Equal(expected, string.Join(" ", cells.Select(i => tiles[i].isActived ? tiles[i].m_nId.ToString() : ".")));
                Assert.All(cells, i => Assert.Equal(tiles[i].isActived ? 1 : 0, matrix[i / 5, i % 5]));
            }
            Game.Level = 1;
        }

        /// <summary>
        /// On the game's thread, with any count still running finished and the score at 0.
        /// </summary>
        static ScoreManager SettledScore()
        {
            ScoreManager score = ScoreManager.GetInstance();
            score.Update(3000);
            score.ResetScore();
            return score;
        }

        /// <summary>
        /// The bonus for a cleared board goes by the total time played against the level number, and
        /// counts up to the bonus and no further.
        /// </summary>
        [Theory]
        [InlineData(3, 180000, 1100, 3000)]
        [InlineData(3, 270000, 700, 2500)]
        [InlineData(3, 540000, 500, 2000)]
        [InlineData(3, 540001, 100, 1000)]
        public void ClearedBoardBonusGoesByTimePlayed(int level, long timePlayed, int bonus, int countMs)
        {
            Board.InitMatrix();
            Game.Level = level;
            Game.TotalTimePlayed = timePlayed;
            int[] seen = new int[2];
            PhoneHost.OnGameThread(() =>
            {
                ScoreManager score = SettledScore();
                Call(Board, "ProcessWin");
                score.Update(countMs - 16);
                seen[0] = score.Score;
                score.Update(32);
                seen[1] = score.Score;
            });
            Assert.InRange(seen[0], 1, bonus - 1);
            Assert.Equal(bonus, seen[1]);
            Assert.Equal(BoardManager.StatusWin.WIN_LVL, Field<BoardManager.StatusWin>(Board, "_isWin"));
            Game.Level = 1;
        }

        /// <summary>
        /// The last pair's +10 lands while the bonus still counts: the level ends with both in full.
        /// </summary>
        [Fact]
        public void PointsThatLandDuringACountAreAllAdded()
        {
            int end = 0;
            PhoneHost.OnGameThread(() =>
            {
                ScoreManager score = SettledScore();
                score.AddToScore(1100, 3);
                score.SetAnimationAddScore(new Vector2(400, 240), 10);
                for (int ms = 0; ms < 4000; ms += 16)
                {
                    score.Update(16);
                }
                end = score.Score;
            });
            Assert.Equal(1110, end);
        }

        [Fact]
        public void TouchOnTheBoardsBottomEdgeOrInItsLeftMarginSelectsNoTile()
        {
            StartGame();
            Do("touch 100 385");
            Assert.DoesNotContain(Tiles, t => t.isPressed);

            // On a wide screen the board stands centred, 200 px in; a press on a tile ends in the margin.
            System.Exception error = null;
            PhoneHost.OnGameThread(() => error = Record.Exception(() =>
            {
                Board.Start_X = 200;
                Board.OnPressed(238, 38);
                Board.OnReleased(10, 38);
            }));
            Assert.Null(error);
        }

        [Fact]
        public void LevelFourteenHasShorterTimeAndClearingItWinsAll()
        {
            PhoneHost.OnUiThread(() => Game.Level = 14);
            StartGame();
            Assert.Equal(150000, TimeManager.TotalTime);
            while (ActiveTiles() > 0)
            {
                MatchPair();
            }
            Assert.Equal(BoardManager.StatusWin.WIN_ALL, Field<BoardManager.StatusWin>(Board, "_isWin"));
            WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.MAIN_MENU && !LoadingScreenUp, 20);
            Assert.True(Game.TempPlayerScore.IsWon);
            Assert.Equal(14, Game.TempPlayerScore.Level);
            Assert.Contains("Do you want to add your score?", Do("show"));
        }
    }
}
