/*
 * Builds the events list from a store setting that holds comma-separated topic ids.
 * InitializeAsync reads the setting, parses each id and loads that topic's details, keeping its
 * title and id as an EventModel. Events is then replaced in one assignment. Tapping an event opens
 * its topic page with the stored auth token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Services.Common;
using DalvoZo.Core.Services.Topics;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    public sealed class EventsPageViewModel : BaseViewModel
    {
        private readonly ICommonService commonService;
        private readonly ITopicService topicService;

        private ObservableRangeCollection<EventModel> events;

        public EventsPageViewModel(ICommonService commonService, ITopicService topicService)
            : base(shimmerByDefault: true)
        {
            this.commonService = commonService;
            this.topicService = topicService;
        }

        #region Properties

        public ObservableRangeCollection<EventModel> Events
        {
            get => events;
            set
            {
                events = value;
                OnPropertyChanged(nameof(Events));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command takes a topic id; ids of zero or below are ignored.
        /// </summary>
        public IAsyncCommand<int> EventCommand => new AsyncCommand<int>(EventPressedAsync);

        #endregion

        #region Overrides

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            await FetchEventsAsync();
        }

        #endregion

        #region Utility methods

        private static async Task EventPressedAsync(int eventTopicId)
        {
            if (eventTopicId <= 0)
            {
                return;
            }

            // SecureStorage returns null when no token is stored, and that value is passed to
            // TopicPage as read.
            string token = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(eventTopicId, token));
        }

        private async Task FetchEventsAsync()
        {
            IsVisibleShimmer = true;

            try
            {
                List<EventModel> allEvents = new List<EventModel>();
                // Only the event ids setting is requested. A missing key leaves the string empty,
                // which yields an empty list.
                var storeSettings = await commonService.GetSettingsAsync(new List<string> { Defaults.EventTopicIdsSettingName });

                string eventTopicIdsSetting = string.Empty;
                if (storeSettings.TryGetValue(Defaults.EventTopicIdsSettingName, out string value))
                {
                    eventTopicIdsSetting = value;
                }

                if (!string.IsNullOrWhiteSpace(eventTopicIdsSetting))
                {
                    // Example: a setting of "12, x,,7" splits into "12", " x" and "7". After
                    // trimming, 12 and 7 parse and "x" is skipped.
                    string[] eventTopicIds = eventTopicIdsSetting.Split(',', StringSplitOptions.RemoveEmptyEntries);
                    foreach (string localEventTopicId in eventTopicIds)
                    {
                        if (!int.TryParse(localEventTopicId.Trim(), out int eventTopicId))
                        {
                            continue;
                        }

                        DalvoZo.Core.Models.Topics.TopicModel eventTopicModel;
                        // A topic lookup that throws drops only that id, so one bad id does not
                        // empty the whole list.
                        try
                        {
                            eventTopicModel = await topicService.GetTopicDetailsAsync(eventTopicId);
                        }
                        catch
                        {
                            // ignore the ids that are incorrect
                            continue;
                        }

                        // Events keep the order of the ids in the setting, and a repeated id
                        // yields a repeated event.
                        allEvents.Add(new EventModel
                        {
                            Name = eventTopicModel.Title,
                            TopicId = eventTopicModel.Id
                        });
                    }
                }

                // Reached even when no id is valid, so Events becomes an empty collection. If
                // reading the setting itself throws, this line is skipped and Events keeps its
                // previous value.
                Events = new ObservableRangeCollection<EventModel>(allEvents);
            }
            catch
            {
                // ignored
            }
            finally
            {
                IsVisibleShimmer = false;
            }
        }

        #endregion
    }
}
