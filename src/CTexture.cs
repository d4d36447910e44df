namespace LotuserLib
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One sprite sheet: its image, the source rectangle of each named sprite in it and, for the control
    /// sheet, the destination rectangles of the popup and in-game menu layouts.
    /// </summary>
    public class CTexture
    {
        public String Name { get; set; }

        public Texture2D Texture { get; set; }

        public Dictionary<String, Rectangle> RectSrcMap { get; set; }

        public Dictionary<String, Rectangle> RectDesMap { get; set; }

        /// <summary>
        /// Number of named sprites in the sheet, the control sprites of a tile set included.
        /// </summary>
        public int TotalTextureInSet
        {
            get { return RectSrcMap.Count; }
        }
    }
}
