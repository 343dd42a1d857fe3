// Phone stand-in for Xamarin.Forms' Android platform (a renderer, not rebuilt): Forms.Init gives
// Xamarin.Forms this phone's main thread, timers, URIs and alerts; LoadApplication hands the app to
// the text screen.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using PhoneStandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static Forms()
        {
            // Alerts are printed and answered at once, true whenever an accept button exists,
            // where Xamarin.Forms on Android shows a dialog and waits for the user's choice.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
            {
                Phone.Current.Print($"[alert] {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                alert.SetResult(alert.Accept != null);
            });
        }

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PhonePlatformServices(Phone.Current);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
        }
    }

    class PhoneResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhonePlatformServices : IPlatformServices
    {
        readonly Phone phone;

        public PhonePlatformServices(Phone phone)
        {
            this.phone = phone;
        }

        public bool IsInvokeRequired => !phone.OnMainThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => phone.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => phone.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void OpenUriAction(Uri uri) => phone.Print("[uri] " + uri.AbsoluteUri);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        /// <summary>
        /// Xamarin.Forms on Android supplies a working ticker, so any animation that needs one
        /// throws here instead.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException("no animations on the text screen");

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void QuitApplication() => phone.Finish();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Only stores the app for the phone, with no native renderers built for its pages.
        /// </summary>
        public void LoadApplication(Application application) => Phone.Current.App = application;
    }
}
