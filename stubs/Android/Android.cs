// Phone stand-in: the members of Android's API that the head calls, on a text screen. Started
// activities, intents and toasts are printed instead of shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using PhoneStandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Empty here, whereas Android's own base OnCreate does real work and throws
        /// SuperNotCalledException when an override skips calling it; this stub never checks.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>
        /// On Android this finishes only this activity and those below it in the task; here it ends
        /// the whole phone session through Phone.Finish.
        /// </summary>
        public void FinishAffinity()
        {
            IsFinishing = true;
            Phone.Current.Finish();
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// Prints the intent's text instead of starting any activity.
        /// </summary>
        public void StartActivity(Intent intent) => Phone.Current.Print("[intent] " + intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        Android.Net.Uri data;
        string type;
        ActivityFlags flags;

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
            : this(action)
        {
            data = uri;
        }

        public string Action { get; }

        public Intent SetType(string value)
        {
            type = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        /// <summary>
        /// Keeps the array as one comma-joined string, where Android stores the array itself.
        /// </summary>
        public Intent PutExtra(string name, string[] value)
        {
            extras[name] = string.Join(",", value);
            return this;
        }

        public Intent SetFlags(ActivityFlags value)
        {
            flags = value;
            return this;
        }

        public Intent AddFlags(ActivityFlags value)
        {
            flags |= value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser).PutExtra(ExtraTitle, title);
            chooser.extras[ExtraIntent] = target;
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string> { Action };
            if (data != null)
                parts.Add("data=" + data);
            if (type != null)
                parts.Add("type=" + type);
            if (flags != 0)
                parts.Add("flags=" + flags);
            parts.AddRange(extras.Select(e => e.Key + "=" + (e.Value is Intent ? "{" + e.Value + "}" : e.Value)));
            return string.Join(" ", parts);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        string text;

        public static Uri Parse(string uriString) => new Uri { text = uriString };

        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids in the head's Resource classes are this phone's ids already.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        /// <summary>
        /// The context and duration are ignored, and Show prints at once instead of showing the
        /// text for a time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Phone.Current.Print("[toast] " + text);
    }
}
