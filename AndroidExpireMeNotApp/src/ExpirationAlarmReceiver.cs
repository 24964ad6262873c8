using Android.Content;
using Android.Support.V4.Content;

namespace AndroidExpireMeNotApp
{
    /// <summary>
    /// Woken by the daily alarm that MainActivity sets; the service releases the wake lock when it
    /// is done.
    /// </summary>
    [BroadcastReceiver]
    public class ExpirationAlarmReceiver : WakefulBroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            StartWakefulService(context, new Intent(context, typeof(ExpirationNotificationService)));
        }
    }
}
