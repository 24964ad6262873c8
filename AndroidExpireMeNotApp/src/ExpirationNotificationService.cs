/*
 * Builds a single status-bar notification that summarises purchases expiring today or within the
 * coming week. It runs as an IntentService, and the wake lock it releases at the end comes from a
 * WakefulBroadcastReceiver. OnCreate prepares the shared repository data before any intent is
 * handled. OnHandleIntent reads every product's purchases, groups the expiring product names and
 * composes a localized title and text. OnDestroy disposes the repository's app-system store when
 * the service stops. Tapping the notification opens MainActivity with its parent back stack.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using FeedWellCommon.DAL;
using AndroidCommon;
using TaskStackBuilder = Android.Support.V4.App.TaskStackBuilder;

namespace AndroidExpireMeNotApp
{
    [Service]
    public class ExpirationNotificationService : IntentService
    {
        /// <summary>
        /// A fixed id means each run's Notify replaces the previous expiration notification instead
        /// of adding another one.
        /// </summary>
        private static readonly int ExpirationNotificationId = 1000;

        public ExpirationNotificationService() : base("ExpirationNotificationService") { }

        public override void OnCreate()
        {
            base.OnCreate();
            // This runs before OnHandleIntent, so FeedWellRepository.Products is ready when the
            // intent is processed.
            FeedWellRepoActivity.InitializeFeedWellData();
        }

        protected override void OnHandleIntent(Intent intent)
        {
            var products = FeedWellRepository.Products;
            var purchases = products.SelectMany(product => product.Purchases).ToList();
            // Names are de-duplicated, so two purchases of the same product count once; a
            // DaysTillExpired of 0 means the purchase expires today.
            var productsExpiringToday = purchases.Where(p => p.DaysTillExpired == 0).Select(p => p.Code.Product.Name).Distinct().ToList();
            // This covers 1 to 6 days ahead; negative values and values of 7 or more fall into
            // neither list.
            var productsExpiringInAWeek = purchases.Where(p => p.DaysTillExpired < 7 && p.DaysTillExpired > 0).Select(p => p.Code.Product.Name).Distinct().ToList();
            var numberOfProductsExpiringToday = productsExpiringToday.Count();
            var numberOfProductsExpiringInAWeek = productsExpiringInAWeek.Count();
            if (numberOfProductsExpiringToday > 0 || numberOfProductsExpiringInAWeek > 0)
            {
                // The plural title is used when the combined count exceeds one, e.g. 1 today plus
                // 1 this week gives 2 and the plural form.
                string titleString = (numberOfProductsExpiringToday + numberOfProductsExpiringInAWeek) > 1 ?
                    Resources.GetString(Resource.String.notification_messages_title_product_expired_p)
                    : Resources.GetString(Resource.String.notification_messages_title_product_expired_s);

                var todayMessage = string.Empty;
                if (numberOfProductsExpiringToday > 1)
                {
                    // The trailing space separates this part from nextWeekMessage when the two are
                    // concatenated below.
                    todayMessage = string.Format("{0} {1} ", numberOfProductsExpiringToday, Resources.GetString(Resource.String.notification_messages_message_product_expired_p));
                }
                else if (numberOfProductsExpiringToday == 1)
                {
                    // With exactly one product its name is shown instead of a count; Single cannot
                    // throw here because the list holds exactly one entry.
                    todayMessage = string.Format("{0} {1} ", productsExpiringToday.Single(), Resources.GetString(Resource.String.notification_messages_message_product_expired_s));
                }

                var nextWeekMessage = string.Empty;
                if (numberOfProductsExpiringInAWeek > 1)
                {
                    // The wording depends on whether a today part comes first, e.g. 0 today and 3
                    // this week uses the singular conjugation, while 2 today and 3 this week uses
                    // the plural one.
                    nextWeekMessage = string.Format("{0} {1}", numberOfProductsExpiringInAWeek, numberOfProductsExpiringToday > 0 ? Resources.GetString(Resource.String.notification_messages_conjugation_p): Resources.GetString(Resource.String.notification_messages_conjugation_s));
                }
                else if (numberOfProductsExpiringInAWeek == 1)
                {
                    nextWeekMessage = string.Format("{0} {1}", productsExpiringInAWeek.Single(), Resources.GetString(Resource.String.notification_messages_message_product_expired_between));
                }
                // Either part may be empty, but at least one is set because the enclosing check
                // requires a nonzero count.
                string messageString = string.Format("{0}{1}", todayMessage, nextWeekMessage);
                Intent resultIntent = new Intent(this, typeof (MainActivity));

                // Create the TaskStackBuilder.
                TaskStackBuilder stackBuilder = TaskStackBuilder.Create(this);
                // Add the intent, which inflates the back stack.
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof (MainActivity)));
                stackBuilder.AddNextIntent(resultIntent);
                // Get the PendingIntent containing the entire back stack.
                PendingIntent resultPendingIntent =
                    stackBuilder.GetPendingIntent(0, (int) PendingIntentFlags.UpdateCurrent);
                NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this)
                    .SetAutoCancel(true)
                    .SetContentIntent(resultPendingIntent)
                    .SetContentTitle(titleString)
                    .SetSmallIcon(Resource.Drawable.ic_notification_expiring_product)
                    .SetContentText(messageString);
                // Post a notification to be shown in the status bar, stream, etc.
                NotificationManager notificationManager = GetSystemService(NotificationService) as NotificationManager;
                notificationManager.Notify(ExpirationNotificationId, notificationBuilder.Build());
            }
            // Release the wake lock provided by the WakefulBroadcastReceiver.
            WakefulBroadcastReceiver.CompleteWakefulIntent(intent);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Disposes the repository store when the service stops, after the queued intents have
            // been handled.
            FeedWellRepository.AppSystemRepo.Dispose();
        }
    }
}
