// Stand-in for the phone's screen: the app runs on its own main thread; each touch is what a
// renderer would send for it, and the screen is printed as text once the app has settled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android;
using Android.App;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// Everything on the app's main thread, from a start to each touch, runs as one queued action,
    /// and each Do or Start call waits for that action to finish before it returns the printed
    /// screen.
    /// </summary>
    public class Screen
    {
        public const string Help = "type <field>=<text> | tap <text>[#n][ @ <row text>] | menu | answer <button> | back | pull | end | swipe left|right | notification <title> | network on|off | wait <seconds> | quit";

        readonly BlockingCollection<Action> touches = new BlockingCollection<Action>();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly List<ActionSheetArguments> sheets = new List<ActionSheetArguments>();
        int openedShown, startedShown;
        Page shown;

        /// <summary>
        /// The phone keeps the app's files in the given folder: its personal folder is the
        /// folder's Documents, as the runtime finds it under HOME.
        /// </summary>
        public Screen(string folder)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", folder);
            new Thread(() =>
            {
                Phone.StartMainThread();
                foreach (var touch in touches.GetConsumingEnumerable())
                    touch();
            }) { IsBackground = true, Name = "main" }.Start();
        }

        /// <summary>
        /// Taps the launcher icon: Android creates the MainLauncher activity and calls OnCreate.
        /// </summary>
        public string Start()
        {
            return OnMain(() =>
            {
                // A start after an earlier one is a new process: nothing of the old app answers.
                alerts.Clear();
                sheets.Clear();
                if (shown != null) shown.SendDisappearing();
                shown = null;
                Xamarin.Forms.Application.Current = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alerts.Add(args));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => sheets.Add(args));
                var launcher = Assembly.Load("MobileDroid").GetTypes()
                    .Single(t => t.GetCustomAttributes<ActivityAttribute>().Any(a => a.MainLauncher));
                var activity = Activator.CreateInstance(launcher);
                launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            });
        }

        public void Stop()
        {
            touches.CompleteAdding();
        }

        /// <summary>
        /// Does one typed touch and returns the screen once the app has settled.
        /// </summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "network":
                    Phone.SetNetwork(arg == "on");
                    return OnMain(() => { });
                case "wait":
                    return OnMain(() => Phone.RunUntilSettled((int)(double.Parse(arg) * 1000)));
                default:
                    return OnMain(() => Touch(words[0], arg));
            }
        }

        string OnMain(Action action)
        {
            string screen = null;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                touches.Add(() =>
                {
                    try
                    {
                        action();
                        Phone.RunUntilSettled();
                        Appear();
                        screen = Render();
                    }
                    catch (Exception e)
                    {
                        error = e is TargetInvocationException ? e.InnerException : e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return screen;
        }

        /// <summary>
        /// The page that comes into view appears, and the one it covers disappears.
        /// </summary>
        void Appear()
        {
            // Appearing and Disappearing are sent only here, once a touch has settled, and at most
            // three page changes are followed per touch, whereas Xamarin.Forms raises them as each
            // page is shown.
            for (int i = 0; i < 3 && Xamarin.Forms.Application.Current != null && CurrentPage(false) != shown; i++)
            {
                if (shown != null) shown.SendDisappearing();
                shown = CurrentPage(false);
                shown.SendAppearing();
                Phone.RunUntilSettled();
            }
        }

        void Touch(string verb, string arg)
        {
            switch (verb)
            {
                case "type":
                    var parts = arg.Split(new[] { '=' }, 2);
                    var field = Visible().OfType<InputView>().FirstOrDefault(v => Matches(Placeholder(v), parts[0]) || Matches(Text(v), parts[0]));
                    if (field == null) throw new ArgumentException("no field " + parts[0]);
                    if (field is Entry) ((Entry)field).Text = parts[1];
                    else ((SearchBar)field).Text = parts[1];
                    break;
                case "tap":
                    Tap(arg);
                    break;
                case "menu":
                    var shell = Shell();
                    shell.IsPresented = !shell.IsPresented;
                    break;
                case "answer":
                    Answer(arg);
                    break;
                case "back":
                    var app = Xamarin.Forms.Application.Current;
                    // When nothing handles the back press, the app keeps its page and only a line
                    // is printed, where Android's default back press would finish the activity.
                    if (app.MainPage.Navigation.ModalStack.Count > 0) app.MainPage.Navigation.PopModalAsync();
                    else if (!app.MainPage.SendBackButtonPressed()) Console.WriteLine("(the app stays open in the background)");
                    break;
                case "pull":
                    var list = Visible().OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    var layout = Visible().OfType<PullToRefreshLayout>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    if (list != null) ((IListViewController)list).SendRefreshing();
                    else if (layout != null && layout.RefreshCommand != null && layout.RefreshCommand.CanExecute(null)) layout.RefreshCommand.Execute(null);
                    break;
                case "end":
                    var rows = Visible().OfType<ListView>().First();
                    var cells = Cells(rows);
                    // Only the last row is reported as appearing, and this touch reports none of
                    // the rows before it, while a real ListView raises ItemAppearing for each row
                    // as it scrolls into view.
                    if (cells.Count > 0) ((IListViewController)rows).SendCellAppearing(cells.Last());
                    break;
                case "swipe":
                    var direction = arg == "left" ? SwipeDirection.Left : SwipeDirection.Right;
                    // Every visible view with a swipe recognizer for that direction gets the swipe
                    // at once, where on a phone only the view under the finger would.
                    foreach (var view in Visible().OfType<View>())
                        foreach (var swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(g => g.Direction == direction).ToList())
                            swipe.SendSwiped(view, direction);
                    break;
                case "notification":
                    var shown = Phone.Notifications.First(n => Matches(n.Value.Title, arg) || n.Key.ToString() == arg);
                    Phone.TapNotification(shown.Key);
                    break;
                default:
                    throw new ArgumentException(Help);
            }
        }

        void Tap(string text)
        {
            var page = CurrentPage();
            var scope = Visible();
            var at = text.Split(new[] { " @ " }, 2, StringSplitOptions.None);
            if (at.Length == 2)
            {
                text = at[0];
                var row = Visible().OfType<ListView>().SelectMany(Cells).OfType<ViewCell>().FirstOrDefault(c => Row(c).Contains(at[1].Trim()));
                if (row == null) throw new ArgumentException("no row " + at[1]);
                scope = Walk(row.View);
            }
            // "text#n" taps the n-th control that shows the text.
            var nth = 1;
            var hash = text.LastIndexOf('#');
            if (hash > 0 && int.TryParse(text.Substring(hash + 1), out nth))
                text = text.Substring(0, hash);
            else
                nth = 1;
            var item = page.ToolbarItems.FirstOrDefault(t => Matches(t.Text, text));
            if (item != null) { ((IMenuItemController)item).Activate(); return; }

            foreach (var element in scope.ToList())
            {
                var button = element as Button;
                if (button != null && (Matches(button.Text, text) || Matches(Name(button.ImageSource), text)) && --nth == 0)
                {
                    if (button.IsEnabled) button.SendClicked();
                    return;
                }
                var view = element as View;
                if (view != null && (Matches((view as Label)?.Text, text) || Matches(Name((view as Image)?.Source), text)) && --nth == 0)
                {
                    for (Element target = view; target is View; target = target.Parent)
                    {
                        var taps = ((View)target).GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                        if (taps.Count > 0) { taps.ForEach(t => t.SendTapped((View)target)); return; }
                    }
                }
            }
            if (at.Length == 2)
                throw new ArgumentException("nothing to tap: " + text + " in " + at[1]);

            foreach (var list in Visible().OfType<ListView>().ToList())
            {
                var cells = Cells(list);
                for (int i = 0; i < cells.Count; i++)
                    if (Row(cells[i]).Contains(text))
                    {
                        list.NotifyRowTapped(i, cells[i]);
                        return;
                    }
            }
            throw new ArgumentException("nothing to tap: " + text);
        }

        void Answer(string button)
        {
            if (sheets.Count > 0)
            {
                // The typed text becomes the sheet's result even when no button of the sheet shows
                // it, which a real action sheet never returns.
                sheets[0].SetResult(button);
                sheets.RemoveAt(0);
            }
            else if (alerts.Count > 0)
            {
                var alert = alerts[0];
                alerts.RemoveAt(0);
                // Any answer other than the Accept text closes the alert as false, as its Cancel
                // button would, so a mistyped Accept counts as a refusal.
                alert.SetResult(alert.Accept != null && Matches(alert.Accept, button));
            }
        }

        static bool Matches(string value, string text)
        {
            return value != null && string.Equals(value.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        static string Name(ImageSource source)
        {
            if (source is FileImageSource) return ((FileImageSource)source).File;
            if (source is UriImageSource) return ((UriImageSource)source).Uri.Segments.Last();
            return source == null ? null : "photo";
        }

        static string Placeholder(InputView view)
        {
            return view is Entry ? ((Entry)view).Placeholder : ((SearchBar)view).Placeholder;
        }

        static string Text(InputView view)
        {
            return view is Entry ? ((Entry)view).Text : ((SearchBar)view).Text;
        }

        static MasterDetailPage Shell()
        {
            return Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
        }

        /// <summary>
        /// The page in front: the top modal page, or the current page of the navigation stack.
        /// </summary>
        static Page CurrentPage(bool withMenu = true)
        {
            Page page = Xamarin.Forms.Application.Current.MainPage;
            if (page.Navigation.ModalStack.Count > 0) page = page.Navigation.ModalStack.Last();
            var shell = page as MasterDetailPage;
            if (shell != null) page = shell.IsPresented && withMenu ? shell.Master : shell.Detail;
            var nav = page as NavigationPage;
            return nav != null ? nav.CurrentPage : page;
        }

        /// <summary>
        /// Every visible element of the page in front, in screen order, list rows included.
        /// </summary>
        static IEnumerable<Element> Visible()
        {
            return Walk(CurrentPage());
        }

        static IEnumerable<Element> Walk(Element element)
        {
            var visual = element as VisualElement;
            if (visual == null || !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in Children(element))
                foreach (var e in Walk(child))
                    yield return e;
        }

        static List<Element> Children(Element element)
        {
            IEnumerable<Element> children = Enumerable.Empty<Element>();
            if (element is ContentPage) children = new[] { ((ContentPage)element).Content };
            else if (element is ContentView) children = new[] { ((ContentView)element).Content };
            else if (element is ScrollView) children = new[] { ((ScrollView)element).Content };
            else if (element is Grid) children = ((Grid)element).Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
            else if (element is Layout<View>) children = ((Layout<View>)element).Children;
            else if (element is ListView) children = Cells((ListView)element).OfType<ViewCell>().Select(c => c.View);
            return children.Where(c => c != null).ToList();
        }

        static List<Cell> Cells(ListView list)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            return Enumerable.Range(0, cells.Count).Select(i => cells[i]).ToList();
        }

        static string Row(Cell cell)
        {
            var text = cell as TextCell;
            if (text != null) return text.Text;
            if (!(cell is ViewCell)) return "";
            return string.Join(" | ", Walk(((ViewCell)cell).View).Select(Describe).Where(s => !string.IsNullOrEmpty(s)));
        }

        static string Describe(Element element)
        {
            var label = element as Label;
            if (label != null) return string.IsNullOrEmpty(label.Text) ? null : label.FontAttributes == FontAttributes.Bold ? "*" + label.Text + "*" : label.Text;
            var entry = element as Entry;
            if (entry != null) return "[" + entry.Placeholder + ": " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + "]";
            var search = element as SearchBar;
            if (search != null) return "[search " + search.Placeholder + ": " + search.Text + "]";
            var button = element as Button;
            if (button != null) return "(" + string.Join(" ", new[] { button.Text, Name(button.ImageSource) }.Where(s => !string.IsNullOrEmpty(s))) + (button.IsEnabled ? "" : ", disabled") + ")";
            var image = element as Image;
            if (image != null) return string.IsNullOrEmpty(Name(image.Source)) ? null : "<" + Name(image.Source) + ">";
            var busy = element as ActivityIndicator;
            if (busy != null && busy.IsRunning) return "(busy)";
            return null;
        }

        /// <summary>
        /// The screen as text: title and toolbar, the page in front, rows of its lists, an open
        /// alert or action sheet, links opened, activities started and notifications shown.
        /// </summary>
        string Render()
        {
            var page = CurrentPage();
            // Every visible element and every list row is printed, not just what would fit on a
            // phone's screen, since nothing here scrolls.
            var text = new StringBuilder();
            text.Append("== ").Append(page.Title);
            if (page.ToolbarItems.Count > 0) text.Append("  [").Append(string.Join(" | ", page.ToolbarItems.Select(t => t.Text))).Append("]");
            text.AppendLine();
            foreach (var line in Lines(page))
                text.AppendLine(line);
            foreach (var sheet in sheets.Take(1))
                text.AppendLine("-- sheet " + sheet.Title + ": " + string.Join(" ", sheet.Buttons.Concat(new[] { sheet.Cancel }).Where(b => b != null).Select(b => "[" + b + "]")));
            foreach (var alert in alerts.Take(sheets.Count > 0 ? 0 : 1))
                text.AppendLine("-- alert " + alert.Title + ": " + alert.Message + " " + string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
            foreach (var uri in Phone.OpenedUris.Skip(openedShown))
                text.AppendLine("-- opened " + uri);
            foreach (var intent in Phone.StartedActivities.Skip(startedShown))
                text.AppendLine("-- started " + intent);
            openedShown = Phone.OpenedUris.Count;
            startedShown = Phone.StartedActivities.Count;
            foreach (var notification in Phone.Notifications)
                text.AppendLine("-- notification " + notification.Key + " " + notification.Value.Title + ": " + notification.Value.Text);
            return text.ToString().TrimEnd();
        }

        static IEnumerable<string> Lines(Element element)
        {
            var visual = element as VisualElement;
            if (visual == null || !visual.IsVisible)
                yield break;
            if (element is ListView)
            {
                foreach (var cell in Cells((ListView)element))
                    yield return "- " + Row(cell);
                yield break;
            }
            var described = Describe(element);
            if (described != null)
                yield return described;
            foreach (var child in Children(element))
                foreach (var line in Lines(child))
                    yield return line;
        }
    }
}
