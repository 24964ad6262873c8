// Stand-in for the Android framework: the support libraries that the app calls.
using Android.App;
using Android.Content;
using Android.Views;
using AndroidHost;

namespace Android.Support.V4.App
{
    public class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context context;
        private Intent nextIntent;

        private TaskStackBuilder(Context context)
        {
            this.context = context;
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

        /// <summary>
        /// No activity of the app names a parent, so there is no parent to add.
        /// </summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            this.nextIntent = nextIntent;
            return this;
        }

        /// <summary>
        /// The stub ignores the request code and the flags and wraps only the last intent added,
        /// where Android builds the PendingIntent over the whole task stack.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, int flags) => new PendingIntent(context, nextIntent, false);
    }

    public class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V4.Content
{
    public abstract class WakefulBroadcastReceiver : BroadcastReceiver
    {
        public static void StartWakefulService(Context context, Intent intent)
        {
            // The stub only records the intent in the host's set instead of taking a real wake
            // lock; CompleteWakefulIntent removes it again.
            Host.WakeLocks.Add(intent);
            context.StartService(intent);
        }

        public static bool CompleteWakefulIntent(Intent intent) => Host.WakeLocks.Remove(intent);
    }
}

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : View
    {
    }
}
