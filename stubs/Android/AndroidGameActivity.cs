// Stand-in for MonoGame's Android activity (Microsoft.Xna.Framework.AndroidGameActivity) and the
// Game.Activity that MonoGame's Android build offers; the game itself is the real MonoGame desktop build.
using Android.App;
using Android.OS;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            Game.Activity = this;
            base.OnCreate(savedInstanceState);
        }
    }

    public static class AndroidGameExtensions
    {
        static AndroidGameActivity _activity;

        extension(Game)
        {
            public static AndroidGameActivity Activity
            {
                get { return _activity; }
                internal set { _activity = value; }
            }
        }
    }
}
