/*
 * Fetches a JSON configuration document over HTTP while the application object is being
 * constructed, and copies fourteen of its top-level values into static properties that other pages
 * read, such as the contact page's phone, email and social handles. The request is synchronous, so
 * the constructor waits for it before parsing. MainPage is set only after parsing, so every value
 * is in place before the menu page is built. GetDataApp returns the raw response body, or a fixed
 * string when any exception occurs.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using Xamarin.Forms;

namespace PrideNor
{
    public partial class App : Application
    {
        /// <summary>
        /// Static so any page can read the configuration without a reference to the App instance;
        /// each holds the string form of the JSON key whose name matches without the leading
        /// underscore.
        /// </summary>
        public static string _name { get; set; }
        public static string _stream { get; set; }
        public static string _datastream { get; set; }
        public static string _sharemessage { get; set; }
        public static string _fondo { get; set; }
        public static string _web { get; set; }
        public static string _facebook { get; set; }
        public static string _twitter { get; set; }
        public static string _instagram { get; set; }
        public static string _user_facebook { get; set; }
        public static string _user_twitter { get; set; }
        public static string _telefono { get; set; }
        public static string _whatsapp { get; set; }
        public static string _email { get; set; }
        public App()
        {
            InitializeComponent();

            var _JSON = GetDataApp();

            // Each assignment parses the full response text again and reads one top-level key,
            // converting its token to a string.
            _name = JObject.Parse(_JSON).GetValue("name").ToString();
            _stream = JObject.Parse(_JSON).GetValue("stream").ToString();
            _datastream = JObject.Parse(_JSON).GetValue("datastream").ToString();
            _sharemessage = JObject.Parse(_JSON).GetValue("sharemessage").ToString();
            _fondo = JObject.Parse(_JSON).GetValue("fondo").ToString();
            _web = JObject.Parse(_JSON).GetValue("web").ToString();
            _facebook = JObject.Parse(_JSON).GetValue("facebook").ToString();
            _twitter = JObject.Parse(_JSON).GetValue("twitter").ToString();
            _instagram = JObject.Parse(_JSON).GetValue("instagram").ToString();
            _user_facebook = JObject.Parse(_JSON).GetValue("user_facebook").ToString();
            _user_twitter = JObject.Parse(_JSON).GetValue("user_twitter").ToString();
            _telefono = JObject.Parse(_JSON).GetValue("telefono").ToString();
            _whatsapp = JObject.Parse(_JSON).GetValue("whatsapp").ToString();
            _email = JObject.Parse(_JSON).GetValue("email").ToString();


            // Set last so the menu page and the pages it opens find the static values already
            // populated.
            MainPage = new NavigationPage(new MainMasterDetailPage());
        }

        public string GetDataApp()
        {
            try
            {
                // The address comes from the PRIDENOR_CONFIG_URL environment variable when it is
                // set, otherwise from a fixed default.
                WebRequest request = WebRequest.Create(Environment.GetEnvironmentVariable("PRIDENOR_CONFIG_URL") ?? "https://www.station.example/mobile/config.php");
                request.Method = "GET";
                request.Credentials = CredentialCache.DefaultCredentials;
                using (WebResponse response = request.GetResponse())
                {
                    // Logs the HTTP status text; the cast expects the response to be an HTTP one.
                    Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                    Stream dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);

                    string responseFromServer = reader.ReadToEnd();
                    reader.Close();
                    response.Close();

                    return responseFromServer;
                }
            }
            catch (Exception)
            {
                // Any failure, network or otherwise, yields this literal instead of JSON, so the
                // caller receives a string rather than an exception.
                return "404";
            }
        }
        /// <summary>
        /// Lifecycle hooks are empty; all startup work happens in the constructor.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
