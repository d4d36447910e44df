/*
 * Game-play object whose Init returns 1, the success value the other Init methods here use; Render
 * and Update change no state.
 */
using Android.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


namespace LotuserLib
{
	public class GamePlay
	{

		#region INIT
		public GamePlay()
		{
		}

		public int Init()
		{
			return 1;
		}
		#endregion

		#region Update and Render

		public void Render()
		{

		}

		public void Update()
		{
			
		}
		#endregion


	}
}
