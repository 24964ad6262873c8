/*
 * Drives the app through the stub Device with typed commands and checks substrings of the printed
 * screen, so the expected text follows that format: views are named by id, top-level views are
 * indented two spaces, and list rows are indented four spaces plus "[position] ". Dates are
 * counted from today and compared as ToShortDateString prints them in the current culture.
 * Parallel runs are off because the host and the database file are shared static state.
 */
using System;
using System.IO;
using System.Linq;

using AndroidExpireMeNotApp;
using AndroidHost;
using FeedWellSqlData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidExpireMeNotApp.Tests
{
    /// <summary>
    /// Each test starts the app on the device and gives the commands a user would type. The app's
    /// repository keeps the first database it opens, so all tests share one data folder, whose
    /// database is emptied before each test.
    /// </summary>
    public class AppTests
    {
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "app-data");

        private readonly Device device;

        public AppTests()
        {
            Directory.CreateDirectory(DataFolder);
            using (var db = new FeedWellSqlDatabase(Path.Combine(DataFolder, "feedwell.db3")))
            {
                db.DropPurchasesCollection();
                db.DropCodesCollection();
                db.DropProductsCollection();
            }

            // A new Device clears every host list and the open dialog, so toasts, alarms and
            // notifications from an earlier test never reach this test's screens.
            device = new Device(DataFolder, typeof(MainActivity).Assembly);
            device.Start();
        }

        /// <summary>
        /// A refused command gives only its one line, and the next command still runs, so a failed
        /// step shows up only in what the last screen contains.
        /// </summary>
        private string Run(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
                screen = device.Run(command);
            return screen;
        }

        private static DateTime Day(int daysFromToday) => DateTime.Today.AddDays(daysFromToday);

        private string AddPurchase(string name, string code, int daysLeft)
        {
            // tap btnAddPurchase must leave a date picker open, since date is refused without one;
            // the date chosen there, daysLeft days from today, becomes the purchase's expiry.
            return Run($"type txtName {name}", $"type txtCode {code}", "tap chkPurchasedToday", "tap btnAddPurchase", $"date {Day(daysLeft):yyyy-MM-dd}");
        }

        [Fact]
        public void AddedPurchasesListTheirProductsSoonestExpiryFirst()
        {
            AddPurchase("Eggs", "222", 5);
            AddPurchase("Milk", "111", 9);
            var screen = AddPurchase("Milk", "111", 2);

            // Milk comes first because its soonest expiry is 2 days away, even though its other
            // purchase is 9 days away; Eggs, at 5 days, comes second.
            Assert.Contains("[0] lblName: Milk\n    [1] lblName: Eggs\n", screen);
            Assert.Contains("lblName: Milk\n  lstExpirations:\n    [0] lblExpirationDate: " + Day(2).ToShortDateString(), Run("row lstProducts 0"));
            Assert.Contains("[1] lblExpirationDate: " + Day(9).ToShortDateString(), Run("screen"));

            screen = Run("back", "tap btnAddPurchase", $"date {Day(3):yyyy-MM-dd}");
            Assert.Contains("dialog: Error\n  Name cannot be empty\n  yes: OK\n", screen);
            Assert.Contains("[1] lblName: Eggs\n", Run("yes"));
        }

        [Fact]
        public void LongPressedProductIsDeletedWithItsPurchases()
        {
            AddPurchase("Milk", "111", 2);
            AddPurchase("Milk", "112", 4);
            AddPurchase("Eggs", "222", 5);

            Assert.Contains("dialog: Delete product\n", Run("holdrow lstProducts 0"));
            var screen = Run("yes");

            Assert.Contains("[0] lblName: Eggs\n", screen);
            Assert.DoesNotContain("Milk", screen);
            // Milk's two purchases and its codes 111 and 112 are gone, which leaves only Eggs'
            // code and purchase.
            using (var db = new FeedWellSqlDatabase(Path.Combine(DataFolder, "feedwell.db3")))
            {
                Assert.Single(db.GetCodes());
                Assert.Single(db.GetPurchases());
            }
        }

        [Fact]
        public void ProductScreenListsPurchasesWithDatesAndColours()
        {
            AddPurchase("Milk", "111", 0);
            AddPurchase("Milk", "111", 6);

            var screen = Run("row lstProducts 0");

            // The purchase that expires today is painted red and the one six days away green, in
            // the Color text that the device prints after "background".
            Assert.Contains($"[0] lblExpirationDate: {Day(0).ToShortDateString()} background #FFFF0000\n", screen);
            Assert.Contains($"[1] lblExpirationDate: {Day(6).ToShortDateString()} background #FF00FF00\n", screen);
            screen = Run("row lstExpirations 1");
            Assert.StartsWith("ViewPurchaseActivity", screen);
            Assert.Contains("lblExpirationDate: " + Day(6).ToShortDateString(), screen);
        }

        [Fact]
        public void PurchaseMenuFinishesAndDeletes()
        {
            AddPurchase("Milk", "111", 3);
            AddPurchase("Milk", "111", 4);
            Run("row lstProducts 0");

            var screen = Run("menu lstExpirations 0 menu_context_purchase_finish", $"date {Day(1):yyyy-MM-dd}");
            Assert.Contains("Finish date cannot be in the future", screen);
            screen = Run("yes", "menu lstExpirations 0 menu_context_purchase_finish", $"date {Day(0):yyyy-MM-dd}");
            Assert.DoesNotContain("[1]", screen);
            Assert.Contains("[0] lblExpirationDate: " + Day(4).ToShortDateString(), screen);
            // These stats come from the purchase finished today. It was bought today with an
            // expiry 3 days on, so one finished, 100 percent before expiry, lblAvgMaxAge 3 and
            // lblAvgAge 0.
            Assert.Contains("lblNumFinished: 1\n  lblPctFinishedNotExpired: 100\n  lblAvgMaxAge: 3\n  lblAvgAge: 0\n", Run("menu lstExpirations 0 menu_context_purchase_view", "hold lblCode"));

            Assert.Contains("dialog: Delete purchase\n", Run("back", "menu lstExpirations 0 menu_context_purchase_delete"));
            screen = Run("yes");
            Assert.Contains("toast: Purchase deleted\n", screen);
            Assert.DoesNotContain("[0]", screen);
        }

        [Fact]
        public void PurchaseScreenShowsThePurchase()
        {
            AddPurchase("Milk", "111", 4);

            var screen = Run("row lstProducts 0", "row lstExpirations 0", "hold lblCode");

            // grdCodeStats is printed because it has an id and is marked hidden. Here hold lblCode
            // leaves it hidden while code 111 has no finished purchase, unlike after the finish in
            // PurchaseMenuFinishesAndDeletes.
            Assert.Contains($"lblName: Milk\n  lblCode: 111\n  lblPurchaseDate: {Day(0).ToShortDateString()}\n  lblExpirationDate: {Day(4).ToShortDateString()}\n  prgExpiration: progress 0\n  grdCodeStats: (hidden)\n", screen);

            // A purchase removed while its product's list still shows it fails to load, and a long
            // press then leaves the screen as it is.
            Run("back");
            using (var db = new FeedWellSqlDatabase(Path.Combine(DataFolder, "feedwell.db3")))
                db.RemovePurchase(db.GetPurchases().Single().Id);
            Assert.Contains("dialog: Could not load\n", Run("row lstExpirations 0"));
            Assert.StartsWith("ViewPurchaseActivity", Run("yes", "hold lblCode"));
        }

        [Fact]
        public void EditScreensRenameAndMoveTheExpiration()
        {
            AddPurchase("Milk", "111", 4);
            AddPurchase("Eggs", "222", 5);
            Run("row lstProducts 0", "tap btnEditProduct");

            Assert.Contains("Product name already exists", Run("type txtName Eggs", "tap btnSave"));
            // type joins every word after the view name, so the new name is Whole milk.
            Assert.Contains("ViewProductActivity: Product\n  lblName: Whole milk\n", Run("yes", "type txtName Whole milk", "tap btnSave"));

            Run("row lstExpirations 0", "tap btnEditPurchase", "tap btnChangeExpiration");
            var screen = Run($"date {Day(6):yyyy-MM-dd}");
            Assert.Contains($"lblPurchaseDate: {Day(0).ToShortDateString()}\n  lblExpirationDate: {Day(6).ToShortDateString()}\n", screen);
        }

        [Fact]
        public void AlarmNotifiesOfExpiringProducts()
        {
            AddPurchase("Milk", "111", 0);
            AddPurchase("Eggs", "222", 2);
            AddPurchase("Bread", "333", 6);
            AddPurchase("Rice", "444", 30);
            Run("row lstProducts 0");

            // Milk at Day(0) is named as expiring today. Eggs at 2 days and Bread at 6 days make
            // the 2 more within a week. Rice at 30 days is left out.
            Assert.Contains("notification: Products are about to expire: Milk expires today. 2 more products expire within a week.\n", Run("alarm"));
            Assert.StartsWith("MainActivity", Run("notification"));
            // The device removes a tapped notification only when it auto-cancels, so this expects
            // the app's notification to set AutoCancel.
            Assert.Equal("no notification\n", Run("notification"));
        }
    }
}
