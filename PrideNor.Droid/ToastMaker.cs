using Xamarin.Forms;
using PrideNor.Droid;
using Android.App;
using Android.Content;
using Android.Widget;

[assembly: Dependency(typeof(ToastMaker))]
namespace PrideNor.Droid
{
    /// <summary>
    /// Clase ToastMaker utilizada para crear un mensaje toast en Android
    /// </summary>
    public class ToastMaker : IToastMaker
    {

        public void ShowMessage(string message)
        {
            // Uses the application context, so the message needs no current activity.
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }
    }

}
