/*
 * Loads the game's texture sheets and hands them out through one lazily created shared instance.
 * Init stores the content manager and loads every sheet into a fixed array indexed by TEX_NAME, so
 * it must run before any GetTexture caller reads an entry. Each entry pairs a Texture2D with a
 * name-to-rectangle source map, and the control sheet also gets a destination map. Destroy clears
 * the array entries, while ReleaseInstance drops the instance itself, so a later GetInstance
 * builds a fresh empty array.
 */
namespace LotuserLib
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    public class TextureManager
    {
        /// <summary>
        /// The explicit values let each member double as an array index; TEX_TOTAL is the count, 3,
        /// and sizes the array, so any new sheet goes before it.
        /// </summary>
        public enum TEX_NAME
        {
            DESPICABLE_ME_SET = 0,
            DESPICABLE_ME_SET_BG = 1,
            CONTROL,
            TEX_TOTAL
        }

        private CTexture[] _lstTexture;
        private static TextureManager _instance;
        private ContentManager _contentManager;

        public static TextureManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TextureManager();
            }

            return _instance;
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        private TextureManager()
        {
            _lstTexture = new CTexture[(int)TEX_NAME.TEX_TOTAL];
        }

        public int Init(ContentManager content)
        {
            _contentManager = content;
            LoadTexture();

            return 1;
        }

        public void Destroy()
        {
            for (int i = 0; i < (int)TEX_NAME.TEX_TOTAL; i++)
            {
                if (_lstTexture[i] != null)
                {
                    _lstTexture[i] = null;
                }
            }
        }

        /// <summary>
        /// A failed load is written to debug output and the method still returns 1. Entries
        /// assigned before the failing call keep what they received, and later entries stay as they
        /// were.
        /// </summary>
        int LoadTexture()
        {
            try
            {
                // Despicable_me_set texture
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET] = new CTexture();
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET].Name = "lotuser_set";
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET].RectSrcMap = _contentManager.Load<Dictionary<String, Rectangle>>("Textures\\lotuser_set_map");
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET].Texture = _contentManager.Load<Texture2D>("Textures\\lotuser_set");
                
                // Despicable_me_set background texture
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET_BG] = new CTexture();
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET_BG].Name = "lotuser_bg_set";
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET_BG].RectSrcMap = _contentManager.Load<Dictionary<String, Rectangle>>("Textures\\lotuser_bg_set_map");
                _lstTexture[(int)TEX_NAME.DESPICABLE_ME_SET_BG].Texture = _contentManager.Load<Texture2D>("Textures\\lotuser_bg_set");


                // control texture
                _lstTexture[(int)TEX_NAME.CONTROL] = new CTexture();
                _lstTexture[(int)TEX_NAME.CONTROL].Name = "control";
                _lstTexture[(int)TEX_NAME.CONTROL].RectSrcMap = _contentManager.Load<Dictionary<String, Rectangle>>("Textures\\control_map");
                // Only the control sheet gets a destination rectangle map; the other entries leave
                // RectDesMap unset.
                _lstTexture[(int)TEX_NAME.CONTROL].RectDesMap = _contentManager.Load<Dictionary<String, Rectangle>>("Textures\\rectdes_popup_igm");


                _lstTexture[(int)TEX_NAME.CONTROL].Texture = _contentManager.Load<Texture2D>("Textures\\control");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }

            return 1;
        }

        public void UnLoadTexture()
        {
            for (int i = 0; i < (int)TEX_NAME.TEX_TOTAL; i++)
            {
                _lstTexture[i].Texture = null;
                _lstTexture[i].RectSrcMap = null;
                _lstTexture[i].RectDesMap = null;
            }
        }

        /// <summary>
        /// Returns whatever the slot holds, which is null before Init or after Destroy.
        /// </summary>
        public CTexture GetTexture(TEX_NAME textureName)
        {
            return _lstTexture[(int)textureName];
        }
    }
}
