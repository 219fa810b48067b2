/*
 * Loads one topic by TopicId and exposes it with a Url from which the page can show its content.
 * InitializeAsync runs base initialization and FetchTopicAsync together; the fetch sets IsBusy
 * while loading and InitializeAsync clears it after both finish. TopicId must be set before
 * InitializeAsync. A blank title or any failure pops the page, and failures also show a toast.
 */
namespace DalvoZo.Core.ViewModels.Common
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DalvoZo.Core.ApiClient;
    using DalvoZo.Core.Helpers;
    using DalvoZo.Core.Models.Topics;
    using DalvoZo.Core.Services.Topics;
    using DalvoZo.Core.Views.Common;

    /// <inheritdoc />
    /// <summary>
    /// TopicPage view model.
    /// </summary>
    public sealed class TopicPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Topic service.
        /// </summary>
        private readonly ITopicService topicService;

        #region Public Properties

        /// <summary>
        /// Topic id.
        /// </summary>
        public int TopicId { get; set; }

        /// <summary>
        /// True, if fullscreen. Otherwise, false.
        /// </summary>
        private bool isFullscreen;

        /// <summary>
        /// True, if fullscreen. Otherwise, false.
        /// </summary>
        public bool IsFullscreen
        {
            get => isFullscreen;
            set
            {
                isFullscreen = value;
                OnPropertyChanged(nameof(IsFullscreen));
            }
        }

        /// <summary>
        /// Topic.
        /// </summary>
        private TopicModel topic;

        /// <summary>
        /// Topic.
        /// </summary>
        public TopicModel Topic
        {
            get => topic;
            private set
            {
                topic = value;
                OnPropertyChanged(nameof(Topic));
            }
        }

        /// <summary>
        /// Url.
        /// </summary>
        private string url;

        /// <summary>
        /// Url.
        /// </summary>
        public string Url
        {
            get => url;
            set
            {
                url = value;
                OnPropertyChanged(nameof(Url));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicService">Topic service (injected).</param>
        public TopicPageViewModel(ITopicService topicService) : base(true)
        {
            // Initialize service.
            this.topicService = topicService;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        /// <summary>
        /// InitializeAsync.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await Task.WhenAll(new List<Task> { base.InitializeAsync(), FetchTopicAsync() });
            // Cleared here rather than in FetchTopicAsync, so it stays set until base
            // initialization has also finished.
            IsBusy = false;
        }

        /// <summary>
        /// Fetch topic.
        /// </summary>
        private async Task FetchTopicAsync()
        {
            IsBusy = true;

            try
            {
                Topic = await topicService.GetTopicDetailsAsync(TopicId);
                // A topic without a title counts as missing: the page pops and Url stays unset.
                if (string.IsNullOrWhiteSpace(Topic.Title))
                {
                    await MainPagesContainerPage.PopAsync();
                    return;
                }

                Url = new Uri(new Uri(ApiDefaults.BaseApiUrl), Topic.SeName + "?onlyContent").ToString();
            }
            catch (Exception exception)
            {
                // The page pops before the toast; a CustomException shows its own message as a
                // long alert, any other exception a generic short one.
                await MainPagesContainerPage.PopAsync();

                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
        }

        #endregion
    }
}
