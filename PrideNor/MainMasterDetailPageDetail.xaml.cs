/*
 * Home page that streams one audio address through the shared media player and keeps a single
 * play/pause button in step with the player's state. The constructor may start playback based on
 * saved settings, subscribes to player state changes, and starts a 10-second timer that also
 * closes the app once the saved close time has passed. A tap toggles between Play and Pause, and
 * the button stays disabled while the call is awaited. UpdateDetails fetches JSON on a background
 * thread and reads track fields from it, ignoring any error.
 */
using MediaManager;
using MediaManager.Playback;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMasterDetailPageDetail : ContentPage
    {
        /// <summary>
        /// Static, so it is read from App._stream once, when the type is first used; both
        /// Reproducir and the button's play branch stream this value.
        /// </summary>
        public static string servidor_audio = App._stream;

        /// <summary>
        /// The newest home page: only it keeps its timer and its player handler, so a page that the
        /// menu replaced is released.
        /// </summary>
        static MainMasterDetailPageDetail actual;
        /// <summary>
        /// Kept in a field so a newer page can remove this exact delegate; a new lambda with the
        /// same body would not match in -=.
        /// </summary>
        EventHandler estadoCambiado;

        public MainMasterDetailPageDetail()
        {
            InitializeComponent();
            Title = App._name;
            // When AutoPlay is off, only the stopped-state glyph is set. Otherwise playback starts
            // without being awaited and the playing-state glyph is shown at once.
            if (!new Local().GetAdjustment().AutoPlay)
            {
                BtnReproductor.Text = "\uF04B";
            }
            else
            {
                Reproducir();
                BtnReproductor.Text = "\uF04C";               
            }

            // The previous page's handler is detached before actual moves on, so only the newest
            // page updates its button.
            if (actual != null)
            {
                CrossMediaManager.Current.StateChanged -= actual.estadoCambiado;
            }
            actual = this;
            // Runs every 10 seconds until a newer home page replaces this one; each tick checks the
            // scheduled close time and resyncs the icon.
            Device.StartTimer(TimeSpan.FromSeconds(10), () =>
            {
                // The close time is pushed a year ahead and CloseApp is set to false before
                // closing, so the app does not close again as soon as it restarts; AutoPlay and
                // PushMessages keep their stored values.
                if (DateTime.Now >= new Local().GetAdjustment().TimeCloseApp)
                {
                    new Local().SaveAdjustment(new Adjustments
                    {
                        AutoPlay = new Local().GetAdjustment().AutoPlay,
                        CloseApp = false,
                        TimeCloseApp = DateTime.Now.AddDays(365),
                        PushMessages = new Local().GetAdjustment().PushMessages
                    });
                    DependencyService.Get<ICloseApplication>().Close();
                }
                Validar_estado_player();
                // Returning false stops the timer, so an older page's timer ends on its next tick.
                return actual == this;
            });
            estadoCambiado = (sender, e) =>
            {
                Validar_estado_player();
            };
            CrossMediaManager.Current.StateChanged += estadoCambiado;

        }
        /// <summary>
        /// async void: callers cannot await it, and an exception from Play does not reach them.
        /// </summary>
        public async void Reproducir()
        {
            await CrossMediaManager.Current.Play(servidor_audio);
        }
        public void Validar_estado_player()
        {
            var state = CrossMediaManager.Current.State.ToString();

            // The state is compared by its enum name; any other state leaves the text unchanged.
            if (state == "Stopped" || state == "Paused")
            {
                BtnReproductor.Text = "\uF04B";
            }
            else if (state == "Playing")
            {
                BtnReproductor.Text = "\uF04C";
            }

        }

        async void OnButtonClicked(object sender, EventArgs args)
        {
            //Determinar si el botón del reproductor es play o pause

            var state = CrossMediaManager.Current.State.ToString();

            // During the await the text is cleared, the button is disabled and the indicator runs,
            // so another tap cannot start a second Play or Pause.
            if (state == "Stopped" || state == "Paused")
            {
                BtnReproductor.Text = "";
                BtnReproductor.IsEnabled = false;
                mainActivityIndicator.IsRunning = true;
                HomePageItems.PlayerStatus = "Play";
                await CrossMediaManager.Current.Play(servidor_audio);
                mainActivityIndicator.IsRunning = false;                
                BtnReproductor.Text = "\uF04C";
                BtnReproductor.IsEnabled = true;
            }
            else if (state == "Playing")
            {
                BtnReproductor.Text = "";
                BtnReproductor.IsEnabled = false;
                mainActivityIndicator.IsRunning = true;
                HomePageItems.PlayerStatus = "Pause";
                await CrossMediaManager.Current.Pause();
                mainActivityIndicator.IsRunning = false;
                BtnReproductor.Text = "\uF04B";
               BtnReproductor.IsEnabled = true;
            }
            else
            {
                // Any state other than these three only shows a toast with the state name.
                DependencyService.Get<IToastMaker>().ShowMessage("Estado no identificado ==> " + state);
            }
        }
        private async void UpdateDetails()
        {
            try
            {
                string datos = "Title";
                // GetData runs on the thread pool so the fetch does not block the UI; datos is
                // parsed after the await.
                await Task.Run(() =>
                {
                    Server server = new Server();
                    datos = server.GetData();
                    return;
                });
                var json = JObject.Parse(datos);
                var data = json.GetValue("data");

                // Expects "data" to be an array of objects, each with "title" and a "track" object
                // holding artist, title and imageurl; a missing property throws and the empty
                // catch ignores it.
                JArray coleccion = JArray.Parse(data.ToString());
                foreach (JObject aux in coleccion.Children<JObject>())
                {
                    var Title = aux.Property("title").Value.ToString();
                    var track = aux.Property("track").Value;

                    var trackInfo = JObject.Parse(track.ToString());
                    var artistName = trackInfo.GetValue("artist").ToString();
                    var songName = trackInfo.GetValue("title").ToString();
                    var image = trackInfo.GetValue("imageurl").ToString();               
            }
            }
            catch (Exception)
            {
                
            }
        }
    }
}
