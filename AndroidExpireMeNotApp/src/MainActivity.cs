/*
 * Launcher screen that lists product names and adds purchases. OnCreate wires the add form and the
 * list and schedules the daily expiration alarm. OnResume reloads the products into the list. The
 * loaded list is kept so that a list position maps back to its entity: a tap opens that product,
 * and a long press offers to delete it. After an add or a delete, the activity recreates itself,
 * which runs OnCreate and OnResume again and so refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using AndroidCommon;
using FeedWellCommon.DAL.Models.Entities;

namespace AndroidExpireMeNotApp
{
    /// <summary>
    /// The products, soonest expiry first, under a form that adds a purchase.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : ExpireMeNotManagerActivity
    {
        /// <summary>
        /// This list has the same order as the adapter built from it, so products[i] is the entity
        /// shown in row i.
        /// </summary>
        private List<ProductEntity> products;

        private EditText txtName;
        private EditText txtCode;
        private CheckBox chkPurchasedToday;

        private ListView lstProducts;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);

            txtName = FindViewById<EditText>(Resource.Id.txtName);
            txtCode = FindViewById<EditText>(Resource.Id.txtCode);
            chkPurchasedToday = FindViewById<CheckBox>(Resource.Id.chkPurchasedToday);
            FindViewById<Button>(Resource.Id.btnAddPurchase).Click += AddPurchase_Click;

            lstProducts = FindViewById<ListView>(Resource.Id.lstProducts);
            lstProducts.ItemClick += Products_ItemClick;
            lstProducts.ItemLongClick += Products_ItemLongClick;

            // This runs on every create, including each Recreate that follows an add or a delete.
            SetExpirationAlarm();
        }

        /// <summary>
        /// Reloads on every resume so that changes made on the other screens are shown.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // ToList takes a snapshot, so row positions stay fixed while the list is shown. Unlike
            // the add and the delete, this query runs on the UI thread.
            products = EmnManager.Products.ToList();
            // The adapter shows only the names, and the click handlers look up the entities by
            // position in the products list.
            lstProducts.Adapter = new ArrayAdapter<string>(this, Resource.Layout.item_product_list, products.Select(p => p.Name).ToList());
        }

        /// <summary>
        /// Broadcasts to ExpirationAlarmReceiver once a day; setting it again replaces it.
        /// </summary>
        private void SetExpirationAlarm()
        {
            Intent intent = new Intent(this, typeof(ExpirationAlarmReceiver));
            // Request code 0 with the same receiver intent identifies the same pending intent on
            // every call.
            PendingIntent alarmIntent = PendingIntent.GetBroadcast(this, 0, intent, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManager = GetSystemService(AlarmService) as AlarmManager;
            // The first trigger is now and the interval is one day. RtcWakeup wakes the device,
            // and inexact timing lets the system shift or batch the delivery.
            alarmManager.SetInexactRepeating(AlarmType.RtcWakeup, DateTimeOffset.Now.ToUnixTimeMilliseconds(), AlarmManager.IntervalDay, alarmIntent);
        }

        private void AddPurchase_Click(object sender, EventArgs e)
        {
            // The form values are read when the button is clicked, so editing the boxes while the
            // picker is open does not change what is saved.
            string name = txtName.Text;
            string code = txtCode.Text;
            bool purchasedToday = chkPurchasedToday.Checked;

            DatePickerFragment datePickerFragment = DatePickerFragment.NewInstance(Resource.String.title_expiration_date, async expiration =>
            {
                try
                {
                    // If the user never sets a date, this callback does not run and nothing is
                    // added.
                    await Task.Run(() => EmnManager.AddProductPurchase(name, code, expiration, purchasedToday));

                    // Recreate reloads the list, so the new product or purchase appears.
                    Recreate();
                }
                catch (Exception ex)
                {
                    ShowError(Resource.String.error_message_error, ex.Message);
                }
            });
            datePickerFragment.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void Products_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(ViewProductActivity));
            // The position indexes the snapshot taken in OnResume.
            intent.PutExtra("id", products[e.Position].Id);
            StartActivity(intent);
        }

        private void Products_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The product is captured before the dialog opens, so the delete acts on the row that
            // was pressed.
            ProductEntity product = products[e.Position];
            ShowDeleteConfirm(Resource.String.action_delete_product, Resource.String.dialog_title_delete_product, Resource.String.dialog_message_confirm_delete_product, async (senderAlert, args) =>
                {
                    try
                    {
                        // Also removes the product's codes and purchases.
                        await Task.Run(() => EmnManager.DeleteProduct(product));

                        // Recreating drops the deleted product from the list.
                        Recreate();
                    }
                    catch (Exception ex)
                    {
                        ShowError(Resource.String.error_message_error, ex.Message);
                    }
                }, Resource.String.dialog_answer_no, (senderAlert, args) => { });
        }
    }
}
