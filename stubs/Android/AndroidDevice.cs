// Stand-in for an Android phone running the app: one main thread with its message loop, the
// platform services Xamarin.Forms asks of Android, and a text screen that shows the page on top
// and takes typed touches (see README). It only shows pages and delivers touches; the app's work
// stays in the app's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android
{
    public class AndroidDevice
    {
        static readonly PropertyInfo PlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly TextWriter output;
        readonly List<Element> tappables = new List<Element>();
        readonly HashSet<NavigationPage> navigations = new HashSet<NavigationPage>();
        Thread mainThread;
        Application application;
        Page shown;
        AlertArguments alert;
        string printed = "";

        public static AndroidDevice Current { get; private set; }

        /// <summary>What the screen shows now, as it was last drawn.</summary>
        public string Screen { get; private set; } = "";

        /// <summary>Set when the app has ended (back out of the app, or a crash).</summary>
        public bool Ended { get; private set; }

        /// <param name="output">Where the screen is printed whenever it changes; null prints nothing.</param>
        public AndroidDevice(TextWriter output = null)
        {
            this.output = output;
        }

        /// <summary>Starts the main thread and, on it, creates the activity as Android does.</summary>
        public void Start(Android.App.Activity activity)
        {
            Current = this;
            mainThread = new Thread(Loop) { Name = "main", IsBackground = true };
            mainThread.Start();
            Run(() => activity.PerformCreate(null));
        }

        /// <summary>Ends the main loop.</summary>
        public void Stop()
        {
            Ended = true;
            queue.Add(() => { });
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            while (!Ended)
            {
                if (!queue.TryTake(out var action))
                {
                    Draw();
                    action = queue.Take();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    output?.WriteLine("The app has stopped: " + e);
                    Screen = "The app has stopped: " + e;
                    Stop();
                }
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        void Post(Action action)
        {
            if (!Ended)
                queue.Add(action);
        }

        /// <summary>Runs the action on the main thread and waits until it and what it posted have run.</summary>
        public void Run(Action action)
        {
            if (Ended)
                return;
            var done = new TaskCompletionSource<bool>();
            Post(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); throw; }
            });
            done.Task.Wait();
            Settle();
        }

        /// <summary>Waits until the main loop has run everything queued so far and drawn the screen.</summary>
        public void Settle()
        {
            var idle = new TaskCompletionSource<bool>();
            Post(() => { Draw(); idle.SetResult(true); });
            idle.Task.Wait(TimeSpan.FromSeconds(30));
        }

        /// <summary>Waits until the screen shows the text, or the time is up; returns whether it does.</summary>
        public bool WaitFor(string text, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                if (Ended && !Screen.Contains(text))
                    return false;
                Settle();
                if (Screen.Contains(text))
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>The page on top of the screen.</summary>
        public Page Page => shown;

        internal void Install()
        {
            Device.PlatformServices = new Services(this);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alert = args);
        }

        internal void Show(Application app)
        {
            application = app;
            app.ModalPushed += (s, e) => Shown();
            app.ModalPopped += (s, e) => Shown();
            app.SendStart();
            Shown();
        }

        // The page on top changed: it disappears, the new one is enabled and appears.
        void Shown()
        {
            var top = application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage;
            if (top is NavigationPage navigation)
            {
                if (navigations.Add(navigation))
                {
                    navigation.Pushed += (s, e) => Post(Shown);
                    navigation.Popped += (s, e) => Post(Shown);
                    navigation.PoppedToRoot += (s, e) => Post(Shown);
                    PlatformEnabled.SetValue(navigation, true);
                }
                top = navigation.CurrentPage;
            }
            if (ReferenceEquals(top, shown))
                return;
            shown?.SendDisappearing();
            shown = top;
            PlatformEnabled.SetValue(top, true);
            foreach (var page in (top as CarouselPage)?.Children ?? Enumerable.Empty<ContentPage>())
                PlatformEnabled.SetValue(page, true);
            top.SendAppearing();
        }

        void Draw()
        {
            if (application == null || Ended)
                return;
            Screen = Render();
            if (Screen != printed)
            {
                printed = Screen;
                output?.WriteLine(Screen);
                output?.Flush();
            }
        }

        string Render()
        {
            tappables.Clear();
            var lines = new List<string> { "==== " + shown.GetType().Name + " ====" };
            var title = NavigationPage.GetTitleView(shown);
            if (title != null)
                lines.Add("[title] " + string.Join("  ", Lines(title)));
            if (shown is CarouselPage carousel)
            {
                foreach (var page in carousel.Children)
                {
                    lines.Add("-- page " + (carousel.Children.IndexOf(page) + 1) + " of " + carousel.Children.Count + (page == carousel.CurrentPage ? " (shown; swipe for the next)" : "") + " --");
                    lines.AddRange(Lines(page.Content));
                }
            }
            else if (shown is ContentPage content)
                lines.AddRange(Lines(content.Content));
            if (alert != null)
            {
                lines.Add("+-- " + alert.Title + " --");
                lines.Add("| " + alert.Message);
                lines.Add("| yes: " + alert.Accept + (alert.Cancel != null ? "   no: " + alert.Cancel : ""));
                lines.Add("+--");
            }
            return string.Join(Environment.NewLine, lines);
        }

        // The lines an element shows; a Grid row's or a horizontal stack's one-line children share a line.
        List<string> Lines(Element element)
        {
            var lines = new List<string>();
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
                return lines;
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                tappables.Add(element);
                lines.Add("[" + tappables.Count + "] " + string.Join(" ", Texts(element)));
                return lines;
            }
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        lines.Add(label.Text);
                    return lines;
                case Button button:
                    tappables.Add(button);
                    lines.Add("[" + tappables.Count + "] <" + button.Text + ">" + (button.IsEnabled ? "" : " (disabled)"));
                    return lines;
                case Entry entry:
                    lines.Add(entry.StyleId + ": [" + entry.Text + "]" + (string.IsNullOrEmpty(entry.Text) ? " " + entry.Placeholder : ""));
                    return lines;
                case Picker picker:
                    lines.Add(picker.StyleId + ": (" + (picker.SelectedItem ?? picker.Title) + ")");
                    return lines;
                case Image image:
                    var picture = Describe(image.Source);
                    if (picture != null)
                        lines.Add("image " + image.StyleId + ": " + picture);
                    return lines;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        lines.Add("(working...)");
                    return lines;
                case ListView list:
                    lines.AddRange(Lines(list.Header as View));
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i] as ViewCell;
                        var row = Lines(cell?.View);
                        lines.Add(list.StyleId + " row " + i + ":" + (row.Count == 1 ? " " + row[0] : ""));
                        if (row.Count > 1)
                            lines.AddRange(row.Select(l => "    " + l));
                    }
                    if (list.IsRefreshing)
                        lines.Add("(refreshing...)");
                    return lines;
            }
            var children = ((IElementController)element).LogicalChildren.ToList();
            IEnumerable<IEnumerable<Element>> groups;
            if (element is Grid)
                groups = children.GroupBy(Grid.GetRow).OrderBy(g => g.Key).Select(g => g.OrderBy(Grid.GetColumn));
            else if (element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal)
                groups = new[] { children };
            else
                groups = children.Select(c => new[] { c });
            foreach (var group in groups)
            {
                var parts = group.Select(Lines).Where(l => l.Count > 0).ToList();
                if (parts.Count > 1 && parts.All(l => l.Count == 1))
                    lines.Add(string.Join("  ", parts.Select(l => l[0])));
                else
                    lines.AddRange(parts.SelectMany(l => l));
            }
            return lines;
        }

        IEnumerable<string> Texts(Element element) => element is Label label
            ? new[] { label.Text }
            : ((IElementController)element).LogicalChildren.SelectMany(Texts);

        static string Describe(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri.ToString();
                case StreamImageSource stream when stream.GetType() == typeof(StreamImageSource):
                    using (var data = stream.Stream(CancellationToken.None).Result)
                        return data == null ? "missing picture" : "picture of " + data.Length + " bytes";
                default:
                    return source.ToString();
            }
        }

        /// <summary>
        /// Takes one touch: type NAME TEXT, tap WHAT, pick NAME ITEM, row LIST N, pull LIST,
        /// swipe, back, yes, no, show. Returns what went wrong, or null.
        /// </summary>
        public string Touch(string line)
        {
            var words = (line ?? "").Trim().Split(new[] { ' ' }, 3);
            string error = null;
            Run(() => error = Do(words[0], words.Length > 1 ? words[1] : null, words.Length > 1 ? string.Join(" ", words.Skip(1)) : null, words.Length > 2 ? words[2] : ""));
            return error;
        }

        string Do(string verb, string name, string rest, string text)
        {
            Draw();
            switch (verb)
            {
                case "type":
                    var entry = Find<Entry>(name);
                    if (entry == null) return "no entry " + name;
                    entry.Text = text;
                    return null;
                case "tap":
                    var target = Tappable(rest);
                    if (target == null) return "nothing to tap called " + rest;
                    if (target is Button button)
                    {
                        if (button.IsEnabled)
                            ((IButtonController)button).SendClicked();
                    }
                    else
                        foreach (var tap in ((View)target).GestureRecognizers.OfType<TapGestureRecognizer>())
                            tap.SendTapped((View)target);
                    return null;
                case "pick":
                    var picker = Find<Picker>(name);
                    if (picker == null) return "no picker " + name;
                    var items = (picker.ItemsSource?.Cast<object>() ?? picker.Items).Select(i => i.ToString()).ToList();
                    if (!items.Contains(text)) return name + " has no " + text;
                    picker.SelectedIndex = items.IndexOf(text);
                    return null;
                case "row":
                    var list = Find<ListView>(name);
                    var cells = ((ITemplatedItemsView<Cell>)list)?.TemplatedItems;
                    if (list == null || !int.TryParse(text, out int index) || index < 0 || index >= cells.Count) return "no row " + text + " in " + name;
                    ((IListViewController)list).NotifyRowTapped(index, cells[index]);
                    return null;
                case "pull":
                    var pulled = Find<ListView>(name);
                    if (pulled == null || !pulled.IsPullToRefreshEnabled || !pulled.RefreshAllowed) return name + " can't be pulled";
                    pulled.BeginRefresh();
                    return null;
                case "swipe":
                    if (!(shown is CarouselPage carousel)) return "nothing to swipe";
                    carousel.CurrentPage = carousel.Children[(carousel.Children.IndexOf(carousel.CurrentPage) + 1) % carousel.Children.Count];
                    return null;
                case "back":
                    var top = application.NavigationProxy.ModalStack.LastOrDefault();
                    if (top != null ? !top.SendBackButtonPressed() : !application.MainPage.SendBackButtonPressed())
                    {
                        if (top != null)
                            application.MainPage.Navigation.PopModalAsync();
                        else
                            Stop();
                    }
                    return null;
                case "yes":
                case "no":
                    if (alert == null) return "no alert is open";
                    var answered = alert;
                    alert = null;
                    answered.SetResult(verb == "yes" && answered.Accept != null);
                    return null;
                case "show":
                    printed = "";
                    return null;
                default:
                    return "touches: type NAME TEXT, tap WHAT, pick NAME ITEM, row LIST N, pull LIST, swipe, back, yes, no, show";
            }
        }

        IEnumerable<Element> Tree(Element root) => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Tree));

        IEnumerable<Element> OnScreen() => Tree(shown).Concat(NavigationPage.GetTitleView(shown) is View title ? Tree(title) : Enumerable.Empty<Element>())
            .Where(e => !(e is VisualElement v) || v.IsVisible);

        T Find<T>(string name) where T : Element => OnScreen().OfType<T>().FirstOrDefault(e => e.StyleId == name);

        // WHAT is the number the screen shows, an x:Name, or a text the screen shows.
        Element Tappable(string what)
        {
            if (int.TryParse(what, out int number) && number >= 1 && number <= tappables.Count)
                return tappables[number - 1];
            var element = OnScreen().FirstOrDefault(e => e.StyleId == what)
                ?? OnScreen().FirstOrDefault(e => (e as Button)?.Text?.Trim() == what || (e as Label)?.Text?.Trim() == what)
                ?? OnScreen().FirstOrDefault(e => ((e as Button)?.Text ?? (e as Label)?.Text ?? "").Contains(what));
            while (element != null && !tappables.Contains(element))
                element = element.Parent;
            return element;
        }

        sealed class MainContext : SynchronizationContext
        {
            readonly AndroidDevice device;

            public MainContext(AndroidDevice device) => this.device = device;

            public override void Post(SendOrPostCallback d, object state) => device.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == device.mainThread) d(state);
                else device.Run(() => d(state));
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        // Signals animations about sixty times a second on the main thread.
        sealed class FrameTicker : Ticker
        {
            Timer timer;
            int pending;

            protected override void EnableTimer() => timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref pending, 1) == 0)
                    Current.Post(() => { pending = 0; SendSignals(); });
            }, null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        sealed class Services : IPlatformServices
        {
            readonly AndroidDevice device;

            public Services(AndroidDevice device) => this.device = device;

            public bool IsInvokeRequired => Thread.CurrentThread != device.mainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// This is always Light here, whereas on Android the theme follows the system's
            /// dark-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => device.Post(action);

            public Ticker CreateTicker() => new FrameTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>
            /// Any named size other than Micro, Small, Medium and Large, such as Title or Caption,
            /// gets 14 here. Xamarin.Forms on Android gives those sizes their own values.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// This always gives Color.Default, whereas Xamarin.Forms on Android looks the name up
            /// among the platform's colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// The cancellationToken is ignored here, whereas Xamarin.Forms on Android passes it on
            /// to the download.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri);

            /// <summary>
            /// This throws, whereas Xamarin.Forms on Android gives the app an isolated storage file
            /// store.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on this device");

            /// <summary>
            /// This does nothing, whereas Xamarin.Forms on Android opens the URI in another app
            /// through a view intent.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => device.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public void QuitApplication() => device.Stop();

            /// <summary>
            /// Every view measures as zero by zero here, whereas on Android the native view is
            /// measured against the constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }
    }
}
