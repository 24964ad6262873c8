/*
 * Feeds a ListView with purchases, one row each. Every row shows the expiration date on a
 * background whose color comes from Helpers.GetColorGradient applied to PctExpired. Rows, item ids
 * and the indexer all read the same list by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Widget;

using Android.Views;
using Android.Graphics;

using FeedWellCommon.DAL.Models.Entities;
using Android.Content;

using Java.Util;

using Color = Android.Graphics.Color;

namespace AndroidExpireMeNotApp
{
    internal class ViewPurchasesAdapter : BaseAdapter<PurchaseEntity>
    {
        protected readonly Activity context;
        public IReadOnlyCollection<PurchaseEntity> ExpirationsList { get; set; }

        public ViewPurchasesAdapter(Activity newContext, IReadOnlyCollection<PurchaseEntity> newData) : base()
        {
            context = newContext;

            // ToList takes a snapshot, so later changes to the passed collection don't alter the
            // rows, and ElementAt on a List indexes directly.
            ExpirationsList = newData.ToList();
        }

        public override int Count
        {
            get
            {
                return ExpirationsList.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PurchaseEntity purchase = ExpirationsList.ElementAt(position);
            View view = convertView;
            // A recycled row view is reused, and a new one is inflated only when the ListView
            // offers none.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.item_purchase_list, null);
            }

            TextView lblDate = view.FindViewById<TextView>(Resource.Id.lblExpirationDate);
            lblDate.Text = ExpirationsList.ElementAt(position).ExpirationDate.ToShortDateString();

            // The gradient value is cast to int and used as a packed ARGB color.
            lblDate.SetBackgroundColor(new Color((int)Helpers.GetColorGradient(purchase.PctExpired)));

            return view;
        }
        public override long GetItemId(int position)
        {
            // Row ids are purchase ids.
            return ExpirationsList.ElementAt(position).Id;
        }
        public override Java.Lang.Object GetItem(int position)
        {
            // Returns a Java Date of the expiration instead of the entity; callers that need the
            // purchase use the indexer.
            return new Java.Util.Date(new DateTimeOffset(ExpirationsList.ElementAt(position).ExpirationDate).ToUnixTimeMilliseconds());
        }
        public override PurchaseEntity this[int index] {
            get { return ExpirationsList.ElementAt(index); }
        }
    }
}
