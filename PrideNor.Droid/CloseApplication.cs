using Xamarin.Forms;
using PrideNor.Droid;
using Android.App;

[assembly: Dependency(typeof(CloseApplication))]
namespace PrideNor.Droid
{
    /// <summary>
    /// Clase CloseApplication utilizada para cerrar la aplicación en Android
    /// </summary>
    public class CloseApplication : ICloseApplication
    {
        public void Close()
        {
            // Finishes the activity started by Forms.Init and every activity under it.
            var activity = (Activity)Forms.Context;
            activity.FinishAffinity();
        }
    }
}
