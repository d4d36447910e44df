/*
 * Draws a modal two-button dialog over a dimmed backdrop and reports which button the player
 * released on through the CallBack event. Init pulls sprite rectangles and layout rectangles from
 * the shared control texture, then InitBtn converts the layout into screen coordinates around a
 * centred panel; Init has to run before the dialog is rendered. Show stores the title, body and a
 * LOCATION tag and makes the dialog visible, and Render and the touch handlers do nothing while it
 * is hidden. OnReleased hit-tests the two buttons, passes the result with the stored LOCATION to
 * the subscriber and hides the dialog.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace LotuserLib
{
    public class Popup
    {
        private SpriteBatch _spriteBatch;
        /// <summary>
        /// _isShow is the single visibility flag; Render, Update, OnPressed and OnReleased all
        /// return early while it is false.
        /// </summary>
        private bool _isShow;
        #region Declares
        private TYPE _type;
        /// <summary>
        /// Set by Show and handed back unchanged in the callback, so one popup instance can serve
        /// several questions and the subscriber tells them apart by this value.
        /// </summary>
        private LOCATION _location;
        /// <summary>
        /// Tags naming what the dialog is asking about; the popup itself never branches on them, it
        /// only passes them to CallBack.
        /// </summary>
        public enum LOCATION
        {
            NONE = 0,
            RETURN_TO_MM,

            EXIT_GAME,

            NOT_ENOUGH_COIN,

            RESUME_GAME,

            BUY_FULL_GAME,

        }

        /// <summary>
        /// Indices into _rectSrc, the source rectangles cut from the control texture; TOTAL sizes
        /// the array.
        /// </summary>
        private enum RectSrcID
        {
            BG = 0,
            BG_POPUP,
            BUTTON,
            BUTTON_GLOW,
            TOTAL
        }

        /// <summary>
        /// Indices into _rectDes, the on-screen rectangles. BTN_OK, BTN_CANCEL, TXT_TILE and
        /// TXT_BODY start as panel-relative values from the texture's layout map and are rewritten
        /// in place to screen coordinates by InitBtn.
        /// </summary>
        private enum RectDesID
        {
            BG = 0,
            BG_POPUP,
            BTN_OK,
            BTN_CANCEL,
            TXT_TILE,
            TXT_BODY,
            TOTAL
        }

        public enum TYPE
        {
            YES_NO = 0,
            ONLY_OK,
            OK_CANCEL,
            TOTAL
        }

        #endregion
        #region Vars
        private CTexture _texture;

        private Rectangle[] _rectDes;
        private Rectangle[] _rectSrc;
        private Vector2[] _posBtnText;
        private Vector2 _posTitleMsg;
        private Vector2 _posBodyMsg;


        private string _msgTitle;
        private string _msgBody;
        private string _txtCancel;
        private string _txtOk;
        #endregion

        #region Events
        public event CallBackFunc CallBack;
        /// <summary>
        /// Value passed to CallBack: OK or CANCEL, depending on which button the release landed on.
        /// </summary>
        public enum RESULT
        {
            OK = 0,
            CANCEL,
            TOTAL
        }
        #endregion

        #region Properties
        public bool IsShow
        {
            get { return _isShow; }
        }
        #endregion

        // Constructors
        public Popup()
        {
            // Only allocates the arrays; the rectangles are filled later by Init.
            _rectSrc = new Rectangle[(int)RectSrcID.TOTAL];
            _rectDes = new Rectangle[(int)RectDesID.TOTAL];
            _posBtnText = new Vector2[(int)RectDesID.TOTAL];
        }

        #region Private methods
        public void SetGraphicDevice()
        {
            // Refreshes only the cached SpriteBatch reference from GameManager; texture and layout
            // are left as they are.
            _spriteBatch = GameManager.GetInstance().m_SpriteBatch;
        }
        /// <summary>
        /// Loads the default text, the sprite batch, the texture and its rectangles, then lays out
        /// the dialog; the backdrop starts at the origin and is 30 pixels narrower and 60 shorter
        /// than the screen. Always returns 1.
        /// </summary>
        public int Init()
        {
            
            InitText();
            _spriteBatch = GameManager.GetInstance().m_SpriteBatch;
            // Texture
            _texture = TextureManager.GetInstance().GetTexture(TextureManager.TEX_NAME.CONTROL);


            // Load texture
            LoadTexture();

            // BG rectangle
            _rectDes[(int)RectDesID.BG] = new Rectangle(0
                , 0
                , GameManager.ScreenWidth - 30, GameManager.ScreenHeight - 60);

            // InitBtn must follow LoadTexture: it reads the bg_popup source size and rescales the
            // raw layout rectangles in place, so running it again without a fresh LoadTexture
            // would scale them twice.
            InitBtn();


            return 1;
        }

        /// <summary>
        /// Centres the panel at its source size scaled by RatioWidth and maps each layout rectangle
        /// from panel-relative units to screen pixels. Example: a 400×250 bg_popup with RatioWidth
        /// 1.5 gives a 600×375 panel, placed on an 800×480 screen at x = 400 − 300 = 100 and y =
        /// 240 − 187 = 53.
        /// </summary>
        private void InitBtn()
        {


            int x = 0, y = 0, width, height;

            //BG rectangle
            width = (int)(_rectSrc[(int)RectSrcID.BG_POPUP].Width * GameManager.RatioWidth);
            // Height is scaled by RatioWidth as well, so the panel keeps the source aspect ratio.
            height = (int)(_rectSrc[(int)RectSrcID.BG_POPUP].Height * GameManager.RatioWidth);
            x = (GameManager.ScreenWidth / 2) - (width / 2);
            y = (GameManager.ScreenHeight / 2) - (height / 2);
            
            _rectDes[(int)RectDesID.BG_POPUP] = new Rectangle(x
                    , y
                    , width, height);
            // popupX and popupY keep the panel's top-left corner because x and y are reused for
            // each child rectangle below.
            int popupX = x, popupY = y;


            // Transform btn_ok rectangle
            x = popupX + (int)(_rectDes[(int)RectDesID.BTN_OK].X * GameManager.RatioWidth);
            // Buttons are offset from the panel corner and sized by the same factor: at ratio 1.5
            // a layout offset of (40, 200) becomes (popupX + 60, popupY + 300).
            y = popupY + (int)(_rectDes[(int)RectDesID.BTN_OK].Y * GameManager.RatioWidth);
            _rectDes[(int)RectDesID.BTN_OK].X = x;
            _rectDes[(int)RectDesID.BTN_OK].Y = y;
            _rectDes[(int)RectDesID.BTN_OK].Width = (int)(_rectDes[(int)RectDesID.BTN_OK].Width * GameManager.RatioWidth);
            _rectDes[(int)RectDesID.BTN_OK].Height = (int)(_rectDes[(int)RectDesID.BTN_OK].Height * GameManager.RatioWidth);

            
            // Transform btn_cancel rectangle
            x = popupX + (int)(_rectDes[(int)RectDesID.BTN_CANCEL].X * GameManager.RatioWidth);
            // The cancel button gets the identical conversion, so both buttons keep their layout
            // spacing relative to the panel.
            y = popupY + (int)(_rectDes[(int)RectDesID.BTN_CANCEL].Y * GameManager.RatioWidth);
            _rectDes[(int)RectDesID.BTN_CANCEL].X = x;
            _rectDes[(int)RectDesID.BTN_CANCEL].Y = y;
            _rectDes[(int)RectDesID.BTN_CANCEL].Width = (int)(_rectDes[(int)RectDesID.BTN_CANCEL].Width * GameManager.RatioWidth);
            _rectDes[(int)RectDesID.BTN_CANCEL].Height = (int)(_rectDes[(int)RectDesID.BTN_CANCEL].Height * GameManager.RatioWidth);
            

            //Transform title rectangle
            x = popupX + _rectDes[(int)RectDesID.TXT_TILE].X;
            // For text rectangles the X offset stays unscaled and acts as a margin on both sides:
            // with margin 20 and a 600-wide panel the title spans popupX + 20 to popupX + 580.
            // Only Y is scaled; the height is kept from the layout map.
            y = popupY + (int)(_rectDes[(int)RectDesID.TXT_TILE].Y * GameManager.RatioWidth);
            // w has to be computed from the raw margin before X is overwritten with the screen
            // position below.
            int w = width - (_rectDes[(int)RectDesID.TXT_TILE].X) * 2;
            _rectDes[(int)RectDesID.TXT_TILE].X = x;
            _rectDes[(int)RectDesID.TXT_TILE].Y = y;
            _rectDes[(int)RectDesID.TXT_TILE].Width = w;

            //Transform body rectangle
            x = popupX + _rectDes[(int)RectDesID.TXT_BODY].X;
            // The body rectangle follows the same margin rule as the title.
            y = popupY + (int)(_rectDes[(int)RectDesID.TXT_BODY].Y * GameManager.RatioWidth);
            w = width - (_rectDes[(int)RectDesID.TXT_BODY].X) * 2;
            _rectDes[(int)RectDesID.TXT_BODY].X = x;
            _rectDes[(int)RectDesID.TXT_BODY].Y = y;
            _rectDes[(int)RectDesID.TXT_BODY].Width = w;
        }
        /// <summary>
        /// Default captions; Show overwrites title and body, while the button labels stay as set
        /// here.
        /// </summary>
        private void InitText()
        {
            _msgTitle = "This is a Title";
            _msgBody = "This is a body line \n This is a body line";
            _txtCancel = "Cancel";
            _txtOk = "Ok";
        }
        /// <summary>
        /// Copies named rectangles from the texture's two maps straight into the array slots
        /// through the out parameters; the layout entries stay raw until InitBtn converts them.
        /// </summary>
        private void LoadTexture()
        {

            _texture.RectSrcMap.TryGetValue("bg_black", out _rectSrc[(int)RectSrcID.BG]);
            _texture.RectSrcMap.TryGetValue("bg_popup", out _rectSrc[(int)RectSrcID.BG_POPUP]);
            _texture.RectSrcMap.TryGetValue("button", out _rectSrc[(int)RectSrcID.BUTTON]);
            _texture.RectSrcMap.TryGetValue("button_glow", out _rectSrc[(int)RectSrcID.BUTTON_GLOW]);

            _texture.RectDesMap.TryGetValue("btn_ok", out _rectDes[(int)RectDesID.BTN_OK]);
            _texture.RectDesMap.TryGetValue("btn_cancel", out _rectDes[(int)RectDesID.BTN_CANCEL]);

            _texture.RectDesMap.TryGetValue("txt_title", out _rectDes[(int)RectDesID.TXT_TILE]);
            _texture.RectDesMap.TryGetValue("txt_body", out _rectDes[(int)RectDesID.TXT_BODY]);
        }

        /// <summary>
        /// Sets visibility, both texts and the location tag in one call; passing isShow false
        /// stores the new values but keeps the dialog hidden. The text points are fixed offsets
        /// from the screen centre: on an 800×480 screen the title point is (220, 150) and the body
        /// point (280, 200).
        /// </summary>
        public void Show(string title, string body, bool isShow, LOCATION location)
        {
            _isShow = isShow;
            _msgTitle = title;
            _msgBody = body;
            _location = location;
            int x = GameManager.ScreenWidth / 2 - 180;
            int y = GameManager.ScreenHeight / 2 - 90;
            _posTitleMsg = new Vector2(x, y);

            x = GameManager.ScreenWidth / 2 - 120;
            y = GameManager.ScreenHeight / 2 - 40;
            _posBodyMsg = new Vector2(x, y);
        }

        /// <summary>
        /// Same as the four-argument overload with the title fixed to Information.
        /// </summary>
        public void Show(string body, bool isShow, LOCATION location)
        {
            _isShow = isShow;
            _msgTitle = "Information";
            _msgBody = body;
            _location = location;
            int x = GameManager.ScreenWidth / 2 - 180;
            int y = GameManager.ScreenHeight / 2 - 90;
            _posTitleMsg = new Vector2(x, y);

            x = GameManager.ScreenWidth / 2 - 120;
            y = GameManager.ScreenHeight / 2 - 40;
            _posBodyMsg = new Vector2(x, y);
        }

        /// <summary>
        /// Toggles visibility alone, leaving text and location untouched; used by the back key and
        /// by OnReleased to hide the dialog.
        /// </summary>
        void Show(bool isShow)
        {
            _isShow = isShow;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Hides the dialog without raising CallBack, so the subscriber gets no result for a
        /// back-key dismissal; always returns 0.
        /// </summary>
        public int OnProcessBackkey()
        {
            Show(false);
            return 0;
        }

        public void Update(int deltaTime)
        {
            if (_isShow == false)
            {
                return;
            }

        }

        /// <summary>
        /// Draws the sprites inside one Begin/End pair, then the four strings through FontManager
        /// after End.
        /// </summary>
        public void Render()
        {
            if (_isShow == false)
            {
                return;
            }

            _spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null);

            // Backdrop, panel and both buttons are drawn in that order; both buttons share the
            // button source rectangle and are drawn whatever the dialog type.
            _spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BG], _rectSrc[(int)RectSrcID.BG], Color.White);
            _spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BG_POPUP], _rectSrc[(int)RectSrcID.BG_POPUP], Color.White);
            _spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BTN_OK], _rectSrc[(int)RectSrcID.BUTTON], Color.White);
            _spriteBatch.Draw(_texture.Texture, _rectDes[(int)RectDesID.BTN_CANCEL], _rectSrc[(int)RectSrcID.BUTTON], Color.White);

            _spriteBatch.End();

            FontManager.GetInstance().DrawString(_txtOk, _rectDes[(int)RectDesID.BTN_OK], FontManager.Alignment.Center, Color.Yellow, FontManager.FONT_NAME.NORMAL);
            FontManager.GetInstance().DrawString(_txtCancel, _rectDes[(int)RectDesID.BTN_CANCEL], FontManager.Alignment.Center, Color.Yellow, FontManager.FONT_NAME.NORMAL);
            // The title uses the large font in red; every string is centred within its rectangle.
            FontManager.GetInstance().DrawString(_msgTitle, _rectDes[(int)RectDesID.TXT_TILE], FontManager.Alignment.Center, Color.Red, FontManager.FONT_NAME.LARGE);
            FontManager.GetInstance().DrawString(_msgBody, _rectDes[(int)RectDesID.TXT_BODY], FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.NORMAL);
        }

        public void OnPressed(int x, int y)
        {
            if (_isShow == false)
            {
                return;
            }

            if (x > _rectDes[(int)RectDesID.BTN_OK].X && x < _rectDes[(int)RectDesID.BTN_OK].X + _rectDes[(int)RectDesID.BTN_OK].Width)
            {
                if (y > _rectDes[(int)RectDesID.BTN_OK].Y && y < _rectDes[(int)RectDesID.BTN_OK].Y + _rectDes[(int)RectDesID.BTN_OK].Height)
                {
                    return;
                }
            }

            if (x > _rectDes[(int)RectDesID.BTN_CANCEL].X && x < _rectDes[(int)RectDesID.BTN_CANCEL].X + _rectDes[(int)RectDesID.BTN_CANCEL].Width)
            {
                if (y > _rectDes[(int)RectDesID.BTN_CANCEL].Y && y < _rectDes[(int)RectDesID.BTN_CANCEL].Y + _rectDes[(int)RectDesID.BTN_CANCEL].Height)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Acts only when the release lands inside a button; a release anywhere else leaves the
        /// dialog open.
        /// </summary>
        public void OnReleased(int x, int y)
        {
            if (_isShow == false)
            {
                return;
            }

            // Bounds are strict, so a point on a button's edge is a miss: with X = 100 and Width =
            // 80, x must be 101 through 179.
            if (x > _rectDes[(int)RectDesID.BTN_OK].X && x < _rectDes[(int)RectDesID.BTN_OK].X + _rectDes[(int)RectDesID.BTN_OK].Width)
            {
                if (y > _rectDes[(int)RectDesID.BTN_OK].Y && y < _rectDes[(int)RectDesID.BTN_OK].Y + _rectDes[(int)RectDesID.BTN_OK].Height)
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    // The handler runs before Show(false), so if it reopens this same popup
                    // through Show, the hide that follows closes it again.
                    if (this.CallBack != null)
                    {
                        this.CallBack.Invoke(this, RESULT.OK, _location);
                    }

                    this.Show(false);
                    return;
                }
            }

            // OK is tested first, so where the two buttons overlap the OK result wins.
            if (x > _rectDes[(int)RectDesID.BTN_CANCEL].X && x < _rectDes[(int)RectDesID.BTN_CANCEL].X + _rectDes[(int)RectDesID.BTN_CANCEL].Width)
            {
                if (y > _rectDes[(int)RectDesID.BTN_CANCEL].Y && y < (_rectDes[(int)RectDesID.BTN_CANCEL].Y + _rectDes[(int)RectDesID.BTN_CANCEL].Height))
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    if (this.CallBack != null)
                    {
                        this.CallBack.Invoke(this, RESULT.CANCEL, _location);
                    }
                    this.Show(false);
                    return;
                }
            }
        }
        #endregion
    }
}
