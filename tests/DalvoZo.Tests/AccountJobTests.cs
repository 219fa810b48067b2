/*
 * Drives the shop app's account, sign-in and content pages through text commands sent to shop
 * (tap, type, toggle, pick, link, push, wait). Each test then checks the screen text, the toast
 * lines the phone logs, and the records in shop.Store. Do sends a tap followed by text to shop.Tap
 * and every other command to shop.Do, while Toasts and WaitFor read shop.Phone after those
 * commands. Tests that change stored data save the old values first and put them back in finally.
 * This way the next test in the "shop" collection, which xUnit does not run in parallel with it,
 * finds the same data.
 */
using DalvoZo.Core;
using Xamarin.Essentials;
using Xunit;

namespace DalvoZo.Tests;

/// <summary>The account and content-page jobs, driven through the app as a user does.</summary>
[Collection("shop")]
public class AccountJobTests
{
    /// <summary>
    /// The credentials the login test signs in with; the tests that change the password set it back
    /// to this value in their finally blocks.
    /// </summary>
    private const string Email = "customer@dalvozo.test";
    private const string Password = "Passw0rd!";
    private readonly Shop shop;

    public AccountJobTests(Shop shop) => this.shop = shop;

    /// <summary>Opens an entry of the account menu.</summary>
    private string Account(string entry)
    {
        shop.Home();
        Do("tap Label: Cont");
        return Do("tap " + entry);
    }

    /// <summary>
    /// A tap followed by text, as in "tap Label: Cont", goes to shop.Tap with "tap " cut off. A tap
    /// by number, as in "tap 3", and every other command go to shop.Do unchanged.
    /// </summary>
    private string Do(string command) =>
        command.StartsWith("tap ") && !int.TryParse(command[4..], out _) ? shop.Tap(command[4..]) : shop.Do(command);

    /// <summary>Waits (as a user does) until the screen shows the text, at most a few seconds.</summary>
    private string WaitFor(string text)
    {
        // Polls at most 20 times with "wait 0.25", so at most 20 × 0.25 = 5 seconds. If the text
        // never shows, it still returns the last screen, and the caller's Assert.Contains then
        // fails with that screen.
        var screen = shop.Phone.Screen();
        for (var i = 0; i < 20 && !screen.Contains(text); i++)
            screen = shop.Do("wait 0.25");
        return screen;
    }

    /// <summary>Runs the commands and returns the toasts they showed.</summary>
    private List<string> Toasts(params string[] commands)
    {
        // The line count taken before the commands run means only toasts those commands added are
        // returned, in order, each stripped of its "[toast] " prefix.
        var seen = shop.Phone.Lines.Count;
        foreach (var command in commands)
            Do(command);
        return shop.Phone.Lines.Skip(seen).Where(l => l.StartsWith("[toast]")).Select(l => l["[toast] ".Length..]).ToList();
    }

    private object Customer => shop.Store.ByEmail(Email);

    [Fact]
    public async Task LoginRejectsEmptyAndWrongCredentialsThenLogsTheCustomerIn()
    {
        shop.Home(false);
        Assert.Contains("LoginPage", Do("tap Label: Cont"));

        // Cleared right after the taps, so sign-ins in later tests do not pick the identity up.
        Environment.SetEnvironmentVariable("DALVOZO_FACEBOOK_IDENTITY", Email + ";Ana;fb-ana"); // a Facebook account on the customer's address
        var toasts = Toasts("tap Label: Facebook", "tap Label: Autentificare", "type 3 " + Email, "type 4 gresit", "tap Label: Autentificare", "type 4 " + Password, "tap Label: Autentificare");
        Environment.SetEnvironmentVariable("DALVOZO_FACEBOOK_IDENTITY", null);

        // The toasts line up with the taps: Facebook gives "account already exists", the empty
        // form gives "invalid fields", the wrong password "gresit" gives "incorrect credentials",
        // and the right password gives "signed in".
        Assert.Equal(new[] { $"Există deja un cont cu adresa de e-mail {Email}. Conectați-vă la acesta pentru asocierea cu Facebook, Google sau Apple", "Unele câmpuri sunt necompletate sau nu conțin date valide", "Datele de conectare sunt incorecte", "V-ați autentificat" }, toasts);
        Assert.Equal(Email, await SecureStorage.GetAsync(Defaults.EmailKey));
        // The stored token must resolve on the server to this same customer, not merely be
        // present.
        Assert.Equal(Email, shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.Email);
        Assert.Contains("Bun venit, Ana!", Do("tap Label: Cont"));
    }

    [Fact]
    public async Task RegistrationValidationMessagesAndContinueLogsTheNewCustomerIn()
    {
        shop.Home(false);
        Do("tap Label: Cont");
        Do("tap Creează cont nou");

        var toasts = Toasts("tap Label: Înregistrare", "type 3 nou@dalvozo.test", "type 4 Secret1!", "type 5 Secret2!", "tap Label: Înregistrare",
            "type 5 Secret1!", "tap Label: Înregistrare", "toggle 6", "type 3 " + Email, "tap Label: Înregistrare", "type 3 nou@dalvozo.test", "tap Label: Înregistrare");
        try
        {
            // Five submits give four toasts: the empty form gives "invalid", differing passwords
            // give "mismatch", and the consent box not yet ticked (toggle 6 comes later) gives the
            // consent toast. The existing e-mail gives "already in use", and the last submit, with
            // a new address, shows the success page instead of a toast.
            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Parolele nu coincid", "Nu ați acceptat politica de confidențialitate",
                "Adresa de e-mail introdusă există deja în uz" }, toasts);
            Assert.Contains("Înregistrare finalizată cu succes!", shop.Phone.Screen());
            Assert.Equal("Secret1!", shop.Store.ByEmail("nou@dalvozo.test")?.Password);
            Assert.Equal(new[] { "V-ați autentificat" }, Toasts("tap Continuare"));
            Assert.Equal("nou@dalvozo.test", shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.Email);
        }
        finally
        {
            // Removes the new account even when an assertion fails, so the same address can be
            // registered again on the next run.
            shop.Store.Customers.RemoveAll(c => c.Email == "nou@dalvozo.test");
        }
    }

    [Fact]
    public async Task LogoutClearsTheCustomerAndShowsHome()
    {
        shop.Home(true);
        Do("tap Label: Cont");

        Assert.Equal(new[] { "V-ați deconectat" }, Toasts("tap Deconectare"));
        Assert.Contains("HomePage", shop.Phone.Screen());
        // After logout the stored e-mail is an empty string, and the stored token now belongs to a
        // guest customer on the server.
        Assert.Equal("", await SecureStorage.GetAsync(Defaults.EmailKey));
        Assert.True(shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.IsGuest);
    }

    [Fact]
    public async Task PasswordRecoverySendsALinkWhoseResetPageSetsTheNewPassword()
    {
        shop.Home(false);
        Do("tap Label: Cont");
        Do("tap Ai uitat parola?");
        var customer = shop.Store.ByEmail(Email);
        // Copied so that finally can put back the customer's password history as well as the
        // password.
        var oldPasswords = customer.OldPasswords.ToList();
        try
        {
            var toasts = Toasts("tap Trimite", "type 3 nimeni@dalvozo.test", "tap Trimite", "type 3 " + Email, "tap Trimite");

            // Three taps give two toasts: the empty field gives "invalid" and the unknown address
            // gives "not found". The known address goes to the sent page without a toast.
            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Adresa de e-mail nu a fost găsită" }, toasts);
            Assert.Contains("PasswordRecoveryEmailSentPage", shop.Phone.Screen());
            // Messages are stored as "recovery|e-mail|link"; the last one for this customer is
            // split on '|', and its third part is the reset link.
            var link = new Uri(shop.Store.Messages.Last(m => m.StartsWith("recovery|" + Email)).Split('|')[2]);
            shop.Do("link " + link); // the e-mail's link is the shop's, which the app's link filter takes
            Assert.Contains("PasswordRecoveryResetPasswordPage", WaitFor("PasswordRecoveryResetPasswordPage"));
            // reset is the index of the new-password entry, and reset + 1 is used as the
            // confirmation entry that follows it; the first pair differs, giving the mismatch
            // toast, then the second pair matches.
            var reset = shop.Phone.Find("Parolă nouă");
            toasts = Toasts($"type {reset} Nou12345!", $"type {reset + 1} Nou54321!", "tap Resetează parola", $"type {reset + 1} Nou12345!", "tap Resetează parola");

            Assert.Equal(new[] { "Parola nouă și confirmarea parolei noi nu coincid", "Parola a fost resetată cu succes" }, toasts);
            Assert.Equal("Nou12345!", customer.Password);
            Assert.Equal(new[] { "Parola a fost deja resetată" }, Toasts("link " + link)); // a used link
        }
        finally
        {
            customer.Password = Password;
            customer.OldPasswords = oldPasswords;
        }
    }

    /// <summary>Waits until the app has written the downloaded file into the device's data folder and returns its text.</summary>
    private static string Downloaded(string name)
    {
        var path = Path.Combine(Environment.GetEnvironmentVariable("DALVOZO_DATA_DIR"), "Download", name);
        for (var i = 0; i < 20 && !File.Exists(path); i++)
            Thread.Sleep(100);
        return File.ReadAllText(path);
    }

    [Fact]
    public async Task CustomerInfoChecksItsFieldsAndConsentThenSavesTheFirstName()
    {
        Account("Informații client");
        var customer = shop.Store.ByEmail(Email);
        try
        {
            // Clearing field 3 gives the invalid-fields toast. The first toggle of 7 then gives
            // the consent toast, so the consent box starts ticked, and the second toggle ticks it
            // again before the save succeeds.
            var toasts = Toasts("type 3 ", "tap Salvează", "type 3 Anca", "toggle 7", "tap Salvează", "toggle 7", "tap Salvează");

            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Nu ați acceptat politica de confidențialitate", "Informațiile au fost actualizate cu succes" }, toasts);
            Assert.Equal("Anca", customer.FirstName);
            // The new first name is also kept in the app's secure storage, not only on the server.
            Assert.Equal("Anca", await SecureStorage.GetAsync(Defaults.FirstNameKey));
        }
        finally
        {
            customer.FirstName = "Ana";
        }
    }

    [Fact]
    public async Task EditingASavedAddressSavesItOnTheServerAndListsIt()
    {
        Account("Label: Adrese");
        // The address object found before the edit; finally puts it back at the index of the
        // stored address with the same Id.
        var address = shop.Store.ByEmail(Email).Addresses.First(a => a.Address1 == "Calea Victoriei");
        try
        {
            Assert.Contains("Editare adresă", Do("tap Calea Victoriei"));
            // Find gives the index of the "Bloc" entry, which is then used as the target of type.
            shop.Do($"type {shop.Phone.Find("Entry \"Bloc\"")} B7");
            var screen = Do("tap Salvează");

            Assert.Contains("CustomerAddressesPage", screen);
            Assert.Contains("B7,Calea Victoriei", screen);
            Assert.Equal("B7", shop.Store.ByEmail(Email).Addresses.First(a => a.Id == address.Id).Building);
            // Types B9 into a new address form and leaves it with back, unsaved; the next new form
            // must not show that text.
            Do("tap \\uF067"); shop.Do($"type {shop.Phone.Find("Entry \"Bloc\"")} B9"); Do("back");
            // Carriage returns are removed so that the check for a field ending in "\n" holds
            // whatever line endings the screen uses.
            Assert.Contains("Entry \"Bloc\": \n", Do("tap \\uF067").Replace("\r", "")); // each new address starts blank
        }
        finally
        {
            var addresses = shop.Store.ByEmail(Email).Addresses;
            addresses[addresses.FindIndex(a => a.Id == address.Id)] = address;
        }
    }

    [Fact]
    public async Task OrderDetailsShowTheOrderItsTrackingLinkAndDownloadTheInvoice()
    {
        Account("Label: Comenzi");
        Do("tap COMANDA #500");
        // The AWB appears only once the order details have loaded, so waiting for it waits for the
        // page.
        var screen = WaitFor("AWB500");

        Assert.Contains("Comanda #500", screen);
        Assert.Contains("2 x Ceară de păr Brio Matte 100 ml", screen);
        Assert.Contains("Total: 978,98 lei", screen);
        // Only lines logged after this point are searched for the opened tracking address.
        var seen = shop.Phone.Lines.Count;
        Do("tap Număr de urmărire: AWB500");
        Do("tap Descarcă factura");
        Assert.Contains(shop.Phone.Lines.Skip(seen), l => l.StartsWith("[open] ") && l.EndsWith("/tracking/AWB500"));
        Assert.Contains("Total: 978,98 lei", Downloaded("Invoice-500.pdf"));
    }

    [Fact]
    public async Task CancellingAPendingOrderCancelsItOnTheServer()
    {
        Account("Label: Comenzi");
        var order = shop.Store.Orders.First(o => o.Id == 501);
        var status = order.Status;
        try
        {
            Do("tap COMANDA #501");
            WaitFor("Anulează comanda");
            Do("tap Anulează comanda");
            shop.Do($"type {shop.Phone.Find("Editor")} M-am răzgândit");

            Assert.Equal(new[] { "Comanda a fost anulată" }, Toasts("tap Anulează comanda"));
            Assert.Contains("Anulată", WaitFor("Anulată"));
            Assert.Equal("Cancelled", order.Status.ToString());
            Assert.Equal("M-am răzgândit", order.CancelReason);
        }
        finally
        {
            // When the cancel went through, each line's quantity is taken off its product's stock
            // before the status is restored, so stock matches the pending order again.
            if (order.Status.ToString() == "Cancelled")
                foreach (var line in order.Lines)
                    shop.Store.ProductById(line.ProductId).Stock -= line.Quantity;
            order.Status = status;
            order.CancelReason = null;
        }
    }

    [Fact]
    public async Task ReorderPutsTheOrderedProductsInTheCart()
    {
        Account("Label: Comenzi");
        var customer = shop.Store.ByEmail(Email);
        try
        {
            Do("tap COMANDA #501");
            WaitFor("Comandă din nou");
            Do("tap Comandă din nou");
            var screen = WaitFor("Trimmer Vela Pro T-Edge");

            Assert.Contains("ShoppingCartPage", screen);
            Assert.Contains("Trimmer Vela Pro T-Edge", screen);
            // Product 2 is the trimmer named on the screen.
            Assert.Contains(customer.Cart, i => i.ProductId == 2);
        }
        finally
        {
            customer.Cart.Clear();
        }
    }

    [Fact]
    public async Task ReturnRequestNeedsAQuantityAndBankDetailsForABankRefundThenIsRegistered()
    {
        Account("Label: Comenzi");
        try
        {
            Do("tap COMANDA #500");
            WaitFor("Returnează produse");
            Do("tap Returnează produse");
            Assert.Contains("ReturnOrderPage", WaitFor("ReturnOrderPage"));
            Assert.Contains("Picker \"Motivul returnării\": Produs defect", WaitFor("Motivul returnării\": Produs defect")); // the first reason, which is sent unless picked
            var quantity = shop.Phone.Find("Picker \"Cantitate\"");
            // The first submit has no quantity and gives "invalid". Quantity 1 with a bank refund
            // but no bank details gives "invalid". Voucher with another pickup address, none of
            // which exists, gives "invalid" plus the on-screen hint checked next.
            var toasts = Toasts("tap Trimite cererea", $"pick {quantity} 1", "pick " + shop.Phone.Find("Picker \"Motivul") + " Produs defect",
                "pick " + shop.Phone.Find("Picker \"Acțiunea") + " Rambursare în cont bancar", "tap Trimite cererea",
                "pick " + shop.Phone.Find("Picker \"Acțiunea") + " Voucher", "tap Altă adresă", "tap Trimite cererea"); // no pickup address added
            Assert.Contains("Adăugați adresa de ridicare sau folosiți adresa de livrare", shop.Phone.Screen());
            // Choosing the order's delivery address lets the fourth submit be registered.
            toasts.AddRange(Toasts("tap Folosește adresa de livrare a comenzii", "tap Trimite cererea"));

            Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Unele câmpuri sunt necompletate sau nu conțin date valide",
                "Unele câmpuri sunt necompletate sau nu conțin date valide", "Cererea ta a fost inregistrată" }, toasts);
            // Exactly one request for order 500 must exist; finally removes it so a rerun finds
            // one again.
            var request = Assert.Single(shop.Store.ReturnRequests, r => r.OrderId == 500);
            Assert.Equal(("Produs defect", "Voucher"), (request.Reason, request.Action));
            Assert.Equal(1, Assert.Single(request.Quantities).Value);
        }
        finally
        {
            shop.Store.ReturnRequests.RemoveAll(r => r.OrderId == 500);
        }
    }

    [Fact]
    public async Task PasswordChangeMessagesThenTheNewPasswordIsSet()
    {
        Account("Schimbare parolă");
        var customer = shop.Store.ByEmail(Email);
        var oldPasswords = customer.OldPasswords.ToList();
        try
        {
            // Five submits give five toasts. The empty form gives "fields missing". Differing
            // passwords give "mismatch" even though the current password is wrong, so the match is
            // checked first. The matching pair with a wrong current password gives "wrong current
            // password". A new password equal to the current one gives "matches an old password",
            // and Nou12345! gives "changed".
            var toasts = Toasts("tap Schimbă parola", "type 3 gresit", "type 4 Nou12345!", "type 5 Nou54321!", "tap Schimbă parola", "type 5 Nou12345!", "tap Schimbă parola",
                "type 3 " + Password, "type 4 " + Password, "type 5 " + Password, "tap Schimbă parola", "type 4 Nou12345!", "type 5 Nou12345!", "tap Schimbă parola");

            Assert.Equal(new[] { "Unele câmpuri sunt necompletate", "Parola nouă și confirmarea parolei noi nu coincid", "Parola curentă este greșită",
                "Parola nouă coincide cu una din parolele vechi ale dumneavoastră", "Parola a fost schimbată cu succes" }, toasts);
            Assert.Equal("Nou12345!", customer.Password);
        }
        finally
        {
            customer.Password = Password;
            customer.OldPasswords = oldPasswords;
        }
    }

    [Fact]
    public async Task MyReviewsListsTheCustomersReviewsAndOpensTheProduct()
    {
        var customer = shop.Store.ByEmail(Email);
        var product = shop.Store.ProductById(2);
        // Approved = false makes the list show the review as pending ("În așteptare"); the fixed
        // Id lets finally remove exactly this review.
        product.Reviews.Add(new() { Id = 777001, ProductId = 2, CustomerId = customer.Id, CustomerName = "Ana Popescu", Title = "Trimmer precis", Text = "Contur curat.", Rating = 4, WrittenOn = DateTime.UtcNow, Approved = false });
        try
        {
            var screen = Account("Recenzii produse");

            Assert.Contains("Trimmer precis", screen);
            Assert.Contains("Contur curat.", screen);
            Assert.Contains("În așteptare", screen);
            Do("tap Trimmer Vela Pro T-Edge");
            Assert.Contains("ProductDetailsPage", WaitFor("Adaugă în coș")); // the product page, loaded
        }
        finally
        {
            product.Reviews.RemoveAll(r => r.Id == 777001);
        }
    }

    [Fact]
    public async Task DeletingASavedCardRemovesItOnTheServer()
    {
        var customer = shop.Store.ByEmail(Email);
        var cards = customer.Cards.ToList();
        try
        {
            Assert.Contains("411111******1111", Account("Cardurile mele"));

            Assert.Equal(new[] { "Cardul a fost șters cu succes" }, Toasts("tap Ștergere"));
            Assert.Contains("Fără carduri", shop.Phone.Screen());
            Assert.Empty(customer.Cards);
        }
        finally
        {
            customer.Cards = cards;
        }
    }

    [Fact]
    public async Task BackInStockListDeletesTheCheckedSubscription()
    {
        var customer = shop.Store.ByEmail(Email);
        // Copied into a new set so finally can restore it after the deletion empties the original.
        var subscriptions = customer.BackInStock.ToHashSet();
        try
        {
            var screen = Account("Reintrat în stoc");
            Assert.Contains("Mașină de tuns Nordic Blade Classic cu fir", screen);

            // The check box sits one control before the product's label in the screen list, hence
            // the index minus one.
            shop.Do("toggle " + (shop.Phone.Find("Nordic Blade Classic") - 1));
            screen = Do("tap Șterge selecția");

            Assert.DoesNotContain("Nordic Blade Classic", screen);
            Assert.Empty(customer.BackInStock);
        }
        finally
        {
            customer.BackInStock = subscriptions;
        }
    }

    [Fact]
    public async Task GdprExportDownloadsTheCustomersDataAndDeletionIsRequested()
    {
        Account("GDPR");
        var customer = shop.Store.ByEmail(Email);
        try
        {
            Assert.Equal(new[] { "Se descarcă...", "Solicitarea pentru ștergerea contului a fost trimisă cu succes" }, Toasts("tap Descarcă", "tap Solicită ștergerea contului"));
            Assert.Contains(Email, Downloaded("Shop - GDPR.xlsx"));
            Assert.True(customer.DeletionRequested);
        }
        finally
        {
            customer.DeletionRequested = false;
        }
    }

    [Fact]
    public async Task RewardPointsShowTheBalanceItsValueAndHistory()
    {
        var screen = Account("Puncte de fidelitate");

        Assert.Contains("250 puncte", screen);
        Assert.Contains("Puncte de bun venit", screen);
        Assert.Contains("Label: 25\n", screen.Replace("\r", "")); // 250 points at 0,10 lei
    }

    [Fact]
    public async Task WarrantiesListTheCompletedOrdersProductsAndDownloadTheCertificate()
    {
        var screen = Account("Garanții");

        Assert.Contains("Certificat de garanție: GAR 5005001", screen);
        Assert.Equal(new[] { "Se descarcă..." }, Toasts("tap Descarcă garanția"));
        Assert.Contains("GAR", Downloaded("Warranty-5001.pdf"));
        Assert.Contains("Comanda #500", Do("tap Detalii comandă"));
    }

    [Fact]
    public async Task ContactFormChecksItsFieldsThenSendsTheMessage()
    {
        shop.Home(false);
        Do("tap \\uF0C9");
        Do("tap Contact");
        Assert.Contains("TeldeRio - Cluj-Napoca", Do("tap Cluj-Napoca - vezi pe hartă"));
        // Fields 14 to 16 take the name, e-mail and message; the first send, with all of them
        // empty, gives the invalid toast.
        var toasts = Toasts("tap Trimite", "type 14 Ion", "type 15 ion@exemplu.ro", "type 16 Aveți stoc?", "tap Trimite");

        Assert.Equal(new[] { "Unele câmpuri sunt necompletate sau nu conțin date valide", "Mesajul dumneavoastră a fost trimis." }, toasts);
        // Sent messages are stored as "contact|name|e-mail|text".
        Assert.Contains("contact|Ion|ion@exemplu.ro|Aveți stoc?", shop.Store.Messages);
    }

    [Fact]
    public async Task ServiceFormAsksOnlyItsRequiredFieldsThenSendsTheTicket()
    {
        shop.Home(false);
        // Posts a notification that targets ServiceFormPage; the "notification" command then opens
        // it.
        Do("push title=Service body=Formular action=GoToPage target_url=ServiceFormPage");
        Do("notification");
        WaitFor("Trimite");
        foreach (var (field, text) in new[] { ("Nume", "Ion Pop"), ("Telefon", "0712345678"), ("Model", "Vela X1") })
            Do($"type {shop.Phone.Find($"Entry \"{field}\"")} {text}");

        Assert.Equal(new[] { "Tichet trimis" }, Toasts("tap Trimite")); // the city, not required, is left unchosen
        Assert.Contains(shop.Store.Messages, m => m.StartsWith("service|") && m.Contains("|Ion Pop|"));

        var countries = shop.Store.Countries;
        shop.Store.Countries = new() { new() { Id = 9, Name = "România", States = null } }; // the server can't build the form
        try
        {
            Do("push title=Service body=Formular action=GoToPage target_url=ServiceFormPage");
            // Opening the form then gives only the generic error toast.
            Assert.Equal(new[] { Defaults.GenericErrorMessage }, Toasts("notification"));
            Assert.DoesNotContain("ServiceFormPage", shop.Phone.Screen()); // no form is left to send
        }
        finally
        {
            shop.Store.Countries = countries;
        }
    }

    [Fact]
    public async Task EventsListTheEventTopicsAndOpenOne()
    {
        shop.Home(false);
        Do("tap \\uF0C9");
        Assert.Contains("Atelier de frizerie", Do("tap Evenimente"));

        var screen = Do("tap Atelier de frizerie");

        Assert.Contains("TopicPage", screen);
        Assert.Contains("atelier-de-frizerie?onlyContent", screen);
    }

    [Fact]
    public async Task StoresShowTheirPinsAndOpenDirections()
    {
        shop.Home(false);
        Do("tap \\uF0C9");
        var screen = Do("tap Magazine");
        Assert.Contains("Pin: Magazin București", screen);

        // Only lines logged after the tap are searched for the opened maps address.
        var seen = shop.Phone.Lines.Count;
        Do("tap Direcții");

        Assert.Contains(shop.Phone.Lines.Skip(seen), l => l.StartsWith("[open] https://www.google.com/maps/"));
    }
}
