/*
 * Base of the app tests. One station runs on a free port for the whole run, while each test
 * instance gets a fresh temporary HOME and the config URL that points at that station. Launch
 * starts the phone, which writes into the Screen writer, and Tap, Printed and WaitUntil act on
 * that output. Settings reads the JSON the app saves.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MediaManager;
using Newtonsoft.Json;
using PhoneStandIn;
using PrideNor;
using PrideNor.Droid;
using Xunit;

// Xamarin.Forms' state is static: one phone at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrideNor.Tests
{
    /// <summary>Launches the app as the phone does, against the station stand-in, with its own home folder.</summary>
    public abstract class PhoneTest : IDisposable
    {
        // One station for the whole run: the home page reads the stream's URL once.
        protected static readonly int Port = FreePort();
        protected static HttpListener StationListener = Station.Start(Port);

        protected readonly string Home = Directory.CreateTempSubdirectory().FullName;
        protected readonly StringWriter Screen = new StringWriter();
        protected Phone Phone;

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("PRIDENOR_CONFIG_URL", $"http://127.0.0.1:{Port}/mobile/config.php");
        }

        /// <summary>
        /// The file is read as JSON by Settings and written as JSON by the tests, despite its
        /// extension.
        /// </summary>
        protected string SettingsFile => Path.Combine(Home, "Documents", "Adjustment.binary");

        protected Adjustments Settings => JsonConvert.DeserializeObject<Adjustments>(File.ReadAllText(SettingsFile));

        protected void Launch()
        {
            // Any earlier phone is disposed first, so a second Launch in one test relaunches the
            // app. Both launches write to the same Screen, which is what Printed searches.
            Phone?.Dispose();
            Phone = Phone.Launch(typeof(MainActivity).Assembly, Screen);
        }

        /// <summary>Types the number that the screen shows beside the text.</summary>
        protected void Tap(string text)
        {
            // This takes the first "[n] " row containing the text anywhere after its number, so
            // "[4] Ajustes" makes Tap type "4". The text is escaped, so parentheses or brackets in
            // a label match literally.
            var line = Regex.Match(Phone.Shown, @"^\[(\d+)\] .*" + Regex.Escape(text), RegexOptions.Multiline);
            Assert.True(line.Success, text + " is not on the screen:\n" + Phone.Shown);
            Phone.Type(line.Groups[1].Value);
        }

        protected bool Printed(string text) => Phone.Invoke(() => Screen.ToString().Contains(text));

        protected static void WaitUntil(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                // The check runs every 50 ms, and the test fails once the deadline passes with the
                // condition still false.
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        protected static int FreePort()
        {
            // Port 0 makes the system choose a free port. The port is released before it is
            // returned, so it has no listener until a caller starts one.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Phone?.Dispose();
            // Stopping the player keeps a playing state from carrying over into the next test.
            CrossMediaManager.Current.Stop();
        }
    }
}
