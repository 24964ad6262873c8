// Stand-in for the Android framework: the phone. It starts the app's launcher activity, turns each
// command into what a user's tap would do, and prints what the screen shows; the commands are
// those of ../shared/ANDROID.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    /// <summary>
    /// Plays the phone for the tests. The constructor points XDG_DOCUMENTS_DIR at the data folder,
    /// resets the host's shared state and picks the single type whose ActivityAttribute sets
    /// MainLauncher, so an app with none or two such types makes it throw. Each Start or Run
    /// installs a MainLooper as the current SynchronizationContext, so the continuations of the
    /// app's async handlers are queued and drained by RunPending before the screen is printed, and
    /// the previous context is restored afterwards. Do maps a command onto host state, dialog
    /// callbacks or clicks on a view found by its id name. A refusal skips the looper and the
    /// screen, and an exception becomes a crash line above the screen. Screen prints the views that
    /// have an id, and each list row built by GetView with no recycled view, then clears the toasts
    /// and notifications it printed.
    /// </summary>
    public class Device
    {
        private readonly MainLooper looper = new MainLooper();
        private readonly Type launcher;

        /// <summary>
        /// The data folder becomes the app's Personal folder.
        /// </summary>
        public Device(string dataFolder, Assembly app)
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.GetFullPath(dataFolder));
            Host.Reset(app);
            launcher = app.GetTypes().Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        public string Start() => Run(() =>
        {
            Host.StartActivity(new Intent(null, launcher));
            return null;
        });

        public string Run(string command) => Run(() => Do(command.Split(' ', StringSplitOptions.RemoveEmptyEntries)));

        /// <summary>
        /// A command that can't be done gives one line and changes nothing; otherwise the work the
        /// app posted runs to its end and the screen is printed, after the crash if the app threw.
        /// </summary>
        private string Run(Func<string> command)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(looper);
            var crash = "";
            try
            {
                var refusal = command();
                if (refusal != null)
                    return refusal + "\n";
                looper.RunPending();
            }
            catch (Exception ex)
            {
                crash = $"crash: {ex.GetBaseException().Message}\n";
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            return crash + Screen();
        }

        private string Do(string[] words)
        {
            var command = words.FirstOrDefault() ?? "screen";
            var top = Host.Top;
            var dialog = Host.Dialog;
            switch (command)
            {
                case "screen":
                    return null;
                case "back":
                    if (top == null)
                        return "no activity open";
                    top.Finish();
                    return null;
                case "yes":
                case "no":
                    var yes = command == "yes";
                    if ((yes ? dialog?.PositiveText : dialog?.NegativeText) == null)
                        return dialog == null ? "no dialog open" : $"the dialog has no {command} button";
                    Host.Dialog = null;
                    (yes ? dialog.OnPositive : dialog.OnNegative)?.Invoke(dialog, new DialogClickEventArgs());
                    return null;
                case "date":
                    if (!(dialog is DatePickerDialog picker))
                        return "no date picker open";
                    if (!DateTime.TryParseExact(words.ElementAtOrDefault(1), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        return "date takes YYYY-MM-DD";
                    picker.Set(date);
                    return null;
                case "alarm":
                    if (Host.Alarms.Count == 0)
                        return "no alarm set";
                    foreach (var alarm in Host.Alarms.ToList())
                        alarm.Send();
                    return null;
                case "notification":
                    if (Host.Notifications.Count == 0)
                        return "no notification";
                    var notification = Host.Notifications.Last().Notification;
                    if (notification.AutoCancel)
                        Host.Notifications.RemoveAt(Host.Notifications.Count - 1);
                    notification.ContentIntent?.Send();
                    return null;
                case "tap":
                case "hold":
                case "type":
                case "row":
                case "holdrow":
                case "menu":
                    if (dialog != null)
                        return "a dialog is open";
                    var name = words.ElementAtOrDefault(1);
                    var view = top != null && name != null && Host.FindId("Id", name) is int id ? top.FindViewById<View>(id) : null;
                    return view == null ? $"no view {name} on the screen" : DoOnView(top, view, words);
                default:
                    return $"unknown command {command}";
            }
        }

        private static string DoOnView(Activity top, View view, string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    view.PerformClick();
                    return null;
                case "hold":
                    view.PerformLongClick();
                    return null;
                case "type":
                    if (!(view is EditText editText))
                        return $"{words[1]} takes no text";
                    editText.Text = string.Join(" ", words.Skip(2));
                    return null;
            }

            if (!(view is AdapterView list) || list.Adapter == null)
                return $"{words[1]} is not a list";
            if (!int.TryParse(words.ElementAtOrDefault(2), out var position) || position < 0 || position >= list.Adapter.Count)
                return $"no row {words.ElementAtOrDefault(2)} in {words[1]}";
            if (words[0] == "row")
                list.PerformItemClick(position);
            else if (words[0] == "holdrow")
                list.PerformItemLongClick(position);
            else
            {
                if (!top.ContextMenuViews.Contains(list))
                    return $"{words[1]} has no context menu";
                var menu = new ContextMenu();
                var info = new AdapterView.AdapterContextMenuInfo(position);
                top.OnCreateContextMenu(menu, list, info);
                var item = menu.Items.FirstOrDefault(menuItem => menuItem.ItemId == Host.FindId("Id", words.ElementAtOrDefault(3) ?? ""));
                if (item == null)
                    return $"no menu item {words.ElementAtOrDefault(3)}";
                item.MenuInfo = info;
                top.OnContextItemSelected(item);
            }
            return null;
        }

        /// <summary>
        /// The top activity's views that have an id, its lists' rows, the open dialog, and the
        /// toasts and notifications that came since the last print.
        /// </summary>
        private static string Screen()
        {
            var screen = new StringBuilder();
            var top = Host.Top;
            if (top == null)
                screen.AppendLine("no activity open");
            else
            {
                screen.AppendLine($"{top.GetType().Name}: {top.Title}");
                if (top.Content != null)
                    Print(screen, top.Content, "  ", false);
            }

            var dialog = Host.Dialog;
            if (dialog != null)
            {
                screen.AppendLine($"dialog: {dialog.Title}");
                if (dialog.Message != null)
                    screen.AppendLine($"  {dialog.Message}");
                if (dialog is DatePickerDialog picker)
                    screen.AppendLine($"  date: {picker.Date:yyyy-MM-dd}");
                if (dialog.PositiveText != null)
                    screen.AppendLine($"  yes: {dialog.PositiveText}");
                if (dialog.NegativeText != null)
                    screen.AppendLine($"  no: {dialog.NegativeText}");
            }

            foreach (var toast in Host.Toasts)
                screen.AppendLine($"toast: {toast}");
            foreach (var notification in Host.Posted)
                screen.AppendLine($"notification: {notification.Title}: {notification.Text}");
            Host.Toasts.Clear();
            Host.Posted.Clear();
            return screen.ToString();
        }

        private static void Print(StringBuilder screen, View view, string indent, bool hidden)
        {
            hidden |= view.Visibility != ViewStates.Visible;
            if (view.Id != 0)
            {
                screen.Append(indent).Append(Host.Name("Id", view.Id)).Append(':');
                if (view is CheckBox checkBox)
                    screen.Append(checkBox.Checked ? " [x]" : " [ ]");
                if (view is TextView textView)
                    screen.Append(' ').Append(textView.Text);
                if (view is ProgressBar progressBar)
                    screen.Append(" progress ").Append(progressBar.Progress);
                if (view.Background is Android.Graphics.Color color)
                    screen.Append(" background ").Append(color);
                if (hidden)
                    screen.Append(" (hidden)");
                screen.AppendLine();
            }

            if (view is ViewGroup group)
                foreach (var child in group.Children)
                    Print(screen, child, indent, hidden);
            if (view is AdapterView list && list.Adapter != null)
                for (var position = 0; position < list.Adapter.Count; position++)
                    Print(screen, list.Adapter.GetView(position, null, list), $"{indent}  [{position}] ", hidden);
        }
    }
}
