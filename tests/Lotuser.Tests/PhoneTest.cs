using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using Android.App;
using LotuserLib;
using Microsoft.Xna.Framework;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lotuser.Tests
{
    /// <summary>
    /// The app started once on the stand-in phone for the whole run, since the game's managers and
    /// MonoGame's window are process-wide.
    /// </summary>
    public sealed class PhoneFixture
    {
        public PhoneFixture()
        {
            new Thread(UiThread.Loop) { IsBackground = true }.Start();
            Phone = new PhoneHost();
            Phone.Start();
        }

        public PhoneHost Phone { get; }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }

    /// <summary>
    /// Each test starts on the main menu with no game running, no saved files and no coins.
    /// </summary>
    [Collection("phone")]
    public abstract class PhoneTest
    {
        // Screen positions of the game's buttons on the 800x480 screen (see the content's maps).
        protected const string Pause = "touch 30 450", Hint = "touch 657 450", AddTime = "touch 220 450";
        protected const string PopupOk = "touch 290 342", PopupCancel = "touch 510 342";
        protected const string Resume = "touch 400 155", MainMenu = "touch 400 225", Music = "touch 350 315", Sfx = "touch 450 315";

        protected readonly PhoneHost Phone;

        protected PhoneTest(PhoneFixture fixture)
        {
            Phone = fixture.Phone;
            Reset();
        }

        protected string Do(string line)
        {
            return Phone.Command(line);
        }

        protected static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "the state waited for did not come");
                Thread.Sleep(20);
            }
        }

        protected static GameManager Game
        {
            get { return GameManager.GetInstance(); }
        }

        protected static BoardManager Board
        {
            get { return BoardManager.GetInstance(); }
        }

        protected static List<CTile> Tiles
        {
            get { return Field<List<CTile>>(Board, "_lsTiles"); }
        }

        protected static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        protected static bool LoadingScreenUp
        {
            get { return Field<bool>(LoadingState.GetInstance(), "_isHasTexture"); }
        }

        protected static bool PopupShown
        {
            get { return Field<Popup>(Board, "_popup").IsShow; }
        }

        protected static bool PauseMenuShown
        {
            get { return Field<IGM>(Board, "_igm").IsShow; }
        }

        protected static int ActiveTiles()
        {
            return Tiles.FindAll(t => t.isActived).Count;
        }

        /// <summary>
        /// Play Game, then wait out the loading screen.
        /// </summary>
        protected void StartGame()
        {
            Do("tap btnPlayGame");
            WaitFor(() => Game.IsInGame && !Game.IsLoadingState);
            // The frame that leaves the loading screen deals the board; let it end.
            PhoneHost.OnGameThread(() => { });
        }

        protected void TouchTile(int index)
        {
            Point pos = Tiles[index].m_pPos;
            Do(string.Format("touch {0} {1}", pos.X + 38, pos.Y + 38));
        }

        /// <summary>
        /// The pair that the board itself found playable after its last change.
        /// </summary>
        protected static int[] PlayablePair()
        {
            int[,] path = Field<int[,]>(Board, "_matrixPath");
            for (int i = 0; i < Tiles.Count; i++)
            {
                for (int j = 0; j < Tiles.Count; j++)
                {
                    if (path[i, j] == 1 && Tiles[i].isActived && Tiles[j].isActived)
                    {
                        return new[] { i, j };
                    }
                }
            }
            return null;
        }

        protected void MatchPair()
        {
            int[] pair = PlayablePair();
            int before = ActiveTiles();
            TouchTile(pair[0]);
            TouchTile(pair[1]);
            WaitFor(() => ActiveTiles() == before - 2);
        }

        protected void EarnCoins(int adTaps)
        {
            Do("tap btnEarnCoin");
            for (int i = 0; i < adTaps; i++)
            {
                Do("tap ad");
            }
            Do("back");
        }

        /// <summary>
        /// Ends a running game as closing the app does, comes back to the menu and clears what is saved.
        /// </summary>
        void Reset()
        {
            if (LoadingScreenUp && !Game.IsLoadingState)
            {
                // Closing the app cuts its last unload short; on the phone the process then ends.
                PhoneHost.OnGameThread(() => Game.IsLoadingState = true);
            }
            WaitFor(() => !LoadingScreenUp);
            PhoneHost.OnUiThread(() =>
            {
                GameManager.IsGoToShop = false;
                GameManager.IsPause = false;
                if (Game.IsInGame)
                {
                    Game.EndGame();
                }
            });
            WaitFor(() => !LoadingScreenUp && !Game.IsInGame);
            Do("show");
            PhoneHost.OnUiThread(() =>
            {
                Phone.Activity.DisableMessage();
                Phone.Activity.SetAddNewScoreView(false);
                Phone.Activity.ChangeToState(GameManager.GAME_STATE.MAIN_MENU);
            });
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string file in new[] { "data", "coindata", "scoredata" })
                {
                    if (store.FileExists(file))
                    {
                        store.DeleteFile(file);
                    }
                }
            }
            CoinManager.GetInstance().AddCoin(-CoinManager.GetInstance().Coin);
            SoundManager.GetInstance().IsMusicEnable = true;
            SoundManager.GetInstance().IsSfxEnable = true;
            SoundManager.CanPlayMusic = true;
            Game.PlayerScoreManager.Clear();
            Game.TempPlayerScore = null;
            Game.IsHasScore = false;
        }
    }
}
