/*
 * Runs a tile-matching board drawn with a MonoGame SpriteBatch: a ROW_B by COL_B grid of paired
 * tiles, where two tiles with the same id are removed when one to three straight segments through
 * empty cells, or around the outside of the board, join them. One shared instance is prepared by
 * Init, filled and shuffled by StartGame, then driven each frame by UpdateBoard and Render and by
 * touches through OnPressed and OnReleased. A touch goes through a two-tap selection; releasing on
 * the second tile calls CheckPath, whose helpers read only _matrixBoard, and a match goes to
 * ProcessEaten, which closes the gap according to the level, tests for a win and reshuffles until
 * HasPathAutoCheck finds a joinable pair. That scan also stores the pair that the paid hint lights
 * up. The popup and the pause overlay, while shown, take updates and input ahead of the board, and
 * time, score, coins, sound and level live in the manager singletons this class calls.
 */
#region using System
using System;
using System.Collections.Generic;

#endregion using System

#region using Xamarin
using Android.Views;
using Android.Content;
using Android.Widget;

#endregion using Xamarin

#region using Monogame
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

#endregion using Monogame


namespace LotuserLib
{
    /// <summary>
    /// One object owns the board for the current game: the tile list, the occupancy grid, the pair
    /// matrices, the selection and timer state, and the screen rectangles for its controls. The
    /// constructor has no access modifier, so it is private and other code reaches the object
    /// through GetInstance.
    /// </summary>
    public class BoardManager
    {

        /// <summary>
        /// Shared instance; null until the first GetInstance call and again after ReleaseInstance.
        /// </summary>
        static BoardManager _instance = null;
        /// <summary>
        /// Pixel offset of the board's first cell. AdjustBoardGame centres the grid with it,
        /// RandomBoard adds it to each tile position, and touch handling subtracts it before
        /// dividing by the cell size, so all three must see the same value.
        /// </summary>
        public int Start_X = 0, Start_Y = 0;
        /// <summary>
        /// Copied from GameManager.Level in StartGame and used there only to pick the time limit;
        /// ProcessEatenWithLevel and ProcessWin read the level from GameManager directly.
        /// </summary>
        int _level = 1;
        int _middlePoint = 0;

        #region Declare Sets Of Board
        /// <summary>
        /// Occupancy grid indexed [first, second] like a tile's m_nRow and m_nCol: 1 for a cell
        /// holding an active tile, 0 for an empty one. Every path helper reads only this grid, so
        /// it has to stay in step with the tiles' isActived flags.
        /// </summary>
        int[,] _matrixBoard;
        /// <summary>
        /// Square matrix over tile-list indices; HasPathAutoCheck sets [i, j] to 1 for the one
        /// joinable pair it finds, and ProcessHint reads it back.
        /// </summary>
        int[,] _matrixPath;
        /// <summary>
        /// Square matrix over tile-list indices marking pairs HasPathAutoCheck has already tried,
        /// in both orders, so each unordered pair is tested at most once per scan.
        /// </summary>
        int[,] _CheckedBoard;
        /// <summary>
        /// Tile slots in grid order: slot k stands for cell (k / COL_B, k % COL_B). The CTile
        /// objects stay in their slots; removal, sliding and shuffling change only their m_nId and
        /// isActived, so list indices, m_nRow, m_nCol and m_pPos stay fixed after RandomBoard.
        /// </summary>
        List<CTile> _lsTiles;
        SpriteBatch _pSpriteBatch;
        /// <summary>
        /// Tile image set: RenderMatrixBoard looks up each tile's source rectangle by
        /// m_nId.ToString(), and InitRect takes the pressed and pressed_glow overlays from it.
        /// </summary>
        CTexture _pSetTexture;
        /// <summary>
        /// Control sheet holding the buttons, the two bars and the win and lose images.
        /// </summary>
        CTexture _pControlTexture;
        CTexture _pSetTextureBg;
        /// <summary>
        /// Holds the two tile-list indices of the lit hint pair in X and Y, not screen coordinates;
        /// (-1, -1) means no hint.
        /// </summary>
        Point _curIndexHint;
        /// <summary>
        /// -1 means no first tile; otherwise the list index of the first selected tile.
        /// </summary>
        int _curIndexSelected = -1;
        /// <summary>
        /// -1 means no pending second tile; otherwise the list index of the tile pressed after the
        /// first was confirmed.
        /// </summary>
        int _curIndexSelected2 = -1;
        /// <summary>
        /// Pairs removed in this level; ProcessEaten compares it with the pair count to decide when
        /// to test for a win.
        /// </summary>
        int _countEaten = 0;
        /// <summary>
        /// While true, board touches are ignored and UpdateBoard counts _timeWaitShowWin up to 4000
        /// ms before leaving the win or lose screen.
        /// </summary>
        bool _isShowWinLose = false;
        /// <summary>
        /// NONE while playing; WIN_LVL, WIN_ALL or LOSE picks both the image RenderControl draws
        /// and what UpdateBoard does when the wait ends.
        /// </summary>
        StatusWin _isWin = StatusWin.NONE;
        int _timeWaitShowWin = 0;
        /// <summary>
        /// Both flags are set together when a first tap is confirmed on release, and cleared
        /// together after the second tile is judged; while they are true, presses go to the second
        /// selection.
        /// </summary>
        bool _isSelectedIndex1 = false;
        bool _isSelectIndex2 = false;
        bool _isShowHint = false;
        /// <summary>
        /// _timeWaitShowHint times the hint button's blink; _timeCountToShowHint counts idle time
        /// toward the 15000 ms reminder.
        /// </summary>
        int _timeWaitShowHint = 0;
        int _timeCountToShowHint = 0;
        /// <summary>
        /// Add-timer reminder state: on from ShowRemindTimer, off from EndShowRemindTimer, with its
        /// blink timed by the next field.
        /// </summary>
        bool _isShowRemindTimer = false;
        int _timeWaitShowRemindTimer = 0;
        /// <summary>
        /// Static and reset to 2 by Init; InitTileTexture and ChangeRandomTile keep tile ids below
        /// _totalInset - 1 - NumControl, which must stay above 0 for their modulo steps.
        /// </summary>
        public static int NumControl = 2;
        /// <summary>
        /// Pairs found by the last HasPathAutoCheck scan; that scan stops at the first one, so the
        /// value ends at 0 or 1.
        /// </summary>
        public int _countPathAvailable = 0;
        /// <summary>
        /// Grid size in cells, restored to 10 by 5 by ResetROW_COL. InitMatrix sizes every array
        /// from these, so a change needs InitMatrix again before the board is used.
        /// </summary>
        public int ROW_B = 10, COL_B = 5;
        /// <summary>
        /// Pixel size of one cell, 77 at 800 by 480 and rescaled by AdjustBoardGame.
        /// </summary>
        public int WIDTH_B = 77, HEIGHT_B = 77;
        /// <summary>
        /// Number of images in the tile set, read by LoadTexture; it bounds the ids handed out to
        /// tiles.
        /// </summary>
        int _totalInset = 0;
        #endregion Declare Sets Of Board

        #region Declare Process of Control
        Rectangle rectsrc;

        /// <summary>
        /// Allocates the arrays indexed by RectID and creates the popup and overlay once; textures
        /// and board arrays wait for Init, which reads the screen size and the texture manager.
        /// </summary>
        BoardManager()
        {
            _lsTiles = new List<CTile>();
            _curIndexSelected = -1;
            _curIndexSelected2 = -1;
            _rectDes = new Rectangle[(int)RectID.TOTAL];
            _rectSrc = new Rectangle[(int)RectID.TOTAL];
            _rectSrcGlow = new Rectangle[(int)RectID.TOTAL];
            _isPressed = new bool[(int)RectID.TOTAL];
            _popup = new Popup();
            // Subscribed here only, and the constructor runs once per instance, so calling Init
            // again does not add a second handler.
            _popup.CallBack += _popup_CallBack;
            _igm = new IGM();
            _isEndGame = false;
        }
        /// <summary>
        /// These four arrays run in parallel, indexed by RectID and sized by RectID.TOTAL: screen
        /// rectangle, source rectangle, glow source rectangle, and whether RenderControl draws the
        /// glow.
        /// </summary>
        Rectangle[] _rectDes;
        Rectangle[] _rectSrc;
        Rectangle[] _rectSrcGlow;
        bool[] _isPressed;
        /// <summary>
        /// Flips every 990 ms in UpdateBoard and picks the plain or glow frame for pressed and
        /// hinted tiles.
        /// </summary>
        bool _isShowGlow = false;
        int _timeWaitShowGlow = 0;
        /// <summary>
        /// Set by EndGame and cleared by StartGame; while set, UpdateBoard and all touches return
        /// at once.
        /// </summary>
        bool _isEndGame = false;

        /// <summary>
        /// Creates the instance on first use; later calls return the same object until
        /// ReleaseInstance clears it.
        /// </summary>
        public static BoardManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new BoardManager();
            }

            return _instance;
        }

        /// <summary>
        /// Drops the shared reference; the next GetInstance builds a fresh object that needs Init
        /// again before StartGame or Render.
        /// </summary>
        public static void ReleaseInstance()
        {
            _instance = null;
        }
        #endregion Declare Process of Control

        #region Popups
        Popup _popup;


        /// <summary>
        /// Overlay that ProcessPause shows. While its IsShow is true it receives all updates,
        /// touches and back-key presses, and the board underneath stays frozen.
        /// </summary>
        IGM _igm;

        /// <summary>
        /// Handles a closed popup. Any result other than OK is ignored; OK on the return-to-menu
        /// prompt ends the game through GameManager, and OK on the not-enough-coins message opens
        /// the pause overlay and sets GameManager.IsGoToShop.
        /// </summary>
        void _popup_CallBack(object sender, Popup.RESULT result, Popup.LOCATION location)
        {
            if (result != Popup.RESULT.OK)
            {
                return;
            }
            if (location == Popup.LOCATION.RETURN_TO_MM)
            {
                GameManager.GetInstance().EndGame();
                return;
            }
            if (location == Popup.LOCATION.NOT_ENOUGH_COIN)
            {
                ProcessPause();
                GameManager.IsGoToShop = true;
            }
        }

        #endregion Popups

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// Prepares the board for the current screen and textures; it has to run before StartGame,
        /// which uses the arrays and textures made here. The result is always 1.
        /// </summary>
        public int Init()
        {
            // AdjustBoardGame comes first because it resets ROW_B and COL_B, which InitMatrix uses
            // for the array sizes.
            AdjustBoardGame();
            InitMatrix();
            _pSpriteBatch = GameManager.GetInstance().m_SpriteBatch;
            _middlePoint = 0;
            // The tile set and background set load before InitRect, which reads the pressed
            // overlays from _pSetTexture and picks a background from _pSetTextureBg;
            // _pControlTexture is fetched just ahead of it for the same reason.
            LoadTexture(TextureManager.TEX_NAME.DESPICABLE_ME_SET);
            LoadTextureBG(TextureManager.TEX_NAME.DESPICABLE_ME_SET_BG);
            _popup.Init();
            _igm.Init();
            NumControl = 2;
            _pControlTexture = TextureManager.GetInstance().GetTexture(TextureManager.TEX_NAME.CONTROL);
            InitRect();


            return 1;
        }

        /// <summary>
        /// Allocates the grid as ROW_B by COL_B and both pair matrices as N by N with N = ROW_B *
        /// COL_B, 50 by 50 for the default board, because those are indexed by tile-list position
        /// rather than by cell.
        /// </summary>
        public void InitMatrix()
        {
            _matrixBoard = new int[ROW_B, COL_B];
            _matrixPath = new int[ROW_B * COL_B, ROW_B * COL_B];
            _CheckedBoard = new int[ROW_B * COL_B, ROW_B * COL_B];
        }
        /// <summary>
        /// Restores the layout for the 800 by 480 reference screen that AdjustBoardGame scales
        /// from.
        /// </summary>
        void ResetROW_COL()
        {
            ROW_B = 10;
            COL_B = 5;
            WIDTH_B = 77;
            HEIGHT_B = 77;
            Start_X = 0;
            Start_Y = 0;
        }
        /// <summary>
        /// Sizes the cells and centres the board for the current screen. It always starts from the
        /// defaults, so repeated calls do not compound the scaling.
        /// </summary>
        public void AdjustBoardGame()
        {
            ResetROW_COL();
            // Scale factors against 800 by 480. Width is normally scaled by scaleX, but if the
            // scaled board plus the 60-pixel bottom bar would be taller than the screen, scaleY is
            // used instead.
            float scaleX = GameManager.ScreenWidth * 1.0f / 800;
            float scaleY = GameManager.ScreenHeight * 1.0f / 480;
            float scaleMax = scaleX;
            if(GameManager.ScreenHeight < (int)(COL_B * HEIGHT_B * scaleX) + 60)
            {
                scaleMax = scaleY;
            }
            // Worked case at 1280 by 720: scaleX 1.6, scaleY 1.5, and 5 * 77 * 1.6 + 60 = 676 fits
            // in 720, so scaleMax stays 1.6, WIDTH_B becomes (int)123.2 = 123 and Start_X = (1280
            // - 1230 - 30) / 2 = 10. At 1280 by 600 the board would not fit, so scaleMax = 1.25,
            // WIDTH_B = 96 and Start_X = 145.
            if(scaleMax > 1)
            {
                WIDTH_B = (int)(WIDTH_B * scaleMax);
                // The 30 pixels kept free on the right match the vertical bar InitRect places
                // there.
                int tmpRemaining = GameManager.ScreenWidth - ROW_B * WIDTH_B - 30;
                Start_X = tmpRemaining / 2;
                if (Start_X < 0)
                {
                    Start_X = 0;
                }                
            }
            else if(scaleX >= 0.6f && scaleMax < 1)
            {
                // Screens with scaleX from 0.6 up to just under 1 get a fixed shrink: 77 * 0.58 =
                // 44.66, so cells become 44 pixels and the offset stays 0. Below 0.6, and at
                // exactly 800 by 480, WIDTH_B keeps 77.
                WIDTH_B = (int)(WIDTH_B * 0.58f);
            }

            if(scaleY > 1)
            {
                // Height is scaled by scaleMax rather than scaleY, so at 1280 by 720 the cells
                // stay square at 123 pixels and Start_Y = (720 - 615 - 60) / 2 = 22, the 60 being
                // the bottom bar.
                HEIGHT_B = (int)(HEIGHT_B * scaleMax);
                int tmpRemaining = GameManager.ScreenHeight - COL_B * HEIGHT_B - 60;
                Start_Y = tmpRemaining / 2;
                if (Start_Y < 0)
                {
                    Start_Y = 0;
                }
            }
            else if (scaleY >= 0.6f && scaleMax < 1)
            {
                HEIGHT_B = (int)(HEIGHT_B * 0.58f);
            }        
        }
        /// <summary>
        /// Starts a level: clears the board, sets the time limit, builds and places the tile pairs,
        /// then shuffles. Init must have run first.
        /// </summary>
        public void StartGame()
        {
            ResetBoard();
            GameManager.GetInstance().IsTimePlayingCount = true;
            _level = GameManager.GetInstance().Level;
            // With ROW_B at its default 10, levels 8 to 14 get 150000 ms and every other level
            // 180000 ms; the longer limits apply only when ROW_B is 13 or more.
            if(_level > 7 && _level <= 14)
            {
                if (ROW_B >= 13)
                {
                    TimeManager.TotalTime = 180000;
                }
                else
                {
                    TimeManager.TotalTime = 150000;
                }
            }
            else
            {
                if (ROW_B >= 13)
                {
                    TimeManager.TotalTime = 210000;
                }
                else
                {
                    TimeManager.TotalTime = 180000;
                }
            }
           
            _isEndGame = false;

            // Order matters: InitTileTexture creates the paired tiles, RandomBoard gives each a
            // cell and fills the grid, and only after that can the shuffle and the path scan read
            // positions and occupancy.
            InitTileTexture();
            RandomBoard();
            // Shuffles at least once, then repeats until HasPathAutoCheck finds a joinable pair; a
            // -1 from ChangeRandomTile, meaning fewer than four active tiles, also ends the loop.
            // A successful scan leaves the pair in _matrixPath for the hint.
            do
            {
            } while (ChangeRandomTile() != -1 && !HasPathAutoCheck());
        }

        /// <summary>
        /// Ends play: the score is recorded, the level goes back to 1, and _isEndGame blocks
        /// updates and touches until the next StartGame.
        /// </summary>
        public void EndGame()
        {
            // AddPlayerScore reads the score and _isWin, so it runs before ResetScore.
            AddPlayerScore();
            ScoreManager.GetInstance().ResetScore();
            GameManager.GetInstance().Level = 1;
            _isEndGame = true;
        }

        /// <summary>
        /// Clears the tiles and drops the texture and sprite-batch references; Init is needed again
        /// before Render.
        /// </summary>
        public void Destroy()
        {
            _lsTiles.Clear();
            _pControlTexture = null;
            _pSetTexture = null;
            _pSetTextureBg = null;
            _pSpriteBatch = null;
        }

        /// <summary>
        /// Builds the screen and source rectangles for every RectID. It depends on the screen size
        /// and on all three textures being loaded, which is why Init calls it last.
        /// </summary>
        void InitRect()
        {
            for (int i = 0; i < (int)RectID.TOTAL; i++)
            {
                _rectDes[i] = new Rectangle();
                _rectSrc[i] = new Rectangle();
                _rectSrcGlow[i] = new Rectangle();
                _isPressed[i] = false;
            }

            _pControlTexture.RectSrcMap.TryGetValue("hint", out _rectSrc[(int)RectID.HINT]);
            _pControlTexture.RectSrcMap.TryGetValue("hint_glow", out _rectSrcGlow[(int)RectID.HINT]);
            // The buttons sit in the 60-pixel bar along the bottom: pause at the left edge,
            // add-timer at x 190, and hint 175 pixels in from the right edge.
            _rectDes[(int)RectID.HINT] = new Rectangle(GameManager.ScreenWidth - 175, GameManager.ScreenHeight - 60, 65, 60);

            _rectDes[(int)RectID.PAUSE] = new Rectangle(0, GameManager.ScreenHeight - 60, 60, 60);
            _pControlTexture.RectSrcMap.TryGetValue("pause", out _rectSrc[(int)RectID.PAUSE]);
            _pControlTexture.RectSrcMap.TryGetValue("pause_glow", out _rectSrcGlow[(int)RectID.PAUSE]);

            // The pressed overlays come from the tile set, not the control sheet, because
            // RenderMatrixBoard draws them over tiles with _pSetTexture.
            _pSetTexture.RectSrcMap.TryGetValue("pressed", out _rectSrc[(int)RectID.PRESS]);
            _pSetTexture.RectSrcMap.TryGetValue("pressed_glow", out _rectSrcGlow[(int)RectID.PRESS]);

            _pControlTexture.RectSrcMap.TryGetValue("bg1", out _rectSrc[(int)RectID.BACKGROUND_H]);
            _pControlTexture.RectSrcMap.TryGetValue("bg3", out _rectSrc[(int)RectID.BACKGROUND_V]);

            // The vertical bar is 30 pixels wide on the right, above the bottom bar;
            // AdjustBoardGame keeps both areas clear of cells.
            _rectDes[(int)RectID.BACKGROUND_V] = new Rectangle(GameManager.ScreenWidth - 30, 0, 30, GameManager.ScreenHeight - 60);
            _rectDes[(int)RectID.BACKGROUND_H] = new Rectangle(0, GameManager.ScreenHeight - 60, GameManager.ScreenWidth, 60);

            _pControlTexture.RectSrcMap.TryGetValue("win_win", out _rectSrc[(int)RectID.WIN_WIN]);
            // The win image is centred horizontally and centred in the area above the bottom bar:
            // on a 720-pixel-high screen with a 200-pixel image, y = 360 - 100 - 30 = 230, which
            // equals (660 - 200) / 2.
            int x = GameManager.ScreenWidth / 2 - _rectSrc[(int)RectID.WIN_WIN].Width / 2;
            int y = GameManager.ScreenHeight / 2 - _rectSrc[(int)RectID.WIN_WIN].Height / 2 - _rectDes[(int)RectID.BACKGROUND_H].Height / 2;
            _rectDes[(int)RectID.WIN_WIN] = new Rectangle(x, y,
                                                _rectSrc[(int)RectID.WIN_WIN].Width, _rectSrc[(int)RectID.WIN_WIN].Height);

            _pControlTexture.RectSrcMap.TryGetValue("win_lose", out _rectSrc[(int)RectID.WIN_LOSE]);
            x = GameManager.ScreenWidth / 2 - _rectSrc[(int)RectID.WIN_LOSE].Width / 2;
            y = GameManager.ScreenHeight / 2 - _rectSrc[(int)RectID.WIN_LOSE].Height / 2 - _rectDes[(int)RectID.BACKGROUND_H].Height / 2;
            _rectDes[(int)RectID.WIN_LOSE] = new Rectangle(x, y,
                                                        _rectSrc[(int)RectID.WIN_LOSE].Width, _rectSrc[(int)RectID.WIN_LOSE].Height);

            _pControlTexture.RectSrcMap.TryGetValue("addtimer", out _rectSrc[(int)RectID.ADD_TIMER]);
            _rectDes[(int)RectID.ADD_TIMER] = new Rectangle(190, GameManager.ScreenHeight - 60, 60, 60);
            _pControlTexture.RectSrcMap.TryGetValue("addtimer_glow", out _rectSrcGlow[(int)RectID.ADD_TIMER]);

            RandomBackground();
        }

        /// <summary>
        /// Picks one background at random. Random.Next(n) returns 0 to n - 1, so with
        /// TotalTextureInSet - 1 as n the key runs from background0 to background(TotalTextureInSet
        /// - 2); for a set of 5 that is background0 to background3.
        /// </summary>
        void RandomBackground()
        {
            Random r = new Random();
            int tmp = r.Next(_pSetTextureBg.TotalTextureInSet - 1);
            _pSetTextureBg.RectSrcMap.TryGetValue(string.Format("background{0}", tmp), out _rectSrc[(int)RectID.BACKGROUND]);
            _rectDes[(int)RectID.BACKGROUND] = new Rectangle(0, 0, GameManager.ScreenWidth, GameManager.ScreenHeight);
        }
        /// <summary>
        /// Draws back to front: background and bars, tiles, buttons with the win or lose image, the
        /// managers' overlays, then the pause overlay and the popup last so they cover everything
        /// else.
        /// </summary>
        public void Render()
        {
            RenderBackground();
            RenderMatrixBoard();
            RenderControl();
            TimeManager.GetInstance().Render();
            CoinManager.GetInstance().Render();
            ScoreManager.GetInstance().Render();
            FontManager.GetInstance().DrawLevel();
            if (_igm.IsShow)
            {
                _igm.Render();
            }
            if(_popup.IsShow)
            {
                _popup.Render();
            }
        }

        /// <summary>
        /// Per-frame update with deltaTime in milliseconds. Only one layer advances each frame:
        /// ended game, popup, pause overlay, win or lose wait, or normal play.
        /// </summary>
        public void UpdateBoard(int deltaTime)
        {
            if(_isEndGame)
            {
                return;
            }

            // These early returns also skip TimeManager.Update at the end, so the countdown does
            // not advance while the popup or the pause overlay is open.
            if (_popup.IsShow)
            {
                _popup.Update(deltaTime);
                return;
            }
            if (_igm.IsShow)
            {
                _igm.Update(deltaTime);
                return;
            }
            // While the win or lose image is up, the reminder and glow timers stop; after 4000 ms
            // a level win raises GameManager.Level and starts the next level, while a loss or a
            // full win hands control to GameManager.EndGame.
            if (_isShowWinLose)
            {
                _timeWaitShowWin += deltaTime;
                if (_timeWaitShowWin > 4000)
                {
                    if(_isWin == StatusWin.WIN_LVL)
                    { 
                        // The level is raised before StartGame, which reads it for the time limit.
                        GameManager.GetInstance().Level++;
                        StartGame();
                    }
                    else
                    {
                        GameManager.GetInstance().EndGame();
                    }
                  
                    // StartGame has already reset these through ResetBoard; resetting them here
                    // also covers the path through GameManager.EndGame.
                    _isWin = StatusWin.NONE;
                    _isShowWinLose = false;
                    _timeWaitShowWin = 0;
                }
            }
            else
            {
                // Running out of time switches to the lose image and stops both play clocks; from
                // the next frame the branch above takes over.
                if (TimeManager.GetInstance().IsEndTime)
                {
                    _isShowWinLose = true;
                    _isWin = StatusWin.LOSE;
                    TimeManager.GetInstance().StopTimeCount();
                    GameManager.GetInstance().IsTimePlayingCount = false;
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.WIN_LOSE);
                }
                // While the hint reminder is on, the hint button's glow flips about every 660 ms;
                // the counter is zeroed on each flip, so any overshoot is dropped.
                if (_isShowHint)
                {
                    _timeWaitShowHint += deltaTime;
                    if (_timeWaitShowHint > 660)
                    {
                        _timeWaitShowHint = 0;
                        _isPressed[(int)RectID.HINT] = !_isPressed[(int)RectID.HINT];
                    }
                }
                else
                {
                    // Without a reminder, 15000 ms with no removal and no bought hint turns it on;
                    // EndShowRemindHint, called by ProcessEaten and ProcessHint, restarts this
                    // count.
                    _timeCountToShowHint += deltaTime;
                    if (_timeCountToShowHint >= 15000)
                    {
                        _timeCountToShowHint = 0;
                        ShowRemindHint();
                    }
                }
                // The add-timer reminder blinks every 495 ms; only ShowRemindTimer turns it on.
                if (_isShowRemindTimer)
                {
                    _timeWaitShowRemindTimer += deltaTime;
                    if (_timeWaitShowRemindTimer >= 495)
                    {
                        _timeWaitShowRemindTimer = 0;
                        _isPressed[(int)RectID.ADD_TIMER] = !_isPressed[(int)RectID.ADD_TIMER];
                    }
                }
                // Drives the plain and glow frames of the tile overlays drawn by
                // RenderMatrixBoard.
                _timeWaitShowGlow += deltaTime;
                if (_timeWaitShowGlow >= 990)
                {
                    _timeWaitShowGlow = 0;
                    _isShowGlow = !_isShowGlow;
                }
            }
            TimeManager.GetInstance().Update(deltaTime);
        }
        /// <summary>
        /// Returns all board state to empty for a new level: selection, win state, timers, the grid
        /// and both pair matrices. StartGame rebuilds the tiles afterwards.
        /// </summary>
        public void ResetBoard()
        {
            _lsTiles.Clear();

            _countEaten = 0;
            _curIndexSelected = -1;
            _curIndexSelected2 = -1;

            _isShowWinLose = false;
            _isSelectedIndex1 = false;
            _isSelectIndex2 = false;
            _isShowHint = false;
            _timeWaitShowWin = 0;
            _countPathAvailable = 0;
            _isWin = StatusWin.NONE;
            // (-1, -1) can never equal a board index, so the hint check in ProcessPressedOnBoard
            // does nothing until a hint is bought.
            _curIndexHint = new Point(-1, -1);
            _isShowGlow = false;
            _timeWaitShowGlow = 0;
            TimeManager.GetInstance().ResetTime();
            for (int i = 0; i < ROW_B; i++)
            {
                for (int j = 0; j < COL_B; j++)
                {
                    _matrixBoard[i, j] = 0;
                }
            }

            // Both pair matrices are N by N over tile-list indices, not ROW_B by COL_B.
            for (int i = 0; i < ROW_B * COL_B; i++)
            {
                for (int j = 0; j < ROW_B * COL_B; j++)
                {
                    _CheckedBoard[i, j] = 0;
                    _matrixPath[i, j] = 0;
                }
            }

            if (_lsTiles != null)
            {
                foreach (CTile t in _lsTiles)
                {
                    t.isActived = true;
                    t.isHintActived = false;
                    t.isPressed = false;
                }
            }

            // These also clear the hint and add-timer glow flags and restart the idle hint count.
            EndShowRemindHint();
            EndShowRemindTimer();
        }

        /// <summary>
        /// Turns on the add-timer reminder; UpdateBoard blinks the button until EndShowRemindTimer.
        /// </summary>
        public void ShowRemindTimer()
        {
            _isShowRemindTimer = true;
            _isPressed[(int)RectID.ADD_TIMER] = true;
        }

        public void EndShowRemindTimer()
        {
            _isShowRemindTimer = false;
            _isPressed[(int)RectID.ADD_TIMER] = false;
        }

        /// <summary>
        /// Turns on the hint reminder with a sound; UpdateBoard blinks the hint button while it
        /// lasts.
        /// </summary>
        public void ShowRemindHint()
        {
            _isShowHint = true;
            _isPressed[(int)RectID.HINT] = true;
            SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TILE_HINT);
        }

        public void EndShowRemindHint()
        {
            _isShowHint = false;
            _isPressed[(int)RectID.HINT] = false;
            _timeCountToShowHint = 0;
        }
        /// <summary>
        /// Clears every button glow flag.
        /// </summary>
        void ResetPressed()
        {
            for (int i = 0; i < (int)RectID.TOTAL; i++)
            {
                _isPressed[i] = false;
            }
        }

        /// <summary>
        /// Removes the pressed and hint marks from all tiles, so no highlight stays on a slot whose
        /// contents slid after a removal.
        /// </summary>
        void ResetMatrixBoardPressedAndHint()
        {
            if (_lsTiles == null)
            {
                return;
            }

            foreach (CTile t in _lsTiles)
            {
                t.isPressed = false;
                t.isHintActived = false;
            }

        }

        /// <summary>
        /// Fetches a tile set and its image count. An exception from the texture manager is caught
        /// and ignored, leaving _pSetTexture and _totalInset as they were.
        /// </summary>
        void LoadTexture(TextureManager.TEX_NAME setName)
        {
            try
            {
                _pSetTexture = TextureManager.GetInstance().GetTexture(setName);
                _totalInset = _pSetTexture.TotalTextureInSet;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fetches the background set; an exception is caught and ignored, leaving the previous set
        /// in place.
        /// </summary>
        void LoadTextureBG(TextureManager.TEX_NAME setBGName)
        {
            try
            {
                _pSetTextureBg = TextureManager.GetInstance().GetTexture(setBGName);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Creates ROW_B * COL_B / 2 pairs, 25 for the default board, adding both tiles of a pair
        /// with the same m_nId so every id occurs an even number of times. Pairs take ids 0, 1, 2
        /// in order until the id would pass _totalInset - 1 - NumControl; later pairs reuse a
        /// random id below that bound. With 20 images and NumControl 2 the bound is 17: pairs 0 to
        /// 17 get ids 0 to 17 and pairs 18 to 24 take random ids from 0 to 16.
        /// </summary>
        void InitTileTexture()
        {
            int count = 0;
            Random r = new Random();
            for (int i = 0; i < (ROW_B * COL_B / 2); i++)
            {
                CTile tile1 = new CTile();
                CTile tile2 = new CTile();

                count = i;
                if (i > _totalInset - 1 - NumControl)
                {
                    count = r.Next(0, 100) % ((_totalInset - 1 - NumControl));
                }
                tile1.m_nId = count;
                tile1.m_sName = count.ToString();
                tile2.m_nId = count;
                tile2.m_sName = count.ToString();

                tile1.isActived = true;
                tile2.isActived = true;

                tile1.isHintActived = false;
                tile2.isHintActived = false;

                _lsTiles.Add(tile1);
                _lsTiles.Add(tile2);
                count += 1;
            }
        }
        /// <summary>
        /// Assigns each tile in list order to its cell: slot i * COL_B + j gets row i, column j and
        /// a pixel position, and the grid cell is marked occupied. Pairs still sit side by side
        /// here; ChangeRandomTile does the mixing.
        /// </summary>
        void RandomBoard()
        {
            for (int i = 0; i < ROW_B; i++)
            {
                for (int j = 0; j < COL_B; j++)
                {
                    CTile tile = _lsTiles[i * COL_B + j];
                    if (tile.isActived)
                    {
                        tile.m_nRow = i;
                        tile.m_nCol = j;
                        // The first index runs across the screen and the second down it: with
                        // Start_X 10, Start_Y 22 and 123-pixel cells, tile (3, 2) is drawn at
                        // (379, 268).
                        tile.m_pPos = new Point(Start_X + i * WIDTH_B, Start_Y + j * HEIGHT_B);
                        _matrixBoard[i, j] = 1;
                    }
                }
            }
        }
        /// <summary>
        /// Shuffles the ids of the active tiles by swapping them between tiles, leaving positions,
        /// the grid and the collection of ids unchanged, so every id keeps an even count. Returns
        /// -1 when fewer than four tiles are active, which StartGame uses to stop shuffling.
        /// </summary>
        int ChangeRandomTile()
        {
            if (_lsTiles == null)
            {
                return 0;
            }

            Random r = new Random();
            List<CTile> lsTileTmp = new List<CTile>();
            foreach (CTile tile in _lsTiles)
            {
                if (tile.isActived)
                {
                    lsTileTmp.Add(tile);
                }
            }
            // This guard also keeps the modulo divisors below above zero: with four tiles, Count /
            // 2 - 1 is 1.
            if (lsTileTmp.Count < 4)
            {
                return -1;
            }
            // n is 1000 to 9999 and k is at least 60, so both Next(1, ...) ranges are valid; index
            // lands in 0 to _totalInset - 2 - NumControl and only offsets which partners swap.
            int n = r.Next(1000, 10000);
            int k = r.Next(10, n) + r.Next(100, n + 2) / 2;
            int index = r.Next(1, k) % (_totalInset - 1 - NumControl);
            int indexb = 0;
            // First pass: each even position swaps ids with a partner among the first Count / 2 -
            // 1 positions. For 10 active tiles and index 3, position 0 swaps with 3, 2 with 1, 4
            // with 3, 6 with 1 and 8 with 3.
            for (int i = 0; i < lsTileTmp.Count - 1; i += 2)
            {
                indexb = ((i + index) % ((lsTileTmp.Count) / 2 - 1));
                int tmp = lsTileTmp[i].m_nId;
                lsTileTmp[i].m_nId = lsTileTmp[indexb].m_nId;
                lsTileTmp[indexb].m_nId = tmp;
            }

            index = r.Next(1, n + k) % (_totalInset - 1 - NumControl);

            // Second pass: each position i from 0 to Count - 2 swaps with (i + index) % (Count -
            // 1). For 10 tiles and index 3, position 0 swaps with 3, 1 with 4, and 8 with 2.
            for (int i = 0; i < lsTileTmp.Count - 1; i++)
            {
                indexb = ((i + index) % ((lsTileTmp.Count) - 1));
                int tmp = lsTileTmp[i].m_nId;
                lsTileTmp[i].m_nId = lsTileTmp[indexb].m_nId;
                lsTileTmp[indexb].m_nId = tmp;
            }

            foreach (CTile tile in lsTileTmp)
            {
                int index2 = (tile.m_nRow * COL_B + tile.m_nCol);
                if (index2 < 0 || index2 > ROW_B - 1)
                {
                    return 0;
                }
                _lsTiles[index2].m_nId = tile.m_nId;
            }

            lsTileTmp.Clear();
            return 1;
        }

        /// <summary>
        /// Tests unordered pairs of active tiles with CheckPath and stops at the first joinable
        /// one, recording it in _matrixPath and _countPathAvailable. Returns false only when no
        /// active pair can be joined; StartGame and ProcessEaten reshuffle until it returns true.
        /// </summary>
        bool HasPathAutoCheck()
        {
            _countPathAvailable = 0;

            for (int i = 0; i < ROW_B * COL_B; i++)
            {
                for (int j = 0; j < ROW_B * COL_B; j++)
                {
                    // The diagonal is pre-marked so a tile is never tested against itself;
                    // everything else, including the previous hint pair, is cleared.
                    if (i == j)
                    {
                        _CheckedBoard[i, j] = 1;
                        _matrixPath[i, j] = 0;
                    }
                    else
                    {
                        _CheckedBoard[i, j] = 0;
                        _matrixPath[i, j] = 0;
                    }
                }
            }

            // Tile indices double as matrix indices here, which holds because the list has at most
            // ROW_B * COL_B slots, one per cell.
            for (int i = 0; i < _lsTiles.Count; i++)
            {
                for (int j = 0; j < _lsTiles.Count; j++)
                {
                    if ((_lsTiles[i].isActived) && (_lsTiles[j].isActived) && (_CheckedBoard[i, j] == 0) && (CheckPath(_lsTiles[i], _lsTiles[j])))
                    {
                        _CheckedBoard[i, j] = 1;
                        _CheckedBoard[j, i] = 1;
                        _countPathAvailable++;
                        _matrixPath[i, j] = 1;
                        // Returning at the first pair means _countPathAvailable ends at 0 or 1 and
                        // _matrixPath holds at most one pair.
                        return true;
                    }
                    // Marking both orders lets the later (j, i) visit skip CheckPath.
                    _CheckedBoard[i, j] = 1;
                    _CheckedBoard[j, i] = 1;
                }
            }

            if (_countPathAvailable > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Touch-down. The popup, then the pause overlay, take the touch first; otherwise it lights
        /// any button it hits and, if it lands on the board, updates the selection.
        /// </summary>
        public void OnPressed(int x, int y)
        {
            if(_isEndGame)
            {
                return;
            }
            if (_popup.IsShow)
            {
                _popup.OnPressed(x, y);
                return;
            }
            if (_igm.IsShow)
            {
                _igm.OnPressed(x, y);
                return;
            }

            // Hit tests use strict comparisons, so a touch on a button's exact edge pixel does not
            // count. Only the glow is set here; the button's action runs on release.
            Rectangle rTmp = _rectDes[(int)RectID.HINT];
            Rectangle rTmpCon = _rectDes[(int)RectID.PAUSE];
            if (x > rTmp.X && x < rTmp.X + rTmp.Width && y > rTmp.Y && y < rTmp.Y + rTmp.Height)
            {
                _isPressed[(int)RectID.HINT] = true;
            }
            if (x > rTmpCon.X && x < rTmpCon.X + rTmpCon.Width && y > rTmpCon.Y && y < rTmpCon.Y + rTmpCon.Height)
            {
                _isPressed[(int)RectID.PAUSE] = true;
            }
            if (x > _rectDes[(int)RectID.ADD_TIMER].X && x < _rectDes[(int)RectID.ADD_TIMER].X + _rectDes[(int)RectID.ADD_TIMER].Width && y > _rectDes[(int)RectID.ADD_TIMER].Y && y < _rectDes[(int)RectID.ADD_TIMER].Y + _rectDes[(int)RectID.ADD_TIMER].Height)
            {
                _isPressed[(int)RectID.ADD_TIMER] = true;
            }

            // Touches outside the board, on any side, are ignored.
            // ProcessPressedOnBoard rejects out-of-range indices.
            if (x < Start_X || y < Start_Y || x - Start_X >= ROW_B * WIDTH_B || y - Start_Y >= COL_B * HEIGHT_B)
            {
                return;
            }
            ProcessPressedOnBoard(x, y);
        }

        /// <summary>
        /// Touch-up. It runs the action of any button under the finger, then passes board touches
        /// to ProcessReleasedOnBoard. A button needs only the release to land on it, not the press.
        /// </summary>
        public void OnReleased(int x, int y)
        {
            if (_isEndGame)
            {
                return;
            }
            if (_popup.IsShow)
            {
                _popup.OnReleased(x, y);
                return;
            }
            if (_igm.IsShow)
            {
                _igm.OnReleased(x, y);
                return;
            }
            // This also blanks a blinking reminder until its next toggle, since _isShowHint and
            // _isShowRemindTimer are left set and UpdateBoard keeps flipping them.
            ResetPressed();

            Rectangle rTmp = _rectDes[(int)RectID.HINT];
            Rectangle rTmpCon = _rectDes[(int)RectID.PAUSE];
            if (x > rTmp.X && x < rTmp.X + rTmp.Width && y > rTmp.Y && y < rTmp.Y + rTmp.Height)
            {
                SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                ProcessHint();
            }
            if (x > rTmpCon.X && x < rTmpCon.X + rTmpCon.Width && y > rTmpCon.Y && y < rTmpCon.Y + rTmpCon.Height)
            {
                SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                ProcessPause();
            }
            if (x > _rectDes[(int)RectID.ADD_TIMER].X && x < _rectDes[(int)RectID.ADD_TIMER].X + _rectDes[(int)RectID.ADD_TIMER].Width && y > _rectDes[(int)RectID.ADD_TIMER].Y && y < _rectDes[(int)RectID.ADD_TIMER].Y + _rectDes[(int)RectID.ADD_TIMER].Height)
            {
                SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                // 60 seconds for 9 coins through ProcessAddTimeSecond.
                ProcessAddTimeSecond(60);
            }

            if (x < Start_X || y < Start_Y || x - Start_X >= ROW_B * WIDTH_B || y - Start_Y >= COL_B * HEIGHT_B)
            {
                return;
            }
            ProcessReleasedOnBoard(x, y);
        }

        /// <summary>
        /// Returns whatever the popup or pause overlay returns when one is open; otherwise it opens
        /// the pause overlay and returns 0.
        /// </summary>
        public int OnProcessBackkey()
        {
            if (_popup.IsShow)
            {
                return _popup.OnProcessBackkey();
            }
            if (_igm.IsShow)
            {
                return _igm.OnProcessBackkey();
            }
            ProcessPause();
            return 0;
        }

        #endregion PUBLIC FUNCTIONS

        #region Game Control
        /// <summary>
        /// Each render method wraps its draws in try/catch so that SpriteBatch.End still runs if a
        /// Draw throws, leaving the batch ready for the next Begin.
        /// </summary>
        void RenderBackground()
        {
            _pSpriteBatch.Begin();
            try
            {
                _pSpriteBatch.Draw(_pSetTextureBg.Texture, _rectDes[(int)RectID.BACKGROUND], _rectSrc[(int)RectID.BACKGROUND], Color.White);

                _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.BACKGROUND_H], _rectSrc[(int)RectID.BACKGROUND_H], Color.White);

                _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.BACKGROUND_V], _rectSrc[(int)RectID.BACKGROUND_V], Color.White);
            }
            catch (Exception)
            {
            }
            _pSpriteBatch.End();
        }

        /// <summary>
        /// Draws the win or lose image, then the three buttons, then the glow over each control
        /// whose _isPressed flag is set. Only the HINT, PAUSE and ADD_TIMER flags are ever set true
        /// in this class, so the PRESS rectangles, which belong to the tile set, are not drawn from
        /// the control sheet here.
        /// </summary>
        void RenderControl()
        {
            _pSpriteBatch.Begin();
            try
            {

                // WIN_LVL and WIN_ALL share one image; a full win differs only in what UpdateBoard
                // does after the wait.
                if (_isShowWinLose)
                {
                    if (_isWin == StatusWin.WIN_LVL)
                    {
                        ShowWin();
                    }
                    else if (_isWin == StatusWin.WIN_ALL)
                    {
                        ShowWin();                      
                    }
                    else if (_isWin == StatusWin.LOSE)
                    {
                        ShowLose();
                    }
                }
                _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.HINT], _rectSrc[(int)RectID.HINT], Color.White);
                _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.PAUSE], _rectSrc[(int)RectID.PAUSE], Color.White);
                _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.ADD_TIMER], _rectSrc[(int)RectID.ADD_TIMER], Color.White);

                for (int i = 0; i < (int)RectID.TOTAL; i++)
                {
                    if (_isPressed[i] == true)
                    {
                        _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[i], _rectSrcGlow[i], Color.White);
                    }
                }
            }
            catch (Exception)
            {
            }
            _pSpriteBatch.End();
        }
        /// <summary>
        /// Draws active tiles only, so removed or emptied cells show the background; while a level
        /// win is on screen the board is skipped.
        /// </summary>
        void RenderMatrixBoard()
        {
            if (_isWin == StatusWin.WIN_LVL || _isWin == StatusWin.WIN_LVL)
            {
                return;
            }
            _pSpriteBatch.Begin();
            try
            {
                foreach (CTile tile in _lsTiles)
                {
                    if (tile.isActived)
                    {
                        Rectangle rectTmp = new Rectangle(tile.m_pPos.X, tile.m_pPos.Y, WIDTH_B, HEIGHT_B);
                        // The tile's id, as text, is its key in the tile set's rectangle map.
                        _pSetTexture.RectSrcMap.TryGetValue(tile.m_nId.ToString(), out rectsrc);
                        _pSpriteBatch.Draw(_pSetTexture.Texture, rectTmp, rectsrc, Color.White);

                        // Selected tiles get the pressed overlay in white and hinted tiles the
                        // same overlay tinted red; both switch between plain and glow frames as
                        // _isShowGlow flips.
                        if (tile.isPressed == true)
                        {
                            if(_isShowGlow)
                            { 
                            _pSpriteBatch.Draw(_pSetTexture.Texture, rectTmp, _rectSrcGlow[(int)RectID.PRESS], Color.White);
                            }
                            else
                            {
                            _pSpriteBatch.Draw(_pSetTexture.Texture, rectTmp, _rectSrc[(int)RectID.PRESS], Color.White);
                            }
                        }

                        if (tile.isHintActived == true)
                        {
                            if(_isShowGlow)
                            { 
                                _pSpriteBatch.Draw(_pSetTexture.Texture, rectTmp, _rectSrcGlow[(int)RectID.PRESS], Color.Red);
                            }
                            else
                            {
                                _pSpriteBatch.Draw(_pSetTexture.Texture, rectTmp, _rectSrc[(int)RectID.PRESS], Color.Red);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            _pSpriteBatch.End();
        }


        /// <summary>
        /// ShowWin and ShowLose draw without their own Begin and End, so they must only be called
        /// inside RenderControl's batch.
        /// </summary>
        void ShowWin()
        {
            _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.WIN_WIN], _rectSrc[(int)RectID.WIN_WIN], Color.White);
        }

        void ShowLose()
        {
            _pSpriteBatch.Draw(_pControlTexture.Texture, _rectDes[(int)RectID.WIN_LOSE], _rectSrc[(int)RectID.WIN_LOSE], Color.White);
        }
        /// <summary>
        /// Tags the popup with NOT_ENOUGH_COIN so that pressing OK goes through _popup_CallBack,
        /// which pauses and sets IsGoToShop.
        /// </summary>
        void ShowNotEnoughCoin(string needCoin)
        {
            string strMess = string.Format("You do not enough {0} coin for this feature.\nTo earn more coins.\nYou should click on below banner advertising\nOr go to EarnCoin Page", needCoin);
            _popup.Show(strMess, true, Popup.LOCATION.NOT_ENOUGH_COIN);
        }
        #endregion Game Control

        #region Rendering Functions


        /// <summary>
        /// Maps a touch to a tile slot and advances the first half of the two-tap selection. Worked
        /// case: Start_X 10, Start_Y 22, 123-pixel cells and a touch at (400, 300) give x1 = 390 /
        /// 123 = 3, y1 = 278 / 123 = 2 and index 3 * 5 + 2 = 17.
        /// </summary>
        void ProcessPressedOnBoard(int x, int y)
        {
            if (_isShowWinLose)
            {
                return;
            }

            int x1 = (x - Start_X) / WIDTH_B;
            int y1 = (y - Start_Y) / HEIGHT_B;
            int index = x1 * COL_B + y1;
            // An index past the list, possible when ROW_B * COL_B is odd and the last cell has no
            // tile, drops the first selection.
            if (index < 0 || index > _lsTiles.Count - 1)
            {
                if (_curIndexSelected >= 0)
                {
                    _lsTiles[_curIndexSelected].isPressed = false;
                }
                _curIndexSelected = -1;
                return;
            }
            // Touching either tile of the lit hint pair clears the hint marks on both.
            if (index == _curIndexHint.X || index == _curIndexHint.Y)
            {
                _lsTiles[_curIndexHint.X].isHintActived = false;
                _lsTiles[_curIndexHint.Y].isHintActived = false;
            }
            // Once a first tile is confirmed, a press on any other tile becomes the pending second
            // selection, replacing an earlier pending one.
            if (index != _curIndexSelected && index != _curIndexSelected2 && _isSelectedIndex1 && _isSelectIndex2)
            {
                _lsTiles[index].isPressed = true;
                if (_curIndexSelected2 >= 0)
                {
                    _lsTiles[_curIndexSelected2].isPressed = false;
                }
                _curIndexSelected2 = index;
            }
            else
            {
                // Before confirmation, a press on a new tile moves the first selection to it;
                // pressing the current first tile again changes nothing. A press can mark an empty
                // cell's slot, which is not drawn and is rejected on release.
                if (index != _curIndexSelected && _isSelectIndex2 == false)
                {
                    _lsTiles[index].isPressed = true;
                    if (_curIndexSelected >= 0)
                    {
                        _lsTiles[_curIndexSelected].isPressed = false;
                    }
                    _curIndexSelected = index;
                }
            }
        }

        /// <summary>
        /// Adds time for coins: 10 seconds cost 3 coins and 60 cost 9. If the balance is short, the
        /// not-enough-coins popup opens and nothing is added or taken; any other amount is added
        /// without a charge.
        /// </summary>
        void ProcessAddTimeSecond(int timeAdd)
        {
            if(timeAdd == 10)
            {
                if (CoinManager.GetInstance().Coin < 3)
                {
                    ShowNotEnoughCoin( 3.ToString());
                    return;
                }
                CoinManager.GetInstance().SetRemoveCoinAnim(3);
            }
            else if(timeAdd == 60)
            {
                if (CoinManager.GetInstance().Coin < 9)
                {
                    ShowNotEnoughCoin( 9.ToString());
                    return;
                }
                CoinManager.GetInstance().SetRemoveCoinAnim(9);
            }
           
            // TotalTime counts milliseconds, so 60 seconds adds 60000.
            TimeManager.TotalTime += timeAdd * 1000;
        }

        /// <summary>
        /// Completes a tap. The index comes from a point OnReleased has already limited to the
        /// board. A release on the pending second tile, different from the first and still active,
        /// judges the pair; otherwise a release on an active tile while no first tile is confirmed
        /// confirms the first selection there.
        /// </summary>
        void ProcessReleasedOnBoard(int x, int y)
        {
            if (_isShowWinLose)
            {
                return;
            }

            int x1 = (x - Start_X) / WIDTH_B;
            int y1 = (y - Start_Y) / HEIGHT_B;
            int index = x1 * COL_B + y1;
            // Both selections must exist and the release must land on the second one; releasing
            // anywhere else leaves the pending second tile in place.
            if ((_curIndexSelected >= 0) && (_curIndexSelected2 >= 0) && (index == _curIndexSelected2) && (index != _curIndexSelected) && (_lsTiles[index].isActived))
            {
                ProcessSelectedTileSecond();
                _isSelectedIndex1 = false;
                _isSelectIndex2 = false;
            }
            else
            {
                // The first selection moves to where the finger is lifted, which may differ from
                // where it went down; a board press must have come first, since _curIndexSelected
                // has to be set already.
                if ((_curIndexSelected >= 0) && (_isSelectedIndex1 == false) && (_lsTiles[index].isActived))
                {
                    _lsTiles[_curIndexSelected].isPressed = false;
                    _lsTiles[index].isPressed = true;
                    _curIndexSelected = index;
                    _isSelectedIndex1 = true;
                    _isSelectIndex2 = true;
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TILE_SELECT);
                }
            }
        }

        #endregion Rendering Functions

        #region Process Game Function

        void RenderPathEaten()
        {
        }
        /// <summary>
        /// Exchanges only the id and the active flag between two slots; the CTile objects and their
        /// grid and screen positions stay put, which keeps each slot tied to its cell.
        /// </summary>
        void SwapTile(int indexa, int indexb)
        {
            CTile tmp1 = _lsTiles[indexa];
            CTile tmp2 = _lsTiles[indexb];

            int iD = tmp1.m_nId;
            bool isActive = tmp1.isActived;

            tmp1.m_nId = tmp2.m_nId;
            tmp1.isActived = tmp2.isActived;
            tmp2.isActived = isActive;
            tmp2.m_nId = iD;
        }

        /// <summary>
        /// Removes the tile at (row, col) by sliding the rest of its line one cell toward it and
        /// emptying the far end. The removed tile's id and active flag travel step by step through
        /// SwapTile to endy or endx, where the slot is deactivated and the grid cell zeroed.
        /// isMiddle stops the slide at the middle of the line instead of its edge.
        /// </summary>
        void GoToDirection(DirectionAlign direct, int row, int col, bool isMiddle)
        {
            int x = 0, y = 0;
            int endx = 0, endy = 0;
            switch (direct)
            {
                // UP moves cells with a larger second index toward smaller: removing (3, 1) on a
                // 5-cell line copies cells 2, 3, 4 into 1, 2, 3 and empties (3, 4). With isMiddle,
                // endy is (int)(5 / 2 - 0.5f) = 1, so only cells up to column 1 move.
                case DirectionAlign.UP:
                    x = row;
                    endy = COL_B - 1;
                    if (isMiddle)
                    {
                        endy = (int)(COL_B / 2 - 0.5f);
                    }
                    y = col;
                    for (; y < endy; y++)
                    {
                        _matrixBoard[x, y] = _matrixBoard[x, y + 1];
                        SwapTile(x * COL_B + y, x * COL_B + (y + 1));
                    }
                    if (y == endy || y == COL_B - 1)
                    {
                        _matrixBoard[x, y] = 0;
                        int index = x * COL_B + y;
                        _lsTiles[index].isActived = false;
                        _lsTiles[index].isHintActived = false;
                        _lsTiles[index].isPressed = false;
                    }
                    break;
                // DOWN mirrors UP toward larger second index. With isMiddle and COL_B 5, endy is
                // (int)(2 + 0.5f) = 2, so a removal at column 4 shifts columns 2 and 3 down by one
                // and empties column 2.
                case DirectionAlign.DOWN:
                    x = row;
                    endy = 0;
                    if (isMiddle)
                    {
                        endy = (int)(COL_B / 2 + 0.5f);
                    }
                    y = col;
                    for (; y > endy; y--)
                    {
                        _matrixBoard[x, y] = _matrixBoard[x, y - 1];
                        SwapTile(x * COL_B + y, x * COL_B + (y - 1));
                    }
                    if (y == endy || y == 0)
                    {
                        _matrixBoard[x, y] = 0;
                        int index = x * COL_B + y;
                        _lsTiles[index].isActived = false;
                        _lsTiles[index].isHintActived = false;
                        _lsTiles[index].isPressed = false;
                    }
                    break;
                // LEFT slides along the first index toward smaller values and empties the last
                // row, or row (int)(10 / 2 - 0.5f) = 4 with isMiddle on the default board.
                case DirectionAlign.LEFT:
                    y = col;
                    endx = ROW_B - 1;
                    if (isMiddle)
                    {
                        endx = (int)(ROW_B / 2 - 0.5f);
                    }
                    x = row;
                    for (; x < endx; x++)
                    {
                        _matrixBoard[x, y] = _matrixBoard[x + 1, y];
                        SwapTile(x * COL_B + y, (x + 1) * COL_B + y);
                    }
                    if (x == endx || x == ROW_B - 1)
                    {
                        _matrixBoard[x, y] = 0;
                        int index = x * COL_B + y;
                        _lsTiles[index].isActived = false;
                        _lsTiles[index].isHintActived = false;
                        _lsTiles[index].isPressed = false;
                    }
                    break;
                // RIGHT slides toward larger first index and empties row 0, or row (int)(5 + 0.5f)
                // = 5 with isMiddle on the default board.
                case DirectionAlign.RIGHT:
                    y = col;
                    endx = 0;
                    if (isMiddle)
                    {
                        endx = (int)(ROW_B / 2 + 0.5f);
                    }
                    x = row;
                    for (; x > endx; x--)
                    {
                        _matrixBoard[x, y] = _matrixBoard[x - 1, y];
                        SwapTile(x * COL_B + y, (x - 1) * COL_B + y);
                    }
                    if (x == endx || x == 0)
                    {
                        _matrixBoard[x, y] = 0;
                        int index = x * COL_B + y;
                        _lsTiles[index].isActived = false;
                        _lsTiles[index].isHintActived = false;
                        _lsTiles[index].isPressed = false;
                    }
                    break;
            }
        }


        /// <summary>
        /// Removes a matched pair, with the level choosing how the board closes: levels 1 and 10
        /// leave holes, and the other listed levels slide tiles up, down, left, right, or toward
        /// the two halves of the board.
        /// </summary>
        void ProcessEatenWithLevel(CTile tile1, CTile tile2)
        {
            int level = GameManager.GetInstance().Level;
            int middlePoint = 0;
            switch (level)
            {
                case 1:
                case 10:
                    tile1.isActived = false;
                    tile2.isActived = false;
                    _matrixBoard[tile1.m_nRow, tile1.m_nCol] = 0;
                    _matrixBoard[tile2.m_nRow, tile2.m_nCol] = 0;
                    break;
                // When both tiles share a line, the call order matters. UP from column c only
                // moves cells beyond c, so handling the larger m_nCol first leaves the other tile
                // in its own slot for the second call; the reverse order would shift it away
                // before its call.
                case 2:
                case 8:
                    if (tile1.m_nCol > tile2.m_nCol)
                    {
                        GoToDirection(DirectionAlign.UP, tile1.m_nRow, tile1.m_nCol, false);
                        GoToDirection(DirectionAlign.UP, tile2.m_nRow, tile2.m_nCol, false);
                    }
                    else
                    {
                        GoToDirection(DirectionAlign.UP, tile2.m_nRow, tile2.m_nCol, false);
                        GoToDirection(DirectionAlign.UP, tile1.m_nRow, tile1.m_nCol, false);
                    }
                    break;
                // DOWN only moves cells before the removed one, so the smaller m_nCol goes first
                // for the same reason.
                case 3:
                case 13:
                    if (tile1.m_nCol < tile2.m_nCol)
                    {
                        GoToDirection(DirectionAlign.DOWN, tile1.m_nRow, tile1.m_nCol, false);
                        GoToDirection(DirectionAlign.DOWN, tile2.m_nRow, tile2.m_nCol, false);
                    }
                    else
                    {
                        GoToDirection(DirectionAlign.DOWN, tile2.m_nRow, tile2.m_nCol, false);
                        GoToDirection(DirectionAlign.DOWN, tile1.m_nRow, tile1.m_nCol, false);
                    }
                    break;
                // LEFT only moves cells after the removed one along the first index, so the larger
                // m_nRow goes first.
                case 4:
                case 11:
                    if (tile1.m_nRow > tile2.m_nRow)
                    {
                        GoToDirection(DirectionAlign.LEFT, tile1.m_nRow, tile1.m_nCol, false);
                        GoToDirection(DirectionAlign.LEFT, tile2.m_nRow, tile2.m_nCol, false);
                    }
                    else
                    {
                        GoToDirection(DirectionAlign.LEFT, tile2.m_nRow, tile2.m_nCol, false);
                        GoToDirection(DirectionAlign.LEFT, tile1.m_nRow, tile1.m_nCol, false);
                    }
                    break;
                // RIGHT only moves cells before the removed one, so the smaller m_nRow goes first.
                case 5:
                case 9:
                    if (tile1.m_nRow < tile2.m_nRow)
                    {
                        GoToDirection(DirectionAlign.RIGHT, tile1.m_nRow, tile1.m_nCol, false);
                        GoToDirection(DirectionAlign.RIGHT, tile2.m_nRow, tile2.m_nCol, false);
                    }
                    else
                    {
                        GoToDirection(DirectionAlign.RIGHT, tile2.m_nRow, tile2.m_nCol, false);
                        GoToDirection(DirectionAlign.RIGHT, tile1.m_nRow, tile1.m_nCol, false);
                    }
                    break;
                case 6:
                case 14:
                    // With COL_B = 5 this is (int)(2 - 0.5f) = 1. Tiles in columns 0..1 close
                    // upward and tiles in 3..4 close downward. Two tiles in the same half, column 1
                    // included in the upper one, are removed in order, as for levels 2 and 3.
                    middlePoint = (int)(COL_B / 2 - 0.5f);
                    if (tile1.m_nCol <= middlePoint &&
                        tile2.m_nCol <= middlePoint)
                    {
                        if (tile1.m_nCol > tile2.m_nCol)
                        {
                            GoToDirection(DirectionAlign.UP, tile1.m_nRow, tile1.m_nCol, true);
                            GoToDirection(DirectionAlign.UP, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.UP, tile2.m_nRow, tile2.m_nCol, true);
                            GoToDirection(DirectionAlign.UP, tile1.m_nRow, tile1.m_nCol, true);
                        }
                    }
                    else if (tile1.m_nCol > middlePoint &&
                        tile2.m_nCol > middlePoint)
                    {
                        if (tile1.m_nCol < tile2.m_nCol)
                        {
                            GoToDirection(DirectionAlign.DOWN, tile1.m_nRow, tile1.m_nCol, true);
                            GoToDirection(DirectionAlign.DOWN, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.DOWN, tile2.m_nRow, tile2.m_nCol, true);
                            GoToDirection(DirectionAlign.DOWN, tile1.m_nRow, tile1.m_nCol, true);
                        }
                    }
                    else
                    {
                        // The two tiles are on different halves. Each closes toward its own
                        // side, so the order of the two calls does not matter.
                        if (tile1.m_nCol <= middlePoint)
                        {
                            GoToDirection(DirectionAlign.UP, tile1.m_nRow, tile1.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.DOWN, tile1.m_nRow, tile1.m_nCol, true);
                        }

                        if (tile2.m_nCol <= middlePoint)
                        {
                            GoToDirection(DirectionAlign.UP, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.DOWN, tile2.m_nRow, tile2.m_nCol, true);
                        }
                    }
                    break;
                case 7:
                case 12:
                    // With ROW_B = 10 this is (int)(5 - 0.5f) = 4. Rows 0..4 close left and rows
                    // 5..9 close right; two tiles in the same half are removed in order.
                    middlePoint = (int)(ROW_B / 2 - 0.5f);
                    if (tile1.m_nRow <= middlePoint &&
                        tile2.m_nRow <= middlePoint)
                    {
                        if (tile1.m_nRow > tile2.m_nRow)
                        {
                            GoToDirection(DirectionAlign.LEFT, tile1.m_nRow, tile1.m_nCol, true);
                            GoToDirection(DirectionAlign.LEFT, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.LEFT, tile2.m_nRow, tile2.m_nCol, true);
                            GoToDirection(DirectionAlign.LEFT, tile1.m_nRow, tile1.m_nCol, true);
                        }
                    }
                    else if (tile1.m_nRow > middlePoint &&
                        tile2.m_nRow > middlePoint)
                    {
                        if (tile1.m_nRow < tile2.m_nRow)
                        {
                            GoToDirection(DirectionAlign.RIGHT, tile1.m_nRow, tile1.m_nCol, true);
                            GoToDirection(DirectionAlign.RIGHT, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.RIGHT, tile2.m_nRow, tile2.m_nCol, true);
                            GoToDirection(DirectionAlign.RIGHT, tile1.m_nRow, tile1.m_nCol, true);
                        }
                    }
                    else
                    {
                        if (tile1.m_nRow <= middlePoint)
                        {
                            GoToDirection(DirectionAlign.LEFT, tile1.m_nRow, tile1.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.RIGHT, tile1.m_nRow, tile1.m_nCol, true);
                        }

                        if (tile2.m_nRow <= middlePoint)
                        {
                            GoToDirection(DirectionAlign.LEFT, tile2.m_nRow, tile2.m_nCol, true);
                        }
                        else
                        {
                            GoToDirection(DirectionAlign.RIGHT, tile2.m_nRow, tile2.m_nCol, true);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies a successful match: the hint reminder stops, the tiles are removed by level,
        /// highlights clear, a sound and a 10-point score animation play at screen centre, then the
        /// win test runs and, if play goes on, the board is reshuffled until a joinable pair
        /// exists.
        /// </summary>
        void ProcessEaten(CTile tile1, CTile tile2)
        {
            EndShowRemindHint();
            ProcessEatenWithLevel(tile1, tile2);
            ResetMatrixBoardPressedAndHint();
            SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TILE_EAT_SUCCESS);
            ScoreManager.GetInstance().SetAnimationAddScore(new Vector2(GameManager.ScreenWidth / 2, GameManager.ScreenHeight / 2), 10);
            _countEaten++;
            // With 50 tiles the threshold is 25 - 3 = 22, so ProcessWin runs from the 22nd removal
            // on; it declares a win only when no grid cell is still occupied.
            if (_countEaten >= (_lsTiles.Count / 2) - 3)
            {
                ProcessWin();
            }
            // The reshuffle is skipped once the win image is up. Otherwise the loop also refreshes
            // _matrixPath, which ProcessHint needs to point at a pair on the current board.
            if (!_isShowWinLose)
            {
                while (!HasPathAutoCheck())
                {
                    ChangeRandomTile();
                }
            }

        }

        /// <summary>
        /// Hands the final score to GameManager only when it is above zero; IsWon is true only for
        /// a full win.
        /// </summary>
        void AddPlayerScore()
        {
            if (ScoreManager.GetInstance().Score > 0)
            {
                PlayerScore newScore = new PlayerScore();
                newScore.IsWon = _isWin == StatusWin.WIN_ALL;
                newScore.PlayerName = "Player Name";
                newScore.Score = ScoreManager.GetInstance().Score;
                newScore.GameMode = GameManager.GetInstance().GetCurrentGameMode();
                newScore.Level = GameManager.GetInstance().Level;
                newScore.TotalTime = GameManager.GetInstance().TotalTimePlayed;
                GameManager.GetInstance().TempPlayerScore = newScore;
                GameManager.GetInstance().IsHasScore = true;
            }
            else
            {
                GameManager.GetInstance().IsHasScore = false;
            }
        }

        /// <summary>
        /// Declares the win once the grid is empty: the clocks stop, level 14 or above counts as a
        /// full win and anything lower as a level win, and a time bonus is added.
        /// </summary>
        void ProcessWin()
        {
            if (CheckWin())
            {
                TimeManager.GetInstance().StopTimeCount();
                GameManager.GetInstance().IsTimePlayingCount = false;
                if (GameManager.GetInstance().Level >= 14)
                {
                    _isShowWinLose = true;
                    _isWin = StatusWin.WIN_ALL;
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.WIN_ALL);
                }
                else
                {
                    _isShowWinLose = true;
                    _isWin = StatusWin.WIN_LVL;
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.WIN_WIN);
                }

                // The bonus brackets scale with the level. At level 3 the bounds are 180000,
                // 270000 and 540000, so a TotalTimePlayed of 200000 falls in the second bracket
                // and calls AddToScore(700, 2.5f).
                if (GameManager.GetInstance().TotalTimePlayed <= GameManager.GetInstance().Level * 60 *1000)
                {
                    ScoreManager.GetInstance().AddToScore(1100, 3);
                }
                else  if (GameManager.GetInstance().TotalTimePlayed <= GameManager.GetInstance().Level * 90 * 1000)
                {
                    ScoreManager.GetInstance().AddToScore(700, 2.5f);
                }
                else if (GameManager.GetInstance().TotalTimePlayed <= GameManager.GetInstance().Level * 3 * 60 * 1000)
                {
                    ScoreManager.GetInstance().AddToScore(500, 2);
                }
                else
                {
                    ScoreManager.GetInstance().AddToScore(100, 1);
                }
            }
        }

        /// <summary>
        /// Buys a hint for 5 coins, with the balance checked before charging. It lights the pair
        /// HasPathAutoCheck last stored in _matrixPath and records it in _curIndexHint; both tiles
        /// must still be active.
        /// </summary>
        void ProcessHint()
        {
            if (_isShowWinLose)
            {
                return;
            }
            if(CoinManager.GetInstance().Coin < 5)
            {
                ShowNotEnoughCoin(5.ToString());
                return;
            }
            EndShowRemindHint();
            CoinManager.GetInstance().SetRemoveCoinAnim(5);
            // _matrixPath is indexed by tile slot, so i and j are also the _lsTiles indices lit
            // here.
            for (int i = 0; i < ROW_B * COL_B; i++)
            {
                for (int j = 0; j < ROW_B * COL_B; j++)
                {
                    if ((_matrixPath[i, j] == 1) && (_lsTiles[i].isActived) && (_lsTiles[j].isActived))
                    {
                        _lsTiles[i].isHintActived = true;
                        _lsTiles[j].isHintActived = true;
                        _curIndexHint.X = i;
                        _curIndexHint.Y = j;
                        SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TILE_HINT);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the pause overlay; from then on updates, touches and the back key go to it.
        /// </summary>
        public void ProcessPause()
        {
            _igm.Show(true);
        }

        /// <summary>
        /// The level counts as cleared only when every grid cell is 0.
        /// </summary>
        bool CheckWin()
        {
            for (int i = 0; i < ROW_B; i++)
            {
                for (int j = 0; j < COL_B; j++)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Judges the pending pair: a joinable pair is removed through ProcessEaten, otherwise both
        /// highlights go and a fail sound plays. Either way both selections return to -1.
        /// </summary>
        void ProcessSelectedTileSecond()
        {
            CTile key2 = _lsTiles[_curIndexSelected2];
            key2.isPressed = true;
            CTile key1 = _lsTiles[_curIndexSelected];
            if ((CheckPath(key1, key2) == true))
            {
                RenderPathEaten();
                ProcessEaten(key1, key2);
            }
            else
            {
                key1.isPressed = false;
                key2.isPressed = false;
                SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TILE_EAT_FAIL);
            }
            _curIndexSelected = -1;
            _curIndexSelected2 = -1;
        }

        /// <summary>
        /// Decides whether two tiles can be joined. Ids must match; then their relative position
        /// picks helpers that each expect their first point on a given side of the second, with
        /// arguments swapped where needed. Every helper treats the first occupied cell it meets as
        /// the end of a segment and succeeds only if that cell is the target, so the target's own
        /// grid cell must hold 1.
        /// </summary>
        bool CheckPath(CTile tile1, CTile tile2)
        {
            if (tile1.m_nId != tile2.m_nId)
                return false; //not the same kind
            Point rowCol1 = new Point(tile1.m_nRow, tile1.m_nCol);
            Point rowCol2 = new Point(tile2.m_nRow, tile2.m_nCol);

            // First tile has the smaller first index and the larger second index, for example (2,
            // 4) and (6, 1). Shorter paths are tried first; || stops at the first success, so the
            // order only changes which helper's out value lands in _middlePoint.
            if (rowCol1.X < rowCol2.X)
            {
                if (rowCol1.Y > rowCol2.Y)
                {
                    return FindRU(rowCol1, rowCol2, out _middlePoint)
                        || FindUR(rowCol1, rowCol2, out _middlePoint)
                        || FindRUL(rowCol1, rowCol2, out _middlePoint)
                        || FindURD(rowCol1, rowCol2, out _middlePoint)
                        || FindURU(rowCol1, rowCol2, out _middlePoint)
                        || FindRUR(rowCol1, rowCol2, out _middlePoint)

                        || FindDRU(rowCol1, rowCol2, out _middlePoint)
                        || FindLUR(rowCol1, rowCol2, out _middlePoint);
                }
                else if (rowCol1.Y < rowCol2.Y)
                {
                    // Here the second tile has both indices larger, so it is passed as A and the
                    // helpers for the mirrored diagonal search from it toward the first tile.
                    return FindUL(rowCol2, rowCol1, out _middlePoint)
                        || FindLU(rowCol2, rowCol1, out _middlePoint)
                        || FindULD(rowCol2, rowCol1, out _middlePoint)
                        || FindLUR(rowCol2, rowCol1, out _middlePoint)
                        || FindULU(rowCol2, rowCol1, out _middlePoint)
                        || FindLUL(rowCol2, rowCol1, out _middlePoint)

                        || FindDLU(rowCol2, rowCol1, out _middlePoint)
                        || FindRUL(rowCol2, rowCol1, out _middlePoint);
                }
                else if (rowCol1.Y == rowCol2.Y)
                {
                    // Same second index: FindLeft needs A to have the larger first index, so the
                    // second tile goes first; the other two helpers detour above and below the
                    // line.
                    return FindLeft(rowCol2, rowCol1, out _middlePoint) || FindULD(rowCol2, rowCol1, out _middlePoint) || FindDLU(rowCol2, rowCol1, out _middlePoint);
                }
            }
            else if (rowCol1.X > rowCol2.X)
            {
                if (rowCol1.Y > rowCol2.Y)
                {
                    return FindUL(rowCol1, rowCol2, out _middlePoint)
                        || FindLU(rowCol1, rowCol2, out _middlePoint)
                        || FindULD(rowCol1, rowCol2, out _middlePoint)
                        || FindLUR(rowCol1, rowCol2, out _middlePoint)
                        || FindULU(rowCol1, rowCol2, out _middlePoint)
                        || FindLUL(rowCol1, rowCol2, out _middlePoint)

                        || FindDLU(rowCol1, rowCol2, out _middlePoint)
                        || FindRUL(rowCol1, rowCol2, out _middlePoint);
                }
                else if (rowCol1.Y < rowCol2.Y)
                {
                    return FindRU(rowCol2, rowCol1, out _middlePoint)
                        || FindUR(rowCol2, rowCol1, out _middlePoint)
                        || FindRUL(rowCol2, rowCol1, out _middlePoint)
                        || FindURD(rowCol2, rowCol1, out _middlePoint)
                        || FindURU(rowCol2, rowCol1, out _middlePoint)
                        || FindRUR(rowCol2, rowCol1, out _middlePoint)

                        || FindDRU(rowCol2, rowCol1, out _middlePoint)
                        || FindLUR(rowCol2, rowCol1, out _middlePoint)
                        ;
                }
                else if (rowCol1.Y == rowCol2.Y)
                {
                    return FindLeft(rowCol1, rowCol2, out _middlePoint) || FindULD(rowCol1, rowCol2, out _middlePoint) || FindDLU(rowCol1, rowCol2, out _middlePoint);
                }

            }
            else if (rowCol1.X == rowCol2.X)
            {
                // Same first index: FindUp expects A to have the larger second index; FindRUL and
                // FindLUR detour around the right and the left.
                if (rowCol1.Y > rowCol2.Y)
                {
                    return FindUp(rowCol1, rowCol2, out _middlePoint) || FindRUL(rowCol1, rowCol2, out _middlePoint) || FindLUR(rowCol1, rowCol2, out _middlePoint);
                }
                else if (rowCol1.Y < rowCol2.Y)
                {
                    return FindUp(rowCol2, rowCol1, out _middlePoint) || FindRUL(rowCol2, rowCol1, out _middlePoint) || FindLUR(rowCol2, rowCol1, out _middlePoint);
                }
            }
            // Two tiles in the same cell never match.
            return false;
        }

        //FIND LEFT
        private bool FindUL(Point A, Point B, out int xmid)
        {
            // L path from A up along its own first index to B's second index, then left to B;
            // needs A.X > B.X and A.Y > B.Y. The vertical run must be empty including the corner,
            // and on the horizontal run the first occupied cell must be B. Up here means a smaller
            // second index, which RandomBoard draws higher on screen. xmid gets B.X on success and
            // -1 otherwise.
            int i, j;
            xmid = -1;
            for (j = A.Y - 1; j >= B.Y; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    break;
                }
                if (j == B.Y)
                {
                    for (i = A.X - 1; i >= B.X; i--)
                    {
                        if (_matrixBoard[i, j] == 1)
                        {
                            if (i == B.X)
                            {
                                xmid = i;
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// L path the other way round: left along A.Y to B.X, then up to B; the corner (B.X, A.Y)
        /// must be empty.
        /// </summary>
        private bool FindLU(Point A, Point B, out int xmid)
        {
            int i, j;
            xmid = -1;

            for (i = A.X - 1; i >= B.X; i--)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    break;
                }
                if (i == B.X)
                {
                    for (j = A.Y - 1; j >= B.Y; j--)
                    {
                        if (_matrixBoard[i, j] == 1)
                        {
                            if (j == B.Y)
                            {
                                xmid = i;
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Three-segment path: left from A to some first index i, up to B's second index, then
        /// right to B. It tries i from A.X - 1 down to 0 and gives up as soon as the cell beside A
        /// on its line is blocked. Only i at or below B.X can finish, because the last leg walks
        /// from i up to B.X; with A on either side of B this also covers a detour around B's left.
        /// </summary>
        private bool FindLUR(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (i = A.X - 1; i >= 0; i--)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    return false;
                }
                for (j = A.Y - 1; j > B.Y; j--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (j == B.Y && _matrixBoard[i, j] == 0)
                {
                    for (k = i; k <= B.X; k++)
                    {
                        if (_matrixBoard[k, B.Y] == 1)
                        {
                            if (k != B.X)
                            {
                                break;
                            }
                            xmid = i;
                            return true;
                        }
                    }
                }
            }
            // Fallback around the left edge: reaching here means every cell left of A on its line
            // was empty, so the path leaves the board, runs outside it and re-enters along B's
            // line from index 0, where the first occupied cell must be B. xmid is then -1.
            if (i <= 0)
            {
                for (k = 0; k <= B.X; k++)
                {
                    if (_matrixBoard[k, B.Y] == 1)
                    {
                        if (k == B.X)
                        {
                            xmid = i;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Up from A to some second index j, left to B.X, then down to B. j runs from A.Y - 1
        /// toward 0 and the search stops at the first blocked cell above A; only j no greater than
        /// B.Y can finish. The fallback after the loop covers the route above the top edge,
        /// entering B's line from index 0.
        /// </summary>
        private bool FindULD(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;

            for (j = A.Y - 1; j >= 0; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X - 1; i > B.X; i--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k <= B.Y; k++)
                    {
                        if (_matrixBoard[B.X, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            if (j <= 0)
            {
                for (k = 0; k <= B.Y; k++)
                {
                    if (_matrixBoard[B.X, k] == 1)
                    {
                        if (k == B.Y)
                        {
                            xmid = j;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Z path: left to some i strictly between B.X and A.X, up to B.Y, then left to B; unlike
        /// FindLUR it has no edge fallback.
        /// </summary>
        private bool FindLUL(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (i = A.X - 1; i > B.X; i--)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    return false;
                }
                for (j = A.Y - 1; j > B.Y; j--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (j == B.Y && _matrixBoard[i, j] == 0)
                {

                    for (k = i; k >= B.X; k--)
                    {
                        if (_matrixBoard[k, B.Y] == 1)
                        {
                            if (k != B.X)
                            {
                                break;
                            }
                            xmid = i;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Z path: up to some j strictly between B.Y and A.Y, left to B.X, then up to B.
        /// </summary>
        private bool FindULU(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (j = A.Y - 1; j > B.Y; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X - 1; i > B.X; i--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k >= B.Y; k--)
                    {
                        if (_matrixBoard[i, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        //FIND RIGHT
        private bool FindRU(Point A, Point B, out int xmid)
        {
            // Mirror of FindUL for A.X < B.X: right along A.Y to B.X, corner included, then up to
            // B.
            xmid = -1;
            int i, j;

            for (i = A.X + 1; i <= B.X; i++)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    break;
                }
                if (i == B.X)
                {
                    for (j = A.Y - 1; j >= B.Y; j--)
                    {
                        if (_matrixBoard[i, j] == 1)
                        {
                            if (j == B.Y)
                            {
                                xmid = i;
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Up along A.X to B.Y, then right to B; the corner (A.X, B.Y) must be empty.
        /// </summary>
        private bool FindUR(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i, j;

            for (j = A.Y - 1; j >= B.Y; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    break;
                }
                if (j == B.Y)
                {
                    for (i = A.X + 1; i <= B.X; i++)
                    {
                        if (_matrixBoard[i, j] == 1)
                        {
                            if (i == B.X)
                            {
                                xmid = i;
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Up from A to some j, right to B.X, then down to B, with the same top-edge fallback as
        /// FindULD.
        /// </summary>
        private bool FindURD(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;

            for (j = A.Y - 1; j >= 0; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X + 1; i < B.X; i++)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k <= B.Y; k++)
                    {
                        if (_matrixBoard[B.X, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            if (j <= 0)
            {
                for (k = 0; k <= B.Y; k++)
                {
                    if (_matrixBoard[B.X, k] == 1)
                    {
                        if (k == B.Y)
                        {
                            xmid = j;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Right from A to some i up to the last index, up to B.Y, then left back to B; i must be
        /// at or past B.X. The fallback covers the route beyond the right edge, entering B's line
        /// from ROW_B - 1, with xmid set to ROW_B.
        /// </summary>
        private bool FindRUL(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;

            for (i = A.X + 1; i <= ROW_B - 1; i++)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    return false;
                }
                for (j = A.Y - 1; j > B.Y; j--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (j == B.Y && _matrixBoard[i, j] == 0)
                {
                    for (k = i; k >= B.X; k--)
                    {
                        if (_matrixBoard[k, B.Y] == 1)
                        {
                            if (k != B.X)
                            {
                                break;
                            }
                            xmid = i;
                            return true;
                        }
                    }
                }
            }
            if (i >= ROW_B - 1)
            {
                for (k = ROW_B - 1; k >= B.X; k--)
                {
                    if (_matrixBoard[k, B.Y] == 1)
                    {
                        if (k == B.X)
                        {
                            xmid = i;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Z path: up to some j strictly between the two, right to B.X, then up to B.
        /// </summary>
        private bool FindURU(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;

            for (j = A.Y - 1; j > B.Y; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X + 1; i < B.X; i++)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k >= B.Y; k--)
                    {
                        if (_matrixBoard[B.X, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Z path: right to some i strictly between the two, up to B.Y, then right to B.
        /// </summary>
        private bool FindRUR(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (i = A.X + 1; i < B.X; i++)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    return false;
                }
                for (j = A.Y - 1; j > B.Y; j--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (j == B.Y && _matrixBoard[i, j] == 0)
                {
                    for (k = i; k <= B.X; k++)
                    {
                        if (_matrixBoard[k, B.Y] == 1)
                        {
                            if (k != B.X)
                            {
                                break;
                            }
                            xmid = i;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Down from A to some j up to COL_B - 1, left to B.X, then up to B. The fallback covers
        /// the route below the bottom edge, entering B's line from COL_B - 1. When both tiles share
        /// a second index this is a U below them.
        /// </summary>
        private bool FindDLU(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (j = A.Y + 1; j <= COL_B - 1; j++)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X - 1; i > B.X; i--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k >= B.Y; k--)
                    {
                        if (_matrixBoard[B.X, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            if (j >= COL_B - 1)
            {
                for (k = COL_B - 1; k >= B.Y; k--)
                {
                    if (_matrixBoard[B.X, k] == 1)
                    {
                        if (k == B.Y)
                        {
                            xmid = j;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;


        }

        /// <summary>
        /// Same as FindDLU but turning right toward B.X.
        /// </summary>
        private bool FindDRU(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (j = A.Y + 1; j <= COL_B - 1; j++)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    return false;
                }
                for (i = A.X + 1; i < B.X; i++)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (i == B.X && _matrixBoard[i, j] == 0)
                {
                    for (k = j; k >= B.Y; k--)
                    {
                        if (_matrixBoard[B.X, k] == 1)
                        {
                            if (k != B.Y)
                            {
                                break;
                            }
                            xmid = j;
                            return true;
                        }
                    }
                }
            }
            if (j >= COL_B - 1)
            {
                for (k = COL_B - 1; k >= B.Y; k--)
                {
                    if (_matrixBoard[B.X, k] == 1)
                    {
                        if (k == B.Y)
                        {
                            xmid = j;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        private bool FindLDR(Point A, Point B, out int xmid)
        {
            xmid = -1;
            int i = 0, j = 0, k = 0;
            for (i = A.X - 1; i >= 0; i--)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    return false;
                }
                for (j = A.Y - 1; j > B.Y; j--)
                {
                    if (_matrixBoard[i, j] == 1)
                    {
                        break;
                    }
                }
                if (j == B.Y && _matrixBoard[i, j] == 0)
                {
                    for (k = i; k <= B.X; k++)
                    {
                        if (_matrixBoard[k, B.Y] == 1)
                        {
                            if (k != B.X)
                            {
                                break;
                            }
                            xmid = i;
                            return true;
                        }
                    }
                }
            }
            if (i <= 0)
            {
                for (k = 0; k <= B.X; k++)
                {
                    if (_matrixBoard[k, B.Y] == 1)
                    {
                        if (k != B.X)
                        {
                            break;
                        }
                        xmid = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Straight path along A.X toward smaller second index; the first occupied cell must be B.
        /// Expects A.Y &gt; B.Y.
        /// </summary>
        public bool FindUp(Point A, Point B, out int xmid)
        {
            xmid = -1;
            for (int j = A.Y - 1; j >= B.Y; j--)
            {
                if (_matrixBoard[A.X, j] == 1)
                {
                    if (j == B.Y)
                    {
                        xmid = j;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Swaps the points so the search runs from B toward A.
        /// </summary>
        public bool FindDown(Point A, Point B, out int xmid)
        {
            return FindUp(B, A, out xmid);
        }

        /// <summary>
        /// Straight path along A.Y toward smaller first index; the first occupied cell must be B.
        /// Expects A.X &gt; B.X.
        /// </summary>
        public bool FindLeft(Point A, Point B, out int xmid)
        {
            xmid = -1;

            for (int i = A.X - 1; i >= B.X; i--)
            {
                if (_matrixBoard[i, A.Y] == 1)
                {
                    if (i == B.X)
                    {
                        xmid = i;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Swaps the points so the search runs from B toward A.
        /// </summary>
        public bool FindRight(Point A, Point B, out int xmid)
        {
            return FindLeft(B, A, out xmid);
        }

        /// <summary>
        /// Orders the points so sourcePoint has the smaller first index, returning false when both
        /// share it, then tries straight-then-turn paths and detours between them.
        /// </summary>
        public bool FindRUR_RDR(Point A, Point B, out int xmid)
        {
            xmid = 0;
            Point sourcePoint, destPoint;
            if (B.X > A.X)
            {
                sourcePoint = A;
                destPoint = B;
            }
            else if (B.X < A.X)
            {
                sourcePoint = B;
                destPoint = A;
            }
            else
            {
                return false;
            }

            int i = 0;
            int j = i, k = i;
            int m = i;
            xmid = 0;
            if (destPoint.X > ROW_B)
            {
                return false;
            }
            if (destPoint.Y > COL_B)
            {
                return false;
            }

            if (sourcePoint.Y < destPoint.Y)
            {
                for (j = sourcePoint.Y + 1; j <= destPoint.Y; j++)
                {
                    if (_matrixBoard[sourcePoint.X, j] == 1)
                    {
                        break;
                    }
                    if (j == destPoint.Y)
                    {
                        for (k = sourcePoint.X + 1; k < destPoint.X; k++)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = j;
                        return true;
                    }
                }


                for (k = sourcePoint.X + 1; k <= destPoint.X; k++)
                {
                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        break;
                    }
                    if (k == destPoint.X)
                    {
                        for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = j;
                        return true;
                    }
                }
                if (FindLUR(sourcePoint, destPoint, out xmid) || FindLUR(destPoint, sourcePoint, out xmid))
                {
                    return true;
                }
                for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                {
                    if (_matrixBoard[sourcePoint.X, j] == 1)
                    {
                        return false;
                    }
                    for (k = sourcePoint.X + 1; k < destPoint.X; k++)
                    {
                        if (_matrixBoard[k, j] == 1)
                        {
                            break;
                        }
                    }
                    if (k == destPoint.X && _matrixBoard[k, j] != 1)
                    {
                        m = j;
                        for (m = j; m < destPoint.Y; m++)
                        {
                            if (_matrixBoard[k, m] == 1)
                            {
                                return false;
                            }
                        }
                        xmid = j;
                        return true;
                    }
                }
            }
            else if (sourcePoint.Y <= destPoint.Y)
            {
                if (sourcePoint.X == destPoint.X - 1)
                {
                    xmid = sourcePoint.Y;
                    return true;
                }
                if (sourcePoint.Y - 1 < 0 || sourcePoint.Y + 1 >= COL_B)
                {
                    xmid = sourcePoint.Y;
                    return true;
                }
                for (k = sourcePoint.X + 1; k < destPoint.X; k++)
                {
                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        break;
                    }
                    if (k == destPoint.X - 1)
                    {
                        xmid = sourcePoint.Y;
                        return true;
                    }
                }
                if (FindRUL(sourcePoint, destPoint, out xmid) || FindLUR(sourcePoint, destPoint, out xmid))
                {
                    return true;
                }
            }
            Console.WriteLine("-------------Fail-------------------");
            return false;
        }

        /// <summary>
        /// Orders the points so sourcePoint has the smaller second index, returning false when both
        /// share it, then tries turning paths and detours for each side.
        /// </summary>
        public bool FindURU_ULU(Point A, Point B, out int xmid)
        {
            int i = 0;
            int j = i, k = i;
            int m = i;
            xmid = 0;

            Point sourcePoint, destPoint;
            if (B.Y > A.Y)
            {
                sourcePoint = A;
                destPoint = B;
            }
            else if (B.Y < A.Y)
            {
                sourcePoint = B;
                destPoint = A;
            }
            else
            {
                return false;
            }

            if (destPoint.X > ROW_B)
            {
                return false;
            }
            if (destPoint.Y > COL_B)
            {
                return false;
            }
            if (sourcePoint.X < destPoint.X)
            {
                for (k = sourcePoint.X + 1; k <= destPoint.X; k++)
                {

                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        break;
                    }
                    if (k == destPoint.X)
                    {
                        for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = k;
                        return true;
                    }
                }
                for (j = sourcePoint.Y + 1; j <= destPoint.Y; j++)
                {
                    if (_matrixBoard[sourcePoint.X, j] == 1)
                    {
                        break;
                    }
                    if (j == destPoint.Y)
                    {
                        for (k = sourcePoint.X + 1; k < destPoint.X; k++)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = k;
                        return true;
                    }
                }
                for (k = sourcePoint.X + 1; k < destPoint.X; k++)
                {
                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        return false;
                    }
                    for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                    {
                        if (_matrixBoard[k, j] == 1)
                        {
                            break;
                        }
                    }

                    if (j == destPoint.Y && _matrixBoard[k, j] == 0)
                    {
                        m = k;
                        for (m = k; m < destPoint.X; m++)
                        {
                            if (_matrixBoard[m, j] == 1)
                            {
                                return false;
                            }
                        }
                        xmid = k;
                        return true;
                    }
                }
            }
            else if (sourcePoint.X > destPoint.X)
            {
                for (k = sourcePoint.X - 1; k >= destPoint.X; k--)
                {
                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        break;
                    }
                    if (k == destPoint.X)
                    {
                        for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = k;
                        return true;
                    }
                }
                j = sourcePoint.Y + 1;
                for (; k <= destPoint.Y; j++)
                {
                    if (_matrixBoard[sourcePoint.X, j] == 1)
                    {
                        break;
                    }
                    if (k == destPoint.X)
                    {
                        for (k = sourcePoint.X - 1; k >= destPoint.X; k--)
                        {
                            if (_matrixBoard[k, j] == 1)
                            {
                                return false;
                            }

                        }
                        xmid = k;
                        return true;
                    }
                }
                if (FindURD(sourcePoint, destPoint, out xmid))
                {
                    return true;
                }
                for (k = sourcePoint.X - 1; k > destPoint.X; k--)
                {
                    if (_matrixBoard[k, sourcePoint.Y] == 1)
                    {
                        return false;
                    }
                    for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                    {
                        if (_matrixBoard[k, j] == 1)
                        {
                            break;
                        }
                    }

                    if (j == destPoint.Y && _matrixBoard[k, j] != 1)
                    {
                        m = k;
                        for (m = k; m > destPoint.X; m--)
                        {
                            if (_matrixBoard[m, j] == 1)
                            {
                                return false;
                            }
                        }
                        xmid = k;
                        return true;
                    }
                }
            }
            else
            {
                if (sourcePoint.Y == destPoint.Y - 1)
                {
                    xmid = sourcePoint.Y;
                    return true;
                }
                if (sourcePoint.X + 1 >= ROW_B || sourcePoint.X - 1 < 0)
                {
                    xmid = sourcePoint.X;
                    return true;
                }
                for (j = sourcePoint.Y + 1; j < destPoint.Y; j++)
                {
                    if (_matrixBoard[sourcePoint.X, j] == 1)
                    {
                        break;
                    }
                    if (j == destPoint.Y - 1)
                    {
                        xmid = sourcePoint.X;
                        return true;
                    }
                }
                if (FindURD(sourcePoint, destPoint, out xmid))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Process Game Function

        /// <summary>
        /// Slide directions for GoToDirection; UP and DOWN work along the second index, LEFT and
        /// RIGHT along the first.
        /// </summary>
        enum DirectionAlign
        {
            UP = 0,
            DOWN = 1,
            LEFT = 2,
            RIGHT = 3,
        }

        /// <summary>
        /// Indexes the parallel rectangle and flag arrays; TOTAL is their length, not a control.
        /// </summary>
        public enum RectID
        {
            PRESS = 0,
            HINT = 1,
            PAUSE = 2,
            BACKGROUND_H = 3,
            BACKGROUND_V = 4,
            BACKGROUND = 5,
            WIN_WIN = 6,
            WIN_LOSE = 7,
            ADD_TIMER = 8,
            TOTAL = 9,
        }

        /// <summary>
        /// NONE while playing; WIN_LVL advances a level, while WIN_ALL and LOSE end the game after
        /// the 4000 ms wait.
        /// </summary>
        public enum StatusWin
        {
            NONE = 0,
            WIN_LVL = 1,
            WIN_ALL = 2,
            LOSE = 3,
        }
    }
}
