// Stand-in for the Android framework: Android.App; the host does what the system would.
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Views;
using AndroidHost;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Activity : Context
    {
        internal View Content;
        internal readonly HashSet<View> ContextMenuViews = new HashSet<View>();

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public FragmentManager FragmentManager => new FragmentManager(this);
        public LayoutInflater LayoutInflater => new LayoutInflater();
        public MenuInflater MenuInflater => new MenuInflater();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID) => Content = Host.Inflate(layoutResID);

        public void SetTitle(int titleId) => Title = Resources.GetString(titleId);

        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);

        public void RegisterForContextMenu(View view) => ContextMenuViews.Add(view);

        public void Finish() => Host.Finish(this);

        public void Recreate() => Host.Recreate(this);
    }

    public class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name)
        {
        }

        protected internal abstract void OnHandleIntent(Intent intent);
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Context Context;
        internal string Title;
        internal string Message;
        internal string PositiveText;
        internal string NegativeText;
        internal EventHandler<DialogClickEventArgs> OnPositive;
        internal EventHandler<DialogClickEventArgs> OnNegative;

        public Dialog(Context context)
        {
            Context = context;
        }

        public void SetTitle(int titleId) => Title = Context.Resources.GetString(titleId);

        public void Show() => Host.Dialog = this;
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        public class Builder
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(int titleId)
            {
                dialog.SetTitle(titleId);
                return this;
            }

            public Builder SetMessage(int messageId) => SetMessage(dialog.Context.Resources.GetString(messageId));

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.PositiveText = dialog.Context.Resources.GetString(textId);
                dialog.OnPositive = handler;
                return this;
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.NegativeText = dialog.Context.Resources.GetString(textId);
                dialog.OnNegative = handler;
                return this;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        internal readonly DateTime Date;
        private readonly EventHandler<DateSetEventArgs> callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        /// <summary>
        /// The user's pick: the dialog closes, then the date goes to the callback.
        /// </summary>
        internal void Set(DateTime date)
        {
            Host.Dialog = null;
            callBack?.Invoke(this, new DateSetEventArgs(date));
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateTime Date { get; }

            internal DateSetEventArgs(DateTime date)
            {
                Date = date;
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;

        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }
    }

    public class DialogFragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            // The stub creates and shows the dialog at once and always passes no saved state.
            // Android instead adds the fragment in a transaction and builds the dialog later in
            // the fragment's lifecycle.
            OnCreateDialog(null).Show();
        }
    }

    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal readonly Context Context;
        internal readonly Intent Intent;
        private readonly bool broadcast;

        internal PendingIntent(Context context, Intent intent, bool broadcast)
        {
            Context = context;
            Intent = intent;
            this.broadcast = broadcast;
        }

        /// <summary>
        /// The stub ignores the request code and the flags and makes a new object on every call.
        /// Android returns the existing PendingIntent for a matching intent and request code, and
        /// with UpdateCurrent it updates that intent's extras.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);

        internal void Send()
        {
            if (broadcast)
                Host.Broadcast(Context, Intent);
            else
                Host.StartActivity(Intent);
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title;
        internal string Text;
        internal int SmallIcon;
        internal bool AutoCancel;
        internal PendingIntent ContentIntent;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Host.Notify(id, notification);
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalDay = 86400000;

        /// <summary>
        /// The stub hands only the operation to the host and ignores the alarm type, start time and
        /// interval, all of which Android uses to schedule the alarm.
        /// </summary>
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Host.SetAlarm(operation);
    }
}
