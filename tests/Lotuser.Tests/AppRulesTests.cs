/*
 * Drives the app through the phone host and checks its page, score, sound, content-loading, coin
 * and store rules. Most tests set state straight on the game or activity, often inside
 * PhoneHost.OnUiThread so it runs where the app's own code runs. They then send input lines
 * through Do and check the screen text it returns, or read the managers' state and private fields
 * through Field. The managers are shared singletons, so some tests put back what they change, such
 * as the loading state's content manager in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lotuser_Android;
using LotuserLib;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Phone;
using Xunit;

namespace Lotuser.Tests
{
    /// <summary>
    /// The rules of the app's pages, questions and scores, and of the library calls.
    /// </summary>
    public class AppRulesTests : PhoneTest
    {
        public AppRulesTests(PhoneFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Level and mode are fixed, so every score made here prints as "Level 1 | Easy" in its
        /// row.
        /// </summary>
        static PlayerScore Score(string name, int score)
        {
            return new PlayerScore { PlayerName = name, Score = score, Level = 1, GameMode = "Easy" };
        }

        /// <summary>
        /// Stores the pending score, then asks the add-score question on the UI thread and answers
        /// yes, which leads to the name box that the callers type into. timePlayed is in
        /// milliseconds: 3725000 is 3725 s, or 1 h 2 min 5 s, which the row prints as "1:2:5".
        /// </summary>
        void OfferScore(int score, long timePlayed)
        {
            PlayerScore pending = Score("Player Name", score);
            pending.TotalTime = timePlayed;
            Game.TempPlayerScore = pending;
            PhoneHost.OnUiThread(() => Phone.Activity.ShowMessage("Score", "Do you want to add your score?", true, Activity1.LOCATION.ADD_SCORE));
            Do("tap btnPopupOk");
        }

        [Fact]
        public void AddedScoresKeepOneRowANameAndTheHundredBest()
        {
            // Saving makes the list full at 100 scores, P1 to P100 scoring 1 to 100, before any
            // score is offered.
            Game.PlayerScoreManager.AddRange(Enumerable.Range(1, 100).Select(i => Score("P" + i, i)));
            ScoreManager.GetInstance().SaveScore();

            OfferScore(50, 3725000);
            Do("type txtAddPlayerName  Zed ");
            string screen = Do("tap btnAddNewScore");
            Assert.Contains("row 1: P100 | 100 |", screen);
            Assert.Contains("Zed | 50 | Level 1 | Easy | 1:2:5 | -", screen);
            // A score of 50 pushes out only the lowest score, P1's 1, so the list stays at 100
            // rows.
            Assert.DoesNotContain("P1 |", screen);
            Assert.Equal(100, screen.Split('\n').Count(l => l.Contains("row ")));

            // The same name again with a higher score leaves one Zed row, now at the top with 500.
            OfferScore(500, 0);
            Do("type txtAddPlayerName Zed");
            screen = Do("tap btnAddNewScore");
            Assert.Contains("row 1: Zed | 500 |", screen);
            Assert.Equal(1, screen.Split('\n').Count(l => l.Contains("Zed")));

            // A name of only spaces adds nothing, even a score that would rank first.
            OfferScore(999, 0);
            Do("type txtAddPlayerName    ");
            screen = Do("tap btnAddNewScore");
            Assert.Equal(100, screen.Split('\n').Count(l => l.Contains("row ")));
            Assert.Equal(100, Game.PlayerScoreManager.Count);
            Assert.DoesNotContain(Game.PlayerScoreManager, p => p.Score == 999);

            // With no pending score, tapping add changes nothing in the list.
            Game.TempPlayerScore = null;
            Do("type txtAddPlayerName Amy");
            screen = Do("tap btnAddNewScore");
            Assert.Equal(100, screen.Split('\n').Count(l => l.Contains("row ")));
        }

        [Fact]
        public void BackClosesTheInnermostThingFirst()
        {
            // Back first closes the hint's popup without opening anything else, and only the next
            // back opens the pause menu.
            StartGame();
            Do(Hint);
            Assert.True(PopupShown);
            Do("back");
            Assert.False(PopupShown || PauseMenuShown || GameManager.IsGoToShop);
            Do("back");
            Assert.True(PauseMenuShown);
            Do(MainMenu);
            Do("back");
            // The main-menu question is a popup inside the pause menu; back closes it but leaves
            // the menu open.
            Assert.False(Field<Popup>(Field<IGM>(Board, "_igm"), "_popup").IsShow);
            Assert.True(PauseMenuShown);
            Do("back");
            Assert.False(PauseMenuShown);
            Assert.True(Game.IsInGame);

            // From the score page with its name box open, back first closes the box, then leaves
            // the page for the main menu.
            PhoneHost.OnUiThread(() => Phone.Activity.ChangeToState(GameManager.GAME_STATE.SCORE));
            PhoneHost.OnUiThread(() => Phone.Activity.SetAddNewScoreView(true));
            Do("type txtAddPlayerName Ann");
            string screen = Do("back");
            Assert.Contains("PlayerScorePage", screen);
            Assert.DoesNotContain("gridAddNewScore", screen);
            Assert.Contains("btnPlayGame: Play Game", Do("back"));
        }

        [Fact]
        public void MusicQuestionYesAllowsMusicAndNoOrBackTurnsItOff()
        {
            // The question is shown before music is switched off, so the yes answer alone turns it
            // back on.
            PhoneHost.OnUiThread(() => Phone.Activity.ShowMessage("Music", "Play music?", true, Activity1.LOCATION.PLAY_MUSIC));
            SoundManager.CanPlayMusic = false;
            string screen = Do("tap btnPopupOk");
            Assert.True(SoundManager.CanPlayMusic);
            Assert.DoesNotContain("gridPopup", screen);

            PhoneHost.OnUiThread(() => Phone.Activity.ShowMessage("Music", "Play music?", true, Activity1.LOCATION.PLAY_MUSIC));
            Assert.Contains("btnPopupCancel: No", Do("show"));
            // Back counts as no: it switches off both the permission and the music itself, and
            // returns to the main menu.
            screen = Do("back");
            Assert.False(SoundManager.CanPlayMusic || SoundManager.GetInstance().IsMusicEnable);
            Assert.Contains("btnPlayGame: Play Game\n", screen);
        }

        [Fact]
        public void MusicToggledOffAndOnInThePauseMenuIsPausedThenResumed()
        {
            StartGame();
            SoundEffectInstance music = Field<SoundEffectInstance[]>(SoundManager.GetInstance(), "_musicInstance")[0];
            Assert.Equal(SoundState.Playing, music.State);
            Do(Pause);
            Do(Music);
            Assert.Equal(SoundState.Paused, music.State);
            Do(Music);
            Assert.Equal(SoundState.Playing, music.State);
        }

        [Fact]
        public void SoundsAndMusicBelowTheirVolumeOffsetPlaySilently()
        {
            SoundManager sound = SoundManager.GetInstance();
            // Both sounds are played with the offsets given, and their instances' volume must end
            // at 0; music is stopped so it does not carry into later tests.
            sound.PlaySfx(SoundManager.SFXName.TILE_SELECT, 10);
            sound.PlayMusic(SoundManager.MUSICName.MUSIC1, true, 5);
            Assert.Equal(0, Field<SoundEffectInstance[]>(sound, "_sfxInstance")[(int)SoundManager.SFXName.TILE_SELECT].Volume);
            Assert.Equal(0, Field<SoundEffectInstance[]>(sound, "_musicInstance")[0].Volume);
            sound.StopMusic();
        }

        [Fact]
        public void AGameWhoseContentFailsToLoadGoesBackToTheMainMenu()
        {
            // A content folder that holds only the loading screen's own two textures.
            string part = Path.Combine(AppContext.BaseDirectory, "PartContent", "Textures");
            Directory.CreateDirectory(part);
            foreach (string name in new[] { "rotate.xnb", "loading_screen.xnb" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Content", "Textures", name), Path.Combine(part, name), true);
            }
            FieldInfo content = typeof(LoadingState).GetField("_content", BindingFlags.NonPublic | BindingFlags.Instance);
            ContentManager whole = (ContentManager)content.GetValue(LoadingState.GetInstance());
            content.SetValue(LoadingState.GetInstance(), new ContentManager(whole.ServiceProvider, "PartContent"));
            // As after a game whose score was already offered.
            Game.IsHasScore = true;
            try
            {
                Do("tap btnPlayGame");
                WaitFor(() => GameManager.CurrentState == GameManager.GAME_STATE.MAIN_MENU && !LoadingScreenUp, 20);
                Assert.False(Game.IsInGame);
                Assert.DoesNotContain("gridPopup", Do("show"));
            }
            finally
            {
                content.SetValue(LoadingState.GetInstance(), whole);
            }
        }

        [Fact]
        public void BannerTapOutsideTheEarnCoinPageStillPaysAndSaves()
        {
            // Reloading the coins after taking 3 away brings back 3, which shows the banner's pay
            // was saved, not only added in memory.
            Do("tap btnPlayGame");
            Do("tap ad");
            Assert.Equal(3, CoinManager.GetInstance().Coin);
            CoinManager.GetInstance().AddCoin(-3);
            CoinManager.GetInstance().LoadCoin();
            Assert.Equal(3, CoinManager.GetInstance().Coin);
            Assert.True(CoinManager.GetInstance().IsLoadLocalAdd);
        }

        [Fact]
        public void StoreItemTagsAndTypesAndTheTrialFlag()
        {
            // A tag that holds no number, or no tag at all, is worth 0 coins.
            Assert.Equal(0, StoreItem.GetCoinFromTag("ten"));
            Assert.Equal(0, StoreItem.GetCoinFromTag(null));
            Assert.Equal(0, new StoreItem { Tag = "" }.GetCoinEarned());
            Assert.Equal(0, new StoreItem { Tag = "x9" }.GetCoinEarned());
            StoreItem item = new StoreItem();
            // Product type 1 reads as Durable, while 3 reads as Unknown.
            item.GetProductTypeFromInt(1);
            Assert.Equal(StoreItem.eProductType.Durable, item.ProductType);
            item.GetProductTypeFromInt(3);
            Assert.Equal(StoreItem.eProductType.Unknown, item.ProductType);

            // Setting the full version turns trial mode off, and clearing it turns trial mode back
            // on.
            TNBManager.GetInstance().SetFullVersion(true);
            Assert.False(TNBManager.GetInstance().IsTrialMode);
            TNBManager.GetInstance().SetFullVersion(false);
            Assert.True(TNBManager.GetInstance().IsTrialMode);
        }
    }
}
