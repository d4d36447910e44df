/*
 * Holds the save and load calls for game settings; GameManager owns one instance.
 */
namespace LotuserLib
{
	public class GameSettings
	{
		#region File Handle

		public void SaveGameSettings()
		{
		}

		public void LoadGameSettings()
		{
		}

		#endregion
	}
}
