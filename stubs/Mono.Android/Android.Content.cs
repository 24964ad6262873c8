// Stand-in for the Android framework: Android.Content; the host does what the system would.
using System;
using System.Collections.Generic;

using Android.App;
using AndroidHost;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";

        public Res.Resources Resources { get; } = new Res.Resources();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return new AlarmManager();
                case NotificationService: return new NotificationManager();
                default: return null;
            }
        }

        public void StartActivity(Intent intent) => Host.StartActivity(intent);

        public void StartService(Intent intent) => Host.StartService(intent);
    }

    public class Intent : Java.Lang.Object
    {
        internal readonly Type Component;
        /// <summary>
        /// The stub keeps only int extras, unlike Android's Intent, which also holds other value
        /// types.
        /// </summary>
        private readonly Dictionary<string, int> extras = new Dictionary<string, int>();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var value) ? value : defaultValue;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public string GetString(int id) => Host.String(id);
    }
}
