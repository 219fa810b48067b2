/*
 * Drives a guest return-request form. InitializeAsync loads a find-order model from the return
 * request service, and the view edits that model in place. SubmitPressedAsync validates the model,
 * asks the service to find the order, then maps the response and pushes a return order page.
 * Validation errors and refusals from the service are raised as CustomException and shown as long
 * toasts. Other failures get a short generic toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using DalvoZo.Core.ApiClient.Services.Orders;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Orders;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.SideMenu
{
	public sealed class ReturnRequestFormPageViewModel : BaseViewModel
	{
		private readonly IReturnRequestApiService returnRequestApiService;

		private FindOrderModel findOrderModel;

		private bool orderNumberInvalid;
		private bool emailInvalid;
		private bool phoneInvalid;

		public ReturnRequestFormPageViewModel(
			IOrderApiService orderApiService,
			IReturnRequestApiService returnRequestApiService)
			: base(true)
		{
			this.returnRequestApiService = returnRequestApiService;
		}

		public FindOrderModel FindOrderModel
		{
			get => findOrderModel;
			private set
			{
				findOrderModel = value;

				OnPropertyChanged(nameof(FindOrderModel));
			}
		}

		private bool OrderNumberInvalid
		{
			get => orderNumberInvalid;
			set
			{
				orderNumberInvalid = value;

				OnPropertyChanged(nameof(OrderNumberInvalid));
			}
		}

		private bool EmailInvalid
		{
			get => emailInvalid;
			set
			{
				emailInvalid = value;

				OnPropertyChanged(nameof(EmailInvalid));
			}
		}

		private bool PhoneInvalid
		{
			get => phoneInvalid;
			set
			{
				phoneInvalid = value;

				OnPropertyChanged(nameof(PhoneInvalid));
			}
		}

		public IAsyncCommand SubmitCommand => new AsyncCommand(SubmitPressedAsync);

		public override async Task InitializeAsync()
		{
			await Task.WhenAll(new List<Task>()
			{
				base.InitializeAsync(),
				FetchFindOrderModelAsync(),
			});
		}

		private async Task SubmitPressedAsync()
		{
			IsBusy = true;

			try
			{
				// If the initial load failed, a submit only retries that load and sends nothing.
				if (FindOrderModel == null)
				{
					await FetchFindOrderModelAsync();

					return;
				}

				OrderNumberInvalid = string.IsNullOrEmpty(FindOrderModel.CustomOrderNumber);
				// The email check applies only when FindOrderUsingEmail is set, and it fails if
				// IsInvalidEmail is true or the email is empty. The phone check likewise applies
				// only when FindOrderUsingPhoneNumber is set.
				EmailInvalid = FindOrderModel.FindOrderUsingEmail && (IsInvalidEmail || string.IsNullOrEmpty(FindOrderModel.CustomerEmail));
				PhoneInvalid = FindOrderModel.FindOrderUsingPhoneNumber && string.IsNullOrEmpty(FindOrderModel.CustomerPhoneNumber);
				if (OrderNumberInvalid || EmailInvalid || PhoneInvalid)
				{
					// The exception is thrown so that the catch block shows this message as a long
					// toast.
					throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
				}

				var (statusCode, response) = await returnRequestApiService.FindOrderAsync(new FindOrderModelDto()
				{
					CustomerEmail = FindOrderModel.CustomerEmail,
					CustomerPhoneNumber = FindOrderModel.CustomerPhoneNumber,
					CustomOrderNumber = FindOrderModel.CustomOrderNumber,
					FindOrderUsingEmail = FindOrderModel.FindOrderUsingEmail,
					FindOrderUsingPhoneNumber = FindOrderModel.FindOrderUsingPhoneNumber,
				});
				// Only BadRequest and NotFound are turned into specific messages here.
				if (statusCode == System.Net.HttpStatusCode.BadRequest)
				{
					throw new CustomException("Cererea de returnare nu este permisă");
				}

				if (statusCode == System.Net.HttpStatusCode.NotFound)
				{
					throw new CustomException("Comanda nu a fost găsită");
				}

				var returnRequestModel = App.Mapper.Map<ReturnRequestModel>(response);

				// The order Id is read from the raw response, while the mapped model is passed to
				// the page with it.
				await MainPagesContainerPage.PushAsync(new ReturnOrderPage(response.OrderDetails.Id, returnRequestModel), true);
			}
			catch (Exception ex)
			{
				if (ex is CustomException customException)
				{
					ToastNotificationService.LongAlert(customException.Message);

					return;
				}

				ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
			}
			finally
			{
				// Resetting IsBusy in finally clears the busy state on success, on the early
				// return and on every exception.
				IsBusy = false;
			}
		}

		private async Task FetchFindOrderModelAsync()
		{
			// The status code is discarded. Only a null response counts as a failure, and in that
			// case FindOrderModel is left unchanged.
			var (_, response) = await returnRequestApiService.GetFindOrderModelAsync();
			if (response == null)
			{
				ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);

				return;
			}

			FindOrderModel = App.Mapper.Map<FindOrderModel>(response);
		}
	}
}
