// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): LocalizationResourceManager and MultiBindingCondition.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Xamarin.CommunityToolkit.Helpers
{
    public enum MultiBindingCondition
    {
        None,
        All,
        Any
    }

    /// <summary>Holds the app's resources and the culture they are read in; a culture change raises PropertyChanged for all.</summary>
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        ResourceManager resourceManager;
        CultureInfo currentCulture;

        LocalizationResourceManager() { }

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo CurrentCulture
        {
            get => currentCulture ?? CultureInfo.CurrentUICulture;
            set
            {
                if (Equals(currentCulture, value))
                    return;
                currentCulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public string this[string key] => GetValue(key);

        public void Init(ResourceManager resource) => resourceManager = resource;

        public string GetValue(string key) => resourceManager?.GetString(key, CurrentCulture);
    }
}
