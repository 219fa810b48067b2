/*
 * Plays fetched stories one after another, each with a progress bar that fills over a fixed
 * display time. InitializeAsync loads the stories and calls ShowNextStoryAsync, which starts a
 * repeating timer per story; its ticks grow the current story's ProgressValue and advance by
 * calling ShowNextStoryAsync again once the value reaches ProgressFrameWidth or SkipStory is set.
 * Touch commands share the Pressed, LongPress and SkipStory flags with those ticks: holding pauses
 * filling, and a short release jumps forward or back. After the last story, or with no stories,
 * the page pops itself; StopStories and OpenPressedAsync close the timer.
 */
namespace DalvoZo.Core.ViewModels.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Timers;
    using DalvoZo.Core.Domain;
    using DalvoZo.Core.Helpers;
    using DalvoZo.Core.Models.Stories;
    using DalvoZo.Core.Services.Stories;
    using DalvoZo.Core.Views.Common;
    using DalvoZo.Core.Views.Products;
    using Xamarin.CommunityToolkit.ObjectModel;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Action = DalvoZo.Core.Domain.Action;

    /// <inheritdoc />
    /// <summary>
    /// StoriesPage view model.
    /// </summary>
    public sealed partial class StoriesPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Stories service.
        /// </summary>
        private readonly IStoriesService storiesService;

        #region Private Properties

        /// <summary>
        /// Long press timer.
        /// </summary>
        private Timer LongPressTimer { get; set; }

        /// <summary>
        /// Progress bar animation timer.
        /// </summary>
        private Timer ProgressAnimationTimer { get; set; }

        /// <summary>
        /// True, once the page has gone away.
        /// </summary>
        private bool stopped;

        /// <summary>
        /// True, if pressed.
        /// </summary>
        private bool Pressed { get; set; }

        /// <summary>
        /// True, if long press.
        /// </summary>
        private bool LongPress { get; set; }

        /// <summary>
        /// True, if skip story.
        /// </summary>
        private bool SkipStory { get; set; }

        /// <summary>
        /// Current story index.
        /// </summary>
        private int CurrentStoryIndex { get; set; } = -1;

        /// <summary>
        /// Progress bar unit width.
        /// </summary>
        private double ProgressBarUnitWidth { get; }

        /// <summary>
        /// Progress bar update time.
        /// </summary>
        private double ProgressBarUpdateTime { get; }

        #endregion

        #region Public Properties

        /// <summary>
        /// True, if story has a target. Otherwise, false.
        /// </summary>
        private bool isVisibleOpenButton;

        /// <summary>
        /// True, if story has a target. Otherwise, false.
        /// </summary>
        public bool IsVisibleOpenButton
        {
            get => isVisibleOpenButton;
            set
            {
                isVisibleOpenButton = value;
                OnPropertyChanged(nameof(IsVisibleOpenButton));
            }
        }

        /// <summary>
        /// Backing fields for ButtonColor and TextColor; the constructor seeds them from
        /// application resources and ShowNextStoryAsync replaces them with each story's own colors.
        /// </summary>
        private Color buttonColor, textColor;

        /// <summary>
        /// Button color.
        /// </summary>
        public Color ButtonColor
        {
            get => buttonColor;
            set
            {
                buttonColor = value;
                OnPropertyChanged(nameof(ButtonColor));
            }
        }

        /// <summary>
        /// Text color.
        /// </summary>
        public Color TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }

        /// <summary>
        /// True, if input disabled. Otherwise, false.
        /// </summary>
        private bool inputDisabled;

        /// <summary>
        /// True, if input disabled. Otherwise, false.
        /// </summary>
        public bool InputDisabled
        {
            get => inputDisabled;
            set
            {
                inputDisabled = value;
                OnPropertyChanged(nameof(InputDisabled));
            }
        }

        /// <summary>
        /// Stories.
        /// </summary>
        private ObservableRangeCollection<StoryModel> stories;

        /// <summary>
        /// Stories.
        /// </summary>
        public ObservableRangeCollection<StoryModel> Stories
        {
            get => stories;
            set
            {
                stories = value;
                OnPropertyChanged(nameof(Stories));
            }
        }

        /// <summary>
        /// Current story.
        /// </summary>
        private StoryModel currentStory;

        /// <summary>
        /// Current story.
        /// </summary>
        public StoryModel CurrentStory
        {
            get => currentStory;
            private set
            {
                currentStory = value;
                OnPropertyChanged(nameof(CurrentStory));
            }
        }

        /// <summary>
        /// Progress frame width.
        /// </summary>
        private double progressFrameWidth;

        /// <summary>
        /// Progress frame width.
        /// </summary>
        public double ProgressFrameWidth
        {
            get => progressFrameWidth;
            private set
            {
                progressFrameWidth = value;
                OnPropertyChanged(nameof(ProgressFrameWidth));
            }
        }

        /// <summary>
        /// Story image.
        /// </summary>
        public Image StoryImage { get; set; }

        /// <summary>
        /// Story command.
        /// </summary>
        public IAsyncCommand StoryCommand => new AsyncCommand(StoryPressedAsync);

        /// <summary>
        /// Story released command.
        /// </summary>
        public IAsyncCommand<StoryAction?> StoryReleasedCommand => new AsyncCommand<StoryAction?>(StoryReleasedAsync);

        /// <summary>
        /// Open command.
        /// </summary>
        public IAsyncCommand OpenCommand => new AsyncCommand(OpenPressedAsync);

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storiesService">Stories service (injected).</param>
        public StoriesPageViewModel(IStoriesService storiesService) : base(true)
        {
            // Initialize service.
            this.storiesService = storiesService;

            var actualRefreshRate = Math.Round(Convert.ToDouble(DeviceDisplay.MainDisplayInfo.RefreshRate), 2);
            // Uses the requested frame rate unless it exceeds the display refresh rate, so the bar
            // never ticks faster than the screen redraws; for example a request of 60 on a 30 Hz
            // display gives 30.
            var progressBarFpsRequested = Defaults.ProgressBarFpsRequested <= actualRefreshRate
                ? Defaults.ProgressBarFpsRequested
                : actualRefreshRate;
            // Fraction of the bar added per tick: display time divided by tick length gives the
            // tick count, and this is its reciprocal. For example 5 s at 30 fps gives 150 ticks,
            // so each tick adds 1/150 of ProgressFrameWidth and the bar fills after about 5 s; the
            // interval below is then about 33.3 ms.
            ProgressBarUnitWidth = 1d / (Defaults.StoryDisplayTimeInSeconds / (1d / progressBarFpsRequested));
            ProgressBarUpdateTime = 1000d / progressBarFpsRequested;

            ButtonColor = (Color)Application.Current.Resources["PrimaryColor"];
            TextColor = (Color)Application.Current.Resources["WhiteColor"];
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        /// <summary>
        /// InitializeAsync.
        /// </summary>
        public override async Task InitializeAsync()
        {
            // Base initialization and the fetch run concurrently; the first story is shown only
            // after both finish, because ShowNextStoryAsync reads Stories and ProgressFrameWidth
            // set by FetchStoriesAsync.
            await Task.WhenAll(new List<Task> { base.InitializeAsync(), FetchStoriesAsync() });
            await ShowNextStoryAsync();
        }

        /// <summary>
        /// When the page goes away => stop countdown.
        /// </summary>
        public void StopStories()
        {
            // Setting stopped first makes any later ShowNextStoryAsync call, including one from a
            // tick already in flight, return without showing a story or popping the page; closing
            // the timer then stops further ticks.
            stopped = true;
            ProgressAnimationTimer?.Close();
        }

        #endregion

        #region Private Command Methods

        /// <summary>
        /// When touch => stop countdown.
        /// </summary>
        private Task StoryPressedAsync()
        {
            Pressed = true;
            LongPress = false;
            // If the touch lasts 250 ms this timer marks it as a long press, which
            // StoryReleasedAsync treats as a pause only. Each press creates a new timer, and a
            // release with an action closes it.
            LongPressTimer = new Timer(250)
            {
                Enabled = true
            };
            LongPressTimer.Elapsed += (_, _) => LongPress = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// When release => do action & continue countdown.
        /// </summary>
        /// <param name="storyAction">Story action.</param>
        private Task StoryReleasedAsync(StoryAction? storyAction)
        {
            // A release with no action returns before any flag or the long-press timer is reset.
            if (storyAction == null)
            {
                return Task.CompletedTask;
            }

            // Only a short tap navigates; after a long press the reset below just resumes filling.
            if (!LongPress)
            {
                if (storyAction == StoryAction.Next)
                {
                    if (Stories?.Count > 0 && 0 <= CurrentStoryIndex && CurrentStoryIndex < Stories.Count)
                    {
                        // Filling the bar to full width shows the skipped story as complete;
                        // SkipStory makes the next tick advance without waiting for progress.
                        Stories[CurrentStoryIndex].ProgressValue = ProgressFrameWidth;
                    }

                    SkipStory = true;
                }
                else
                {
                    if (Stories?.Count > 0 && 0 <= CurrentStoryIndex && CurrentStoryIndex < Stories.Count)
                    {
                        // Going back clears the current bar. At index 0 nothing else happens, so
                        // the first story replays from the start.
                        Stories[CurrentStoryIndex].ProgressValue = 0;
                    }

                    // Skip first story because is already displayed.
                    if (CurrentStoryIndex > 0)
                    {
                        SkipStory = true;
                        // ShowNextStoryAsync increments before showing, so subtracting two lands
                        // one story back: from index 3 this gives 1, and the next tick shows index
                        // 2.
                        CurrentStoryIndex -= 2;
                    }
                }
            }

            // Resetting these lets the next tick add progress again and stops the long-press
            // timer.
            Pressed = false;
            LongPress = false;
            LongPressTimer?.Close();

            return Task.CompletedTask;
        }

        /// <summary>
        /// When open pressed => navigate to target.
        /// </summary>
        private async Task OpenPressedAsync()
        {
            if (Stories == null || Stories.Count <= 0 || CurrentStoryIndex < 0 || CurrentStoryIndex >= Stories.Count)
            {
                return;
            }

            var story = Stories[CurrentStoryIndex];

            switch (story?.Action)
            {
                case Action.GoToEntity:
                    // An entity id of 0 has no target, in line with the EntityId > 0 check that
                    // sets IsVisibleOpenButton.
                    if (story.EntityId == 0)
                    {
                        return;
                    }

                    switch (story.EntityType)
                    {
                        case EntityType.None:
                            break;
                        case EntityType.Category:
                            // Each target closes the progress timer before popping this page, so
                            // no tick advances or pops again during navigation; the target page is
                            // then pushed in its place.
                            ProgressAnimationTimer?.Close();
                            await MainPagesContainerPage.PopAsync();
                            await MainPagesContainerPage.PushAsync(
                                new ProductsPage(story.EntityId, 0, null, story.EntityName, false));
                            break;
                        case EntityType.Manufacturer:
                            ProgressAnimationTimer?.Close();
                            await MainPagesContainerPage.PopAsync();
                            await MainPagesContainerPage.PushAsync(
                                new ProductsPage(0, story.EntityId, null, story.EntityName, false));
                            break;
                        case EntityType.Product:
                            ProgressAnimationTimer?.Close();
                            await MainPagesContainerPage.PopAsync();
                            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(story.EntityId));
                            break;
                        case EntityType.Topic:
                            // Topic pages receive the authentication token read from secure
                            // storage.
                            var authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                            ProgressAnimationTimer?.Close();
                            await MainPagesContainerPage.PopAsync();
                            await MainPagesContainerPage.PushAsync(new TopicPage(story.EntityId, authenticationToken));
                            break;
                        default:
                            // An EntityType value not listed above throws.
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                case Action.GoToPage:
                    var assembly = Assembly.GetExecutingAssembly();
                    // Keeps only top-level types of this assembly whose full name starts with the
                    // views namespace but which are not directly inside it: with namespace N, a
                    // type N.Common.X qualifies and N.X does not. The first of them, in GetTypes
                    // order, whose name contains TargetUrl ignoring case is used.
                    var pageType = assembly.GetTypes()
                        .Where(type => (type.MemberType & MemberTypes.TypeInfo) != 0
                                       && type.FullName != null && type.FullName.StartsWith(Defaults.ViewsNamespace)
                                       && type.FullName != Defaults.ViewsNamespace + "." + type.Name)
                        .FirstOrDefault(type => type.Name.Contains(story.TargetUrl,
                            StringComparison.InvariantCultureIgnoreCase));

                    if (pageType == null)
                    {
                        return;
                    }

                    // A parameterless constructor is preferred; the page is wrapped in a
                    // NavigationPage with its bar hidden and replaces this page.
                    var parameterLessConstructorInfo = pageType.GetConstructor(Type.EmptyTypes);
                    if (parameterLessConstructorInfo != null)
                    {
                        var parameterLessPageInstance = Activator.CreateInstance(pageType) as Page;
                        var page = new NavigationPage(parameterLessPageInstance);
                        NavigationPage.SetHasNavigationBar(page, false);
                        ProgressAnimationTimer?.Close();
                        await MainPagesContainerPage.PopAsync();
                        await MainPagesContainerPage.PushAsync(page);
                        break;
                    }

                    // Otherwise only a single string constructor whose parameter is named
                    // authenticationToken is used, fed with the token from secure storage; any
                    // other constructor shape leaves the press without effect.
                    var oneParameterConstructorInfo = pageType.GetConstructor(new[] { typeof(string) });
                    if (oneParameterConstructorInfo != null &&
                        oneParameterConstructorInfo.GetParameters()[0].Name == "authenticationToken")
                    {
                        var authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                        var oneParameterPageInstance =
                            Activator.CreateInstance(pageType, authenticationToken) as Page;
                        var page = new NavigationPage(oneParameterPageInstance);
                        NavigationPage.SetHasNavigationBar(page, false);
                        ProgressAnimationTimer?.Close();
                        await MainPagesContainerPage.PopAsync();
                        await MainPagesContainerPage.PushAsync(page);
                    }

                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fetch stories.
        /// </summary>
        private async Task FetchStoriesAsync()
        {
            try
            {
                // Any failure of the service call lands in the catch and leaves an empty
                // collection, which makes ShowNextStoryAsync pop the page at once.
                var stories = await storiesService.GetStoriesAsync();
                // A response without a story list also yields an empty collection.
                if (stories.Stories == null)
                {
                    Stories = new ObservableRangeCollection<StoryModel>();
                    return;
                }

                Stories = new ObservableRangeCollection<StoryModel>(stories.Stories);

                if (Stories.Count > 0)
                {
                    // Splits the screen width among the bars after subtracting 12 and 2 per gap
                    // between bars; for example a width of 360 with 4 stories gives (360 - 12 - 6)
                    // / 4 = 85.5. With no stories the width stays 0.
                    ProgressFrameWidth = (Device.Info.ScaledScreenSize.Width - 12 - 2 * (Stories.Count - 1)) /
                                         Stories.Count;
                }
            }
            catch
            {
                Stories = new ObservableRangeCollection<StoryModel>();
            }
        }

        /// <summary>
        /// Show next story.
        /// </summary>
        private async Task ShowNextStoryAsync()
        {
            // A page that went away, even before its stories loaded, shows and pops nothing.
            if (stopped) return;

            // Starting from -1, the first call shows index 0; going back relies on this increment
            // by lowering the index by two.
            CurrentStoryIndex++;

            // Past the last story, input is disabled and the page is popped on the main thread,
            // since this can run from a timer thread. With no stories the first call already lands
            // here.
            if (CurrentStoryIndex >= Stories.Count)
            {
                InputDisabled = true;
                await MainThread.InvokeOnMainThreadAsync(() => MainPagesContainerPage.PopAsync());
            }
            else if (Stories?.Count > 0 && 0 <= CurrentStoryIndex && CurrentStoryIndex < Stories.Count)
            {
                CurrentStory = Stories[CurrentStoryIndex];
                Stories[CurrentStoryIndex].ProgressValue = 0;

                // && binds tighter than ||: the button shows for GoToEntity with a positive id or
                // GoToPage with a non-blank TargetUrl, the cases OpenPressedAsync can act on.
                IsVisibleOpenButton =
                    Stories[CurrentStoryIndex].Action == Action.GoToEntity &&
                    Stories[CurrentStoryIndex].EntityId > 0 ||
                    Stories[CurrentStoryIndex].Action == Action.GoToPage &&
                    !string.IsNullOrWhiteSpace(Stories[CurrentStoryIndex].TargetUrl);

                ButtonColor = Stories[CurrentStoryIndex].ButtonColor;
                TextColor = Stories[CurrentStoryIndex].TextColor;

                ProgressAnimationTimer = new Timer(ProgressBarUpdateTime)
                {
                    AutoReset = true,
                    Enabled = true
                };
                // Local to this story's handler: Interlocked.Exchange lets only the first
                // qualifying tick advance, because System.Timers ticks run on pool threads and can
                // overlap while ShowNextStoryAsync is awaited.
                var storyAdvanced = 0;
                ProgressAnimationTimer.Elapsed += async (_, _) =>
                {
                    // Advances when a skip was requested or the bar has reached full width.
                    if ((SkipStory || Stories?.Count > 0 &&
                        0 <= CurrentStoryIndex && CurrentStoryIndex < Stories.Count &&
                        Stories[CurrentStoryIndex].ProgressValue >= ProgressFrameWidth) &&
                        System.Threading.Interlocked.Exchange(ref storyAdvanced, 1) == 0)
                    {
                        ProgressAnimationTimer?.Close();

                        SkipStory = false;
                        await ShowNextStoryAsync();
                    }

                    // While pressed, ticks still check for advancing but add no progress.
                    if (!Pressed)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Progress grows only once StoryImage has finished loading, so the
                            // display time counts from when the image is shown; the check and
                            // update are marshalled to the main thread.
                            if (!StoryImage.IsLoading && Stories?.Count > 0 &&
                                0 <= CurrentStoryIndex && CurrentStoryIndex < Stories.Count)
                            {
                                // Each tick adds ProgressBarUnitWidth of the frame width; with
                                // 1/150 and 85.5 that is 0.57 per tick.
                                Stories[CurrentStoryIndex].ProgressValue += ProgressBarUnitWidth * ProgressFrameWidth;
                            }
                        });
                    }
                };
            }
        }

        #endregion
    }
}
