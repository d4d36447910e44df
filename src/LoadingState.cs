/*
 * Shows a full-screen loading image with a spinning icon while a worker thread either loads the
 * game's managers or unloads textures and fonts. StartLoading puts GameManager into its loading
 * state, and GameManager's Update then feeds this class's Update. Once the worker is done and
 * enough time has passed, EndLoading either starts the game or asks for a return to the main menu.
 * One Init overload must run before StartLoading, which needs the content manager.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace LotuserLib
{
	public class LoadingState
	{
		private static LoadingState _instance;
		SpriteBatch _spriteBatch;
		ContentManager _content;

		string resumeTextureName;

		Texture2D _rotateTexture;
		Texture2D _loadingBGTexture;
		float rotation;
		float scale;
		float rotateSpeed;

		int _timeLoading;
		volatile bool _isLoadingEnd;
		/// <summary>
		/// Set by StartLoading and read by the worker and by EndLoading; the worker clears it when
		/// a load fails.
		/// </summary>
		bool _isLoadingGame;

		int sw, sh, tw, th;
		bool _isHasTexture;
		public LoadingState()
		{
		}

		public static LoadingState GetInstance()
		{
			if (_instance == null)
			{
				_instance = new LoadingState();
			}
			return _instance;
		}

		public void Init(IServiceProvider services, SpriteBatch spriteBatch)
		{
			_content = new ContentManager(services, "Content");
			_spriteBatch = spriteBatch;
			_timeLoading = 0;
			_isLoadingEnd = false;
			_isLoadingGame = false;
			rotateSpeed = 0.1f;
			scale = 0.5f;
			_isHasTexture = false;
		}

		/// <summary>
		/// Uses GameManager's sprite batch, so GameManager.Init must have run first. The other
		/// overload takes its own batch and a new content manager rooted at "Content".
		/// </summary>
		public void Init(ContentManager content)
		{
			_content = content;
			_spriteBatch = GameManager.GetInstance().m_SpriteBatch;
			_timeLoading = 0;
			_isLoadingEnd = false;
			_isLoadingGame = false;
			rotateSpeed = 0.1f;
			scale = 0.5f;
			_isHasTexture = false;
		}

		/// <summary>
		/// Both screen textures load on the calling thread before the worker starts, so Render can
		/// draw from the first frame. Each call starts a new thread.
		/// </summary>
		public void StartLoading(bool isLoad)
		{
			_isLoadingEnd = false;
			GameManager.GetInstance().IsLoadingState = true;
			GameManager.GetInstance().SetReturnIsLoadingState();
			_isLoadingGame = isLoad;
			_rotateTexture =  _content.Load<Texture2D>("Textures\\rotate");
			_loadingBGTexture =  _content.Load<Texture2D>("Textures\\loading_screen");

			_timeLoading = 0;
			sw = GameManager.ScreenWidth;
			sh = GameManager.ScreenHeight;
			tw = _rotateTexture.Width;
			th = _rotateTexture.Height;
			_isHasTexture = true;

			// Exceptions are swallowed and the end flag is still set, so a failed load still
			// leaves the loading screen; a game that failed to load goes back to the main menu.
			ParameterizedThreadStart threadStartLoadingTask = new ParameterizedThreadStart((object o) =>
															  {
																  try
																  {
																  	Android.Util.Log.Debug("Pikachu", "Begin Loading Texture");
																	if (_isLoadingGame)
																	{
																		TextureManager.GetInstance().Init(_content);
																		FontManager.GetInstance().Init(_content);
																		TimeManager.GetInstance().Init();
																		BoardManager.GetInstance().Init();
																		CoinManager.GetInstance().Init();
																		ScoreManager.GetInstance().Init();
																	}
																	else
																	{
																		TextureManager.GetInstance().UnLoadTexture();
																		FontManager.GetInstance().UnLoadFont();
																	}
																  }
																  catch (Exception)
																  {
																  	if (_isLoadingGame)
																  	{
																  		// Not started, so it has no score to offer.
																  		GameManager.GetInstance().IsHasScore = false;
																  		_isLoadingGame = false;
																  	}
																  }
																  // The flag is written from the worker thread and
																  // read by Update on the game thread; it is volatile,
																  // so the managers' writes are seen before it.
																  _isLoadingEnd = true;

																 }
																);
			Thread loadingTask = new Thread(threadStartLoadingTask);
			loadingTask.Start();
		}

		/// <summary>
		/// Runs once per load, because clearing IsLoadingState stops GameManager from calling
		/// Update again. The next GameManager.Update returns RETURN_TO_MM unless the game is
		/// paused.
		/// </summary>
		public void EndLoading()
		{
			GameManager.GetInstance().IsLoadingState = false;
			if(_isLoadingGame)
			{
				GameManager.GetInstance().StartGame();
			}
			else
			{
				GameManager.GetInstance().ReturnToMM();
			}
			_isHasTexture = false;
		}




		public void Render()
		{
			if (!_isHasTexture)
				return;

			// Rotation grows by 0.1 radians per drawn frame, so spin speed follows frame rate. The
			// icon turns about its centre at half size.
			rotation += rotateSpeed;
			_spriteBatch.Begin();
			try
			{
				_spriteBatch.Draw(_loadingBGTexture, new Rectangle(0, 0, GameManager.ScreenWidth, GameManager.ScreenHeight), Color.White);
				_spriteBatch.Draw(_rotateTexture , new Vector2(sw / 2, sh / 2), null, Color.White, rotation,
				                   new Vector2(tw / 2, th / 2), scale, SpriteEffects.None, 0f);
			}
			catch(Exception)
			{
			}
			_spriteBatch.End();
		}

		public void Update(int deltaTime)
		{
			_timeLoading += deltaTime;
            // Both are required. A fast load still stays on screen until 3300 deltaTime units
            // accumulate, about 100 frames of 33. A slow one holds past that until the worker
            // finishes.
            if (_timeLoading >= 3300 && _isLoadingEnd)
            {
            	_timeLoading = 0;
                EndLoading();
            }
		}
	}
}
