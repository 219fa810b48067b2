// Stand-in for Rg.Plugins.Popup (not served by NuGet): popup pages kept on a stack over the app; the device shows the top one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]
[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]
[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Enums")]

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupAnimation
    {
        Task Appearing(View content, PopupPage page);
        Task Disappearing(View content, PopupPage page);
    }

    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>Slides the content in from PositionIn and out to PositionOut. A headless screen draws no
    /// frames, so each move lands on its end position at once.</summary>
    public class MoveAnimation : IPopupAnimation
    {
        /// <summary>
        /// The durations and easings are stored but never read in this stub, while the library
        /// times and eases the slides with them.
        /// </summary>
        public uint DurationIn { get; set; } = 300;
        public uint DurationOut { get; set; } = 300;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        /// <summary>
        /// Never read in this stub, unlike the library, which also fades the page's background in
        /// and out.
        /// </summary>
        public bool HasBackgroundAnimation { get; set; } = true;
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }

        /// <summary>
        /// PositionIn is never read in this stub, since the content only returns to its rest
        /// offset.
        /// </summary>
        public Task Appearing(View content, PopupPage page)
        {
            if (content != null)
            {
                content.TranslationX = 0;
                content.TranslationY = 0;
            }

            return Task.CompletedTask;
        }

        public Task Disappearing(View content, PopupPage page)
        {
            if (content != null)
            {
                content.TranslationX = PositionOut == MoveAnimationOptions.Left ? -page.Width : PositionOut == MoveAnimationOptions.Right ? page.Width : 0;
                content.TranslationY = PositionOut == MoveAnimationOptions.Top ? -page.Height : PositionOut == MoveAnimationOptions.Bottom ? page.Height : 0;
            }

            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }

        /// <summary>
        /// Both flags are only stored in this stub, while the library uses them to pad the popup
        /// for the system bars and to lift it above the keyboard.
        /// </summary>
        public bool HasSystemPadding { get; set; } = true;

        public bool HasKeyboardOffset { get; set; } = true;

        /// <summary>Back is not consumed by default, so the back button closes the popup.</summary>
        protected override bool OnBackButtonPressed() => false;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        private sealed class PopupStackNavigation : IPopupNavigation
        {
            private readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true) => Device.InvokeOnMainThreadAsync(async () =>
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before pushing it again");

                stack.Add(page);
                page.Parent = Application.Current;
                page.SendAppearing();
                if (animate && page.Animation != null)
                    await page.Animation.Appearing(page.Content, page);
            });

            public Task PopAsync(bool animate = true) =>
                stack.Count == 0 ? throw new IndexOutOfRangeException("No Page in PopupStack") : RemovePageAsync(stack[stack.Count - 1], animate);

            public async Task PopAllAsync(bool animate = true)
            {
                while (stack.Count > 0)
                    await RemovePageAsync(stack[stack.Count - 1], animate);
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true) => Device.InvokeOnMainThreadAsync(async () =>
            {
                if (page == null || !stack.Contains(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");

                if (animate && page.Animation != null)
                    await page.Animation.Disappearing(page.Content, page);
                stack.Remove(page);
                page.SendDisappearing();
                page.Parent = null;
            });
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true) =>
            PopupNavigation.Instance.PopAsync(animate);
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>The Android back key: the top popup handles it, or is popped; with no popup the handler runs.
        /// Returns whether a popup took the key.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count == 0)
            {
                backPressedHandler?.Invoke();
                return false;
            }

            if (!stack[stack.Count - 1].SendBackButtonPressed())
                PopupNavigation.Instance.PopAsync();
            return true;
        }
    }
}
