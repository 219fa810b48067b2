// Stand-in for the phone: launches the app as Android does, shows its screen as text and carries out typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Android.Runtime;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Platform.Android;

namespace DalvoZo.Device
{
    /// <summary>The phone. One per process: it takes over Console.Out to see the lines the platform prints.
    /// Every method may be called from any thread; the app's objects are touched on its UI thread only.</summary>
    public sealed class Phone
    {
        private static readonly TextWriter Console0 = Console.Out;
        private readonly Screen screen = new Screen();
        private readonly TextWriter output;
        private readonly List<string> lines = new List<string>();
        private readonly HttpWatch http = new HttpWatch();
        private StringBuilder capture;
        private Assembly app;

        /// <param name="output">Where every line goes as it is printed (default: the console).</param>
        public Phone(TextWriter output = null)
        {
            this.output = output ?? Console0;
            Console.SetOut(new LineWriter(Print));
            // The phone's locale (DALVOZO_LOCALE, default ro-RO): as on Android, the app's process runs in it.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture =
                new CultureInfo(Environment.GetEnvironmentVariable("DALVOZO_LOCALE") is { Length: > 0 } locale ? locale : "ro-RO");
        }

        /// <summary>Every line printed so far: the platform's ([toast], [alert], …), the device's and the screens.</summary>
        public IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToList(); }
        }

        /// <summary>How long the app must stay quiet to count as idle, and the longest wait for it.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>The numbered elements of the last screen.</summary>
        public IReadOnlyList<Target> Targets => screen.Targets;

        /// <summary>Starts the app as the launcher does (its [Activity(MainLauncher = true)] activity) and returns what was
        /// printed up to the first idle screen. app: the Android app's assembly (default: DalvoZo.Droid).</summary>
        public string Launch(Assembly app = null) => Capture(() =>
        {
            this.app = app ?? this.app ?? LoadApp();
            PhoneOS.Launch(this.app);
            Settle();
            Print(Screen());
        });

        /// <summary>The current screen (also renumbers the input elements).</summary>
        public string Screen()
        {
            try
            {
                if (!PhoneOS.HasEnded)
                    return OnUi(() => Top() is Element top ? screen.Read(top) : "== no app on the screen ==").TrimEnd();
            }
            catch (Exception) when (PhoneOS.HasEnded)
            {
            }

            return $"== the app has {PhoneOS.EndReason}: home screen ==";
        }

        /// <summary>The number of the first input element whose screen line contains text, or 0.</summary>
        public int Find(string text) => screen.Targets.FindIndex(t => t.Line.Contains(text, StringComparison.OrdinalIgnoreCase)) + 1;

        /// <summary>Carries out one command line and returns what was printed: the platform's lines and the new screen.</summary>
        public string Run(string command) => Capture(() =>
        {
            string[] words = (command ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0] == "quit")
                return;
            try
            {
                Do(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
            }
            catch (Exception e) when (!(e is AggregateException a && !(a.InnerException is Refused)))
            {
                Print($"[device] {(e is AggregateException r ? r.InnerException : e).Message}");
                return;
            }
            catch (AggregateException)
            {
                // The app's own exception on its UI thread: it crashed, and the platform printed [crash].
            }

            Settle();
            Print(Screen());
        });

        private void Do(string verb, string[] args)
        {
            string rest = args.Length > 1 ? args[1] : "";
            Action action = verb switch
            {
                "show" => () => { },
                "wait" => () => Thread.Sleep(TimeSpan.FromSeconds(double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture))),
                "offline" => () => Connectivity.SetNetworkAccess(NetworkAccess.None),
                "online" => () => Connectivity.SetNetworkAccess(NetworkAccess.Internet),
                "tap" => () => OnUi(() => Tap(Get(args))),
                "hold" => () => Hold(Get(args), args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 1),
                "type" => () => OnUi(() => Type(Get(args), rest, true)),
                "write" => () => OnUi(() => Type(Get(args), rest, false)),
                "pick" => () => OnUi(() => Pick(Get(args), rest)),
                "toggle" => () => OnUi(() => Toggle(Get(args).Element)),
                "scroll" => () => OnUi(() => Scroll(Get(args).Element)),
                "navigate" => () => OnUi(() => Navigate(Get(args).Element as WebView ?? throw new Refused("not a web view"), rest)),
                "back" => () => OnUi(Back),
                "answer" => () =>
                {
                    if (!PopupManager.Answer(string.Join(" ", args)))
                        throw new Refused("no alert is open");
                },
                "link" => () => PhoneOS.OpenLink(app, args[0]),
                "push" => () => PhoneOS.Push(app, Pairs(string.Join(" ", args))),
                "notification" => () => Notification(args),
                "launch" => () => PhoneOS.Launch(app),
                _ => throw new Refused($"unknown command: {verb}")
            };
            action();
        }

        /// <summary>The back button: an open alert is cancelled, then the top popup takes it (a toolkit popup closes if light
        /// dismiss is on; an Rg popup handles it or is popped), else the foreground activity's OnBackPressed.</summary>
        private static void Back()
        {
            if (PopupManager.Answer("no"))
                return;
            if (Popup.OpenPopups.Count > 0)
            {
                var popup = Popup.OpenPopups[Popup.OpenPopups.Count - 1];
                if (popup.IsLightDismissEnabled)
                    popup.Dismiss(null);
                return;
            }

            Rg.Plugins.Popup.Popup.SendBackPressed(PhoneOS.Back);
        }

        /// <summary>Taps a shown notification (the K-th, default the latest): its intent starts, and it goes away.</summary>
        private static void Notification(string[] args)
        {
            Android.App.Notification notification;
            lock (PhoneOS.Notifications)
            {
                int k = args.Length > 0 ? int.Parse(args[0]) : PhoneOS.Notifications.Count;
                if (k < 1 || k > PhoneOS.Notifications.Count)
                    throw new Refused("no such notification");
                notification = PhoneOS.Notifications[k - 1];
                PhoneOS.Notifications.RemoveAt(k - 1);
            }

            notification.ContentIntent?.Send();
        }

        /// <summary>key=value pairs; a word without '=' goes on with the value before it ("title=Big sale").</summary>
        private static Dictionary<string, string> Pairs(string text)
        {
            var pairs = new Dictionary<string, string>();
            string key = null;
            foreach (string word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = word.IndexOf('=');
                if (eq > 0)
                    pairs[key = word.Substring(0, eq)] = word.Substring(eq + 1);
                else if (key != null)
                    pairs[key] += " " + word;
            }

            return pairs;
        }

        private Target Get(string[] args)
        {
            if (args.Length == 0 || !int.TryParse(args[0], out int n) || n < 1 || n > screen.Targets.Count)
                throw new Refused($"no element {(args.Length == 0 ? "" : args[0])} on the screen");
            return screen.Targets[n - 1];
        }

        private static void Tap(Target target)
        {
            var element = target.Element;
            switch (element)
            {
                case Button button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendPressed();
                    imageButton.SendReleased();
                    imageButton.SendClicked();
                    break;
                case Switch _:
                case CheckBox _:
                case RadioButton _:
                    Toggle(element);
                    break;
                case SelectableItemsView list when target.Item != null:
                    if (list.SelectionMode == SelectionMode.Multiple)
                    {
                        if (!list.SelectedItems.Remove(target.Item))
                            list.SelectedItems.Add(target.Item);
                    }
                    else
                        list.SelectedItem = target.Item;
                    break;
                case ListView list when target.Item is Cell cell:
                    list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
                    break;
                case Pin pin:
                    pin.SendMarkerClick();
                    break;
            }

            var command = TouchEffect.GetCommand(element);
            object parameter = TouchEffect.GetCommandParameter(element);
            if (command?.CanExecute(parameter) == true)
                command.Execute(parameter);
            var gestures = (element as View)?.GestureRecognizers ?? (element as GestureElement)?.GestureRecognizers;
            foreach (var tap in gestures?.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>())
                tap.SendTapped((View)(target.Owner ?? element));
        }

        /// <summary>A long press on a button: pressed, held for the given seconds, then let go (released, and clicked as Android
        /// does when nothing takes the long click).</summary>
        private static void Hold(Target target, double seconds)
        {
            var button = target.Element as IButtonController ?? throw new Refused("not a button");
            OnUi(button.SendPressed);
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            OnUi(() =>
            {
                button.SendReleased();
                button.SendClicked();
            });
        }

        private static readonly BindablePropertyKey FocusedKey = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        /// <summary>A range slider takes "low-high". A field: focuses it and types the text; enter: then presses the keyboard's action key (focus leaves; Completed; a search bar searches).</summary>
        private static void Type(Target target, string text, bool enter)
        {
            if (target.Element is RangeSlider slider)
            {
                // "low-high": both thumbs dragged there, then let go.
                double[] range = text.Split('-').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                slider.LowerValue = Math.Max(slider.MinimumValue, range[0]);
                slider.UpperValue = Math.Min(slider.MaximumValue, range[1]);
                slider.DragCompletedCommand?.Execute(null);
                return;
            }

            var input = target.Element as InputView ?? throw new Refused("not a text field");
            input.SetValueFromRenderer(FocusedKey, true);
            input.Text = text;
            if (!enter)
                return;
            input.SetValueFromRenderer(FocusedKey, false);
            (input as Entry)?.SendCompleted();
            (input as Editor)?.SendCompleted();
            (input as SearchBar)?.OnSearchButtonPressed();
        }

        private static void Pick(Target target, string value)
        {
            var picker = target.Element as Picker ?? throw new Refused("not a picker");
            var spinner = DalvoZo.Device.Screen.Native<Android.Widget.Spinner>(picker); // a renderer's native drop-down shows and picks its own items
            var items = spinner != null ? DalvoZo.Device.Screen.SpinnerItems(spinner) : picker.Items.ToList();
            int index = items.FindIndex(i => i == value);
            if (index < 0)
                index = items.FindIndex(i => string.Equals(i?.Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new Refused($"no option \"{value}\"; options: {string.Join(", ", items)}");
            if (spinner != null)
                spinner.SetSelection(index);
            else
                picker.SelectedIndex = index;
        }

        private static void Toggle(Element element)
        {
            switch (element)
            {
                case Switch s:
                    s.IsToggled = !s.IsToggled;
                    break;
                case CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    break;
                case RadioButton r:
                    r.IsChecked = true;
                    break;
                default:
                    throw new Refused("not a switch, check box or radio button");
            }
        }

        /// <summary>Scrolls to the end: the list's Scrolled and RemainingItemsThreshold, a ListView's last cell appearing.</summary>
        private static void Scroll(Element element)
        {
            switch (element)
            {
                case ItemsView items:
                    int count = items.ItemsSource?.Cast<object>().Count() ?? 0;
                    items.SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = 1000, VerticalOffset = 1000 * count, FirstVisibleItemIndex = Math.Max(0, count - 1), LastVisibleItemIndex = count - 1, CenterItemIndex = count - 1 });
                    if (items.RemainingItemsThreshold >= 0)
                        items.SendRemainingItemsThresholdReached();
                    break;
                case ListView list:
                    var cells = list.TemplatedItems;
                    if (cells.Count > 0)
                        list.SendCellAppearing(cells[cells.Count - 1]);
                    list.SendScrolled(new ScrolledEventArgs(0, 1000 * cells.Count));
                    break;
                case ScrollView scroll:
                    scroll.SetScrolledPosition(0, Math.Max(0, scroll.ContentSize.Height - scroll.Height));
                    break;
                default:
                    throw new Refused("not a list");
            }
        }

        /// <summary>The web view follows a link: a renderer's own WebViewClient takes it; else Navigating, then (unless cancelled)
        /// the new source and Navigated, as Forms' Android WebViewClient does.</summary>
        private static void Navigate(WebView web, string url)
        {
            if (DalvoZo.Device.Screen.Native<Android.Webkit.WebView>(web) is { WebViewClient: not null } native)
            {
                native.FollowLink(url);
                return;
            }

            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            web.SendNavigating(args);
            if (args.Cancel)
                return;
            web.SetValueFromRenderer(WebView.SourceProperty, new UrlWebViewSource { Url = url });
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
        }

        /// <summary>The topmost of: the popups, the modal stack, the main page.</summary>
        private static Element Top()
        {
            if (Popup.OpenPopups.Count > 0)
                return Popup.OpenPopups[Popup.OpenPopups.Count - 1];
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return popups[popups.Count - 1];
            var main = Application.Current?.MainPage;
            if (main == null)
                return null;
            var modal = main.Navigation.ModalStack;
            return DalvoZo.Device.Screen.Shown(modal.Count > 0 ? modal[modal.Count - 1] : main);
        }

        /// <summary>Waits until the app is idle: no request in flight, the UI thread free and the screen and output unchanged for Quiet.</summary>
        private void Settle()
        {
            var end = DateTime.UtcNow + Timeout;
            var quietSince = DateTime.UtcNow;
            string last = null;
            int printed = -1;
            while (DateTime.UtcNow < end && !(PhoneOS.HasEnded && PhoneOS.EndReason != "closed"))
            {
                Thread.Sleep(25);
                bool busy = http.Active > 0;
                string now = busy ? null : Screen();
                int count;
                lock (lines)
                    count = lines.Count;
                if (busy || now != last || count != printed)
                    (last, printed, quietSince) = (now, count, DateTime.UtcNow);
                else if (DateTime.UtcNow - quietSince >= Quiet)
                    return;
            }
        }

        /// <summary>Runs func on the app's UI thread and waits for it (before Forms.Init nothing of the app exists yet: here).</summary>
        private static T OnUi<T>(Func<T> func)
        {
            if (PhoneOS.HasEnded && PhoneOS.EndReason != "closed")
                throw new Refused($"the app has {PhoneOS.EndReason}");
            if (!Forms.IsInitialized || !Xamarin.Forms.Device.IsInvokeRequired)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                    if (!(e is Refused))
                        throw; // the app's own exception on its UI thread: it crashes, as on a phone
                }
            });
            if (!done.Task.Wait(TimeSpan.FromSeconds(30)))
                throw new Refused("the UI thread is not answering");
            return done.Task.Result;
        }

        private static void OnUi(Action action) => OnUi(() =>
        {
            action();
            return true;
        });

        private static Assembly LoadApp()
        {
            try
            {
                return Assembly.Load("DalvoZo.Droid");
            }
            catch (FileNotFoundException)
            {
                return Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DalvoZo.Droid.dll"));
            }
        }

        private string Capture(Action action)
        {
            var mine = new StringBuilder();
            lock (lines)
                capture = mine;
            try
            {
                action();
            }
            finally
            {
                lock (lines)
                    capture = null;
            }

            return mine.ToString().TrimEnd();
        }

        private void Print(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                lock (lines)
                {
                    lines.Add(line);
                    capture?.AppendLine(line);
                    output.WriteLine(line);
                }
            }
        }

        /// <summary>Console.Out of the app: whole lines go to Print.</summary>
        private sealed class LineWriter : TextWriter
        {
            private readonly Action<string> print;
            private readonly StringBuilder pending = new StringBuilder();

            public LineWriter(Action<string> print) => this.print = print;

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                string line = null;
                lock (pending)
                {
                    if (value == '\n')
                    {
                        line = pending.ToString().TrimEnd('\r');
                        pending.Clear();
                    }
                    else
                        pending.Append(value);
                }

                if (line != null)
                    print(line);
            }
        }

        /// <summary>A command the device cannot carry out (no such element, not a picker, …).</summary>
        private sealed class Refused : Exception
        {
            public Refused(string message)
                : base(message)
            {
            }
        }

        /// <summary>Counts the HTTP requests in flight (the runtime's System.Net.Http events).</summary>
        private sealed class HttpWatch : EventListener
        {
            private int active;

            public int Active => Volatile.Read(ref active);

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref active);
                else if (e.EventName == "RequestStop" && Interlocked.Decrement(ref active) < 0)
                    Interlocked.Exchange(ref active, 0);
            }
        }
    }
}
