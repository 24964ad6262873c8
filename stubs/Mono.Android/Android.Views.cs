// Stand-in for the Android framework: Android.Views; layouts and menus come from the app's files.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using AndroidHost;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    public class View : Java.Lang.Object
    {
        internal Color? Background;

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        public void SetBackgroundColor(Color color) => Background = color;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PerformLongClick()
        {
            LongClick?.Invoke(this, new LongClickEventArgs());
            return LongClick != null;
        }

        public class LongClickEventArgs : EventArgs
        {
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        internal override View Find(int id) => base.Find(id) ?? Children.Select(child => child.Find(id)).FirstOrDefault(view => view != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>
        /// The stub ignores the root, while Android attaches the inflated view to a root that is
        /// not null.
        /// </summary>
        public View Inflate(int resource, ViewGroup root) => Host.Inflate(resource);
    }

    public interface IMenu
    {
    }

    public interface IContextMenu : IMenu
    {
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
    }

    internal class ContextMenu : IContextMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
    }

    internal class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public IContextMenuContextMenuInfo MenuInfo { get; set; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) => ((ContextMenu)menu).Items.AddRange(Host.MenuItemIds(menuRes).Select(id => new MenuItem { ItemId = id }));
    }
}
