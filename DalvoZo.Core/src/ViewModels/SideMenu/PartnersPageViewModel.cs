/*
 * Loads the data for a partners screen. InitializeAsync starts the base initialization, the
 * partner landing fetch and the HTML widget fetch together, and waits for all three. Each fetch
 * fills one bound property, LandingModel or HtmlWidgetText, and that property raises a change
 * notification so the view updates when its result arrives. Tapping a partner runs PartnerCommand,
 * which pushes a details page for that partner's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Partners;
using DalvoZo.Core.ApiClient.Services.SevenSpikes;
using DalvoZo.Core.Models.Partner;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.SideMenu;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.SideMenu
{
	public sealed class PartnersPageViewModel : BaseViewModel
	{
		private readonly IPartnerApiService partnerApiService;
		private readonly ISevenSpikesApiService sevenSpikesApiService;

		private PartnerLandingModel landingModel;
		private string htmlWidgetText;

		private double partnerImageHeight;

		public PartnersPageViewModel(
			IPartnerApiService partnerApiService,
			ISevenSpikesApiService sevenSpikesApiService)
			: base(true)
		{
			this.partnerApiService = partnerApiService;
			this.sevenSpikesApiService = sevenSpikesApiService;

			// The image height follows the scaled screen width minus 64, so a screen 360 wide
			// gives 296; it is set once, at construction.
			PartnerImageHeight = Device.Info.ScaledScreenSize.Width - 64.0;
		}

		public double PartnerImageHeight
		{
			get => partnerImageHeight;
			private set
			{
				partnerImageHeight = value;

				OnPropertyChanged(nameof(PartnerImageHeight));
			}
		}

		public PartnerLandingModel LandingModel
		{
			get => landingModel;
			private set
			{
				landingModel = value;

				OnPropertyChanged(nameof(LandingModel));
			}
		}

		public string HtmlWidgetText
		{
			get => htmlWidgetText;
			set
			{
				htmlWidgetText = value;

				OnPropertyChanged(nameof(HtmlWidgetText));
			}
		}

		/// <summary>
		/// Each read of this property creates a new AsyncCommand.
		/// </summary>
		public IAsyncCommand<PartnerModel> PartnerCommand => new AsyncCommand<PartnerModel>(PartnerPressedAsync);

		public override async Task InitializeAsync()
		{
			await Task.WhenAll(new List<Task>()
			{
				base.InitializeAsync(),
				FetchPartnersAsync(),
				FetchWidgetZoneAsync(),
			});
		}

		private static async Task PartnerPressedAsync(PartnerModel partner)
		{
			// A null partner is ignored, so no page is pushed.
			if (partner is null)
			{
				return;
			}

			await MainPagesContainerPage.PushAsync(new PartnerDetailsPage(partner.Id), true);
		}

		private async Task FetchPartnersAsync()
		{
			var (statusCode, response) = await partnerApiService.GetLandingAsync();
			// On any status other than OK, a long toast is shown and LandingModel keeps its
			// previous value.
			if (statusCode != System.Net.HttpStatusCode.OK)
			{
				ToastNotificationService.LongAlert("Eroare la încărcarea partenerilor");

				return;
			}

			LandingModel = App.Mapper.Map<PartnerLandingModel>(response);
		}

		private async Task FetchWidgetZoneAsync()
		{
			var (statusCode, response) = await sevenSpikesApiService.GetHtmlByWidgetZoneAsync("partners", 0, 0, 0, 0);
			// A failed widget fetch shows nothing to the user. Only the first widget's content is
			// used, and an empty widget list sets the text to null.
			if (statusCode != System.Net.HttpStatusCode.OK || response is null)
			{
				return;
			}

			HtmlWidgetText = response.HtmlWidgets.FirstOrDefault()?.HtmlContent;
		}
	}
}
