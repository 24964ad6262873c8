// Stand-in for the Android framework: the host's part, what the system does around the app. It
// keeps the activity stack, the open dialog, toasts, notifications, alarms and wake locks, and
// reads the app's resources through its Resource class and its Resources folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    /// <summary>
    /// Holds, in static fields, the state that the stubs and the device share; Reset loads the
    /// app's Resource class and strings and empties every list, and it must run before any resource
    /// lookup. Activities is a stack whose last entry is the top. Finishing calls OnDestroy, drops
    /// a dialog owned by that activity and resumes the new top only if the finished one was on top.
    /// Recreate puts a new instance at the old index. Services and receivers run at once on the
    /// caller's thread. Id and Name throw on a missing resource, while FindId gives null.
    /// MainLooper counts running async void handlers, and each completion posts an empty callback,
    /// so a Take blocked on an empty queue wakes and the loop rechecks the count.
    /// </summary>
    internal static class Host
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private static Type resource;
        private static string resourcesFolder;
        private static Dictionary<string, string> strings;

        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static Dialog Dialog;
        internal static readonly List<string> Toasts = new List<string>();
        internal static readonly List<(int Id, Notification Notification)> Notifications = new List<(int, Notification)>();
        internal static readonly List<Notification> Posted = new List<Notification>();
        internal static readonly List<PendingIntent> Alarms = new List<PendingIntent>();
        internal static readonly HashSet<Intent> WakeLocks = new HashSet<Intent>();

        internal static Activity Top => Activities.LastOrDefault();

        internal static void Reset(Assembly app)
        {
            resource = app.GetTypes().Single(type => type.Name == "Resource" && !type.IsNested);
            resourcesFolder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            strings = Load("values", "strings").Root.Elements("string").ToDictionary(element => (string)element.Attribute("name"), element => element.Value);
            Activities.Clear();
            Dialog = null;
            Toasts.Clear();
            Notifications.Clear();
            Posted.Clear();
            Alarms.Clear();
            WakeLocks.Clear();
        }

        #region Activities, services and receivers

        internal static void StartActivity(Intent intent)
        {
            var activity = Create(intent);
            Activities.Add(activity);
            Launch(activity);
        }

        internal static void Finish(Activity activity)
        {
            var wasTop = Top == activity;
            Close(activity);
            Activities.Remove(activity);
            if (wasTop)
                Top?.OnResume();
        }

        internal static void Recreate(Activity old)
        {
            Close(old);
            var activity = Create(old.Intent);
            Activities[Activities.IndexOf(old)] = activity;
            Launch(activity);
        }

        private static Activity Create(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Title = Text(intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label ?? intent.Component.Name);
            return activity;
        }

        private static void Launch(Activity activity)
        {
            activity.OnCreate(null);
            activity.OnResume();
        }

        private static void Close(Activity activity)
        {
            activity.OnDestroy();
            if (Dialog?.Context == activity)
                Dialog = null;
        }

        internal static void StartService(Intent intent)
        {
            var service = (Service)Activator.CreateInstance(intent.Component);
            service.OnCreate();
            (service as IntentService)?.OnHandleIntent(intent);
            service.OnDestroy();
        }

        internal static void Broadcast(Context context, Intent intent)
        {
            ((BroadcastReceiver)Activator.CreateInstance(intent.Component)).OnReceive(context, intent);
        }

        /// <summary>
        /// An alarm for the same receiver replaces the one set before.
        /// </summary>
        internal static void SetAlarm(PendingIntent operation)
        {
            Alarms.RemoveAll(alarm => alarm.Intent.Component == operation.Intent.Component);
            Alarms.Add(operation);
        }

        /// <summary>
        /// A notification replaces the one of the same id; its icon must be a drawable of the app.
        /// </summary>
        internal static void Notify(int id, Notification notification)
        {
            Name("Drawable", notification.SmallIcon);
            Notifications.RemoveAll(shown => shown.Id == id);
            Notifications.Add((id, notification));
            Posted.Add(notification);
        }

        #endregion

        #region Resources

        internal static int? FindId(string kind, string name) => (int?)resource.GetNestedType(kind)?.GetField(name)?.GetValue(null);

        internal static int Id(string kind, string name) => FindId(kind, name) ?? throw new InvalidOperationException($"No resource {kind}.{name}");

        internal static string Name(string kind, int id)
        {
            var field = resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
            return field?.Name ?? throw new InvalidOperationException($"No {kind} resource 0x{id:x8}");
        }

        internal static string String(int id) => Text("@string/" + Name("String", id));

        /// <summary>
        /// A "@string/name" reference gives that string; any other value is the text itself.
        /// </summary>
        internal static string Text(string value)
        {
            if (!value.StartsWith("@string/"))
                return value;
            var name = value.Substring("@string/".Length);
            return strings.TryGetValue(name, out var text) ? text : throw new InvalidOperationException($"No string {name} in values/strings.xml");
        }

        internal static View Inflate(int layoutId) => Build(Load("layout", Name("Layout", layoutId)).Root);

        internal static IEnumerable<int> MenuItemIds(int menuId) => Load("menu", Name("Menu", menuId)).Root.Elements("item").Select(item => Id("Id", RefName(item)));

        private static XDocument Load(string folder, string name) => XDocument.Load(Path.Combine(resourcesFolder, folder, name + ".xml"));

        private static string RefName(XElement element)
        {
            var id = (string)element.Attribute(AndroidNs + "id");
            return id?.Substring(id.IndexOf('/') + 1);
        }

        /// <summary>
        /// The element name gives the view class: TextView is Android.Widget.TextView, and a full
        /// name such as android.support.design.widget.FloatingActionButton keeps its package.
        /// </summary>
        private static View Build(XElement element)
        {
            var name = element.Name.LocalName;
            var stubs = typeof(Host).Assembly;
            var type = name.Contains('.')
                ? stubs.GetType(string.Join(".", name.Split('.').Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1))))
                : stubs.GetType("Android.Widget." + name) ?? stubs.GetType("Android.Views." + name);
            var view = (View)Activator.CreateInstance(type ?? throw new InvalidOperationException($"No view class {name}"));

            var id = RefName(element);
            if (id != null)
                view.Id = Id("Id", id);
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is TextView textView)
                textView.Text = Text(text);
            if (view is ViewGroup group)
                group.Children.AddRange(element.Elements().Select(Build));
            return view;
        }

        #endregion
    }

    /// <summary>
    /// The app's main thread: async void handlers count themselves in and out, and the work they
    /// post runs here when the device asks for it.
    /// </summary>
    internal class MainLooper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            Post(_ => { }, null);
        }

        /// <summary>
        /// Runs posted work until none is queued and no handler is still running.
        /// </summary>
        internal void RunPending()
        {
            while (queue.Count > 0 || Volatile.Read(ref operations) > 0)
            {
                var (callback, state) = queue.Take();
                callback(state);
            }
        }
    }
}
