// Stand-in for Xamarin.Essentials' device build (the package's netstandard build only throws): the
// members that the shared pages call, each handing its request to the phone stand-in as the
// Android intent it stands for.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:"))
                .PutExtra(Intent.ExtraSubject, message.Subject)
                .PutExtra(Intent.ExtraText, message.Body)
                .PutExtra(Intent.ExtraEmail, message.To.ToArray());
            Platform.Start(intent);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrEmpty(number))
                throw new ArgumentNullException(nameof(number));
            Platform.Start(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
        }
    }

    // Title lies on the base class, as in the package that PrideNor.dll was built against.
    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Subject { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            var intent = new Intent(Intent.ActionSend).SetType("text/plain")
                .PutExtra(Intent.ExtraText, request.Text)
                .PutExtra(Intent.ExtraSubject, request.Subject);
            Platform.Start(Intent.CreateChooser(intent, request.Title));
            return Task.CompletedTask;
        }
    }

    static class Platform
    {
        // Started from the application context, so the activity needs a new task.
        public static void Start(Intent intent) => Android.App.Application.Context.StartActivity(intent.SetFlags(ActivityFlags.NewTask));
    }
}
