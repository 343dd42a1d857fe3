/*
 * Handles the contact page's buttons, turning configuration values loaded by App into outgoing
 * actions: a phone call, a WhatsApp chat with prefilled text, an email, a Messenger conversation
 * or a tweet mention. The web channels build a URL and hand it to Device.OpenUri. Calls and email
 * go through Xamarin.Essentials and report failures with an alert instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            InitializeComponent();
        }

        async void CallBtn_Clicked(object sender, EventArgs e)
        {
            await PlacePhoneCall(App._telefono);
        }

        void WhatsappBtn_Clicked(object sender, EventArgs e)
        {
            // The configured number goes in the phone query parameter, and the text parameter
            // carries a fixed percent-encoded greeting.
            Device.OpenUri(new Uri("https://api.whatsapp.com/send?phone=" + App._whatsapp + "&text=Hola%20amigos%20de%20miradio.example!%20Me%20gustar%C3%ADa%20obtener%20informaci%C3%B3n%20de%20su%20pagina%20Web"));

        }

        async void EmailBtn_Clicked(object sender, EventArgs e)
        {
            // One recipient, the configured address; the subject and the body both include the
            // configured name.
            List<string> recipients = new List<string>();
            recipients.Add(App._email);
            await SendEmail("Contacto desde APP " + App._name, "Amigos de " + App._name, recipients);
        }

        void FacebookBtn_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.messenger.com/t/" + App._user_facebook));
        }

        void TwitterBtn_Clicked(object sender, EventArgs e)
        {
            // Opens a tweet composer whose text starts with @ and the configured handle, followed
            // by an encoded space-dash-space so the user types after it.
            Device.OpenUri(new Uri("https://twitter.com/intent/tweet?text=@" + App._user_twitter + "%20-%20"));
        }

        /// <summary>
        /// Opens the device mail composer with the given fields; an unsupported email feature and
        /// any other failure show the same alert.
        /// </summary>
        public async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new Xamarin.Essentials.EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                };
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                await DisplayAlert("Error de acción", "No se ha detectado una aplicación para el envio de email. Por favor validar su configuración de correo electrónico en este dispositivo", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Error de acción", "No se ha detectado una aplicación para el envio de email. Por favor validar su configuración de correo electrónico en este dispositivo", "OK");
            }
        }

        /// <summary>
        /// PhoneDialer.Open is synchronous, so the method is async only to await the alerts. An
        /// ArgumentNullException is shown as a missing valid number, an unsupported dialer gets its
        /// own alert, and any other exception is swallowed without feedback.
        /// </summary>
        public async Task PlacePhoneCall(string number)
        {
            try
            {
                Xamarin.Essentials.PhoneDialer.Open(number);
            }
            catch (ArgumentNullException)
            {
                await DisplayAlert("Error de acción", "No hay un número de teléfono válido", "OK");
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                await DisplayAlert("Error de acción", "No se ha reconocido el marcador de teléfonos de este dispositivo", "OK");
            }
            catch (Exception)
            {
            }
        }
    }
}
