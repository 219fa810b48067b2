/*
 * Adds a constructor that loads into the view model the address to edit, the save/delete callback,
 * the header title and whether the delete button shows.
 */
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CreateEditAddressPage : BaseContentPage<CreateEditAddressPageViewModel>
    {
        /// <summary>
        /// The handler receives the saved address in AddingNewEventArgs.NewObject, or null when the
        /// address was deleted.
        /// </summary>
        public CreateEditAddressPage(CoreAddressModel address,
            CreateEditAddressPageViewModel.HandleShippingAddressAddDel addressInsertedHandler,
            string title = "Adresă nouă",
            bool showDeleteButton = false)
        {
            // These values are set on the view model before InitializeComponent, so the bindings
            // created there find them already in place.
            var viewModel = (CreateEditAddressPageViewModel)BindingContext;
            viewModel.Address = address;
            viewModel.AddressInsertedEvent = addressInsertedHandler;
            viewModel.Title = title;
            viewModel.ShowDeleteButton = showDeleteButton;

            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
