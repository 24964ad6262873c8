// Stand-in for the Android framework: Android.Widget.
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using AndroidHost;

namespace Android.Widget
{
    /// <summary>
    /// Widgets keep their state as plain properties, and an AdapterView raises its item events only
    /// through the internal Perform methods that the device calls.
    /// </summary>
    public class TextView : View
    {
        public string Text { get; set; } = "";
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
    }

    public class CheckBox : Button
    {
        public bool Checked { get; set; }

        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class ProgressBar : View
    {
        public int Progress { get; set; }
    }

    public class LinearLayout : ViewGroup
    {
    }

    public class GridLayout : ViewGroup
    {
    }

    public class AdapterView : ViewGroup
    {
        public BaseAdapter Adapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));

        internal void PerformItemLongClick(int position) => ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(position));

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; }

            internal ItemClickEventArgs(int position)
            {
                Position = position;
            }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            internal ItemLongClickEventArgs(int position) : base(position)
            {
            }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public int Position { get; }

            internal AdapterContextMenuInfo(int position)
            {
                Position = position;
            }
        }
    }

    public class ListView : AdapterView
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public abstract long GetItemId(int position);
        public abstract Java.Lang.Object GetItem(int position);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>
    /// Each row is the given layout, a TextView that shows the item's text.
    /// </summary>
    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        private readonly int resource;
        private readonly IList<T> objects;

        public ArrayAdapter(Context context, int resource, IList<T> objects)
        {
            this.resource = resource;
            this.objects = objects;
        }

        public override int Count => objects.Count;

        public override T this[int position] => objects[position];

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? Host.Inflate(resource));
            view.Text = objects[position].ToString();
            return view;
        }

        public override long GetItemId(int position) => position;

        public override Java.Lang.Object GetItem(int position) => objects[position] as Java.Lang.Object;
    }

    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// MakeText ignores the duration, and Show only adds the text to the host's toast list for
        /// the next printed screen; on Android the toast appears on screen for that length.
        /// </summary>
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.Resources.GetString(resId));

        public void Show() => Host.Toasts.Add(text);
    }
}
