using System;
using Android.OS;
using AndroidCommon;
using ExpireMeNotBusinessLogic;

namespace AndroidExpireMeNotApp
{
    public class ExpireMeNotManagerActivity : FeedWellRepoActivity
    {
        /// <summary>
        /// A business model that will be used by all of the activities that are showing purchases
        /// </summary>
        protected ExpireMeNotManager EmnManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // If construction fails the error is shown and EmnManager stays null, so later
                // uses by derived activities can throw.
                EmnManager = new ExpireMeNotManager();
            }catch(Exception ex)
            {
                ShowError(Resource.String.error_message_error, ex.Message);
            }
        }
    }
}
