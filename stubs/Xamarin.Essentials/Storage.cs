// Stand-in for Xamarin.Essentials (served build throws on this platform): Preferences and SecureStorage, kept in one JSON file (essentials.json) in the device's data folder, DALVOZO_DATA_DIR (default: <temp>/dalvozo-device).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>The phone's storage file: {"Preferences": {key: value}, "SecureStorage": {key: value}}, read and written on every call.</summary>
    internal static class DeviceStore
    {
        private static readonly object Gate = new object();

        private static string FilePath =>
            Path.Combine(Environment.GetEnvironmentVariable("DALVOZO_DATA_DIR") is string dir && dir.Length > 0
                ? dir : Path.Combine(Path.GetTempPath(), "dalvozo-device"), "essentials.json");

        public static T Read<T>(string section, Func<Dictionary<string, string>, T> read)
        {
            lock (Gate)
            {
                return read(Load(section, out _));
            }
        }

        public static T Change<T>(string section, Func<Dictionary<string, string>, T> change)
        {
            lock (Gate)
            {
                var values = Load(section, out var sections);
                T result = change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath + ".tmp", JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(FilePath + ".tmp", FilePath, true);
                return result;
            }
        }

        private static Dictionary<string, string> Load(string section, out Dictionary<string, Dictionary<string, string>> sections)
        {
            sections = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath))
                : new Dictionary<string, Dictionary<string, string>>();
            if (!sections.TryGetValue(section, out var values))
                sections[section] = values = new Dictionary<string, string>();
            return values;
        }
    }

    public static class Preferences
    {
        /// <summary>
        /// Only bool values are offered, with no sharedName argument; the library also has string,
        /// int, long, double, float and DateTime overloads.
        /// </summary>
        public static bool Get(string key, bool defaultValue) =>
            DeviceStore.Read(nameof(Preferences), p => p.TryGetValue(key, out var v) ? bool.Parse(v) : defaultValue);

        public static void Set(string key, bool value) =>
            DeviceStore.Change(nameof(Preferences), p => p[key] = value.ToString(CultureInfo.InvariantCulture));

        public static bool ContainsKey(string key) => DeviceStore.Read(nameof(Preferences), p => p.ContainsKey(key));

        public static void Remove(string key) => DeviceStore.Change(nameof(Preferences), p => p.Remove(key));

        public static void Clear() => DeviceStore.Change(nameof(Preferences), p => { p.Clear(); return 0; });
    }

    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) =>
            Task.FromResult(DeviceStore.Read(nameof(SecureStorage), s => s.TryGetValue(key ?? throw new ArgumentNullException(nameof(key)), out var v) ? v : null));

        public static Task SetAsync(string key, string value)
        {
            if (key == null || value == null)
                throw new ArgumentNullException(key == null ? nameof(key) : nameof(value));

            // The value lands as plain text in the JSON file, where the library's SecureStorage
            // encrypts it with the platform keystore.
            DeviceStore.Change(nameof(SecureStorage), s => s[key] = value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => DeviceStore.Change(nameof(SecureStorage), s => s.Remove(key));

        public static void RemoveAll() => DeviceStore.Change(nameof(SecureStorage), s => { s.Clear(); return 0; });
    }
}
