/*
 * Displays a single purchase, whose id comes from the "id" intent extra: the product name, the
 * code, the purchase and expiration dates, and a bar showing how far it is toward expiring.
 * OnResume reloads the purchase each time the screen returns and walks from it to its code and
 * product. A long press on the code fills and reveals a statistics grid that OnCreate hid, using
 * the loaded purchaseEntity. The floating button opens the purchase editor for the same id.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using FeedWellCommon.DAL.Models.Entities;

namespace AndroidExpireMeNotApp
{
    [Activity]
    public class ViewPurchaseActivity : ExpireMeNotManagerActivity
    {
        private int purchaseId;
        private PurchaseEntity purchaseEntity;

        private TextView lblName;
        private TextView lblCode;
        private TextView lblPurchaseDate;
        private TextView lblExpirationDate;
        private ProgressBar prgExpiration;

        private GridLayout grdCodeStats;
        private TextView lblNumFinished;
        private TextView lblPctFinishedNotExpired;
        private TextView lblAvgMaxAge;
        private TextView lblAvgAge;

        private FloatingActionButton btnEditPurchase;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_view_purchase);
            SetTitle(Resource.String.title_view_purchase);

            // A missing extra yields 0.
            purchaseId = Intent.GetIntExtra("id", 0);

            lblName = FindViewById<TextView>(Resource.Id.lblName);
            lblCode = FindViewById<TextView>(Resource.Id.lblCode);
            lblCode.LongClick += Code_LongClick;
            lblPurchaseDate = FindViewById<TextView>(Resource.Id.lblPurchaseDate);
            lblExpirationDate = FindViewById<TextView>(Resource.Id.lblExpirationDate);
            prgExpiration = FindViewById<ProgressBar>(Resource.Id.prgExpiration);

            grdCodeStats = FindViewById<GridLayout>(Resource.Id.grdCodeStats);
            // Invisible keeps the grid's space in the layout but draws nothing until a long press
            // fills it.
            grdCodeStats.Visibility = Android.Views.ViewStates.Invisible;
            lblNumFinished = FindViewById<TextView>(Resource.Id.lblNumFinished);
            lblPctFinishedNotExpired = FindViewById<TextView>(Resource.Id.lblPctFinishedNotExpired);
            lblAvgMaxAge = FindViewById<TextView>(Resource.Id.lblAvgMaxAge);
            lblAvgAge = FindViewById<TextView>(Resource.Id.lblAvgAge);

            btnEditPurchase = FindViewById<FloatingActionButton>(Resource.Id.btnEditPurchase);
            btnEditPurchase.Click += EditPurchase_Click;
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                // The purchase loads on a worker thread, and the await returns to the UI thread
                // before the labels are set.
                purchaseEntity = await Task.Run(() => EmnManager.GetPurchase(purchaseId));
                CodeEntity code = purchaseEntity.Code;
                ProductEntity product = code.Product;

                lblName.Text = product.Name;
                lblCode.Text = code.Code;
                lblPurchaseDate.Text = purchaseEntity.PurchaseDate.ToShortDateString();
                lblExpirationDate.Text = purchaseEntity.ExpirationDate.ToShortDateString();
                // PctExpired is scaled by 100 and rounded up, so 0.423 gives 42.3 and then 43, and
                // any fraction above zero shows at least 1.
                prgExpiration.Progress = (int)Math.Ceiling(100.0 * purchaseEntity.PctExpired);
            }
            catch (Exception ex)
            {
                // Any failure while fetching or filling the labels is reported with the exception
                // message.
                this.ShowError(Resource.String.error_fetching, ex.Message);
            }
        }
        /// <summary>
        /// purchaseEntity is only set once OnResume's load completes, so a long press before then,
        /// or after a failed load, has no purchase to read and does nothing.
        /// </summary>
        private void Code_LongClick(object sender, View.LongClickEventArgs e)
        {
            if (purchaseEntity == null)
                return;
            CodeEntity code = purchaseEntity.Code;
            // With no finished items the percentage would divide by zero, so the grid is left as
            // it is.
            if (code.NumFinished > 0)
            {
                // Integer arithmetic truncates, so 7 finished with 2 expired gives 5 * 100 / 7 =
                // 71.
                int pctFinishedNotExpired = (code.NumFinished - code.NumExpired) * 100 / code.NumFinished;

                lblNumFinished.Text = code.NumFinished.ToString();
                lblPctFinishedNotExpired.Text = pctFinishedNotExpired.ToString();
                lblAvgMaxAge.Text = code.AvgMaxAge.ToString();
                lblAvgAge.Text = code.AvgAge.ToString();

                // Once shown, the grid stays visible, and later long presses only refresh the
                // values.
                grdCodeStats.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        private void EditPurchase_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(EditPurchaseActivity));
            intent.PutExtra("id", purchaseId);
            StartActivity(intent);
        }
    }
}
