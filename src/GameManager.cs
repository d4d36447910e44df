/*
 * Runs one game session as a lazily created singleton that the host drives each frame. Init
 * records the graphics device, screen size and defaults, and sets the loading flag. Once a load
 * started through LoadingState finishes, it calls StartGame, which resets flags, reads the save
 * file and starts the board and music. Update sends each frame to the loading screen, to a shop
 * exit, or to touch, board, coin and score updates. It returns a ReturnStatus telling the caller
 * where to go next. EndGame writes the score and sound flags to isolated storage and hands back to
 * LoadingState to unload assets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;

namespace LotuserLib
{
	public class GameManager
	{
		public enum GAME_STATE
		{
			MAIN_MENU,
			EARN_COIN,
			SHOP,
			HELP,
			GAME_PAGE,
			SCORE
		};
		public enum GAME_MODE
		{
			EASY,
			NORMAL,
			HARD,
		};

		public enum ReturnStatus
		{
			NONE,
			RETURN_TO_MM,
			RETURN_TO_SHOP,
		};

		private static GameManager _instance;
		/// <summary>
		/// What Update hands back every frame. ReturnToMM sets RETURN_TO_MM. Init, Reset,
		/// ResumeGame, a paused Update and each start of loading put it back to NONE.
		/// </summary>
		private ReturnStatus _returnToStatus;


		ContentManager _contentManager;
		GameSettings _gamesettings = new GameSettings();
		bool _isInGame;

		SpriteBatch _spriteBatch;
		GraphicsDevice _graphicDevice;
		TextureManager _textureMgr;

		/// <summary>
		/// Set only by Init from the viewport, so they read 0 before Init and do not follow later
		/// viewport changes.
		/// </summary>
		static  int _width;
		static  int _height;
		static float _ratioW;

		List<PlayerScore> _lsPlayerScoreManager;
		PlayerScore _tmpplayerScore;

		public static GameManager GetInstance()
		{
			if (_instance == null)
			{
				_instance = new GameManager();
			}
			return _instance;
		}

		/// <summary>
		/// Releases the other manager singletons before dropping this one, so the next GetInstance
		/// builds a fresh object with IsGameInit false. Static flags such as IsPause and
		/// CurrentState keep their values, since they do not live on the instance.
		/// </summary>
		public static void ReleaseInstance()
		{
			SoundManager.ReleaseInstance();
			TimeManager.ReleaseInstance();
			ScoreManager.ReleaseInstance();
			CoinManager.ReleaseInstance();
			BoardManager.ReleaseInstance();
			FontManager.ReleaseInstance();
			TextureManager.ReleaseInstance();

			_instance = null;
		}
		public GAME_MODE GameMode { get; set; }

		protected GameManager()
		{
			IsGameInit = false;
			_lsPlayerScoreManager = new List<PlayerScore>();
		}

		public static bool IsPause { get; set; }
		public static bool IsResume { get; set; }
		public static bool IsGoToShop { get; set; }
		public static GAME_STATE CurrentState { get; set; }
		public bool IsGameInit { get; set; }

		public GameSettings GameSettings
		{
			get
			{
				return _gamesettings;
			}
		}

		public ContentManager m_ContentManager
		{
			get
			{
				return _contentManager;
			}
		}

		public bool IsInGame
		{
			get { return _isInGame; }
		}

		public SpriteBatch m_SpriteBatch
		{
			get
			{
				return _spriteBatch;
			}
		}

		public GraphicsDevice m_GraphicDevice
		{
			get
			{
				return _graphicDevice;
			}
		}

		public TextureManager m_TextureManager
		{
			get
			{
				return _textureMgr;
			}
		}

		public static  int ScreenWidth
		{
			get
			{
				return _width;
			}
		}

		public static  int ScreenHeight
		{
			get
			{
				return _height;
			}
		}

		public static float RatioWidth
		{
			get { return _ratioW; }
			set { _ratioW = value; }
		}

		public List<PlayerScore> PlayerScoreManager
		{
			get
			{
				return _lsPlayerScoreManager;
			}
		}

		public bool IsHasScore { get; set; }
		public PlayerScore TempPlayerScore
		{
			get
			{
				return _tmpplayerScore;
			}
			set
			{
				_tmpplayerScore = value;
			}
		}


		public long TotalTimePlayed { get; set; }
		public bool IsTimePlayingCount { get; set; }

		public int Level{ get; set; }
		public bool IsLoadingState { get; set; }

		private void InitModeGame()
		{
			switch (GameMode)
			{
			case GAME_MODE.EASY:
				break;

			case GAME_MODE.NORMAL:
				break;

			case GAME_MODE.HARD:
				break;
			}
		}

		/// <summary>
		/// Any value outside the three named modes also yields "Easy".
		/// </summary>
		public string GetCurrentGameMode()
		{
			switch (GameMode)
			{
			case GAME_MODE.EASY:
				return "Easy";
			case GAME_MODE.NORMAL:
				return "Normal";
			case GAME_MODE.HARD:
				return "Hard";
			default:
				return "Easy";
			}
		}

		/// <summary>
		/// Must run before anything reads ScreenWidth, ScreenHeight or m_SpriteBatch. It builds its
		/// own SpriteBatch from the device, turns music and sfx on, and sets IsLoadingState so
		/// Update goes to LoadingState instead of the board. Returns 1.
		/// </summary>
		public int Init(ContentManager content, SpriteBatch spriteBatch, GraphicsDevice graphic)
		{
			Android.Util.Log.Debug("Pikachu", "Game Init");
			_contentManager = content;
			_graphicDevice = graphic;
			_spriteBatch = new SpriteBatch(graphic);

			_width = graphic.Viewport.Width;
			_height = graphic.Viewport.Height;

			Level = 1;
			SoundManager.GetInstance().IsMusicEnable = true;
			SoundManager.GetInstance().IsSfxEnable = true;

			GameMode = GAME_MODE.EASY;
			InitModeGame();

			IsGameInit = true;
			IsLoadingState = true;

			_returnToStatus = ReturnStatus.NONE;
			IsPause = false;
			IsGoToShop = false;
			_isInGame = false;
			return 1;
		}

		/// <summary>
		/// Prepares flags for a new round: in game, not paused, no shop exit, no pending score,
		/// play time back to 0 with counting on, and loading off so Update reaches the board.
		/// </summary>
		public void Reset()
		{
			_isInGame = true;
			IsPause = false;
			IsGoToShop = false;
			_returnToStatus = ReturnStatus.NONE;
			_tmpplayerScore = null;
			IsHasScore = false;
			TotalTimePlayed = 0;
			IsTimePlayingCount = true;
			IsLoadingState = false;
		}
		public void StartLoadingState()
		{
			LoadingState.GetInstance().StartLoading(true);
		}
		/// <summary>
		/// Reset comes first so the session flags are clean before LoadGame applies the saved data
		/// and the board starts.
		/// </summary>
		public void StartGame()
		{
			Reset();
			LoadGame();
			CoinManager.GetInstance().LoadCoin();
			BoardManager.GetInstance().StartGame();
			SoundManager.GetInstance().PlayMusic(SoundManager.MUSICName.MUSIC1, true, SoundManager.MAX_VOLUME);
		}

		/// <summary>
		/// Stops the board and sounds, then writes the save file and coins, then starts an
		/// unloading pass. When that pass ends, LoadingState calls ReturnToMM.
		/// </summary>
		public void EndGame()
		{
			_isInGame = false;
			BoardManager.GetInstance().EndGame();
			SoundManager.GetInstance().StopMusic(SoundManager.MUSICName.MUSIC1);
			SoundManager.GetInstance().StopSfx(SoundManager.SFXName.TIMER_COUNT);
			SaveGame();
			CoinManager.GetInstance().SaveCoin();
			IsTimePlayingCount = false;
			TotalTimePlayed = 0;
			LoadingState.GetInstance().StartLoading(false);
		}
		public void ReloadAsset()
		{
			TextureManager.GetInstance().Init(_contentManager);
		}
		#region GAME LOOP
		/// <summary>
		/// Order matters: loading first, then the shop exit, then normal play. A pause does not
		/// stop the updates below; it only resets the return status. So a RETURN_TO_MM set before
		/// this frame is not returned while paused.
		/// </summary>
		public ReturnStatus Update(int deltaTime)
		{
			if(IsLoadingState)
			{
				LoadingState.GetInstance().Update(deltaTime);
				return _returnToStatus;
			}
			// IsGoToShop is not cleared here, so each frame it stays set saves again and returns
			// RETURN_TO_SHOP. PauseGame's own guard keeps the pause from repeating.
			if (IsGoToShop)
			{
				PauseGame();
				SaveGame();
        CoinManager.GetInstance().SaveCoin();
				return ReturnStatus.RETURN_TO_SHOP;
			}

			if (IsPause)
			{
				//reset return status for update in later
				_returnToStatus = ReturnStatus.NONE;

			}

			if (IsTimePlayingCount)
			{
				// Counts in deltaTime units: three frames of 16 add 48.
				TotalTimePlayed += deltaTime;
			}

			// Touch goes first so presses from this frame reach the board before it updates.
			UpdateTouch();
			BoardManager.GetInstance().UpdateBoard(deltaTime);
			CoinManager.GetInstance().Update(deltaTime);
			ScoreManager.GetInstance().Update(deltaTime);
			return _returnToStatus;
		}

		public void ReturnToMM()
		{
			_returnToStatus = ReturnStatus.RETURN_TO_MM;
		}

		/// <summary>
		/// Called when loading starts, so a status from before the load is not returned again while
		/// the loading screen runs.
		/// </summary>
		public void SetReturnIsLoadingState()
		{
			_returnToStatus = ReturnStatus.NONE;
		}

		public void Render()
		{

			if (_isInGame)
			{
				BoardManager.GetInstance().Render();
			}
			else if(IsLoadingState)
			{
				LoadingState.GetInstance().Render();
			}
		}

		#endregion
		public void Destroy()
		{
			_returnToStatus = ReturnStatus.NONE;
			IsPause = false;
			IsGoToShop = false;
			_isInGame = false;
			IsLoadingState = false;
		}

		/// <summary>
		/// The guard makes repeated calls harmless: music and the board are paused once until
		/// ResumeGame clears the flag.
		/// </summary>
		public void PauseGame()
		{
			if (IsPause)
			{
				return;
			}

			IsPause = true;
			SoundManager.GetInstance().PauseMusic();

			BoardManager.GetInstance().ProcessPause();
		}

		public void ResumeGame()
		{
			//reset return status for update in later
			_returnToStatus = ReturnStatus.NONE;
			//resume music
			SoundManager.GetInstance().ResumeMusic();

			IsPause = false;
		}

		public int ProcessBackkey()
		{
			return BoardManager.GetInstance().OnProcessBackkey();
		}

		/// <summary>
		/// Overwrites the file "data" with a fixed marker int, the score, then the music and sfx
		/// flags, in the order LoadGame reads them. A failed write is swallowed, so the file may
		/// hold only part of this.
		/// </summary>
		public void SaveGame()
		{
			using (IsolatedStorageFile fl = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (IsolatedStorageFileStream _stream = fl.OpenFile("data", FileMode.Create))
				{
					using (BinaryWriter _bw = new BinaryWriter(_stream))
					{
						try
						{
							_bw.Write(3072013);
							_bw.Write(ScoreManager.GetInstance().Score);
							_bw.Write(SoundManager.GetInstance().IsMusicEnable);
							_bw.Write(SoundManager.GetInstance().IsSfxEnable);
						}
						catch (Exception)
						{
						}
						_bw.Close();
					}
					_stream.Close();
				}
				fl.Close();
			}
		}

		/// <summary>
		/// With no file, nothing changes. A wrong marker turns both sound flags on and stops. A
		/// short or unreadable file stops at the failing read and keeps whatever was already
		/// applied.
		/// </summary>
		public void LoadGame()
		{
			using (IsolatedStorageFile fl = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (fl.FileExists("data"))
				{
					using (IsolatedStorageFileStream _stream = new IsolatedStorageFileStream("data",
																						  FileMode.Open, fl))
					{

						using (BinaryReader _br = new BinaryReader(_stream))
						{
							try
							{
								int crc = _br.ReadInt32();
								if (crc != 3072013)
								{
									_br.Close();
									SoundManager.GetInstance().IsMusicEnable = true;
									SoundManager.GetInstance().IsSfxEnable = true;
									fl.Close();
									return;

								}

								ScoreManager.GetInstance().AddScore(_br.ReadInt32());

								SoundManager.GetInstance().IsMusicEnable = _br.ReadBoolean();
								SoundManager.GetInstance().IsSfxEnable = _br.ReadBoolean();
							}
							catch (Exception)
							{
							}
							_br.Close();
						}
						_stream.Close();
					}
				}
				fl.Close();
			}
		}

		public void SavePlayersScore()
		{
		}

		public void LoadPlayerScore()
		{

		}
		/// <summary>
		/// Pressed and Moved both go to OnPressed, so a drag reports each new position; Released
		/// goes to OnReleased. Positions are truncated to whole pixels.
		/// </summary>
		void UpdateTouch()
		{
			// Get all of the touch inputs since the last call to Update.
			TouchCollection touchCollection = TouchPanel.GetState();

			// Loop through all the saved touch locations...
			foreach (TouchLocation tl in touchCollection)
			{
				if (tl.State == TouchLocationState.Pressed || tl.State == TouchLocationState.Moved)
				{
					BoardManager.GetInstance().OnPressed((int)tl.Position.X, (int)tl.Position.Y);
				}

				if (tl.State == TouchLocationState.Released)
				{
					BoardManager.GetInstance().OnReleased((int)tl.Position.X, (int)tl.Position.Y);
				}
			}
		}


	}
}
