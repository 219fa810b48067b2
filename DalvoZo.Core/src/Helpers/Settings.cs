/*
 * Persists the first-run flag in Xamarin.Essentials preferences under the key "FirstRun".
 */
using Xamarin.Essentials;

namespace DalvoZo.Core.Helpers
{
    public static class Settings
    {
        public static bool FirstRun
        {
            // Reads true until something stores a value.
            get => Preferences.Get(nameof(FirstRun), true);

            set => Preferences.Set(nameof(FirstRun), value);
        }
    }	
}
