using DalvoZo.Core;
using Xamarin.Essentials;
using Xunit;

namespace DalvoZo.Tests;

/// <summary>The account and content-page jobs, driven through the app as a user does.</summary>
[Collection("shop")]
public class AccountJobTests
{
    private const string Email = "customer@dalvozo.test";
    private const string Password = "Passw0rd!";
    private readonly Shop shop;

    public AccountJobTests(Shop shop) => this.shop = shop;

    private async Task<string> StartAsync(bool loggedIn)
    {
        await SecureStorage.SetAsync(Defaults.EmailKey, loggedIn ? Email : "");
        await SecureStorage.SetAsync(Defaults.SecretKey, loggedIn ? Password : "");
        await SecureStorage.SetAsync(Defaults.TokenKey, "");
        var screen = shop.RestartToHome();
        for (var i = 0; i < 3 && !screen.Contains("HomePage"); i++)
            screen = shop.Do("back"); // a review prompt the home page may open
        return screen;
    }

    /// <summary>Opens an entry of the account menu.</summary>
    private async Task<string> AccountAsync(string entry)
    {
        await StartAsync(true);
        Do("tap Label: Cont");
        return Do("tap " + entry);
    }

    /// <summary>Runs a command; "tap {text}" taps the nearest numbered element holding that text (a frame's label taps the frame).</summary>
    private string Do(string command)
    {
        if (!command.StartsWith("tap ") || int.TryParse(command[4..], out _))
            return shop.Do(command);
        var lines = shop.Phone.Screen().Split('\n');
        for (var i = 0; i < lines.Length; i++)
        {
            if (!lines[i].Contains(command[4..]))
                continue;
            for (int j = i, indent = int.MaxValue; j >= 0; j--)
            {
                var text = lines[j].TrimStart();
                if (lines[j].Length - text.Length >= indent && j != i)
                    continue;
                indent = lines[j].Length - text.Length;
                if (text.StartsWith("[") && (text.Contains("View") || text.Contains("(ScrollView)")))
                    break;
                if (text.StartsWith("["))
                    return shop.Phone.Run("tap " + text[1..text.IndexOf(']')]);
            }
        }

        Assert.Fail($"nothing to tap named \"{command[4..]}\" on:\n{shop.Phone.Screen()}");
        return null;
    }

    /// <summary>Waits (as a user does) until the screen shows the text, at most a few seconds.</summary>
    private string WaitFor(string text)
    {
        var screen = shop.Phone.Screen();
        for (var i = 0; i < 20 && !screen.Contains(text); i++)
            screen = shop.Do("wait 0.25");
        return screen;
    }

    /// <summary>Runs the commands and returns the toasts they showed.</summary>
    private List<string> Toasts(params string[] commands)
    {
        var seen = shop.Phone.Lines.Count;
        foreach (var command in commands)
            Do(command);
        return shop.Phone.Lines.Skip(seen).Where(l => l.StartsWith("[toast]")).Select(l => l["[toast] ".Length..]).ToList();
    }

    private object Customer => shop.Store.ByEmail(Email);

    [Fact]
    public async Task LoginRejectsEmptyAndWrongCredentialsThenLogsTheCustomerIn()
    {
        await StartAsync(false);
        Assert.Contains("LoginPage", Do("tap Label: Cont"));

        var toasts = Toasts("tap Label: Autentificare", "type 3 " + Email, "type 4 gresit", "tap Label: Autentificare", "type 4 " + Password, "tap Label: Autentificare");

        Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Datele de conectare sunt incorecte", "V-ați autentificat" }, toasts);
        Assert.Equal(Email, await SecureStorage.GetAsync(Defaults.EmailKey));
        Assert.Equal(Email, shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.Email);
        Assert.Contains("Bun venit, Ana!", Do("tap Label: Cont"));
    }

    [Fact]
    public async Task RegistrationValidationMessagesAndContinueLogsTheNewCustomerIn()
    {
        await StartAsync(false);
        Do("tap Label: Cont");
        Do("tap Creează cont nou");

        var toasts = Toasts("tap Label: Înregistrare", "type 3 nou@dalvozo.test", "type 4 Secret1!", "type 5 Secret2!", "tap Label: Înregistrare",
            "type 5 Secret1!", "tap Label: Înregistrare", "toggle 6", "type 3 " + Email, "tap Label: Înregistrare", "type 3 nou@dalvozo.test", "tap Label: Înregistrare");
        try
        {
            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Parolele nu coincid", "Nu ați acceptat politica de confidențialitate",
                "Adresa de e-mail introdusă există deja în uz" }, toasts);
            Assert.Contains("Înregistrare finalizată cu succes!", shop.Phone.Screen());
            Assert.Equal("Secret1!", shop.Store.ByEmail("nou@dalvozo.test")?.Password);
            Assert.Equal(new[] { "V-ați autentificat" }, Toasts("tap Continuare"));
            Assert.Equal("nou@dalvozo.test", shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.Email);
        }
        finally
        {
            shop.Store.Customers.RemoveAll(c => c.Email == "nou@dalvozo.test");
        }
    }

    [Fact]
    public async Task LogoutClearsTheCustomerAndShowsHome()
    {
        await StartAsync(true);
        Do("tap Label: Cont");

        Assert.Equal(new[] { "V-ați deconectat" }, Toasts("tap Deconectare"));
        Assert.Contains("HomePage", shop.Phone.Screen());
        Assert.Equal("", await SecureStorage.GetAsync(Defaults.EmailKey));
        Assert.True(shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.IsGuest);
    }

    [Fact]
    public async Task PasswordRecoverySendsALinkWhoseResetPageSetsTheNewPassword()
    {
        await StartAsync(false);
        Do("tap Label: Cont");
        Do("tap Ai uitat parola?");
        var customer = shop.Store.ByEmail(Email);
        var oldPasswords = customer.OldPasswords.ToList();
        try
        {
            var toasts = Toasts("tap Trimite", "type 3 nimeni@dalvozo.test", "tap Trimite", "type 3 " + Email, "tap Trimite");

            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Adresa de e-mail nu a fost găsită" }, toasts);
            Assert.Contains("PasswordRecoveryEmailSentPage", shop.Phone.Screen());
            var link = new Uri(shop.Store.Messages.Last(m => m.StartsWith("recovery|" + Email)).Split('|')[2]);
            shop.Do("link https://shop.example" + link.PathAndQuery); // the e-mail's link is the shop's
            Assert.Contains("PasswordRecoveryResetPasswordPage", WaitFor("PasswordRecoveryResetPasswordPage"));
            var reset = shop.Phone.Find("Parolă nouă");
            toasts = Toasts($"type {reset} Nou12345!", $"type {reset + 1} Nou54321!", "tap Resetează parola", $"type {reset + 1} Nou12345!", "tap Resetează parola");

            Assert.Equal(new[] { "Parola nouă și confirmarea parolei noi nu coincid", "Parola a fost resetată cu succes" }, toasts);
            Assert.Equal("Nou12345!", customer.Password);
        }
        finally
        {
            customer.Password = Password;
            customer.OldPasswords = oldPasswords;
        }
    }
}
