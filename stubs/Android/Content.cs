// Stand-in for Mono.Android's Android.Content, .Content.PM and .Content.Res: the types the app names,
// with the values Android gives them; the screen is the 800x480 landscape phone screen.
using System;
using Android.Util;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Landscape = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}
