using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace PrideNor.Droid
{
    /// <summary>
    /// Clase MainActivity utilizada para iniciar Xamarin.Forms y cargar la aplicación
    /// </summary>
    [Activity(Label = "PrideNor", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
