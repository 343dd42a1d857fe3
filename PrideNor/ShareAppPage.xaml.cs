/*
 * A page whose button handler passes App._sharemessage to ShareText, which opens the system share
 * dialog through Xamarin.Essentials.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShareAppPage : ContentPage
    {
        public ShareAppPage()
        {
            InitializeComponent();
        }
        private async void CompartirBtn_Clicked(object sender, EventArgs e)
        {
            await ShareText(App._sharemessage);
        }
        /// <summary>
        /// Public and awaitable, so other code can share any text.
        /// </summary>
        public async Task ShareText(string text)
        {
            // Subject is App._name and Title is a fixed prefix plus App._name.
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = text,
                Subject = App._name,
                Title = "Recomendación: " + App._name
            });
        }
    }
}
