/*
 * A popup page from Rg.Plugins.Popup; its button closes it, and so does any change of the picker
 * selection.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    public partial class ShowPopupDemo : PopupPage
    {
        public ShowPopupDemo()
        {
            InitializeComponent();
        }
        async void Button_Clicked(object sender, System.EventArgs e)
        {
            // Dont forget awai keyword while closeing PopupPage
            await PopupNavigation.PopAsync(true);
        }
        /// <summary>
        /// Fires on every picker selection change, closing the popup right away.
        /// </summary>
        async void OnPickerSelectedIndexChanged(object sender, System.EventArgs e)
        {
            new AdjustmentsPage();
            // Passing true animates the dismissal.
            await PopupNavigation.PopAsync(true);
        }
    }
}
