namespace LotuserLib
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Holds the game's fonts in a fixed array indexed by FONT_NAME and draws text with them; one shared
    /// instance is reached through GetInstance. Each DrawString begins and ends its own batch, so callers
    /// draw text after ending theirs.
    /// </summary>
    public class FontManager
    {
        /// <summary>
        /// FONT_TOTAL must stay last, since it sizes the font array.
        /// </summary>
        public enum FONT_NAME
        {
            NORMAL = 0,
            LARGE = 1,
            FONT_TOTAL
        }

        public enum Alignment
        {
            Center,
            Left
        }

        private SpriteFont[] _lstFont;
        private static FontManager _instance;
        private ContentManager _contentManager;

        public static FontManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new FontManager();
            }

            return _instance;
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        private FontManager()
        {
            _lstFont = new SpriteFont[(int)FONT_NAME.FONT_TOTAL];
        }

        public int Init(ContentManager content)
        {
            _contentManager = content;
            LoadFont();

            return 1;
        }

        /// <summary>
        /// A load failure is only logged, so that font stays null and draws nothing.
        /// </summary>
        int LoadFont()
        {
            try
            {
                _lstFont[(int)FONT_NAME.NORMAL] = _contentManager.Load<SpriteFont>("Fonts\\font_normal");
                _lstFont[(int)FONT_NAME.LARGE] = _contentManager.Load<SpriteFont>("Fonts\\font_large");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }

            return 1;
        }

        public void UnLoadFont()
        {
            for (int i = 0; i < (int)FONT_NAME.FONT_TOTAL; i++)
            {
                _lstFont[i] = null;
            }
        }

        /// <summary>
        /// Center puts the text in the middle of the rectangle both ways; Left puts it at the left edge,
        /// centred from top to bottom. Text with "\n" is laid out as one block of lines.
        /// </summary>
        public void DrawString(string text, Rectangle rect, Alignment alignment, Color color, FONT_NAME fontName)
        {
            SpriteFont font = _lstFont[(int)fontName];
            if (font == null)
            {
                return;
            }
            Vector2 size = font.MeasureString(text);
            Vector2 pos = new Vector2(rect.X, rect.Y + (rect.Height - size.Y) / 2);
            if (alignment == Alignment.Center)
            {
                pos.X = rect.X + (rect.Width - size.X) / 2;
            }
            DrawString(text, new Vector2((int)pos.X, (int)pos.Y), color, fontName);
        }

        public void DrawString(string text, Vector2 pos, Color color, FONT_NAME fontName)
        {
            SpriteFont font = _lstFont[(int)fontName];
            if (font == null)
            {
                return;
            }
            SpriteBatch spriteBatch = GameManager.GetInstance().m_SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.DrawString(font, text, pos, color);
            spriteBatch.End();
        }

        /// <summary>
        /// "Level N" in the free middle of the bottom bar, between the add-time and hint buttons.
        /// </summary>
        public void DrawLevel()
        {
            Rectangle rect = new Rectangle(250, GameManager.ScreenHeight - 60, GameManager.ScreenWidth - 175 - 250, 60);
            DrawString(string.Format("Level {0}", GameManager.GetInstance().Level), rect, Alignment.Center, Color.White, FONT_NAME.LARGE);
        }
    }
}
