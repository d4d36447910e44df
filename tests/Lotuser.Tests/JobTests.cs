/*
 * Drives the shared phone app through each menu and in-game job. Each test starts from the clean
 * main menu that the PhoneTest base constructor sets up. It sends text commands or screen touches
 * through Do, then checks both the printed screen text and the game's singletons, reading private
 * board fields by reflection. State changed on the game thread is observed by polling with
 * WaitFor. An empty OnGameThread call lets a pending frame finish before the board is read. Coins
 * for paid jobs come from ad taps on the Earn Coin page, each adding 3.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Phone;
using LotuserLib;
using Xunit;

namespace Lotuser.Tests
{
    /// <summary>
    /// One test for each job the game does, played from the phone.
    /// </summary>
    public class JobTests : PhoneTest
    {
        /// <summary>
        /// The fixture is shared by the whole collection; the base constructor resets the app to
        /// the main menu before every test.
        /// </summary>
        public JobTests(PhoneFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void PlayShowsTheLoadingScreenThenTheBoard()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The screen comes back right after the tap, while the loading screen is still up, so
            // the game page shows before any board exists.
            string screen = Do("tap btnPlayGame");
            Assert.Contains("gridGamePage", screen);
            Assert.True(LoadingScreenUp);
            WaitFor(() => Game.IsInGame && !Game.IsLoadingState);
            // As StartGame notes, the frame that leaves loading deals the board; queuing an empty
            // action lets that frame end before the tiles are read.
            PhoneHost.OnGameThread(() => { });
            // The loading screen must last at least 3300 ms, counted from the tap.
            Assert.True(watch.ElapsedMilliseconds >= 3300);
            Assert.Equal(50, ActiveTiles());
            // Every tile id must appear an even number of times, so the board can be emptied by
            // pairs.
            Assert.All(Tiles.GroupBy(t => t.m_nId), g => Assert.Equal(0, g.Count() % 2));
            Assert.Equal(180000, TimeManager.TotalTime);
            Assert.Equal(1, Game.Level);
            Assert.NotNull(PlayablePair());
        }

        [Fact]
        public void MatchingAPairRemovesItAndScoresTen()
        {
            StartGame();
            // The pair is read before matching so its indexes can be checked afterwards; MatchPair
            // itself waits for the active count to drop by two.
            int[] pair = PlayablePair();
            MatchPair();
            Assert.False(Tiles[pair[0]].isActived || Tiles[pair[1]].isActived);
            // The score changes on the game thread rather than inside the touch, so it is polled;
            // one pair is worth 10.
            WaitFor(() => ScoreManager.GetInstance().Score == 10, 10);

            CTile first = Tiles.First(t => t.isActived);
            // Two active tiles with different ids are looked up by index so they can be touched by
            // their positions.
            int other = Tiles.FindIndex(t => t.isActived && t.m_nId != first.m_nId);
            TouchTile(Tiles.IndexOf(first));
            TouchTile(other);
            // A non-matching pair stays on the board and neither tile is left pressed.
            Assert.True(first.isActived && Tiles[other].isActived);
            Assert.False(first.isPressed || Tiles[other].isPressed);
        }

        [Fact]
        public void ClearedBoardGoesToTheNextLevelAndTimeOutEndsTheGame()
        {
            StartGame();
            // Each pass matches the pair the board marked playable after its last change, until no
            // active tile is left.
            while (ActiveTiles() > 0)
            {
                MatchPair();
            }
            // _isWin is private and read by reflection; WIN_LVL is set as soon as the last pair
            // goes.
            Assert.Equal(BoardManager.StatusWin.WIN_LVL, Field<BoardManager.StatusWin>(Board, "_isWin"));
            // The next level deals a fresh 50-tile board and the clock goes back to 180000.
            WaitFor(() => Game.Level == 2 && ActiveTiles() == 50, 10);
            Assert.Equal(180000, TimeManager.TotalTime);
            Assert.Equal(1350, ScoreManager.GetInstance().Score);

            // A clock of 1000 runs out within the 5-second wait, which sets LOSE.
            PhoneHost.OnGameThread(() => TimeManager.TotalTime = 1000);
            WaitFor(() => Field<BoardManager.StatusWin>(Board, "_isWin") == BoardManager.StatusWin.LOSE, 5);
            // Losing goes back to the main menu through a loading screen, so this wait allows up
            // to 20 seconds.
            WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.MAIN_MENU && !LoadingScreenUp, 20);
            string screen = Do("show");
            Assert.Contains("txtPopupBody: Do you want to add your score?", screen);
            // The finished game is kept as TempPlayerScore with the level it reached, 2, while the
            // game's level is back to 1 for the next start.
            Assert.Equal(2, Game.TempPlayerScore.Level);
            Assert.Equal(1, Game.Level);
        }
    
        [Fact]
        public void HintCostsFiveCoinsAndShowsAPlayablePairAndBlinksAfterFifteenSeconds()
        {
            // Reset left the count at 0, so two ad taps give 6 coins.
            EarnCoins(2);
            StartGame();
            Assert.Equal(6, CoinManager.GetInstance().Coin);
            // The hint flag turns on by itself while the board is left untouched; the wait allows
            // up to 40 seconds.
            WaitFor(() => Field<bool>(Board, "_isShowHint"), 40);
            // The hint costs 5 coins, taking the count from 6 to 1, and clears the flag.
            Do(Hint);
            Assert.Equal(1, CoinManager.GetInstance().Coin);
            Assert.False(Field<bool>(Board, "_isShowHint"));
            int[] hinted = Enumerable.Range(0, 50).Where(i => Tiles[i].isHintActived).ToArray();
            Assert.Equal(2, hinted.Length);
            Assert.Equal(Tiles[hinted[0]].m_nId, Tiles[hinted[1]].m_nId);
            // The board's private CheckPath, invoked by reflection, must accept the path between
            // the two hinted tiles.
            Assert.True((bool)Call(Board, "CheckPath", Tiles[hinted[0]], Tiles[hinted[1]]));
        }

        [Fact]
        public void AddTimeCostsNineCoinsForSixtySecondsAndBlinksInTheLastFifteen()
        {
            // Three ad taps give 9 coins, exactly the price of added time.
            EarnCoins(3);
            StartGame();
            // Setting the clock to 20000 brings the remind flag on within the 20-second wait.
            PhoneHost.OnGameThread(() => TimeManager.TotalTime = 20000);
            WaitFor(() => Field<bool>(Board, "_isShowRemindTimer"), 20);
            Do(AddTime);
            Assert.Equal(0, CoinManager.GetInstance().Coin);
            // All 9 coins are spent, and the clock reads 80000 right after.
            Assert.Equal(80000, TimeManager.TotalTime);
            // With more time on the clock the remind flag turns off, and no not-enough-coins popup
            // shows.
            WaitFor(() => !Field<bool>(Board, "_isShowRemindTimer"), 5);
            Assert.False(PopupShown);
        }

        [Fact]
        public void TooFewCoinsAsksAndOkOpensTheShopWithTheGamePaused()
        {
            // One ad tap gives 3 coins, fewer than either job costs, so both jobs open the popup.
            EarnCoins(1);
            StartGame();
            Do(Hint);
            Assert.True(PopupShown);
            Do(PopupCancel);
            Assert.False(PopupShown);
            Assert.Contains("gridGamePage", Do("show"));

            Do(AddTime);
            Assert.True(PopupShown);
            // OK switches to the shop state, leaving the game paused underneath with the pause
            // menu up; no coins are spent.
            Do(PopupOk);
            WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.SHOP, 5);
            string screen = Do("show");
            Assert.Contains("ShopPage", screen);
            Assert.True(GameManager.IsPause && PauseMenuShown);
            Assert.Equal(3, CoinManager.GetInstance().Coin);

            // Back from the shop returns to the game page and clears both the pause and go-to-shop
            // flags, while the pause menu stays open.
            screen = Do("back");
            Assert.Contains("gridGamePage", screen);
            Assert.DoesNotContain("ShopPage", screen);
            Assert.False(GameManager.IsPause || GameManager.IsGoToShop);
            Assert.True(PauseMenuShown);
        }

        [Fact]
        public void PauseMenuResumesTogglesSoundAndReturnsToTheMainMenu()
        {
            StartGame();
            Do(Pause);
            Assert.True(PauseMenuShown);
            Do(Resume);
            Assert.False(PauseMenuShown);

            // The back key opens the pause menu too.
            Do("back");
            Assert.True(PauseMenuShown);
            // Each of these touches turns its sound setting off.
            Do(Music);
            Do(Sfx);
            Assert.False(SoundManager.GetInstance().IsMusicEnable || SoundManager.GetInstance().IsSfxEnable);
            Do(MainMenu);
            // Main Menu asks through the pause menu's own popup, not the board's.
            Assert.True(Field<Popup>(Field<IGM>(Board, "_igm"), "_popup").IsShow);
            Do(PopupOk);
            WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.MAIN_MENU && !LoadingScreenUp, 10);
            string screen = Do("show");
            Assert.Contains("btnPlayGame: Play Game", screen);
            Assert.DoesNotContain("gridPopup", screen);

            // LoadGame brings back the music setting stored when the game was left, so the true
            // set here is overwritten with false.
            SoundManager.GetInstance().IsMusicEnable = true;
            Game.LoadGame();
            Assert.False(SoundManager.GetInstance().IsMusicEnable);
        }

        [Fact]
        public void AfterAGameTheScoreIsAddedUnderTheTypedName()
        {
            StartGame();
            MatchPair();
            WaitFor(() => ScoreManager.GetInstance().Score == 10, 10);
            Do(Pause);
            Do(MainMenu);
            Do(PopupOk);
            WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.MAIN_MENU && !LoadingScreenUp, 10);
            Assert.Contains("txtPopupBody: Do you want to add your score?", Do("show"));

            // OK opens the add-score form; submitting the typed name shows the table with the new
            // row and closes the form.
            string screen = Do("tap btnPopupOk");
            Assert.Contains("gridAddNewScore", screen);
            Do("type txtAddPlayerName Ann");
            screen = Do("tap btnAddNewScore");
            Assert.Contains("row 1: Ann | 10 | Level 1 | Easy |", screen);
            Assert.DoesNotContain("gridAddNewScore", screen);
            Do("back");
            // The row appears again on the Player Score page.
            Assert.Contains("row 1: Ann | 10 |", Do("tap btnPlayerScore"));
        }

        [Fact]
        public void BannerTapOnTheEarnCoinPageAddsThreeSavedCoins()
        {
            string screen = Do("tap btnEarnCoin");
            Assert.Contains("txtEarnCoinTotal: 0", screen);
            Assert.Contains("txtEarnCoinPrice1: 3", screen);
            // Tapping the banner ad adds 3 coins.
            screen = Do("tap ad");
            Assert.Contains("txtEarnCoinTotal: 3", screen);
            // The in-memory count is lowered by 3, yet the reopened page still shows 3, so the
            // page reads the count saved by the ad tap.
            CoinManager.GetInstance().AddCoin(-3);
            Assert.Contains("txtEarnCoinTotal: 3", Do("back") + Do("tap btnEarnCoin"));
        }

        [Fact]
        public void ShopAndHelpOpenAndBackReturnsToTheMenu()
        {
            Assert.Contains("ShopPage", Do("tap btnShop"));
            Assert.Contains("btnPlayGame: Play Game", Do("back"));
            Assert.Contains("HelpPage", Do("tap btnHelp"));
            string screen = Do("back");
            Assert.Contains("btnPlayGame: Play Game", screen);
            Assert.DoesNotContain("HelpPage", screen);
        }

        [Fact]
        public void PauseAndResumeGateMusicAndClosingDuringAGameSavesIt()
        {
            // OnPause and OnResume run on the UI thread and turn the static CanPlayMusic off and
            // back on.
            PhoneHost.OnUiThread(() => ((Android.App.Activity)Phone.Activity).OnPause());
            Assert.False(SoundManager.CanPlayMusic);
            PhoneHost.OnUiThread(() => ((Android.App.Activity)Phone.Activity).OnResume());
            Assert.True(SoundManager.CanPlayMusic);

            EarnCoins(2);
            StartGame();
            Do(Hint);
            // OnDestroy ends the running game and saves the coin count left after the hint, 1, so
            // LoadCoin brings back 1 even after 5 unsaved coins are added.
            PhoneHost.OnUiThread(() => ((Android.App.Activity)Phone.Activity).OnDestroy());
            Assert.False(Game.IsInGame);
            CoinManager.GetInstance().AddCoin(5);
            CoinManager.GetInstance().LoadCoin();
            Assert.Equal(1, CoinManager.GetInstance().Coin);
        }

        [Fact]
        public void StoreItemAndTrialFlag()
        {
            // The coin amount is parsed from the Tag string, and type 2 maps to Consumable.
            StoreItem item = new StoreItem { Tag = "25" };
            item.GetProductTypeFromInt(2);
            Assert.Equal(25, item.GetCoinEarned());
            Assert.Equal(StoreItem.eProductType.Consumable, item.ProductType);
            Assert.Equal(40, StoreItem.GetCoinFromTag("40"));
            Assert.True(TNBManager.GetInstance().IsTrialMode);
        }
    }
}
