// Phone stand-in: the phone itself, with one main thread and a text screen (a device and a
// renderer, not rebuilt). It launches the app's MainLauncher activity, prints the page shown and
// taps what is numbered on it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public class Phone : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly ManualResetEventSlim ended = new ManualResetEventSlim();
        readonly List<Action> actions = new List<Action>();
        readonly TextWriter screen;
        readonly Thread thread;

        Phone(TextWriter screen)
        {
            this.screen = TextWriter.Synchronized(screen);
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>
        /// Hides SynchronizationContext.Current: this is the last launched phone, whatever context
        /// the calling thread has.
        /// </summary>
        public static new Phone Current { get; private set; }

        public Xamarin.Forms.Application App { get; internal set; }

        public Activity Activity { get; private set; }

        /// <summary>The screen as it was last printed.</summary>
        public string Shown { get; private set; } = "";

        public bool Ended => ended.IsSet;

        internal bool OnMainThread => Thread.CurrentThread == thread;

        /// <summary>Starts the app's MainLauncher activity and prints its first screen.</summary>
        public static Phone Launch(Assembly app, TextWriter screen)
        {
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var phone = Current = new Phone(screen);
            try
            {
                phone.Invoke(() =>
                {
                    Android.App.Application.Context = new Android.App.Application();
                    phone.Activity = (Activity)Activator.CreateInstance(launcher);
                    phone.Activity.Create(null);
                    phone.Enable();
                    phone.App.MainPage.SendAppearing();
                });
                phone.Invoke(phone.Render);
            }
            catch (Exception)
            {
                phone.Dispose();
                throw;
            }
            return phone;
        }

        /// <summary>Runs the app with a person at the screen: each line typed taps its number.</summary>
        public static int Run(Assembly app, TextReader input, TextWriter screen)
        {
            Phone phone;
            try
            {
                phone = Launch(app, screen);
            }
            catch (Exception e)
            {
                screen.WriteLine("[crash] " + e);
                return 1;
            }
            new Thread(() =>
            {
                string line;
                while (!phone.Ended && (line = input.ReadLine()) != null)
                    phone.Type(line);
                phone.ended.Set();
            }) { IsBackground = true }.Start();
            phone.ended.Wait();
            return 0;
        }

        /// <summary>A line typed: its number taps what the screen shows under it; then the screen is printed again.</summary>
        public void Type(string line)
        {
            Invoke(() =>
            {
                if (int.TryParse(line, out var number) && number >= 1 && number <= actions.Count)
                    actions[number - 1]();
            });
            Invoke(Render);
        }

        public T Invoke<T>(Func<T> function)
        {
            if (queue.IsAddingCompleted)
                throw new InvalidOperationException("the phone is off");
            var result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Invoke(Action action) => Invoke(() =>
        {
            action();
            return 0;
        });

        public bool WaitForEnd(TimeSpan timeout) => ended.Wait(timeout);

        public void Dispose() => queue.CompleteAdding();

        /// <summary>
        /// The base SynchronizationContext queues callbacks to the thread pool; here they go to
        /// this phone's single main thread, and once Dispose has completed the queue they are
        /// silently dropped.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => Post(() => callback(state));

        /// <summary>
        /// The base class runs the callback directly on the caller's thread; here a caller off the
        /// main thread blocks until the main thread has run it, and an exception from the callback
        /// is rethrown to that caller.
        /// </summary>
        public override void Send(SendOrPostCallback callback, object state)
        {
            if (OnMainThread)
                callback(state);
            else
                Invoke(() => callback(state));
        }

        /// <summary>
        /// Returns this same instance, where the base class makes a new plain
        /// SynchronizationContext, so copies still post to the main thread.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        internal void Post(Action action)
        {
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        internal void Print(string text) => screen.WriteLine(text);

        internal void Finish()
        {
            if (Ended)
                return;
            Print("[app finished]");
            ended.Set();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Print("[crash] " + e);
                    Finish();
                }
            }
        }

        // Pages on the screen are platform-enabled, so their alerts show.
        void Enable()
        {
            foreach (var page in Pages(App.MainPage))
                page.IsPlatformEnabled = true;
        }

        static IEnumerable<Page> Pages(Page page)
        {
            yield return page;
            var inner = page is NavigationPage navigation ? new[] { navigation.CurrentPage }
                : page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
                : new Page[0];
            foreach (var child in inner.SelectMany(Pages))
                yield return child;
        }

        void Render()
        {
            if (Ended)
                return;
            Enable();
            if (Ended)
                return;
            actions.Clear();
            var lines = new List<string> { "----------------------------------------" };
            foreach (var page in Pages(App.MainPage).OfType<ContentPage>())
            {
                lines.Add("== " + page.Title + " ==");
                Walk(page.Content, lines);
            }
            lines.Add("(type a number and Enter)");
            Shown = string.Join(Environment.NewLine, lines);
            Print(Shown);
        }

        void Walk(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    Add(lines, Text(label.Text), Tap(label));
                    return;
                case Button button:
                    Add(lines, "(" + Text(button.Text) + ")", button.IsEnabled ? button.SendClicked : (Action)null);
                    return;
                case Switch toggle:
                    Add(lines, "switch " + (toggle.IsToggled ? "on" : "off"), () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case Picker picker:
                    lines.Add("    picker " + picker.Title + ": " + picker.SelectedItem);
                    for (var i = 0; i < picker.Items.Count; i++)
                    {
                        var index = i;
                        Add(lines, "  " + picker.Items[i], () => picker.SelectedIndex = index);
                    }
                    return;
                case Image image:
                    var tap = Tap(image);
                    if (tap != null)
                        Add(lines, "image " + image.Source, tap);
                    return;
                case WebView web:
                    lines.Add("    web view " + (web.Source as UrlWebViewSource)?.Url);
                    return;
                case ListView list:
                    if (list.HeaderElement != null)
                        Walk(list.HeaderElement, lines);
                    foreach (var item in list.ItemsSource)
                    {
                        var row = (ViewCell)list.ItemTemplate.CreateContent();
                        row.BindingContext = item;
                        var texts = Descendants(row.View).OfType<Label>().Select(l => Text(l.Text));
                        var highlight = row.View.BackgroundColor != list.BackgroundColor ? "  (highlighted)" : "";
                        Add(lines, string.Join(" ", texts) + highlight, () => list.SelectedItem = item);
                    }
                    if (list.FooterElement != null)
                        Walk(list.FooterElement, lines);
                    return;
            }
            foreach (var child in element.LogicalChildren)
                Walk(child, lines);
        }

        void Add(List<string> lines, string text, Action action)
        {
            if (action == null)
            {
                lines.Add("    " + text);
                return;
            }
            actions.Add(action);
            lines.Add($"[{actions.Count}] {text}");
        }

        static Action Tap(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count == 0 || !view.IsEnabled)
                return null;
            return () => taps.ForEach(t => t.SendTapped(view));
        }

        static IEnumerable<Element> Descendants(Element element) =>
            element.LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        // The screen has no icon font: an icon (a private-use character) shows as its code.
        static string Text(string text) =>
            string.Concat((text ?? "").Select(c => c >= '\uE000' && c <= '\uF8FF' ? $"<{(int)c:x}>" : c.ToString()));
    }
}
