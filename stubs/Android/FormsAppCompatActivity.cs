// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity and platform: the app's lifecycle, the shown pages (appearing, layout, scrolling) and alerts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Internals;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application? application;
        private bool started;

        /// <summary>The app's MainPage becomes the screen; an app link in the Intent's data reaches the app.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Xamarin.Forms.Application.Current = application;
            ShownPages.Attach(application);
            CheckForAppLink(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application is null)
                return;
            ShownPages.Attach(application);
            if (started)
                application.SendResume();
            else
                application.SendStart();
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            CheckForAppLink(intent);
        }

        /// <summary>The destroyed activity's views leave the window: its shown pages get Disappearing.</summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ShownPages.Detach(application);
        }

        /// <summary>The top modal page (else MainPage) handles back first; if it does not, the activity finishes.</summary>
        [Obsolete]
        public override void OnBackPressed()
        {
            var page = application?.NavigationProxy.ModalStack.LastOrDefault() ?? application?.MainPage;
            if (page?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        private void CheckForAppLink(Intent? intent)
        {
            // Here any Intent whose data is an absolute URI counts as an app link, whatever its
            // action; Xamarin.Forms on Android passes the link on only when the Intent's action is
            // VIEW.
            if (application is not null && intent?.Data is { } data && Uri.TryCreate(data.ToString(), UriKind.Absolute, out var uri))
                application.SendOnAppLinkRequestReceived(uri);
        }
    }

    /// <summary>What the renderers do on a phone: every element of the app gets IsPlatformEnabled and its registered renderer, the shown pages
    /// (top modal or MainPage, down through flyout, tabs and navigation) get Appearing/Disappearing, the top page is laid
    /// out at the screen's size and ScrollView.ScrollToAsync completes.</summary>
    internal static class ShownPages
    {
        private static Application? application;
        private static List<Page> shown = new();

        internal static void Attach(Application app)
        {
            if (application == app)
                return;
            Looper.MessageDone -= Update;
            Looper.MessageDone += Update;
            if (application is not null)
                application.DescendantAdded -= OnDescendantAdded;
            (application, shown) = (app, new List<Page>());
            app.DescendantAdded += OnDescendantAdded;
            Enable(app);
        }

        internal static void Detach(Application? app)
        {
            if (app is null || application != app)
                return;
            app.DescendantAdded -= OnDescendantAdded;
            var before = shown;
            (application, shown) = (null, new List<Page>());
            foreach (var page in Enumerable.Reverse(before))
                page.SendDisappearing();
        }

        private static void OnDescendantAdded(object? sender, ElementEventArgs e) => Enable(e.Element);

        private static void Enable(Element element)
        {
            if (element is VisualElement { IsPlatformEnabled: false } visual)
                visual.IsPlatformEnabled = true;
            if (element is VisualElement shown)
                VisualElementExtensions.CreateRenderer(shown, (Context?)PhoneOS.CurrentActivity ?? global::Android.App.Application.Context);
            if (element is ScrollView scrollView)
            {
                scrollView.ScrollToRequested -= OnScrollToRequested;
                scrollView.ScrollToRequested += OnScrollToRequested;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        private static void OnScrollToRequested(object? sender, ScrollToRequestedEventArgs e)
        {
            var scrollView = (ScrollView)sender!;
            IScrollViewController controller = scrollView;
            var point = e.Mode == ScrollToMode.Position
                ? new Point(e.ScrollX, e.ScrollY)
                : controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position);
            double maxX = Math.Max(0, scrollView.ContentSize.Width - scrollView.Width), maxY = Math.Max(0, scrollView.ContentSize.Height - scrollView.Height);
            // ShouldAnimate is ignored in this stub: the position jumps to the clamped point in
            // one posted message, while Android scrolls smoothly when the request asks for
            // animation.
            Looper.MainLooper.Post(() =>
            {
                controller.SetScrolledPosition(Math.Clamp(point.X, 0, maxX), Math.Clamp(point.Y, 0, maxY));
                controller.SendScrollFinished();
            });
        }

        private static void Update()
        {
            if (application is null)
                return;
            var pages = new List<Page>();
            for (var page = application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage; page is not null;)
            {
                pages.Add(page);
                if (page is FlyoutPage flyoutPage)
                {
                    if (flyoutPage.Flyout is not null)
                        pages.Add(flyoutPage.Flyout);
                    page = flyoutPage.Detail;
                }
                else
                    page = (page as IPageContainer<Page>)?.CurrentPage
                        ?? ((IElementController)page).LogicalChildren.OfType<Page>().FirstOrDefault(); // a page a page renderer hosts
            }

            if (!pages.SequenceEqual(shown))
            {
                var before = shown;
                shown = pages;
                foreach (var page in Enumerable.Reverse(before).Where(p => !pages.Contains(p)))
                    page.SendDisappearing();
                foreach (var page in pages.Where(p => !before.Contains(p)))
                {
                    Enable(page);
                    page.SendAppearing();
                }
            }

            var screen = Device.Info.ScaledScreenSize;
            if (pages.Count > 0 && pages[0].Bounds.Size != screen)
                pages[0].Layout(new Rectangle(Point.Zero, screen));
        }
    }

    /// <summary>DisplayAlert, DisplayActionSheet and DisplayPromptAsync as one printed line each; the device answers the open one.</summary>
    public static class PopupManager
    {
        private static readonly object subscriber = new();
        public static AlertArguments? PendingAlert { get; private set; }

        public static ActionSheetArguments? PendingActionSheet { get; private set; }

        public static PromptArguments? PendingPrompt { get; private set; }

        internal static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (_, args) =>
            {
                PendingAlert = args;
                Show(args.Title, args.Message, args.Accept, args.Cancel);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (_, args) =>
            {
                PendingActionSheet = args;
                Show(args.Title, null, new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Append(args.Cancel).ToArray());
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (_, args) =>
            {
                PendingPrompt = args;
                Show(args.Title, args.Message, args.Accept, args.Cancel);
            });
        }

        /// <summary>
        /// Android shows a dialog; this stub only prints one line with the title, the message and
        /// the button texts that are not empty, and the popup stays pending until Answer is called.
        /// </summary>
        private static void Show(string? title, string? message, params string?[] buttons) =>
            PhoneOS.Print($"[alert] {title} | {message} | {string.Join(", ", buttons.Where(b => !string.IsNullOrEmpty(b)))}");

        /// <summary>Answers the open alert, on the UI thread: "yes" (or its accept text) / "no" (or its cancel text) for an alert;
        /// a button's text (or "no" for cancel) for an action sheet; the text (or "no" for cancel, "yes" to keep it) for a prompt.
        /// False when nothing is open.</summary>
        public static bool Answer(string answer)
        {
            bool yes = answer.Equals("yes", StringComparison.OrdinalIgnoreCase);
            bool no = answer.Equals("no", StringComparison.OrdinalIgnoreCase);
            if (PendingAlert is { } alert)
            {
                PendingAlert = null;
                Run(() => alert.SetResult(yes || answer == alert.Accept));
            }
            else if (PendingActionSheet is { } sheet)
            {
                PendingActionSheet = null;
                string? button = no ? sheet.Cancel : sheet.Buttons.Append(sheet.Destruction).FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase)) ?? sheet.Cancel;
                Run(() => sheet.SetResult(button));
            }
            else if (PendingPrompt is { } prompt)
            {
                PendingPrompt = null;
                Run(() => prompt.SetResult(no ? null : yes ? prompt.InitialValue : answer));
            }
            else
                return false;

            return true;
        }

        private static void Run(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }
    }
}
