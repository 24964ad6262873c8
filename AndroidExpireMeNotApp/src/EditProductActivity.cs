/*
 * Screen that renames one product. OnCreate takes the product id from the "id" extra and wires the
 * Save button. OnResume loads the product off the UI thread and fills the name box. Save copies
 * the box onto that loaded entity, writes it back and closes the screen.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Widget;

using FeedWellCommon.DAL.Models.Entities;

namespace AndroidExpireMeNotApp
{
    [Activity]
    public class EditProductActivity : ExpireMeNotManagerActivity
    {
        private int productId;
        private ProductEntity productEntity;

        private EditText txtName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_edit_product);
            SetTitle(Resource.String.title_edit_product);

            // A missing extra gives 0, and that 0 is passed to the lookup unchanged.
            productId = Intent.GetIntExtra("id", 0);

            txtName = FindViewById<EditText>(Resource.Id.txtName);
            FindViewById<Button>(Resource.Id.btnSave).Click += Save_Click;
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                // Task.Run keeps the database call off the UI thread, and the code after the await
                // runs back on the UI thread to set the text.
                productEntity = await Task.Run(() => EmnManager.GetProduct(productId));

                // Any exception from the lookup or from reading its result falls to the catch and
                // is shown as a fetch error.
                txtName.Text = productEntity.Name;
            }
            catch (Exception ex)
            {
                ShowError(Resource.String.error_fetching, ex.Message);
            }
        }

        private async void Save_Click(object sender, EventArgs e)
        {
            // Only the name is changed on the loaded entity, so its other fields are saved as they
            // were read.
            productEntity.Name = txtName.Text;
            try
            {
                await Task.Run(() => EmnManager.UpdateProduct(productEntity));

                // The screen closes only after a successful update, so after a failure it stays
                // open with the typed name still there.
                Finish();
            }
            catch (Exception ex)
            {
                ShowError(Resource.String.error_message_error, ex.Message);
            }
        }
    }
}
