// Resource ids of the files under Resources/, numbered as aapt numbers them.
namespace AndroidExpireMeNotApp
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_notification_expiring_product = 0x7f020000;
        }

        public partial class Layout
        {
            public const int activity_edit_product = 0x7f030000;
            public const int activity_edit_purchase = 0x7f030001;
            public const int activity_main = 0x7f030002;
            public const int activity_view_product = 0x7f030003;
            public const int activity_view_purchase = 0x7f030004;
            public const int item_product_list = 0x7f030005;
            public const int item_purchase_list = 0x7f030006;
        }

        public partial class String
        {
            public const int action_add_purchase = 0x7f040000;
            public const int action_change_expiration = 0x7f040001;
            public const int action_delete_product = 0x7f040002;
            public const int action_delete_purchase = 0x7f040003;
            public const int action_edit_purchase = 0x7f040004;
            public const int action_finish_purchase = 0x7f040005;
            public const int action_save = 0x7f040006;
            public const int action_view_purchase = 0x7f040007;
            public const int app_name = 0x7f040008;
            public const int dialog_answer_no = 0x7f040009;
            public const int dialog_answer_ok = 0x7f04000a;
            public const int dialog_message_confirm_delete_product = 0x7f04000b;
            public const int dialog_message_confirm_delete_purchase = 0x7f04000c;
            public const int dialog_title_delete_product = 0x7f04000d;
            public const int dialog_title_delete_purchase = 0x7f04000e;
            public const int error_fetching = 0x7f04000f;
            public const int error_message_error = 0x7f040010;
            public const int label_purchased_today = 0x7f040011;
            public const int notification_message_confirm_purchase_deleted = 0x7f040012;
            public const int notification_messages_conjugation_p = 0x7f040013;
            public const int notification_messages_conjugation_s = 0x7f040014;
            public const int notification_messages_message_product_expired_between = 0x7f040015;
            public const int notification_messages_message_product_expired_p = 0x7f040016;
            public const int notification_messages_message_product_expired_s = 0x7f040017;
            public const int notification_messages_title_product_expired_p = 0x7f040018;
            public const int notification_messages_title_product_expired_s = 0x7f040019;
            public const int title_edit_product = 0x7f04001a;
            public const int title_edit_purchase = 0x7f04001b;
            public const int title_expiration_date = 0x7f04001c;
            public const int title_view_product = 0x7f04001d;
            public const int title_view_purchase = 0x7f04001e;
        }

        public partial class Id
        {
            public const int btnAddPurchase = 0x7f050000;
            public const int btnChangeExpiration = 0x7f050001;
            public const int btnEditProduct = 0x7f050002;
            public const int btnEditPurchase = 0x7f050003;
            public const int btnSave = 0x7f050004;
            public const int chkPurchasedToday = 0x7f050005;
            public const int grdCodeStats = 0x7f050006;
            public const int lblAvgAge = 0x7f050007;
            public const int lblAvgMaxAge = 0x7f050008;
            public const int lblCode = 0x7f050009;
            public const int lblExpirationDate = 0x7f05000a;
            public const int lblName = 0x7f05000b;
            public const int lblNumFinished = 0x7f05000c;
            public const int lblPctFinishedNotExpired = 0x7f05000d;
            public const int lblPurchaseDate = 0x7f05000e;
            public const int lstExpirations = 0x7f05000f;
            public const int lstProducts = 0x7f050010;
            public const int menu_context_purchase_delete = 0x7f050011;
            public const int menu_context_purchase_edit = 0x7f050012;
            public const int menu_context_purchase_finish = 0x7f050013;
            public const int menu_context_purchase_view = 0x7f050014;
            public const int prgExpiration = 0x7f050015;
            public const int txtCode = 0x7f050016;
            public const int txtName = 0x7f050017;
        }

        public partial class Menu
        {
            public const int menu_view_purchase = 0x7f060000;
        }
    }
}
