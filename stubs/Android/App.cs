// Stand-in for Mono.Android's Android.App (Activity and its attribute): a plain host for the app's activity
// on this machine. The phone program (stubs/Phone) drives the lifecycle and runs the UI thread's queue.
using System;
using System.Collections.Concurrent;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        View _contentView;

        public Activity()
        {
            LayoutInflater = new LayoutInflater(this);
            Resources = new Resources();
        }

        public LayoutInflater LayoutInflater { get; }

        public Resources Resources { get; }

        internal View ContentView
        {
            get { return _contentView; }
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public void SetContentView(int layoutResID)
        {
            _contentView = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return _contentView == null ? null : _contentView.FindViewById<T>(id);
        }

        /// <summary>
        /// Posts the action to the UI thread's queue; it runs after what is already queued.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            UiThread.Post(action);
        }
    }

    /// <summary>
    /// The UI thread's queue. The thread that calls Loop becomes the UI thread.
    /// </summary>
    internal static class UiThread
    {
        static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        internal static void Post(Action action)
        {
            _queue.Add(action);
        }

        internal static void Loop()
        {
            foreach (Action action in _queue.GetConsumingEnumerable())
            {
                action();
            }
        }
    }
}
