/*
 * Draws and drives the in-game menu overlay: a backdrop, a centred panel with Resume and Main Menu
 * buttons, and music and sfx toggles. Init reads sprite regions and design-space button rectangles
 * from the CONTROL texture's maps. It then scales the buttons by screen width over 800 and places
 * them relative to the centred panel. Touch releases act on the menu: Resume hides it, music and
 * sfx flip SoundManager flags, and Main Menu opens a confirmation Popup whose OK answer ends the
 * game. While the popup shows, touches, updates and the back key go to it instead.
 */
using Android.OS;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;


namespace LotuserLib
{
	public class IGM
	{
		#region ENUM
		/// <summary>
		/// Indexes into _rectSrc, the sprite regions within the CONTROL texture; TOTAL sizes the
		/// array.
		/// </summary>
		private enum RectSrcID
		{
			BG,
			BG_IGM,
			BUTTON,
			BUTTON_GLOW,
			MUSIC_ENABLE,
			MUSIC_DISABLE,
			SFX_ENABLE,
			SFX_DISABLE,
			TOTAL
		};

		/// <summary>
		/// Indexes into _rectDes and _posBtnText; TOTAL sizes both arrays.
		/// </summary>
		private enum RectDesID
		{
			BG,
			BG_IGM,
			BTN_RESUME,
			BTN_MAIN_MENU,
			MUSIC,
			SFX,
			TOTAL
		};

		#endregion

		SpriteBatch _spriteBatch;
		CTexture _texture;

		/// <summary>
		/// Screen rectangles. The four button entries first hold design-space values from
		/// RectDesMap, and InitBtn rewrites them in place as screen values.
		/// </summary>
		Rectangle[] _rectDes;
		Rectangle[] _rectSrc;
		Vector2[] _posBtnText;

		string _txtResume;
		string _txtMainMenu;
		Popup _popup;
		bool _isShow;

		public bool IsShow { get { return _isShow; } }

		/// <summary>
		/// Subscribes to the popup's callback once, here, so repeated Init calls add no duplicate
		/// handlers.
		/// </summary>
		public IGM()
		{
			_rectSrc = new Rectangle[(int)RectSrcID.TOTAL];
			_rectDes = new Rectangle[(int)RectDesID.TOTAL];
			_posBtnText = new Vector2[(int)RectDesID.TOTAL];
			_popup = new Popup();
			_popup.CallBack += _popup_CallBack;
		}

		/// <summary>
		/// Only an OK answer to the return-to-main-menu question acts; any other result or location
		/// is ignored and the menu stays open.
		/// </summary>
		void _popup_CallBack(object sender, Popup.RESULT result, Popup.LOCATION location)
		{
			if (result != Popup.RESULT.OK)
			{
				return;
			}
			if (location == Popup.LOCATION.RETURN_TO_MM)
			{
				_isShow = false;
				GameManager.GetInstance().EndGame();
			}

		}
		/// <summary>
		/// The sprite batch is cached as a reference, so this must be called if GameManager's batch
		/// is replaced. It also passes the call on to the popup.
		/// </summary>
		public void SetGraphicDevice()
		{
			_spriteBatch = GameManager.GetInstance().m_SpriteBatch;
			_popup.SetGraphicDevice();
		}

		#region Init
		/// <summary>
		/// LoadTexture must run before InitBtn, which scales the rectangles LoadTexture fills.
		/// Because LoadTexture rereads the design values each time, calling Init again does not
		/// scale the buttons twice. TextureManager must already hold the CONTROL texture.
		/// </summary>
		public int Init()
		{
			_spriteBatch = GameManager.GetInstance().m_SpriteBatch;
			_texture = TextureManager.GetInstance().GetTexture(TextureManager.TEX_NAME.CONTROL);
			LoadTexture();

			// Anchored at the top-left, 30 pixels narrower and 60 shorter than the screen: on
			// 800x480 it is 770x420.
			_rectDes[(int)RectDesID.BG] = new Rectangle(0, 0, GameManager.ScreenWidth-30, GameManager.ScreenHeight-60);

			InitBtn();

			InitText();

			_isShow = false;

			_popup.Init();

			return 1;
		}

		/// <summary>
		/// The panel is the BG_IGM sprite scaled by ratioW and centred. Example on 1280x720 (ratioW
		/// 1.6): a 400x300 sprite becomes 640x480 at (320, 120). A button designed at (50, 100),
		/// sized 100x40, lands at (400, 280), sized 160x64.
		/// </summary>
		void InitBtn()
		{
			// Heights and vertical offsets also use ratioW. On a 1280x720 screen ratioW is 1.6, so a
			// 100-wide design button becomes 160 wide.
			float ratioW = (float)GameManager.ScreenWidth / 800;
			int x, y, w, h;

			w = (int)(_rectSrc[(int)RectSrcID.BG_IGM].Width * ratioW);
			h = (int)(_rectSrc[(int)RectSrcID.BG_IGM].Height * ratioW);
			x = GameManager.ScreenWidth / 2 - w / 2;
			y = GameManager.ScreenHeight / 2 - h / 2;
			_rectDes[(int)RectDesID.BG_IGM] = new Rectangle(x, y, w, h);
			// Button offsets are measured from the panel's top-left corner, not the screen's, so
			// the buttons move with the centred panel.
			int btnX = x + (int)(_rectDes[(int)RectDesID.BTN_RESUME].X * ratioW);
			int btnY = y + (int)(_rectDes[(int)RectDesID.BTN_RESUME].Y * ratioW);
			_rectDes[(int)RectDesID.BTN_RESUME].X = btnX;
			_rectDes[(int)RectDesID.BTN_RESUME].Y = btnY;
			_rectDes[(int)RectDesID.BTN_RESUME].Width = (int)(_rectDes[(int)RectDesID.BTN_RESUME].Width * ratioW);
			_rectDes[(int)RectDesID.BTN_RESUME].Height = (int)(_rectDes[(int)RectDesID.BTN_RESUME].Height * ratioW);

			_posBtnText[(int)RectDesID.BTN_RESUME] = new Vector2(btnX + (int)(55 * ratioW), btnY + (int)(12 * ratioW));

			btnX = x + (int)(_rectDes[(int)RectDesID.BTN_MAIN_MENU].X * ratioW);
			btnY = y + (int)(_rectDes[(int)RectDesID.BTN_MAIN_MENU].Y * ratioW);
			_rectDes[(int)RectDesID.BTN_MAIN_MENU].X = btnX;
			_rectDes[(int)RectDesID.BTN_MAIN_MENU].Y = btnY;
			_rectDes[(int)RectDesID.BTN_MAIN_MENU].Width = (int)(_rectDes[(int)RectDesID.BTN_MAIN_MENU].Width * ratioW);
			_rectDes[(int)RectDesID.BTN_MAIN_MENU].Height = (int)(_rectDes[(int)RectDesID.BTN_MAIN_MENU].Height * ratioW);
			_posBtnText[(int)RectDesID.BTN_MAIN_MENU] = new Vector2(btnX + (int)(40 * ratioW), btnY + (int)(12 * ratioW));


			btnX = x + (int)(_rectDes[(int)RectDesID.MUSIC].X * ratioW);
			btnY = y + (int)(_rectDes[(int)RectDesID.MUSIC].Y * ratioW);
			_rectDes[(int)RectDesID.MUSIC].X = btnX;
			_rectDes[(int)RectDesID.MUSIC].Y = btnY;
			_rectDes[(int)RectDesID.MUSIC].Width = (int)(_rectDes[(int)RectDesID.MUSIC].Width * ratioW);
			_rectDes[(int)RectDesID.MUSIC].Height = (int)(_rectDes[(int)RectDesID.MUSIC].Height * ratioW);

			btnX = x + (int)(_rectDes[(int)RectDesID.SFX].X * ratioW);
			btnY = y + (int)(_rectDes[(int)RectDesID.SFX].Y * ratioW);
			_rectDes[(int)RectDesID.SFX].X = btnX;
			_rectDes[(int)RectDesID.SFX].Y = btnY;
			_rectDes[(int)RectDesID.SFX].Width = (int)(_rectDes[(int)RectDesID.SFX].Width * ratioW);
			_rectDes[(int)RectDesID.SFX].Height = (int)(_rectDes[(int)RectDesID.SFX].Height * ratioW);

		}
		void InitText()
		{

			_txtMainMenu = " Main Menu";
            _txtResume = "Resume";

		}

		/// <summary>
		/// TryGetValue writes an empty Rectangle into the slot when a name is missing. For a
		/// missing button name, that button gets zero size and can never be hit.
		/// </summary>
		void LoadTexture()
		{
			_texture.RectSrcMap.TryGetValue("bg_black", out _rectSrc[(int)RectSrcID.BG]);
			_texture.RectSrcMap.TryGetValue("bg_igm", out _rectSrc[(int)RectSrcID.BG_IGM]);
			_texture.RectSrcMap.TryGetValue("button", out _rectSrc[(int)RectSrcID.BUTTON]);
			_texture.RectSrcMap.TryGetValue("button_glow", out _rectSrc[(int)RectSrcID.BUTTON_GLOW]);

			_texture.RectSrcMap.TryGetValue("ui_sfx_disable", out _rectSrc[(int)RectSrcID.SFX_DISABLE]);
			_texture.RectSrcMap.TryGetValue("ui_sfx_enable", out _rectSrc[(int)RectSrcID.SFX_ENABLE]);
			_texture.RectSrcMap.TryGetValue("ui_music_disable", out _rectSrc[(int)RectSrcID.MUSIC_DISABLE]);
			_texture.RectSrcMap.TryGetValue("ui_music_enable", out _rectSrc[(int)RectSrcID.MUSIC_ENABLE]);



			_texture.RectDesMap.TryGetValue("btn_resume", out _rectDes[(int)RectDesID.BTN_RESUME]);
			_texture.RectDesMap.TryGetValue("btn_mainmenu", out _rectDes[(int)RectDesID.BTN_MAIN_MENU]);
			_texture.RectDesMap.TryGetValue("btn_music", out _rectDes[(int)RectDesID.MUSIC]);
			_texture.RectDesMap.TryGetValue("btn_sfx", out _rectDes[(int)RectDesID.SFX]);
		}
		#endregion


		public void Show(bool isShow)
		{
			_isShow = isShow;
		}
		#region Update and Draw
		/// <summary>
		/// Drawn back to front: backdrop, panel, buttons, then icons. The batch ends before the
		/// labels go through FontManager, and the popup is rendered last, over the whole menu.
		/// </summary>
		public void Render()
		{
			if (!_isShow)
			{
				return;
			}
			_spriteBatch.Begin();
			_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BG], _rectSrc[(int)RectSrcID.BG], Color.White);
			_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BG_IGM], _rectSrc[(int)RectSrcID.BG_IGM], Color.White);
			_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BTN_RESUME], _rectSrc[(int)RectSrcID.BUTTON], Color.White);
			_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BTN_MAIN_MENU], _rectSrc[(int)RectSrcID.BUTTON], Color.White);
			// Icons are chosen from SoundManager every frame, so they reflect flag changes made
			// anywhere, not just here.
			if (SoundManager.GetInstance().IsMusicEnable)
			{
				_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.MUSIC], _rectSrc[(int)RectSrcID.MUSIC_ENABLE], Color.White);
			}
			else
			{
				_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.MUSIC], _rectSrc[(int)RectSrcID.MUSIC_DISABLE], Color.White);
			}

			if(SoundManager.GetInstance().IsSfxEnable)
			{
				_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.SFX], _rectSrc[(int)RectSrcID.SFX_ENABLE], Color.White);
			}
			else
			{
				_spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.SFX], _rectSrc[(int)RectSrcID.SFX_DISABLE], Color.White);	}

			_spriteBatch.End();

			FontManager.GetInstance().DrawString(_txtResume, _rectDes[(int)RectDesID.BTN_RESUME],
												 FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.LARGE);
			FontManager.GetInstance().DrawString(_txtMainMenu, _rectDes[(int)RectDesID.BTN_MAIN_MENU],
												 FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.LARGE);


			if (_popup.IsShow)
			{
				_popup.Render();
			}
		}

		/// <summary>
		/// Nothing of the menu itself changes over time; only the popup is advanced, and only while
		/// both are showing.
		/// </summary>
		public void Update(int deltaTime)
		{

			if (!_isShow)
			{
				return;
			}

			if(_popup.IsShow)
			{
				_popup.Update(deltaTime);
			}
		}
		#endregion
		#region Inputs
		/// <summary>
		/// The popup takes the back key first and its result is returned; otherwise the key closes
		/// the menu and 0 is returned.
		/// </summary>
		public int OnProcessBackkey()
		{
			if(_popup.IsShow)
			{
				return _popup.OnProcessBackkey();
			}
			Show(false);
			return 0;
		}
		/// <summary>
		/// Presses reach the popup while it shows; the menu's own buttons react only on release, in
		/// OnReleased.
		/// </summary>
		public void OnPressed(int x, int y)
		{
			if (!_isShow)
			{
				return;
			}
			if (_popup.IsShow)
			{
				_popup.OnPressed(x, y);
				return;
			}
			if (x > _rectDes[(int)RectDesID.BTN_RESUME].X && x < _rectDes[(int)RectDesID.BTN_RESUME].X + _rectDes[(int)RectDesID.BTN_RESUME].Width &&
				y > _rectDes[(int)RectDesID.BTN_RESUME].Y && y < _rectDes[(int)RectDesID.BTN_RESUME].Y + _rectDes[(int)RectDesID.BTN_RESUME].Height)
			{

			}
			else if (x > _rectDes[(int)RectDesID.BTN_MAIN_MENU].X && x < _rectDes[(int)RectDesID.BTN_MAIN_MENU].X + _rectDes[(int)RectDesID.BTN_MAIN_MENU].Width &&
			        y > _rectDes[(int)RectDesID.BTN_MAIN_MENU].Y && y < _rectDes[(int)RectDesID.BTN_MAIN_MENU].Y + _rectDes[(int)RectDesID.BTN_MAIN_MENU].Height)
			{

			}
			else if (x > _rectDes[(int)RectDesID.MUSIC].X && x < _rectDes[(int)RectDesID.MUSIC].X + _rectDes[(int)RectDesID.MUSIC].Width &&
			        y > _rectDes[(int)RectDesID.MUSIC].Y && y < _rectDes[(int)RectDesID.MUSIC].Y + _rectDes[(int)RectDesID.MUSIC].Height)
			{

			}
			else if (x > _rectDes[(int)RectDesID.SFX].X && x < _rectDes[(int)RectDesID.SFX].X + _rectDes[(int)RectDesID.SFX].Width &&
			        y > _rectDes[(int)RectDesID.SFX].Y && y < _rectDes[(int)RectDesID.SFX].Y + _rectDes[(int)RectDesID.SFX].Height)
			{

			}
		}

		public void OnReleased(int x, int y)
		{
			if (!_isShow)
			{
				return;
			}
			if (_popup.IsShow)
			{
				_popup.OnReleased(x, y);
				return;
			}
			// Hit tests use strict comparisons, so edge pixels miss: a button at x 400 with width
			// 160 accepts 401 to 559. If rectangles overlap, the first match wins.
			if (x > _rectDes[(int)RectDesID.BTN_RESUME].X && x < _rectDes[(int)RectDesID.BTN_RESUME].X + _rectDes[(int)RectDesID.BTN_RESUME].Width &&
				y > _rectDes[(int)RectDesID.BTN_RESUME].Y && y < _rectDes[(int)RectDesID.BTN_RESUME].Y + _rectDes[(int)RectDesID.BTN_RESUME].Height)
			{
				SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
				Show(false);
			}
			else if (x > _rectDes[(int)RectDesID.BTN_MAIN_MENU].X && x < _rectDes[(int)RectDesID.BTN_MAIN_MENU].X + _rectDes[(int)RectDesID.BTN_MAIN_MENU].Width &&
			         y > _rectDes[(int)RectDesID.BTN_MAIN_MENU].Y && y < _rectDes[(int)RectDesID.BTN_MAIN_MENU].Y + _rectDes[(int)RectDesID.BTN_MAIN_MENU].Height)
			{
				// Opens the confirmation; the OK answer arrives in _popup_CallBack with location
				// RETURN_TO_MM.
				_popup.Show("Lotuser", "Do you want return to MainMenu?", true, Popup.LOCATION.RETURN_TO_MM);
				SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
			}
			else if (x > _rectDes[(int)RectDesID.MUSIC].X && x < _rectDes[(int)RectDesID.MUSIC].X + _rectDes[(int)RectDesID.MUSIC].Width &&
			         y > _rectDes[(int)RectDesID.MUSIC].Y && y < _rectDes[(int)RectDesID.MUSIC].Y + _rectDes[(int)RectDesID.MUSIC].Height)
			{
				SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
				// The flag flips first, then music is resumed or paused to match its new value.
				SoundManager.GetInstance().IsMusicEnable = !(SoundManager.GetInstance().IsMusicEnable);
                    if (SoundManager.GetInstance().IsMusicEnable)
                    {
                        SoundManager.GetInstance().ResumeMusic();
                    }
                    else
                    {
                        SoundManager.GetInstance().PauseMusic();
                    }

			}
			else if (x > _rectDes[(int)RectDesID.SFX].X && x < _rectDes[(int)RectDesID.SFX].X + _rectDes[(int)RectDesID.SFX].Width &&
			         y > _rectDes[(int)RectDesID.SFX].Y && y < _rectDes[(int)RectDesID.SFX].Y + _rectDes[(int)RectDesID.SFX].Height)
			{
				SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
				// Only the flag changes; no sound call follows the flip.
				SoundManager.GetInstance().IsSfxEnable = !(SoundManager.GetInstance().IsSfxEnable);
			}
		}

		#endregion

	}
}
