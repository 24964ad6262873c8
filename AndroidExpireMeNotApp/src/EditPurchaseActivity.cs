/*
 * Screen that changes a purchase's expiration date. OnResume loads the purchase named by the "id"
 * extra off the UI thread and shows its current date. The button opens a date picker. When the
 * user picks a date, the code recomputes MaxAge from the purchase date, stores the new expiration,
 * saves the purchase and closes the screen.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Widget;

using AndroidCommon;
using FeedWellCommon.DAL.Models.Entities;

namespace AndroidExpireMeNotApp
{
    [Activity]
    public class EditPurchaseActivity : ExpireMeNotManagerActivity
    {
        private int purchaseId;
        private PurchaseEntity purchaseEntity;

        private TextView lblExpirationDate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_edit_purchase);
            SetTitle(Resource.String.title_edit_purchase);

            // A missing extra gives 0, and that 0 is passed to the lookup as is.
            purchaseId = Intent.GetIntExtra("id", 0);

            lblExpirationDate = FindViewById<TextView>(Resource.Id.lblExpirationDate);
            FindViewById<Button>(Resource.Id.btnChangeExpiration).Click += ChangeExpiration_Click;
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                purchaseEntity = await Task.Run(() => EmnManager.GetPurchase(purchaseId));

                // The date is formatted with the current culture's short date pattern.
                lblExpirationDate.Text = purchaseEntity.ExpirationDate.ToShortDateString();
            }
            catch (Exception ex)
            {
                ShowError(Resource.String.error_fetching, ex.Message);
            }
        }

        private void ChangeExpiration_Click(object sender, EventArgs e)
        {
            // The picker opens on today's date, not on the purchase's current expiration date.
            DatePickerFragment datePickerFragment = DatePickerFragment.NewInstance(Resource.String.title_expiration_date, async expiration =>
            {
                try
                {
                    // The purchase date stays, so the age grows or shrinks with the expiration.
                    purchaseEntity.MaxAge = (expiration - purchaseEntity.PurchaseDate).Days;
                    // MaxAge, set just above, counts whole days with fractions dropped: a purchase
                    // bought on day 1 that expires on day 11 gets 10. Picking a date before the
                    // purchase date gives a negative number.
                    purchaseEntity.ExpirationDate = expiration;
                    await Task.Run(() => EmnManager.UpdatePurchase(purchaseEntity));

                    // The screen closes only after the update succeeds; if it fails, the error is
                    // shown and the screen stays open.
                    Finish();
                }
                catch (Exception ex)
                {
                    ShowError(Resource.String.error_message_error, ex.Message);
                }
            });
            // The callback runs only when the user sets a date, so closing the picker without one
            // changes nothing.
            datePickerFragment.Show(FragmentManager, DatePickerFragment.TAG);
        }
    }
}
