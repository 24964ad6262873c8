/*
 * Handles the context-menu actions on a purchase, in a list screen derived from the activity that
 * owns the shared ExpireMeNotManager. Finish and delete first collect input through a dialog, then
 * run the manager call on a background thread, then recreate the activity so the list shows the
 * change. View and edit open another activity and pass it the purchase Id.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using AndroidCommon;
using ExpireMeNotBusinessLogic;
using FeedWellCommon.DAL.Models.Entities;
using Java.Lang;
using AlertDialog = Android.App.AlertDialog;
using Exception = System.Exception;

namespace AndroidExpireMeNotApp
{
    public class PurchaseListActivity : ExpireMeNotManagerActivity
    {
        /// <summary>
        /// itemId is the chosen menu item's resource id; any id not matched below is ignored.
        /// </summary>
        protected void OnContextPurchaseSelected (int itemId, PurchaseEntity purchaseEntity)
        {
            switch (itemId)
            {
                case Resource.Id.menu_context_purchase_finish:
                    {
                        // The picker hands t to this callback, which passes it to FinishPurchase
                        // together with the purchase.
                        DatePickerFragment datePickerFragment = DatePickerFragment.NewInstance(Resource.String.action_finish_purchase, async t =>
                        {
                            try
                            {
                                // move the heavy lifting to another thread so the app won't hang
                                await Task.Run(() => EmnManager.FinishPurchase(purchaseEntity, t));

                                // After the await the code resumes on the UI thread, so Recreate
                                // can rebuild the activity and reload the purchases.
                                Recreate();
                            }
                            catch (Exception ex)
                            {
                                // An exception from FinishPurchase propagates through the awaited
                                // task to here; without this catch it would escape the async
                                // lambda and crash the app.
                                ShowError(Resource.String.error_message_error, ex.Message);
                            }
                        });
                        datePickerFragment.Show(FragmentManager, DatePickerFragment.TAG);
                    }
                    break;
                case Resource.Id.menu_context_purchase_view:
                    {
                        Intent intent = new Intent(this, typeof(ViewPurchaseActivity));
                        // Pass the purchase's Id over to the view activity
                        intent.PutExtra("id", purchaseEntity.Id);

                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.menu_context_purchase_edit:
                    {
                        Intent intent = new Intent(this, typeof(EditPurchaseActivity));
                        // Pass the purchase's Id over to the edit activity
                        intent.PutExtra("id", purchaseEntity.Id);

                        // Uses the same "id" extra key as the view case.
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.menu_context_purchase_delete:
                    // Asks for confirmation first; the delete runs only from the positive-answer
                    // callback, and the no answer closes the dialog without changes.
                    ShowDeleteConfirm(Resource.String.action_delete_purchase, Resource.String.dialog_title_delete_purchase, Resource.String.dialog_message_confirm_delete_purchase, async (senderAlert, args) =>
                        {
                            // this allows the operation to throw an exception while allowing the UI to run on the main thread
                            try
                            {
                                // move the heavy lifting to another thread so the app won't hang
                                await Task.Run(() =>
                                {
                                    EmnManager.DeletePurchase(purchaseEntity);
                                });

                                // Shown only after the delete task completes without throwing, and
                                // before the activity is recreated.
                                Toast.MakeText(this, Resource.String.notification_message_confirm_purchase_deleted, ToastLength.Short).Show();

                                Recreate();
                            }
                            catch (Exception ex)
                            {
                                ShowError(Resource.String.error_message_error, ex.Message);
                            }
                        }, Resource.String.dialog_answer_no, (senderAlert, args) =>
                        {
                            // Do nothing
                        });
                    break;
            }
        }
    }
}
