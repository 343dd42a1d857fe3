/*
 * Lets the user change playback, push and app-closing settings and stores them through Local. The
 * constructor loads the stored Adjustments into the switches, and each handler then shows an alert
 * or the time popup before writing a full Adjustments record via SaveConfiguration. Turning the
 * timer switch on only opens the popup, and the close time is saved once a minute count is picked.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdjustmentsPage : ContentPage
    {
        /// <summary>
        /// Close time reused by later saves; it keeps the loaded value unless the picker sets a new
        /// one.
        /// </summary>
        DateTime TiempoApagado;

        public AdjustmentsPage()
        {
            InitializeComponent();

            AutoPlaySwitch.IsToggled = new Local().GetAdjustment().AutoPlay;
            TemporizadorSwitch.IsToggled = new Local().GetAdjustment().CloseApp;
            TiempoApagado = new Local().GetAdjustment().TimeCloseApp;
            // Handlers are attached after the switches are set, so loading the stored values
            // raises no alerts and no saves.
            AutoPlaySwitch.Toggled += AutoPlaySwitch_Ontoggle;
            TemporizadorSwitch.Toggled += TemporizadorSwitch_Ontoggle;

            if (TemporizadorSwitch.IsToggled)
            {
                labelTemporizador.Text = "La aplicación se cerrará a las " + TiempoApagado.ToString("hh:mm tt");
            }
        }

        private async void AutoPlaySwitch_Ontoggle(object sender, ToggledEventArgs e)
        {
            if (!e.Value)
            {
                await DisplayAlert("Reproducción Automática", "La Reproducción Automática se ha DESACTIVADO", "OK");
            }
            else
            {
                await DisplayAlert("Reproducción Automática", "¡La Reproducción Automática se ha ACTIVÓ correctamente!", "OK");
            }

            // The stored push setting is read again so that this save leaves it unchanged.
            SaveConfiguration(AutoPlaySwitch.IsToggled, TemporizadorSwitch.IsToggled, TiempoApagado, new Local().GetAdjustment().PushMessages);
        }

        private async void TemporizadorSwitch_Ontoggle(object sender, ToggledEventArgs e)
        {
            if (!e.Value)
            {
                labelTemporizador.Text = "Cerrar la APP según selección de tiempo";
                // With the timer off, the saved close time is moved a year ahead.
                SaveConfiguration(AutoPlaySwitch.IsToggled, TemporizadorSwitch.IsToggled, DateTime.Now.AddDays(365), new Local().GetAdjustment().PushMessages);

                await DisplayAlert("Estado Temporizador", "El temporizador se ha desactivado", "OK");
            }
            else
            {
                popupLoginView.IsVisible = true;
            }
        }

        private async void NotificacionesPushSwitch_Ontoggle(object sender, ToggledEventArgs e)
        {
            if (!e.Value)
            {
                await DisplayAlert("Notificaciones Push", "Las notificaciones Push se han DESACTIVADO", "OK");
            }
            else
            {
                await DisplayAlert("Notificaciones Push", "¡Las notificaciones Push se ACTIVARON correctamente!", "OK");
            }

            SaveConfiguration(AutoPlaySwitch.IsToggled, TemporizadorSwitch.IsToggled, TiempoApagado, e.Value);
        }

        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var text = ((Picker)sender).SelectedItem.ToString();
            // An item such as "15 Minutos" becomes "15", so at 10:00 the close time is 10:15 and
            // the label shows 10:15 with its AM/PM marker.
            text = text.Replace(" Minutos", "");
            TiempoApagado = DateTime.Now.AddMinutes(Convert.ToInt32(text));
            labelTemporizador.Text = "La aplicación se cerrará a las " + TiempoApagado.ToString("hh:mm tt");
            popupLoginView.IsVisible = false;
            SaveConfiguration(AutoPlaySwitch.IsToggled, TemporizadorSwitch.IsToggled, TiempoApagado, new Local().GetAdjustment().PushMessages);
        }

        /// <summary>
        /// Replaces the whole stored record, so every caller must pass the current values of the
        /// fields it does not change.
        /// </summary>
        void SaveConfiguration(bool AutoPlay, bool CloseApp, DateTime TimeCloseApp, bool PushMessages)
        {
            Local local = new Local();

            local.SaveAdjustment(new Adjustments()
            {
                AutoPlay = AutoPlay,
                CloseApp = CloseApp,
                TimeCloseApp = TimeCloseApp,
                PushMessages = PushMessages
            });
        }
    }
}
