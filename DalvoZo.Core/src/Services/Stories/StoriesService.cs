/*
 * Fetches the stories feed and the stories display frequency from the API and turns each HTTP
 * outcome into a result. Both methods follow one pattern. An Unauthorized status logs the user out
 * and returns a neutral value. Any other non-OK status throws a CustomException with the generic
 * message. A success returns the payload.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Stories;
using DalvoZo.Core.ApiClient.Services.Stories;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Stories;
using DalvoZo.Core.Services.Account;
using Xamarin.Essentials;

namespace DalvoZo.Core.Services.Stories
{
    public sealed class StoriesService : IStoriesService
    {
        private readonly IAccountService accountService;
        private readonly IStoriesApiService storiesApiService;

        public StoriesService(
            IAccountService accountService,
            IStoriesApiService storiesApiService)
        {
            this.accountService = accountService;
            this.storiesApiService = storiesApiService;
        }

        public async Task<StoriesModel> GetStoriesAsync()
        {
            // The value sent is the screen's long side divided by its short side, so it is the
            // same in portrait and landscape; a 2400 by 1080 display gives 2400 / 1080 ≈ 2.22
            // either way.
            var (status, storiesDto) = await this.storiesApiService.GetAllStoriesAsync(Math.Max(
                DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Width,
                DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Height));

            if(status == HttpStatusCode.Unauthorized)
            {
                await this.accountService.LogoutAsync();

                return new StoriesModel();
            }

            if(status != HttpStatusCode.OK || storiesDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // A null mapping result also falls back to an empty model.
            return App.Mapper.Map<StoriesModelDto, StoriesModel>(storiesDto) ?? new StoriesModel();
        }

        public async Task<double> GetStoriesDisplayFrequencyAsync()
        {
            var (status, frequency) = await this.storiesApiService.GetStoriesDisplayFrequencyAsync();

            if(status == HttpStatusCode.Unauthorized)
            {
                await this.accountService.LogoutAsync();

                // -1 is the value callers get for the logged-out case.
                return -1;
            }

            if(status != HttpStatusCode.OK)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return frequency;
        }
    }
}
