/*
 * Shows one product's name and its purchases, taking the product id from the starting intent's
 * "id" extra. OnCreate finds the views and wires the handlers. OnResume reloads the product each
 * time the screen returns, so edits made elsewhere appear, and stores it in productEntity. The
 * tap, context-menu and edit handlers then read productEntity or productId: a tap opens that
 * purchase's details, a long press shows a purchase menu, and the button opens the product editor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using FeedWellCommon.DAL.Models.Entities;

namespace AndroidExpireMeNotApp
{
    [Activity]
    public class ViewProductActivity : PurchaseListActivity
    {
        private int productId;
        private ProductEntity productEntity;

        private TextView lblName;

        private ListView lstExpirations;

        private FloatingActionButton btnEditProduct;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_view_product);
            SetTitle(Resource.String.title_view_product);

            // A missing extra yields 0.
            productId = Intent.GetIntExtra("id", 0);

            lblName = FindViewById<TextView>(Resource.Id.lblName);

            lstExpirations = FindViewById<ListView>(Resource.Id.lstExpirations);
            lstExpirations.ItemClick += Expirations_ItemClick;
            // Registering makes a long press on a row raise OnCreateContextMenu and then
            // OnContextItemSelected.
            RegisterForContextMenu(lstExpirations);

            btnEditProduct = FindViewById<FloatingActionButton>(Resource.Id.btnEditProduct);
            btnEditProduct.Click += EditProduct_Click;
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                // The fetch runs on a worker thread, and the await resumes on the UI thread, where
                // the views below can be updated.
                productEntity = await Task.Run(() => EmnManager.GetProduct(productId));

                lblName.Text = productEntity.Name;

                ViewPurchasesAdapter purchaseAdapter = new ViewPurchasesAdapter(this, productEntity.Purchases);
                lstExpirations.Adapter = purchaseAdapter;
            }
            catch (Exception ex)
            {
                // A failure in either the fetch or the binding lands here and is shown with the
                // exception message.
                ShowError(Resource.String.error_fetching, ex.Message);
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            MenuInflater.Inflate(Resource.Menu.menu_view_purchase, menu);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            AdapterView.AdapterContextMenuInfo info = item.MenuInfo as AdapterView.AdapterContextMenuInfo;
            int position = info.Position;
            // The position indexes productEntity.Purchases directly because the adapter was built
            // from that collection in the same order.
            PurchaseEntity purchase = productEntity.Purchases.ElementAt(position);
            OnContextPurchaseSelected(id, purchase);
            // Returning true marks the selection as handled.
            return true;
        }

        private void Expirations_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;
            PurchaseEntity purchase = productEntity.Purchases.ElementAt(position);

            Intent intent = new Intent(this, typeof(ViewPurchaseActivity));
            intent.PutExtra("id", purchase.Id);
            StartActivity(intent);
        }

        private void EditProduct_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(EditProductActivity));
            intent.PutExtra("id", productId);
            StartActivity(intent);
        }
    }
}
