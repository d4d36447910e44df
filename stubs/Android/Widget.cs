// Stand-in for Mono.Android's Android.Widget: the layouts, text views, buttons, the edit box, the image
// view and the list view with its adapter, as far as the app uses them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
            Text = "";
        }

        public string Text { get; set; }

        /// <summary>
        /// The phone prints no sizes, so the size is not kept.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public event EventHandler Click;

        /// <summary>
        /// A tap: a button that is disabled does not answer, as on the phone.
        /// </summary>
        internal bool PerformClick()
        {
            if (!Enabled || Click == null)
            {
                return false;
            }
            Click(this, EventArgs.Empty);
            return true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        BaseAdapter _adapter;

        /// <summary>
        /// The list takes the adapter's row count when it is set.
        /// </summary>
        public BaseAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                value.NotifyDataSetChanged();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Lays the rows out from the adapter, as Android does before the screen is drawn. As there, an
        /// adapter whose row count changed since it last told the list fails the layout.
        /// </summary>
        internal void LayoutRows()
        {
            if (Adapter != null && Adapter.Count != Adapter.NotifiedCount)
            {
                throw new InvalidOperationException("The adapter's rows changed without NotifyDataSetChanged after the change.");
            }
            RemoveAllViews();
            for (int i = 0; Adapter != null && i < Adapter.Count; i++)
            {
                AddView(Adapter.GetView(i, null, this));
            }
        }
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        internal int NotifiedCount { get; private set; }

        /// <summary>
        /// Tells the list the new row count; it reads the rows themselves anew at each layout.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            NotifiedCount = Count;
        }
    }
}
