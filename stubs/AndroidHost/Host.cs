// Stand-in for Android itself (no phone here): it creates the application and its activities, runs their lifecycle and the main thread, and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Landalin.Calberix.GreenUp.Droid;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppCheckBox = Landalin.Calberix.GreenUp.UI.Renderers.CheckBox;
using AppNumberPicker = Landalin.Calberix.GreenUp.UI.Renderers.NumberPicker;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using AppRadioButton = Landalin.Calberix.GreenUp.UI.Renderers.RadioButton;
using FormsApplication = Xamarin.Forms.Application;

namespace AndroidHost
{
    /// <summary>
    /// Android's part: starts the app on its own main thread (the application from the [Application] class, then the
    /// MainLauncher activity; StartActivity starts the activity an intent names), sends Appearing/Disappearing as pages
    /// are shown and hidden, and prints the screen when the shown page or the top popup changes. Tap, Type and Back run
    /// on the main thread, wait until the app is idle, then print the screen. One host per process: Forms, the app's
    /// container and the popup stack are process-wide.
    /// </summary>
    public sealed class Host
    {
        private sealed class Item
        {
            public VisualElement Element; public Action Tap; public Action<string> Type;
        }

        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        private readonly TextWriter _out;
        private readonly List<Activity> _activities = new List<Activity>();
        private readonly List<Item> _items = new List<Item>();
        private List<Page> _shown = new List<Page>();
        private string _screenKey = "", _lastScreen;
        private CancellationTokenSource _stop;
        private Thread _main;
        private bool _started;
        private int _screensPrinted;

        public Host(TextWriter output) { _out = output; }

        /// <summary>Longest wait for the app to become idle after an action.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
        /// <summary>True once the last activity has finished (back on the first page, or Quit).</summary>
        public bool Closed => _started && _activities.Count == 0;
        /// <summary>The last screen printed.</summary>
        public string LastScreen => _lastScreen;

        public void Start()
        {
            _stop = new CancellationTokenSource();
            _main = new Thread(() => MainLooper.Loop(_stop.Token)) { Name = "main", IsBackground = true };
            MainLooper.Idle += OnIdle;
            MainLooper.UnhandledException += OnFault;
            PopupNavigation.PopupStackChanged += OnPopupStackChanged;
            Android.App.Application.ActivityStarter = (context, intent) => MainLooper.Post(() => Launch(intent));
            // Opening a URI only prints it here. On a phone the URI would be handed to another
            // app, such as a browser.
            Platform.UriOpened = uri => Print("(opens " + uri + ")");
            Platform.QuitRequested = () => MainLooper.Post(Finish);
            _main.Start();
            // The charging stations within Bluetooth reach of the phone.
            Station.Stations.PutTwoInReach();
            Run(() =>
            {
                var types = typeof(MainActivity).Assembly.GetTypes();
                var appType = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                var app = appType == null ? new Android.App.Application()
                    : (Android.App.Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                app.OnCreate();
                _started = true;
                Launch(new Intent(app, types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            });
            PrintScreen();
        }

        public void Tap(int number) => Act(number, item => item.Tap, null, "cannot be tapped");
        public void Type(int number, string text) => Act(number, item => item.Type, text, "takes no text");

        /// <summary>The hardware back button: the top popup, else the open menu, else the page; when nothing handles it the activity finishes.</summary>
        public void Back()
        {
            var printed = _screensPrinted;
            Run(() =>
            {
                var popup = PopupNavigation.PopupStack.LastOrDefault();
                if (popup != null)
                {
                    if (!popup.SendBackButtonPressed()) PopupNavigation.RemovePageAsync(popup);
                    return;
                }
                var main = FormsApplication.Current?.MainPage;
                var modal = main?.Navigation.ModalStack;
                var root = modal?.Count > 0 ? modal[modal.Count - 1] : main;
                // As Forms' Android flyout renderer does: back first closes the open menu.
                if (root is FlyoutPage menu && menu.IsPresented) { menu.IsPresented = false; return; }
                if (root != null && root.SendBackButtonPressed()) return;
                if (modal?.Count > 0) main.Navigation.PopModalAsync();
                else Finish();
            });
            PrintScreen(printed == _screensPrinted);
        }

        /// <summary>Finishes the activities (OnPause, OnStop, OnDestroy) and stops the main thread.</summary>
        public void Quit()
        {
            if (_main == null) return;
            Run(() => { while (_activities.Count > 0) Finish(); });
            _stop.Cancel();
            _main.Join(TimeSpan.FromSeconds(5));
            _main = null;
            MainLooper.Idle -= OnIdle;
            MainLooper.UnhandledException -= OnFault;
            PopupNavigation.PopupStackChanged -= OnPopupStackChanged;
            Android.App.Application.ActivityStarter = null;
        }

        /// <summary>Prints the screen; when unchanged since the last print, only says so if asked to.</summary>
        public void PrintScreen(bool sayUnchanged = false)
        {
            if (_main == null || Closed) return;
            string screen = null;
            Run(() => screen = BuildScreen(), false);
            if (screen != null) Show(screen, sayUnchanged);
        }

        /// <summary>Waits until the main queue, the thread pool and the app's web requests have been quiet for a moment (or Timeout).</summary>
        public void WaitIdle()
        {
            var end = DateTime.UtcNow + Timeout;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end && !Closed)
            {
                if (MainLooper.Pending > 0 || ThreadPool.PendingWorkItemCount > 0 || WebRequests.InFlight > 0) quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince > Quiet && DateTime.UtcNow - MainLooper.LastActivity > Quiet) return;
                Thread.Sleep(20);
            }
        }

        /// <summary>Counts the process's HttpClient requests under way (from their diagnostic events).</summary>
        private sealed class WebRequests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private static int _inFlight;
            static WebRequests() => DiagnosticListener.AllListeners.Subscribe(new WebRequests());
            public static int InFlight => Volatile.Read(ref _inFlight);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _inFlight);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        private void Act(int number, Func<Item, Delegate> pick, string text, string refusal)
        {
            var printed = _screensPrinted;
            Run(() =>
            {
                var item = number >= 1 && number <= _items.Count ? _items[number - 1] : null;
                var action = item == null ? null : pick(item);
                if (action == null) Print(item == null ? $"(there is no [{number}])" : $"([{number}] {refusal})");
                else if (item.Element != null && !item.Element.IsEnabled) Print($"([{number}] is disabled)");
                else if (action is Action tap) tap();
                else ((Action<string>)action)(text);
            });
            PrintScreen(printed == _screensPrinted);
        }

        /// <summary>Runs the action on the main thread, waits for it, then (by default) until the app is idle.</summary>
        private void Run(Action action, bool waitIdle = true)
        {
            if (_main == null) return;
            using (var done = new ManualResetEventSlim())
            {
                MainLooper.Post(() => { try { action(); } finally { done.Set(); } });
                done.Wait(Timeout);
            }
            if (waitIdle) WaitIdle();
        }

        private void Launch(Intent intent)
        {
            // An intent that names no activity class is only printed. Android would resolve it to
            // an activity of another app or throw ActivityNotFoundException.
            if (intent.ActivityType == null) { Print("(opens " + intent.Action + ")"); return; }
            var previous = _activities.LastOrDefault();
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            _activities.Add(activity);
            // Always passes no saved state. Android passes a bundle when it recreates an activity.
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            if (previous == null) return;
            previous.PerformStop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                previous.PerformDestroy();
                _activities.Remove(previous);
            }
        }

        /// <summary>The top activity finishes; the one below, if any, comes back.</summary>
        private void Finish()
        {
            var top = _activities.LastOrDefault();
            if (top == null) return;
            // Unlike Android, this tears the top activity down completely before the one below
            // returns. Android restarts, starts and resumes the activity below before it stops and
            // destroys the finishing one, and here no restart is called on it.
            top.PerformPause();
            top.PerformStop();
            top.PerformDestroy();
            _activities.Remove(top);
            var below = _activities.LastOrDefault();
            if (below != null) { below.PerformStart(); below.PerformResume(); }
            else Print("(the app is closed)");
        }

        private void OnPopupStackChanged(object sender, EventArgs e) => MainLooper.Post(() => { });

        private void OnFault(Exception e)
        {
            Print("!! unhandled exception on the main thread: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        /// <summary>
        /// When the queue empties: pages newly shown appear and pages no longer shown disappear, as their renderers are
        /// attached and detached on Android; the screen is printed when its page or top popup changed.
        /// </summary>
        private void OnIdle()
        {
            if (Closed) return;
            var pages = new List<Page>();
            var main = FormsApplication.Current?.MainPage;
            var modal = main?.Navigation.ModalStack;
            Collect(modal?.Count > 0 ? modal[modal.Count - 1] : main, pages);
            foreach (var page in _shown.Except(pages).Reverse()) ((IPageController)page).SendDisappearing();
            foreach (var page in pages.Except(_shown)) ((IPageController)page).SendAppearing();
            _shown = pages;
            var key = RuntimeHelpers.GetHashCode(ScreenPage()) + "/" + RuntimeHelpers.GetHashCode(PopupNavigation.PopupStack.LastOrDefault());
            if (key == _screenKey) return;
            _screenKey = key;
            Show(BuildScreen(), false);
        }

        private static void Collect(Page page, List<Page> pages)
        {
            if (page == null) return;
            pages.Add(page);
            if (page is FlyoutPage flyout) { Collect(flyout.Flyout, pages); Collect(flyout.Detail, pages); }
            else if (page is IPageContainer<Page> container) Collect(container.CurrentPage, pages);
        }

        /// <summary>The page in front: the top modal page or the main page, down through containers (the flyout when open).</summary>
        private static Page ScreenPage()
        {
            var main = FormsApplication.Current?.MainPage;
            var modal = main?.Navigation.ModalStack;
            var page = modal?.Count > 0 ? modal[modal.Count - 1] : main;
            while (true)
            {
                var inner = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as IPageContainer<Page>)?.CurrentPage;
                if (inner == null) return page;
                page = inner;
            }
        }

        private void Show(string screen, bool sayUnchanged)
        {
            lock (_out)
            {
                if (screen != _lastScreen) { _out.Write(screen); _screensPrinted++; }
                else if (sayUnchanged) _out.WriteLine("(screen unchanged)");
                _lastScreen = screen;
                _out.Flush();
            }
        }

        private void Print(string line)
        {
            lock (_out) { _out.WriteLine(line); _out.Flush(); }
        }

        // ---- The screen as text, numbering what can be read or used. Runs on the main thread. ----

        private string BuildScreen()
        {
            _items.Clear();
            var sb = new StringBuilder();
            var page = ScreenPage();
            if (page == null) return "== (no page)\n";
            Platform.Attach(page);
            sb.AppendLine("== " + Describe(page));
            var popup = PopupNavigation.PopupStack.LastOrDefault();
            if (popup != null)
            {
                Platform.Attach(popup);
                sb.AppendLine("== popup " + Describe(popup));
                Walk(popup, sb, false);
                if (popup.CloseWhenBackgroundIsClicked) Add(sb, "Outside", "the popup", null, () => popup.SendBackgroundClick());
                return sb.ToString();
            }
            if (page.Parent is NavigationPage nav && NavigationPage.GetHasNavigationBar(page) && nav.Parent is FlyoutPage menu
                && menu.Detail == nav && nav.Navigation.NavigationStack.Count == 1)
                Add(sb, "Menu", menu.Flyout?.Title, null, () => menu.IsPresented = true);
            foreach (var toolbarItem in page.ToolbarItems)
                Add(sb, "ToolbarItem", First(toolbarItem.Text, ImageName(toolbarItem.IconImageSource)), null, () => ((IMenuItemController)toolbarItem).Activate());
            Walk(page, sb, false);
            return sb.ToString();
        }

        private void Walk(Element element, StringBuilder sb, bool inTappable)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var view = element as View;
            var tappable = view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            switch (element)
            {
                case Label label:
                    if (!inTappable || tappable)
                        Add(sb, "Label", First(label.FormattedText?.ToString(), label.Text, label.AutomationId), label, tappable ? () => SendTap(label) : (Action)null);
                    return;
                case Button button:
                    Add(sb, "Button", First(button.Text, button.AutomationId, ImageName(button.ImageSource)), button, () => ((IButtonController)button).SendClicked());
                    return;
                case Entry entry:
                    Add(sb, "Entry", entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : Quote(entry.Text, entry.Placeholder), entry, null,
                        text => { entry.Text = text; ((IEntryController)entry).SendCompleted(); });
                    return;
                case Editor editor:
                    Add(sb, "Editor", Quote(editor.Text, editor.Placeholder), editor, null, text => editor.Text = text);
                    return;
                case Switch toggle:
                    Add(sb, "Switch", toggle.IsToggled ? "on" : "off", toggle, () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case Picker picker:
                    Add(sb, "Picker", Choice(picker.Title, picker.SelectedIndex, picker.Items), picker,
                        () => picker.SelectedIndex = picker.Items.Count == 0 ? -1 : (picker.SelectedIndex + 1) % picker.Items.Count,
                        text => picker.SelectedIndex = IndexOf(picker.Items, text));
                    return;
                case Slider slider:
                    Add(sb, "Slider", slider.Value.ToString(CultureInfo.InvariantCulture), slider, null,
                        text => slider.Value = double.Parse(text, CultureInfo.InvariantCulture));
                    return;
                case AppCheckBox box:
                    Add(sb, "CheckBox", (box.Checked ? "[x] " : "[ ] ") + box.DefaultText, box, () => SendTap(FirstTappable(box)));
                    return;
                case AppRadioButton radio:
                    Add(sb, "RadioButton", (radio.Checked ? "(o) " : "( ) ") + radio.Text, radio, () =>
                    {
                        // As a tap on the native radio button its renderer shows; without one, the element's own label.
                        if ((Platform.GetRenderer(radio) as Android.Views.ViewGroup)?.GetChildAt(0) is Android.Widget.CompoundButton native) native.Checked = true;
                        else SendTap(FirstTappable(radio));
                    });
                    return;
                case AppNumberPicker number:
                    var items = number.Items ?? new List<string>();
                    Add(sb, "NumberPicker", Choice(null, number.SelectedIndex, items), number,
                        () => number.SelectedIndex = items.Count == 0 ? -1 : (number.SelectedIndex + 1) % items.Count,
                        text => number.SelectedIndex = IndexOf(items, text));
                    return;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems.ToList();
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var (index, cell) = (i, cells[i]);
                        var text = cell is TextCell textCell ? textCell.Text : cell is ViewCell viewCell ? Summary(viewCell.View) : cell.BindingContext?.ToString();
                        Add(sb, "Item", text, list, () => list.NotifyRowTapped(index, cell));
                    }
                    return;
            }
            if (tappable)
            {
                Add(sb, view.Parent?.GetType().Name == "RepeaterView" ? "Item" : "Tap", Summary(view), view, () => SendTap(view));
                inTappable = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Walk(child, sb, inTappable);
        }

        private void Add(StringBuilder sb, string kind, string text, VisualElement element, Action tap, Action<string> type = null)
        {
            _items.Add(new Item { Element = element, Tap = tap, Type = type });
            text = string.Join(" / ", (text ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
            if (text.Length > 160) text = text.Substring(0, 157) + "...";
            sb.Append('[').Append(_items.Count).Append("] ").Append(kind).Append(": ").Append(text);
            if (element != null && !element.IsEnabled) sb.Append(" (disabled)");
            sb.AppendLine();
        }

        private static void SendTap(View view)
        {
            if (view == null) return;
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
        }

        private static View FirstTappable(Element element) =>
            element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? view
            : ((IElementController)element).LogicalChildren.Select(FirstTappable).FirstOrDefault(v => v != null);

        /// <summary>The visible texts under an element (labels, or image names when it has none).</summary>
        private static string Summary(Element element)
        {
            var texts = new List<string>();
            var images = new List<string>();
            void Visit(Element e)
            {
                if (e is VisualElement v && !v.IsVisible) return;
                if (e is Label l) texts.Add(First(l.FormattedText?.ToString(), l.Text));
                else if (e is Button b) texts.Add(First(b.Text, b.AutomationId));
                else if (e is Image i) images.Add(ImageName(i.Source));
                foreach (var child in ((IElementController)e).LogicalChildren) Visit(child);
            }
            if (element != null) Visit(element);
            var parts = texts.Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            if (parts.Count == 0) parts = images.Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            return parts.Count > 0 ? string.Join(" | ", parts) : First((element as VisualElement)?.AutomationId, element?.GetType().Name);
        }

        private static string Describe(Page page) =>
            string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title + " (" + page.GetType().Name + ")";

        private static string First(params string[] texts) => texts.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t)) ?? "";
        private static string ImageName(ImageSource source) => source is FileImageSource file ? "[" + file.File + "]" : null;
        private static string Quote(string text, string placeholder) => string.IsNullOrEmpty(text) ? "\"\" (" + placeholder + ")" : "\"" + text + "\"";

        private static string Choice(string title, int selected, IList<string> items) =>
            (string.IsNullOrEmpty(title) ? "" : title + ": ") + (selected >= 0 && selected < items.Count ? items[selected] : "(none)")
            + (items.Count > 0 ? " {" + string.Join(" | ", items) + "}" : "");

        /// <summary>An item by its text, else by its 0-based index.</summary>
        private static int IndexOf(IList<string> items, string text)
        {
            var i = items.IndexOf(text?.Trim());
            return i >= 0 ? i : int.TryParse(text, out var n) && n >= 0 && n < items.Count ? n : throw new ArgumentException("no choice \"" + text + "\"");
        }
    }
}
