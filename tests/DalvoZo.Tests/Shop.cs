extern alias server;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using DalvoZo.Core;
using DalvoZo.Device;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xunit;
using Store = server::StoreServer.Store;
using StoreServerHost = server::StoreServer.StoreServerHost;

namespace DalvoZo.Tests;

/// <summary>The shop's server stand-in on a free loopback port and the app started on the device, pointed at it.
/// One app runs in the test process, so every test that drives it is in the "shop" collection.</summary>
public sealed class Shop : IDisposable
{
    private readonly WebApplication server;

    public Shop()
    {
        Url = $"http://127.0.0.1:{FreePort()}/";
        var data = Path.Combine(Path.GetTempPath(), "dalvozo-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("DALVOZO_DATA_DIR", data);
        Environment.SetEnvironmentVariable("DALVOZO_API_URL", Url);
        Environment.SetEnvironmentVariable("DALVOZO_IPIFY_URL", Url + "ipify?format=json");
        server = StoreServerHost.Start(Url);
        Phone = new Phone(TextWriter.Null);
        Phone.Launch(typeof(DalvoZo.Droid.MainActivity).Assembly);
    }

    public string Url { get; }

    public Phone Phone { get; }

    public Store Store => server.Services.GetRequiredService<Store>();

    /// <summary>Closes the app (its last activity finishes) and starts it again from the launcher, as a new process.</summary>
    public string Restart()
    {
        // On a phone the restarted app is a new process: an app link it opened before is gone.
        typeof(DalvoZo.Core.App).GetProperty(nameof(DalvoZo.Core.App.UrlRecord)).SetValue(null, null);
        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Android.Runtime.PhoneOS.CurrentActivity?.Finish());
        Phone.Run("wait 0.2");
        var screen = Phone.Launch();
        for (var i = 0; i < 40 && screen.StartsWith("LoadingPage"); i++)
            screen = Phone.Run("wait 0.5"); // as a user waits out the loading page
        return screen;
    }

    /// <summary>Restarts the app and closes the stories it opens with, so the home page shows.</summary>
    public string RestartToHome()
    {
        var screen = Restart();
        for (var i = 0; i < 3 && screen.Contains("StoriesPage"); i++)
            screen = Phone.Run("back");
        return screen;
    }

    /// <summary>Starts the app at home, logged in silently as the seeded customer (or as a guest), as a user finds it.</summary>
    public string Home(bool loggedIn = true)
    {
        SecureStorage.SetAsync(Defaults.EmailKey, loggedIn ? "customer@dalvozo.test" : "").Wait();
        SecureStorage.SetAsync(Defaults.SecretKey, loggedIn ? "Passw0rd!" : "").Wait();
        SecureStorage.SetAsync(Defaults.TokenKey, "").Wait();
        var screen = RestartToHome();
        if (loggedIn)
            screen = Phone.Run("wait 1"); // the review reminder comes after the home page
        for (var i = 0; i < 3 && !screen.StartsWith("BottomTabbedContentPage\n  HomePage"); i++)
            screen = Phone.Run("back"); // a popup or prompt left open
        return screen;
    }

    /// <summary>Taps the numbered element that holds the first line with text (after the line with after, if given): its own
    /// line or the nearest numbered line above it at a lower indent, skipping a line held by a list or scroll view.
    /// Waits a few seconds for the text, as a user does.</summary>
    public string Tap(string text, string after = null)
    {
        var screen = Phone.Screen();
        for (var i = 0; i < 20 && !screen.Contains(text); i++)
            screen = Phone.Run("wait 0.25");
        var lines = screen.Split('\n');
        for (var at = after == null ? 0 : Math.Max(0, Array.FindIndex(lines, l => l.Contains(after))); at < lines.Length; at++)
        {
            if (!lines[at].Contains(text))
                continue;
            for (int j = at, indent = int.MaxValue; j >= 0; j--)
            {
                var line = lines[j].TrimStart();
                if (j != at && lines[j].Length - line.Length >= indent)
                    continue;
                indent = lines[j].Length - line.Length;
                var number = Regex.Match(line, @"^\[(\d+)\](.*)");
                if (number.Success && number.Groups[2].Value.Contains("View"))
                    break;
                if (number.Success)
                    return Phone.Run("tap " + number.Groups[1].Value);
            }
        }

        Assert.Fail($"nothing to tap holding \"{text}\" on:\n{screen}");
        return null;
    }

    /// <summary>Runs a command and returns the screen after it; the number N of "tap {text}" is looked up on the screen.</summary>
    public string Do(string command)
    {
        var words = command.Split(' ', 2);
        if (words.Length == 2 && words[0] is "tap" or "toggle" or "scroll" && !int.TryParse(words[1], out _))
        {
            Phone.Screen();
            var number = Phone.Find(words[1]);
            Assert.True(number > 0, $"nothing to {words[0]} named \"{words[1]}\" on:\n{Phone.Screen()}");
            command = $"{words[0]} {number}";
        }

        return Phone.Run(command);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose() => server.StopAsync().Wait();
}

[CollectionDefinition("shop")]
public sealed class ShopCollection : ICollectionFixture<Shop>
{
}
