// Stand-in for the phone and its touch screen: it hosts the app's activity on the UI thread, delivers taps,
// typing, the Back key and touches on the game's screen, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Lotuser_Android;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Phone
{
    public class PhoneHost
    {
        // DesktopGL has no touch input: touches go in through MonoGame's own internal entry for touch
        // events, run on the game thread between two frames so the game reads them safely.
        static readonly MethodInfo AddTouchEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) });
        static readonly MethodInfo BlockOnGameThread = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
            .GetMethod("BlockOnUIThread", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, new[] { typeof(Action) });
        static readonly PropertyInfo GameInstance = typeof(Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic);

        int _touchId;

        public Activity1 Activity { get; private set; }

        /// <summary>
        /// Creates and starts the activity on the UI thread, then prints the first screen.
        /// </summary>
        public string Start()
        {
            OnUiThread(() =>
            {
                Activity = new Activity1();
                ((Activity)Activity).OnCreate(null);
                ((Activity)Activity).OnResume();
            });
            WaitForGameThread();
            return Screen("start");
        }

        /// <summary>
        /// Leaves the app as the phone does when it is closed.
        /// </summary>
        public void Stop()
        {
            OnUiThread(() =>
            {
                ((Activity)Activity).OnPause();
                ((Activity)Activity).OnDestroy();
            });
        }

        /// <summary>
        /// One input line: tap ID, tap ad, type ID TEXT, back, touch X Y or show. Returns the screen after it.
        /// </summary>
        public string Command(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string error = null;
            if (words.Length == 0)
            {
                return "";
            }
            switch (words[0])
            {
                case "tap":
                    OnUiThread(() => error = Tap(words.Length > 1 ? words[1] : ""));
                    break;
                case "type":
                    OnUiThread(() => error = Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""));
                    break;
                case "back":
                    OnUiThread(() => Activity.OnKeyDown(Keycode.Back, new KeyEvent()));
                    break;
                case "touch":
                    int x, y;
                    if (words.Length < 3 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y))
                    {
                        error = "usage: touch X Y";
                        break;
                    }
                    Touch(x, y);
                    break;
                case "show":
                    break;
                default:
                    error = "unknown command: " + words[0] + " (tap, type, back, touch, show)";
                    break;
            }
            return (error == null ? "" : "! " + error + "\n") + Screen(line.Trim());
        }

        string Tap(string id)
        {
            if (id == "ad")
            {
                AdView ad = Shown().OfType<AdView>().FirstOrDefault();
                if (ad == null)
                {
                    return "no banner on the screen";
                }
                ad.Tap();
                return null;
            }
            Button button = Shown().OfType<Button>().FirstOrDefault(b => Name(b) == id);
            if (button == null || !button.PerformClick())
            {
                return "no button " + id + " that can be tapped on the screen";
            }
            return null;
        }

        string Type(string id, string text)
        {
            EditText edit = Shown().OfType<EditText>().FirstOrDefault(e => Name(e) == id);
            if (edit == null)
            {
                return "no text box " + id + " on the screen";
            }
            edit.Text = text;
            return null;
        }

        /// <summary>
        /// A tap on the game's screen: pressed, then released a frame later.
        /// </summary>
        void Touch(int x, int y)
        {
            int id = Interlocked.Increment(ref _touchId);
            Vector2 position = new Vector2(x, y);
            OnGameThread(() => AddTouchEvent.Invoke(null, new object[] { id, TouchLocationState.Pressed, position }));
            OnGameThread(() => AddTouchEvent.Invoke(null, new object[] { id, TouchLocationState.Released, position }));
        }

        /// <summary>
        /// MonoGame takes the first thread that uses its thread queue for the game's thread, so nothing
        /// goes through that queue before the game's loop has made its graphics device.
        /// </summary>
        static void WaitForGameThread()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            while (GameInstance.GetValue(null) == null || ((Game)GameInstance.GetValue(null)).GraphicsDevice == null)
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("The game did not start within a minute.");
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Lets what the last input set off settle: two game frames, then the UI thread's queue.
        /// </summary>
        void Settle()
        {
            OnGameThread(() => { });
            OnGameThread(() => { });
            OnUiThread(() => { });
        }

        /// <summary>
        /// Each view on the screen by id, with its text and, when so, that it is disabled; list rows too.
        /// A blank line ends it.
        /// </summary>
        public string Screen(string title)
        {
            Settle();
            StringBuilder text = new StringBuilder("== " + title + " ==\n");
            OnUiThread(() => Print(Activity.ContentView, 0, text));
            return text.Append('\n').ToString();
        }

        void Print(View view, int depth, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            string name = view is AdView ? "ad" : Name(view);
            if (name != null)
            {
                text.Append(new string(' ', depth * 2)).Append(name);
                if (view is TextView && ((TextView)view).Text != "")
                {
                    text.Append(": ").Append(((TextView)view).Text.Replace("\n", " / "));
                }
                text.Append(view.Enabled ? "" : " [disabled]").Append('\n');
                depth++;
            }
            if (view is ListView)
            {
                ListView list = (ListView)view;
                list.LayoutRows();
                for (int i = 0; i < list.Children.Count; i++)
                {
                    text.Append(new string(' ', depth * 2)).Append("row ").Append(i + 1).Append(": ")
                        .Append(string.Join(" | ", Descendants(list.Children[i]).OfType<TextView>().Select(t => t.Text))).Append('\n');
                }
            }
            else if (view is ViewGroup)
            {
                foreach (View child in ((ViewGroup)view).Children)
                {
                    Print(child, depth, text);
                }
            }
        }

        IEnumerable<View> Shown()
        {
            return Descendants(Activity.ContentView).Where(v => v.IsShown);
        }

        static IEnumerable<View> Descendants(View view)
        {
            yield return view;
            if (view is ViewGroup)
            {
                foreach (View child in ((ViewGroup)view).Children.ToList())
                {
                    foreach (View descendant in Descendants(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        string Name(View view)
        {
            return view.Id == 0 ? null : Activity.LayoutInflater.ResourceName("Id", view.Id);
        }

        internal static void OnUiThread(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                UiThread.Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new InvalidOperationException("The app failed on the UI thread.", error);
            }
        }

        internal static void OnGameThread(Action action)
        {
            BlockOnGameThread.Invoke(null, new object[] { action });
        }
    }
}
