/*
 * Runs a countdown for a round and draws it as a vertical bar and two numbers near the right
 * screen edge. Init sets the geometry from GameManager's screen size and starts a three-minute
 * total. It reads the "time" and "time_empty" rectangles from the control sheet, so TextureManager
 * must be initialised first. Update adds each frame's elapsed milliseconds, shrinks the bar, and
 * drives the warning sound and BoardManager's reminder; Render draws the result.
 */
namespace LotuserLib
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System.Diagnostics;

    public class TimeManager
    {

        #region Member variables


        private static TimeManager _instance;

        private SpriteBatch _spriteBatch = null;

        private CTexture _texture;

        private Rectangle _rect;

        private Rectangle _rect_timeline;

        private Rectangle _rectsrc_empty;
        private Rectangle _rectsrc_active;

        private Color _color;

        private int _width = 100;
        private int _height = 25;
        private int _X;
        private int _Y;

        /// <summary>
        /// Public and static, so other code can change the round length. Update and Render read it
        /// on every call, and Init resets it to 180000 ms.
        /// </summary>
        public static int TotalTime;

        private int _timeSpent;

        public bool _isStopTimeCount;

        public bool IsEndTime;

        private Rectangle _rectTimerTotal;

        private Rectangle _rectTimerStart;

        private bool _isPlayedTimerCount;

        #endregion

        #region Constructors and Destructors

        private TimeManager()
        {
        }
        #endregion

        #region Public Methods
        public static TimeManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TimeManager();
            }

            return _instance;
        }

        public static void ReleaseInstance() 
        { 
            _instance = null; 
        }

        public void SetGraphicDevice()
        {
            _spriteBatch = GameManager.GetInstance().m_SpriteBatch;
        }

        /// <summary>
        /// Overrides the field defaults: the bar is 10 pixels wide, placed 20 pixels from the right
        /// edge and 35 pixels down, and its height is the screen height minus 140, for example 660
        /// pixels on an 800-pixel-high screen.
        /// </summary>
        public int Init()
        {
            _X = GameManager.ScreenWidth - 20;
            _Y = 35;
            _width = 10;
            _height = GameManager.ScreenHeight - 65 - 75;
            _spriteBatch = GameManager.GetInstance().m_SpriteBatch;
            _rect = new Rectangle(_X, _Y, _width, _height);
            _rect_timeline = new Rectangle(_X, _Y, _width, _height);
            _rectTimerStart = new Rectangle(GameManager.ScreenWidth - 29, 5, 25, 30);
            _rectTimerTotal = new Rectangle(GameManager.ScreenWidth - 29, GameManager.ScreenHeight - 100, 30, 30);
            TotalTime = 180000;
            _timeSpent = 0;
            _color = Color.White;
            _isStopTimeCount = false;
            IsEndTime = false;
            _isPlayedTimerCount = false;
            LoadTexture();
            

            Debug.WriteLine("Timer init");

            return 1;
        }

        public void Destroy()
        {
            _spriteBatch = null;
            _texture = null;


            Debug.WriteLine("Timer destroy");
        }

        public void ResetTime()
        {
            _timeSpent = 0;
            _rect_timeline.Height = _height;
            _isStopTimeCount = false;
            IsEndTime = false;
        }

        public void StopTimeCount()
        {
            _isStopTimeCount = true;
        }

        public void LoadTexture()
        {
            _texture = TextureManager.GetInstance().GetTexture(TextureManager.TEX_NAME.CONTROL);
            _texture.RectSrcMap.TryGetValue("time", out _rectsrc_active);
            _texture.RectSrcMap.TryGetValue("time_empty", out _rectsrc_empty);
        }

        public void UnLoadTexture()
        {
        }

        /// <summary>
        /// Counting does not stop on its own at the end: after IsEndTime is set, _timeSpent keeps
        /// growing until StopTimeCount is called.
        /// </summary>
        public void Update(int deltaTime)
        {
            if (_isStopTimeCount)
            {
                return;
            }

            _timeSpent = _timeSpent + deltaTime;
            // The bar height falls linearly with elapsed time: with a 660-pixel bar and a 180000
            // ms total, 90000 ms spent gives 660 - 90000*660/180000 = 330.
            _rect_timeline.Height = _height - _timeSpent * _height / TotalTime;

            if (_timeSpent >= TotalTime)
            {
                SoundManager.GetInstance().StopSfx(SoundManager.SFXName.TIMER_COUNT);
                _isPlayedTimerCount = false;
                BoardManager.GetInstance().EndShowRemindTimer();
                IsEndTime = true;
            }

            // The _isPlayedTimerCount flag makes the sound and reminder start once, when 15000 ms
            // or less remain, rather than on every frame. IsEndTime keeps them from restarting
            // after the end branch above has stopped them.
            if ((TotalTime - _timeSpent) <= 15 * 1000)
            {
                if (_isPlayedTimerCount == false && IsEndTime == false)
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.TIMER_COUNT);
                    BoardManager.GetInstance().ShowRemindTimer();
                    _isPlayedTimerCount = true;

                }
            }
            else
            {
                if (_isPlayedTimerCount == true)
                {
                    SoundManager.GetInstance().StopSfx(SoundManager.SFXName.TIMER_COUNT);
                    _isPlayedTimerCount = false;
                    BoardManager.GetInstance().EndShowRemindTimer();
                }
            }
        }

        public void Render()
        {           
            // Shows the total in minutes as a float: 180000 gives "3", drawn centred because it is
            // a whole number of minutes, while 90000 gives "1.5", drawn left-aligned.
            string timerTotalStr = (TotalTime / (1.0f * 60 * 1000)).ToString();
            FontManager.Alignment fontAlignTotal = (TotalTime % (60 * 1000) == 0) ? FontManager.Alignment.Center : FontManager.Alignment.Left;
            // Shows the remaining whole seconds, truncated by integer division, so 14999 ms
            // displays as 14.
            FontManager.GetInstance().DrawString(((TotalTime - _timeSpent) / 1000).ToString(), _rectTimerStart, FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.NORMAL);
            FontManager.GetInstance().DrawString(timerTotalStr, _rectTimerTotal, fontAlignTotal, Color.White, FontManager.FONT_NAME.LARGE);

            _spriteBatch.Begin(SpriteSortMode.Deferred, null);
            // The empty track is drawn first at full height and the active bar over it. Both share
            // the same top edge, so the active part loses height from its bottom.
            _spriteBatch.Draw(_texture.Texture, _rect, _rectsrc_empty, _color);
            _spriteBatch.Draw(_texture.Texture, _rect_timeline, _rectsrc_active, _color);
            _spriteBatch.End();
        }
        #endregion
    }
}
