// Stand-in for Mono.Android's Android.Views: views that know their parent, visibility, enabled state and
// layout size, and an inflater that builds them from the app's Resources/layout/*.axml files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    public enum Keycode
    {
        Back = 4
    }

    public class KeyEvent
    {
    }

    public class View
    {
        public View(Context context)
        {
            Enabled = true;
        }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        internal ViewGroup Parent { get; set; }

        /// <summary>
        /// Shown on screen: visible, and every parent visible too.
        /// </summary>
        internal bool IsShown
        {
            get { return Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown); }
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindView(id);
        }

        internal virtual View FindView(int id)
        {
            return Id == id ? this : null;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        internal IReadOnlyList<View> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// A null child is ignored: on this machine the game draws in its own window.
        /// </summary>
        public void AddView(View child)
        {
            // Android throws on a null child; this stub returns without adding anything.
            if (child == null)
            {
                return;
            }
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent.");
            }
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveAllViews()
        {
            foreach (View child in _children)
            {
                child.Parent = null;
            }
            _children.Clear();
        }

        internal override View FindView(int id)
        {
            View found = base.FindView(id);
            for (int i = 0; found == null && i < _children.Count; i++)
            {
                found = _children[i].FindView(id);
            }
            return found;
        }

        public class LayoutParams
        {
            internal const int MatchParent = -1;
            internal const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    /// <summary>
    /// Inflates Resources/layout/NAME.axml beside the program, NAME and ids being the constants of the
    /// app's Resource.Layout and Resource.Id classes.
    /// </summary>
    public class LayoutInflater
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            string name = ResourceName("Layout", resource);
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml");
            View view = Build(XDocument.Load(path).Root);
            if (root == null)
            {
                return view;
            }
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            Type type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName, true);
            View view = (View)Activator.CreateInstance(type, _context);
            view.LayoutParameters = new ViewGroup.LayoutParams(Size((string)element.Attribute(AndroidNs + "layout_width")),
                                                               Size((string)element.Attribute(AndroidNs + "layout_height")));
            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = ResourceValue("Id", id.Substring(id.IndexOf('/') + 1));
            }
            string text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is Android.Widget.TextView)
            {
                ((Android.Widget.TextView)view).Text = text;
            }
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }
            return view;
        }

        static int Size(string value)
        {
            if (value == null || value == "wrap_content")
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            if (value == "match_parent" || value == "fill_parent")
            {
                return ViewGroup.LayoutParams.MatchParent;
            }
            // Only the leading digits are kept, so "40dp" gives 40, where Android scales dp by the
            // screen density.
            return int.Parse(new string(value.TakeWhile(char.IsDigit).ToArray()));
        }

        Type ResourceClass(string kind)
        {
            Type resource = _context.GetType().Assembly.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
            return resource.GetNestedType(kind);
        }

        int ResourceValue(string kind, string name)
        {
            return (int)ResourceClass(kind).GetField(name, BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// The constant's name, or null; the phone's printout names views by it.
        /// </summary>
        internal string ResourceName(string kind, int value)
        {
            FieldInfo field = ResourceClass(kind).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (int)f.GetValue(null) == value);
            return field == null ? null : field.Name;
        }
    }
}
