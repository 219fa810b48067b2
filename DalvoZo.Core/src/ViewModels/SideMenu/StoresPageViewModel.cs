/*
 * Opens the device's map at one of three fixed coordinates, chosen by matching the store key
 * passed from the view.
 */
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    public sealed class StoresPageViewModel : BaseViewModel
    {
        public StoresPageViewModel() : base(true)
        {
        }

        public IAsyncCommand<string> ShowDirectionsCommand => new AsyncCommand<string>(ShowDirectionsPressedAsync);

        private static async Task ShowDirectionsPressedAsync(string store)
        {
            // A null or blank key is ignored.
            if (string.IsNullOrWhiteSpace(store)) return;

            // A case-sensitive substring match where the first match wins. A key that matches none
            // of the three does nothing.
            if (store.Contains("timisoara"))
                await OpenMapAsync("45.7665331", "21.2231349");
            else if (store.Contains("bucuresti"))
                await OpenMapAsync("44.4329780", "26.1198813");
            else if (store.Contains("cluj-napoca"))
                await OpenMapAsync("46.7742843", "23.5885547");
        }

        private static async Task OpenMapAsync(string latitude, string longitude)
        {
            // Handles only iOS and Android; on any other platform nothing opens.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS: await Launcher.OpenAsync($"http://maps.apple.com/?ll={latitude},{longitude}"); break;
                case Device.Android: await Launcher.OpenAsync($"https://www.google.com/maps/search/?api=1&query={latitude},{longitude}"); break;
            }
        }
    }
}
