// The host: starts an app on the Android stand-in as Android would (the [Application] class, then
// the [Activity(MainLauncher = true)] activity) and carries out the commands of a person or a test
// (DESIGN.md, "Starting the app"). After each command it runs the UI queue until it is idle and
// returns the lines the stand-in printed, then the screen. Tests drive it in-process through
// Start/Execute/Screen; the thread calling them is the app's UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public class Host
    {
        readonly Assembly app;

        public Host(Assembly app)
        {
            this.app = app;
        }

        /// <summary>The app's private data folder (shared preferences live there).</summary>
        public static string DataDirectory
        {
            get { return StandIn.DataDirectory; }
            set { StandIn.DataDirectory = value; }
        }

        /// <summary>How long, at most, a command waits for outstanding REST calls.</summary>
        public int IdleTimeoutMillis { get; set; } = 5000;

        /// <summary>The app time each command takes (a person's pace), so short delayed posts
        /// (a drawer closing before the next screen starts) run before the screen is shown.</summary>
        public int SettleMillis { get; set; } = 500;

        /// <summary>How long the app must post nothing new before the screen is printed (work its
        /// own threads hand to the UI thread without counting it).</summary>
        public int QuietMillis { get; set; } = 300;

        /// <summary>True after `quit`.</summary>
        public bool Ended { get; private set; }

        /// <summary>Starts the app afresh (as a new process would) and returns what it printed and its first screen.</summary>
        public string Start()
        {
            UiQueue.AttachUiThread();
            StandIn.Reset();
            StandIn.AppAssembly = app;
            var types = StandIn.AppTypes(app).ToArray();
            var appType = types.FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute), false));
            var launcher = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
            var errors = new List<string>();
            Guard(errors, () =>
            {
                // Android creates the application object itself. Here reflection makes it: with
                // the parameterless constructor when the class has one, else with the (IntPtr,
                // JniHandleOwnership) constructor given IntPtr.Zero. An app with no [Application]
                // class gets a plain Application.
                var application = appType == null ? new Application()
                    : appType.GetConstructor(Type.EmptyTypes) != null ? (Application)Activator.CreateInstance(appType)
                    : (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                StandIn.Application = application;
                application.OnCreate();
                if (launcher == null)
                    throw new InvalidOperationException("the app has no [Activity(MainLauncher = true)]");
                // The launch intent carries only the MAIN action, with no launcher category. The
                // activity is started from the UI queue, so it runs when Finish drains that queue.
                var intent = new Intent(application, launcher).SetAction("android.intent.action.MAIN");
                UiQueue.Post(() => ActivityManager.Launch(null, intent, -1));
            });
            return Finish(errors);
        }

        /// <summary>Carries out one command line; returns the printed lines and the screen.</summary>
        public string Execute(string commandLine)
        {
            UiQueue.AttachUiThread();
            var errors = new List<string>();
            var parts = commandLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return Screen();
            string command = parts[0].ToLowerInvariant();
            if (command == "quit")
            {
                Ended = true;
                return "";
            }
            Guard(errors, () =>
            {
                var error = Run(command, parts.Skip(1).ToArray());
                if (error != null)
                    errors.Add("error: " + error);
            });
            return Finish(errors);
        }

        string Finish(List<string> errors)
        {
            Guard(errors, () =>
            {
                UiQueue.RunUntilIdle(IdleTimeoutMillis);
                // App time moves on by SettleMillis with each command instead of following the
                // wall clock. So a post delayed by less than that has run before the screen is
                // printed, where on a device it would wait that long in real time.
                UiQueue.Advance(SettleMillis, IdleTimeoutMillis);
                UiQueue.RunUntilQuiet(QuietMillis, IdleTimeoutMillis);
            });
            var sb = new StringBuilder();
            foreach (var line in errors.Concat(StandIn.TakeOutput()))
                sb.Append(line).Append('\n');
            return sb.Append(Screen()).ToString();
        }

        static void Guard(List<string> errors, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                errors.Add("exception: " + e.GetType().FullName + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }

        string Run(string command, string[] args)
        {
            string id = args.Length > 0 ? args[0] : null;
            string rest = args.Length > 1 ? args[1] : "";
            switch (command)
            {
                case "screen":
                    return null;
                case "back":
                    if (StandIn.TopDialog != null)
                        StandIn.TopDialog.OnBackPressed();
                    else
                        ActivityManager.Back();
                    return null;
                case "wait":
                    double seconds;
                    if (!double.TryParse(id, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                        return "usage: wait <seconds>";
                    UiQueue.Advance((long)(seconds * 1000), IdleTimeoutMillis);
                    return null;
                case "menu":
                    return id == null ? "usage: menu <id>" : Menu(id);
                case "dialog":
                    return id == null ? "usage: dialog <positive|negative|neutral|index>" : Dialog(id);
                case "push":
                    return Push(args.Length == 0 ? "" : string.Join(" ", args));
                case "type":
                case "click":
                case "longclick":
                case "check":
                case "seek":
                case "item":
                case "longitem":
                case "pull":
                case "drag":
                    if (id == null)
                        return "usage: " + command + " <id>" + (command == "click" || command == "longclick" || command == "pull" ? "" : " <value>");
                    if (command == "click" || command == "longclick")
                        id = string.Join(" ", args);
                    string error;
                    var view = Find(id, out error);
                    return view == null ? error : Act(command, id, view, rest);
                default:
                    return "unknown command " + command + " (screen, type, click, longclick, check, seek, item, longitem, pull, drag, menu, dialog, back, push, wait, quit)";
            }
        }

        string Act(string command, string id, View view, string value)
        {
            if (!view.IsShown)
                return id + " is not visible";
            // A disabled view that takes no clicks passes a tap on to its parent, as on Android.
            var taker = view;
            while ((command == "click" || command == "longclick") && !taker.Enabled && !taker.Clickable && !taker.LongClickable && taker.Parent is View)
                taker = (View)taker.Parent;
            if (!taker.Enabled)
                return id + " is disabled";
            int number;
            bool isNumber = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            switch (command)
            {
                case "type":
                    var edit = view as EditText;
                    if (edit == null)
                        return id + " is a " + view.GetType().Name + ", not an EditText";
                    // The whole value replaces the text in one assignment, where typing on a
                    // device enters it a key at a time. "type <id>" with no value sets an empty
                    // string and so clears the field.
                    edit.Text = value;
                    return null;
                case "click":
                    view.Tap(false);
                    return null;
                case "longclick":
                    view.Tap(true);
                    return null;
                case "check":
                    var compound = view as CompoundButton;
                    if (compound == null)
                        return id + " is a " + view.GetType().Name + ", not a CompoundButton";
                    if (value != "true" && value != "false")
                        return "usage: check <id> <true|false>";
                    if (compound.Checked != (value == "true"))
                        view.Tap(false);
                    return null;
                case "seek":
                    if (!isNumber)
                        return "usage: seek <id> <value>";
                    // SeekBar.Seek and the app's own drag views' Seek(int) move as a finger would.
                    var seek = view.GetType().GetMethod("Seek", new[] { typeof(int) });
                    if (seek == null)
                        return id + " is a " + view.GetType().Name + ", not a seek bar";
                    return false.Equals(seek.Invoke(view, new object[] { number })) ? id + " did not move" : null;
                case "pull":
                    var refresh = view as SwipeRefreshLayout;
                    if (refresh == null)
                        return id + " is a " + view.GetType().Name + ", not a swipe-refresh layout";
                    return refresh.PullToRefresh() ? null : id + " did not refresh";
                case "drag":
                    // A drag-sort list's row (adapter position, headers not counted) dropped at another position.
                    var sortable = view as Xamarin.DSLV.DragSortListView;
                    var ends = value.Split(' ');
                    int to;
                    if (sortable == null || ends.Length != 2 || !int.TryParse(ends[0], out number) || !int.TryParse(ends[1], out to))
                        return "usage: drag <drag-sort list> <from> <to>";
                    return sortable.Drag(number, to) ? null : id + " does not drag now";
                default:
                    var tabs = view as TabLayout;
                    if (tabs != null && command == "item")
                    {
                        if (!isNumber || number < 0 || number >= tabs.TabCount)
                            return id + " has no tab " + value;
                        tabs.GetTabAt(number).Select();
                        return null;
                    }
                    var pager = view as ViewPager;
                    if (pager != null && command == "item")
                    {
                        if (!isNumber || pager.Adapter == null || number < 0 || number >= pager.Adapter.Count)
                            return id + " has no page " + value;
                        pager.CurrentItem = number;
                        return null;
                    }
                    var list = view as AdapterView;
                    if (list == null)
                        return id + " is a " + view.GetType().Name + ", not a list, tab bar or pager";
                    if (!isNumber || number < 0 || number >= list.ChildCount)
                        return id + " has no row " + value + " (rows 0.." + (list.ChildCount - 1) + ")";
                    bool taken = command == "item" ? list.PerformItemClick(number) : list.PerformItemLongClick(number);
                    return taken ? null : "row " + number + " of " + id + " did not respond";
            }
        }

        /// <summary>The view with that Resource.Id name (or, failing that, showing that text) in the
        /// open dialogs (topmost first), else in the activity: the first one shown, else the first;
        /// "name#n" picks the n-th shown one (0-based), as when every row of a list holds one.</summary>
        View Find(string name, out string error)
        {
            error = null;
            int n = -1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
                name = name.Substring(0, hash);
            // A name that is no Resource.Id name stands for the text a view shows (views made in code have no id).
            int id = Resources.App.GetIdentifier(name, "id", null);
            Func<View, bool> match = id != 0 ? (Func<View, bool>)(v => v.Id == id) : v => (v as TextView)?.Text == name;
            var roots = StandIn.VisibleDialogs.Select(d => (View)d.ContentRoot).Reverse().ToList();
            if (StandIn.TopActivity != null)
                roots.Add(StandIn.TopActivity.Decor);
            var all = roots.SelectMany(Views).Where(match).ToList();
            if (id == 0 && all.Count == 0)
            {
                error = "unknown id " + name + " (and no view shows that text)";
                return null;
            }
            var shown = all.Where(v => v.IsShown).ToList();
            var view = n >= 0 ? shown.ElementAtOrDefault(n) : shown.FirstOrDefault() ?? all.FirstOrDefault();
            if (view == null)
                error = n >= 0 ? "there are only " + shown.Count + " " + name + " shown" : "no view " + name + " on the screen";
            return view;
        }

        static string Menu(string name)
        {
            var activity = StandIn.TopActivity;
            if (activity == null)
                return "no activity is shown";
            IMenuItem item;
            if (name == "home")
                item = new MenuItemImpl(activity, 0, global::Android.Resource.Id.Home, "home");
            else
            {
                // Items added in code (no Resource.Id name) go by the number the screen prints.
                int id = Resources.App.GetIdentifier(name, "id", null);
                if (id == 0 && !int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out id))
                    return "unknown id " + name;
                item = activity.GetOptionsMenu().FindItem(id);
                if (item == null || !item.IsVisible)
                {
                    // Not in the options menu: an item of the activity's navigation drawer.
                    var navigation = Views(activity.Decor).OfType<NavigationView>().FirstOrDefault(n => n.Menu.FindItem(id) != null);
                    if (navigation != null)
                        return navigation.SelectItem(id) ? null : "menu item " + name + " is hidden or disabled";
                    return "the options menu has no item " + name;
                }
                if (!item.IsEnabled)
                    return "menu item " + name + " is disabled";
            }
            activity.OnOptionsItemSelected(item);
            return null;
        }

        static string Dialog(string which)
        {
            var dialog = StandIn.TopDialog;
            if (dialog == null)
                return "no dialog is open";
            if (dialog.Alert == null)
                return "the dialog has no buttons or items";
            return dialog.Alert.Press(dialog, which.ToLowerInvariant());
        }

        static string Push(string pairs)
        {
            var data = new Dictionary<string, string>();
            foreach (var pair in pairs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0)
                    return "usage: push <key>=<value> ...";
                data[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            return PushSharp.Client.PushClient.DeliverMessage(StandIn.Application, data) ? null : "the app is not registered for pushes";
        }

        /// <summary>The current screen: the activity's name and title, its visible views, its options menu, then the open dialogs.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            var activity = StandIn.TopActivity;
            if (activity == null)
                return "(no activity)\n";
            sb.Append("activity ").Append(activity.GetType().Name).Append(" \"").Append(ActionBarTitle(activity)).Append("\"\n");
            Print(sb, activity.Decor, 1);
            PrintMenu(sb, "menu", activity.OptionsMenu);
            foreach (var navigation in Views(activity.Decor).OfType<NavigationView>())
                PrintMenu(sb, "navigation", navigation.Menu as MenuBuilder);
            foreach (var dialog in StandIn.VisibleDialogs)
            {
                sb.Append("dialog ").Append(TypeName(dialog.GetType())).Append('\n');
                if (dialog.Alert != null)
                {
                    if (dialog.Alert.Title == null && dialog.Title != null)
                        sb.Append("  title: ").Append(dialog.Title).Append('\n');
                    foreach (var line in dialog.Alert.Describe())
                        sb.Append("  ").Append(line).Append('\n');
                }
                else if (dialog.Title != null)
                    sb.Append("  title: ").Append(dialog.Title).Append('\n');
                Print(sb, dialog.ContentRoot, 1);
            }
            return sb.ToString();
        }

        static void PrintMenu(StringBuilder sb, string what, MenuBuilder menu)
        {
            var items = menu == null ? new MenuItemImpl[0] : menu.Items.SelectMany(i => i.HasSubMenu ? new[] { i }.Concat(((MenuBuilder)i.SubMenu).Items) : new[] { i })
                .Where(i => i.IsVisible).ToArray();
            if (items.Length > 0)
                sb.Append("  ").Append(what).Append(": ").Append(string.Join(", ", items.Select(i => IdName(i.ItemId) + " \"" + i.Title + "\""
                    + (i.IsChecked ? " (checked)" : "") + (i.IsEnabled ? "" : " (disabled)")))).Append('\n');
        }

        static IEnumerable<View> Views(View root)
        {
            yield return root;
            var group = root as ViewGroup;
            for (int i = 0; group != null && i < group.ChildCount; i++)
                foreach (var v in Views(group.GetChildAt(i)))
                    yield return v;
        }

        static string ActionBarTitle(Activity activity)
        {
            // An AppCompat activity shows its support action bar's title and subtitle.
            var bar = activity.GetType().GetProperty("SupportActionBar", BindingFlags.Instance | BindingFlags.Public)?.GetValue(activity);
            var title = bar?.GetType().GetProperty("Title")?.GetValue(bar) as string ?? activity.Title;
            var subtitle = bar?.GetType().GetProperty("Subtitle")?.GetValue(bar) as string;
            return string.IsNullOrEmpty(subtitle) ? title : title + " / " + subtitle;
        }

        /// <summary>Prints the visible views below <paramref name="parent"/>: those with an id, and texts without one.</summary>
        static void Print(StringBuilder sb, ViewGroup parent, int depth)
        {
            bool rows = parent is AdapterView;
            for (int i = 0; i < parent.ChildCount; i++)
            {
                var v = parent.GetChildAt(i);
                if (v == null || v.Visibility != ViewStates.Visible)
                    continue;
                int childDepth = depth;
                if (rows)
                {
                    sb.Append(' ', depth * 2).Append("row ").Append(i).Append(':').Append(States(v)).Append('\n');
                    childDepth++;
                }
                string line = Describe(v);
                if (line != null)
                {
                    sb.Append(' ', childDepth * 2).Append(line).Append('\n');
                    childDepth++;
                }
                var group = v as ViewGroup;
                if (group != null)
                    Print(sb, group, childDepth);
            }
        }

        static string Describe(View v)
        {
            var text = v as TextView;
            if (v.Id == -1 && (text == null || string.IsNullOrEmpty(text.Text)))
                return null;
            var sb = new StringBuilder(v.Id == -1 ? "-" : IdName(v.Id)).Append(' ').Append(TypeName(v.GetType()));
            if (text != null)
            {
                sb.Append(" \"").Append(text.Text.Replace("\n", "\\n")).Append('"');
                if (text.Text.Length == 0 && !string.IsNullOrEmpty(text.Hint))
                    sb.Append(" hint \"").Append(text.Hint).Append('"');
            }
            var compound = v as CompoundButton;
            if (compound != null)
                sb.Append(compound.Checked ? " [x]" : " [ ]");
            var progress = v as ProgressBar;
            if (progress != null)
                sb.Append(' ').Append(progress.Progress).Append('/').Append(progress.Max);
            // The app's own drag views (knobs, blinds) show the value they hold.
            var value = v.GetType().GetProperty("Value", BindingFlags.Instance | BindingFlags.Public);
            if (value != null && value.GetIndexParameters().Length == 0 && (value.PropertyType.IsPrimitive || value.PropertyType == typeof(string)))
                sb.Append(" value ").Append(Convert.ToString(value.GetValue(v), CultureInfo.InvariantCulture));
            var tabs = v as TabLayout;
            for (int i = 0; tabs != null && i < tabs.TabCount; i++)
                sb.Append(i == 0 ? " tabs: " : " | ").Append(tabs.GetTabAt(i).Text).Append(tabs.GetTabAt(i).IsSelected ? " *" : "");
            var pager = v as ViewPager;
            if (pager != null && pager.Adapter != null)
                sb.Append(" page ").Append(pager.CurrentItem).Append(" of ").Append(pager.Adapter.Count);
            if (!v.Enabled)
                sb.Append(" (disabled)");
            return sb.Append(States(v)).ToString();
        }

        /// <summary>The app's own drawable states of the view (a tile's state_off), which is how it looks.</summary>
        static string States(View v)
        {
            var names = v.GetDrawableState().Select(Resources.App.NameOf).Where(n => n != null && !n.StartsWith("android:"));
            return string.Concat(names.Select(n => " (" + n + ")"));
        }

        static string IdName(int id)
        {
            return Resources.App.NameOf(id) ?? id.ToString(CultureInfo.InvariantCulture);
        }

        static string TypeName(Type t)
        {
            int tick = t.Name.IndexOf('`');
            return tick < 0 ? t.Name : t.Name.Substring(0, tick);
        }
    }
}
