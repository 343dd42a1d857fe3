/*
 * Registers with Xamarin.Forms' DependencyService an Android IShare implementation that opens the
 * system share chooser with a fixed plain-text invitation.
 */
using Android.Content;
using Android.App;
using PrideNor;
using Xamarin.Forms;
using PrideNor.Droid;

[assembly: Dependency(typeof(AndroidShareapp))]
namespace PrideNor.Droid
{
    /// <summary>
    /// Clase AndroidShareapp utilizada para compatibilidad con la dependencia compartir para Android
    /// </summary>
    public class AndroidShareapp : IShare
    {
        public string Shareapp()
        {
            var context = Android.App.Application.Context;
            string Text = "Te invito a entrar ahora mismo a www.PrideNor.example para disfrutar del mejor contenido musical! Síguenos en redes sociales y descarga nuestras APP\u0092 en Google Play y APP Store";
            string Titular = "Radio Ejemplo";
            string tipo = "text/plain";

            Intent compartir = new Intent(Intent.ActionSend);
            compartir.SetType(tipo);

            compartir.PutExtra(Intent.ExtraSubject, "Te Invito a que Conozcas PrideNor.example");
            compartir.PutExtra(Intent.ExtraText, Text);
            compartir.PutExtra(Intent.ExtraTitle, "Te Invito a que Conozcas PrideNor.example");


            // Wrapping the send intent in a chooser makes Android list every app accepting
            // text/plain, titled with Titular.
            Intent intent = Intent.CreateChooser(compartir, Titular);
            // SetFlags replaces any existing flags, so it must run before AddFlags.
            intent.SetFlags(ActivityFlags.ClearTop);
            // NewTask is required because the application context is not an Activity; without it
            // StartActivity throws.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
            // Returns "TRUE" once the chooser launches, whether or not the user shares.
            return "TRUE";
        }
    }
}
