/*
 * Drives the app through its text-screen phone, one fact per feature, against the shared station
 * started by PhoneTest. Each test launches the app, taps screen rows by their label and then
 * checks one or more of these: the screen text, the printed toast, alert, uri and intent lines,
 * the media player's state, or the saved settings file. Some tests change shared state after their
 * main checks, such as the station listener, the config URL or App's static fields. A new test
 * instance's constructor sets HOME and the config URL again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MediaManager;
using MediaManager.Playback;
using Newtonsoft.Json;
using PhoneStandIn;
using PrideNor.Droid;
using Xamarin.Forms;
using Xunit;

namespace PrideNor.Tests
{
    public class AppTests : PhoneTest
    {
        [Fact]
        public void Start_shows_the_menu_and_the_home_page_titled_with_the_config_name()
        {
            Launch();
            Assert.Contains("== Menu ==", Phone.Shown);
            Assert.Contains("== PrideNor Radio ==", Phone.Shown);

            // The config URL now points at a free port with nothing listening, and a fresh launch
            // is expected to throw a JsonException rather than start the app.
            Phone.Dispose();
            Environment.SetEnvironmentVariable("PRIDENOR_CONFIG_URL", $"http://127.0.0.1:{FreePort()}/mobile/config.php");
            Assert.ThrowsAny<JsonException>(() => Phone.Launch(typeof(MainActivity).Assembly, Screen));
        }

        [Fact]
        public void Menu_entries_open_their_page_and_highlight_their_row()
        {
            Launch();
            // The home page is held only through a WeakReference so that the final wait can see it
            // collected. It is reached on the phone's thread through the outer NavigationPage, the
            // MasterDetailPage's Detail and that detail's NavigationPage root.
            var home = Phone.Invoke(() => new WeakReference(((NavigationPage)((MasterDetailPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).RootPage).Detail).RootPage));
            foreach (var entry in new[] { "Sitio Web", "Contáctenos", "Compartir", "Ajustes", "Inicio" })
            {
                Tap(entry);
                Assert.Contains("== " + entry + " ==", Phone.Shown);
                // The pattern takes the text between "] " and two spaces before "(highlighted)".
                // For example, "[3] Ajustes  (highlighted)" gives "Ajustes". Together with the
                // next check, exactly one row is marked and it is the entry just tapped.
                Assert.Equal(entry, Regex.Match(Phone.Shown, @"\] (.*)  \(highlighted\)").Groups[1].Value);
                Assert.Single(Regex.Matches(Phone.Shown, "highlighted"));
                if (entry == "Sitio Web")
                    Assert.Contains("web view https://pridenor.com.co", Phone.Shown);
            }
            // The home page that Inicio replaced stops its timer and its player handler.
            WaitUntil(() => { GC.Collect(); GC.WaitForPendingFinalizers(); return !home.IsAlive; }, 15);
        }

        [Fact]
        public void Salir_stops_playback_and_closes_the_app()
        {
            Launch();
            Tap("<f04b>");
            WaitUntil(() => CrossMediaManager.Current.State == MediaPlayerState.Playing);
            Tap("Salir");
            // Salir must end the phone, finish the activity and leave the player Stopped.
            Assert.True(Phone.Ended);
            Assert.True(Phone.Activity.IsFinishing);
            Assert.Equal(MediaPlayerState.Stopped, CrossMediaManager.Current.State);
        }

        [Fact]
        public void Play_label_plays_pauses_and_toasts_any_other_state()
        {
            Launch();
            Tap("<f04b>");
            WaitUntil(() => CrossMediaManager.Current.State == MediaPlayerState.Playing);
            Phone.Type("");
            Tap("<f04c>");
            Assert.Equal(MediaPlayerState.Paused, CrossMediaManager.Current.State);
            Assert.Contains("<f04b>", Phone.Shown);

            // With the station closed, the next play can only reach Failed. The finally block
            // starts a new listener on the same Port so that later tests still find the stream at
            // the URL the home page already read.
            StationListener.Close();
            try
            {
                Tap("<f04b>");
                WaitUntil(() => CrossMediaManager.Current.State == MediaPlayerState.Failed);
                Phone.Type("");
                Tap("<f04c>");
                // In any state other than playing or paused, tapping the label only toasts the
                // state's name.
                Assert.True(Printed("[toast] Estado no identificado ==> Failed"));
            }
            finally
            {
                StationListener = Station.Start(Port);
            }
        }

        [Fact]
        public void Footer_images_open_the_config_urls()
        {
            Launch();
            Tap("facebook.png");
            Tap("instagram.png");
            Tap("twitter.png");
            Assert.True(Printed("[uri] https://facebook.example/pridenor"));
            Assert.True(Printed("[uri] https://instagram.example/pridenor"));
            Assert.True(Printed("[uri] https://twitter.example/pridenor"));
        }

        [Fact]
        public void Ajustes_saves_its_switches_and_timer_and_the_next_launch_reads_them()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // The seeded file has PushMessages on, so the saves made from Ajustes must keep that
            // flag.
            File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(new Adjustments { TimeCloseApp = DateTime.Now.AddDays(365), PushMessages = true }));
            // Counts every "[alert]" in the whole screen log, read on the phone's thread. The
            // count must stay 0 when Ajustes opens, so opening the page raises no alert.
            Func<int> alerts = () => Regex.Matches(Phone.Invoke(() => Screen.ToString()), @"\[alert\]").Count;
            Launch();
            Tap("Ajustes");
            Assert.Equal(0, alerts());
            // Tap takes the first row that contains "switch off". The first tap turns on auto
            // play, and the second tap then reaches the next switch, which is still off and is the
            // close-app switch, as saved.CloseApp confirms below.
            Tap("switch off");
            Assert.True(Printed("[alert] Reproducción Automática: ¡La Reproducción Automática se ha ACTIVÓ correctamente! [OK]"));
            Tap("switch off");
            // Choosing "5 Minutos" hides the choices and shows the close time. The saved time must
            // fall between 4 and 5 minutes from now.
            Tap("5 Minutos");
            Assert.Contains("La aplicación se cerrará a las", Phone.Shown);
            Assert.DoesNotContain("Minutos", Phone.Shown);
            var saved = Settings;
            Assert.True(saved.AutoPlay);
            Assert.True(saved.CloseApp);
            Assert.True(saved.PushMessages);
            Assert.InRange(saved.TimeCloseApp, DateTime.Now.AddMinutes(4), DateTime.Now.AddMinutes(5));

            Launch();
            // Auto play was saved, so the relaunched app reaches Playing with no tap.
            WaitUntil(() => CrossMediaManager.Current.State == MediaPlayerState.Playing);
            var shown = alerts();
            Tap("Ajustes");
            // Reopening Ajustes adds no alert, so loading the saved switch values does not raise
            // the alert again.
            Assert.Equal(shown, alerts());
            Assert.True(Settings.PushMessages);
            // Dropping "\r" and appending "\n" makes "switch on" match only at a line end,
            // whatever the platform's line breaks.
            Assert.Contains("switch on\n", Phone.Shown.Replace("\r", "") + "\n");
            Assert.DoesNotContain("switch off", Phone.Shown);
            Assert.Contains("La aplicación se cerrará a las " + saved.TimeCloseApp.ToString("hh:mm tt"), Phone.Shown);
        }

        [Fact]
        public void A_corrupt_settings_file_gives_the_defaults()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // An unparseable file must leave both switches off, a close time more than 364 days
            // ahead and no auto play.
            File.WriteAllText(SettingsFile, "{ not json");
            Launch();
            var settings = Settings;
            Assert.False(settings.AutoPlay);
            Assert.False(settings.CloseApp);
            Assert.True(settings.TimeCloseApp > DateTime.Now.AddDays(364));
            Assert.Equal(MediaPlayerState.Stopped, CrossMediaManager.Current.State);
        }

        [Fact]
        public void The_app_closes_once_the_saved_close_time_has_passed()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // A close time one minute in the past with CloseApp on.
            File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(new Adjustments { CloseApp = true, TimeCloseApp = DateTime.Now.AddMinutes(-1) }));
            Launch();
            // The app is still running right after launch and must end within 15 seconds. After
            // that the file holds CloseApp off and a close time a year ahead.
            Assert.False(Phone.Ended);
            Assert.True(Phone.WaitForEnd(TimeSpan.FromSeconds(15)));
            Assert.True(Phone.Activity.IsFinishing);
            Assert.False(Settings.CloseApp);
            Assert.True(Settings.TimeCloseApp > DateTime.Now.AddDays(364));
        }

        [Fact]
        public void Server_GetData_returns_the_datastream_or_404()
        {
            Launch();
            Assert.Equal("Canción", Newtonsoft.Json.Linq.JObject.Parse(new Server().GetData())["data"][0]["track"]["title"].ToString());
            // A free port has no listener, and GetData then returns the text "404" instead of
            // throwing.
            App._datastream = $"http://127.0.0.1:{FreePort()}/nowplaying";
            Assert.Equal("404", new Server().GetData());
        }

        [Fact]
        public void ShowPopupDemo_closes_from_its_button_and_its_picker()
        {
            Launch();
            var navigation = Phone.Invoke(() => Xamarin.Forms.Application.Current.MainPage.Navigation);
            // There are two ways to close the popup: clicking the button that is its layout's
            // second child, or setting the picker, its first child, to index 0. Each way pushes a
            // new popup and waits until the modal stack is empty.
            foreach (var close in new Action<StackLayout>[] { s => ((Button)s.Children[1]).SendClicked(), s => ((Picker)s.Children[0]).SelectedIndex = 0 })
            {
                Phone.Invoke(() =>
                {
                    var popup = new ShowPopupDemo();
                    navigation.PushModalAsync(popup);
                    close((StackLayout)popup.Content);
                });
                WaitUntil(() => Phone.Invoke(() => navigation.ModalStack.Count == 0));
            }
        }
    
        [Fact]
        public void Contactenos_buttons_dial_mail_and_open_the_config_uris()
        {
            Launch();
            Tap("Contáctenos");
            // Each contact button is tapped once, and the printed lines show the dial and mail
            // intents and the URIs built from the config's phone, WhatsApp number, Twitter user
            // and Facebook user.
            Tap("L L A M A R");
            Tap("E M A I L");
            Tap("W H A T S A P P");
            Tap("T W I T T E R");
            Tap("F A C E B O O K");
            Assert.True(Printed("[intent] android.intent.action.DIAL data=tel:+570000000000"));
            Assert.True(Printed("[intent] android.intent.action.SENDTO data=mailto: flags=NewTask android.intent.extra.SUBJECT=Contacto desde APP PrideNor Radio"
                + " android.intent.extra.TEXT=Amigos de PrideNor Radio android.intent.extra.EMAIL=contacto@radio.example"));
            Assert.True(Printed("[uri] https://api.whatsapp.com/send?phone=570000000001&text="));
            Assert.True(Printed("[uri] https://twitter.com/intent/tweet?text=@pridenor_tw%20-%20"));
            Assert.True(Printed("[uri] https://www.messenger.com/t/pridenor.fb"));

            // With an empty phone number, LLAMAR gives an alert instead of a dial intent.
            App._telefono = "";
            Tap("L L A M A R");
            Assert.True(Printed("[alert] Error de acción: No hay un número de teléfono válido [OK]"));
        }

        [Fact]
        public void Compartir_opens_the_share_sheet_with_the_config_message()
        {
            Launch();
            Tap("Compartir");
            // The closing parenthesis picks the page's button instead of the menu row, because Tap
            // takes the first line that contains the text.
            Tap("Compartir)");
            Assert.True(Printed("[intent] android.intent.action.CHOOSER flags=NewTask android.intent.extra.TITLE=Recomendación: PrideNor Radio android.intent.extra.INTENT={android.intent.action.SEND type=text/plain"
                + " android.intent.extra.TEXT=Escucha PrideNor Radio en https://radio.example android.intent.extra.SUBJECT=PrideNor Radio}"));
        }

        [Fact]
        public void IShare_from_DependencyService_opens_the_android_chooser()
        {
            Launch();
            // The shared service answers "TRUE" and opens a chooser with ClearTop and NewTask and
            // its own title, unlike the share on the Compartir page.
            Assert.Equal("TRUE", Phone.Invoke(() => DependencyService.Get<IShare>().Shareapp()));
            Assert.True(Printed("[intent] android.intent.action.CHOOSER flags=ClearTop, NewTask android.intent.extra.TITLE=Radio Ejemplo android.intent.extra.INTENT={android.intent.action.SEND type=text/plain"));
        }
    }
}
