/*
 * Base activity for the app's screens. Each create points the static
 * FeedWellRepository.AppSystemRepo at a new repository over the database file in the personal
 * folder, and each destroy disposes whatever repository that field then holds. Because the field
 * is static, every screen reads the repository made by the most recent OnCreate. Subclasses also
 * get two alert helpers: an error box with a single OK button and a confirm box with two buttons.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.OS;

using AndroidExpireMeNotApp;
using FeedWellCommon.DAL;
using FeedWellSqlData;

namespace AndroidCommon
{
    /// <summary>
    /// Base of every screen: it holds a reference to the shared repository from create to destroy.
    /// </summary>
    public class FeedWellRepoActivity : Activity
    {
        private const string DatabaseFileName = "feedwell.db3";

        /// <summary>
        /// Each call needs a matching AppSystemRepo.Dispose.
        /// </summary>
        public static void InitializeFeedWellData()
        {
            // The file name is fixed, so every screen opens the same database file, which persists
            // between launches.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DatabaseFileName);
            FeedWellRepository.AppSystemRepo = new FeedWellRepository(new FeedWellSqlDatabase(path));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This runs after base.OnCreate, so a subclass that calls base.OnCreate first already
            // has the repository for its own setup.
            InitializeFeedWellData();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // This disposes the repository currently held in the static field.
            FeedWellRepository.AppSystemRepo.Dispose();
        }

        protected void ShowError(int titleId, string message)
        {
            // The OK handler does nothing, so the box only informs the user and has no follow-up
            // action.
            new AlertDialog.Builder(this)
                .SetTitle(titleId)
                .SetMessage(message)
                .SetPositiveButton(Resource.String.dialog_answer_ok, (senderAlert, args) => { })
                .Show();
        }

        /// <summary>
        /// Both handlers pass straight through to the caller, which decides what each button does.
        /// </summary>
        protected void ShowDeleteConfirm(int positiveTextId, int titleId, int messageId, EventHandler<DialogClickEventArgs> onPositive, int negativeTextId, EventHandler<DialogClickEventArgs> onNegative)
        {
            new AlertDialog.Builder(this)
                .SetTitle(titleId)
                .SetMessage(messageId)
                .SetPositiveButton(positiveTextId, onPositive)
                .SetNegativeButton(negativeTextId, onNegative)
                .Show();
        }
    }
}
