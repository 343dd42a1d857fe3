// Stand-in for Rg.Plugins.Popup, which is not served here: a popup is a ContentPage shown as a
// modal page, and PopAsync closes the topmost one.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static Task PopAsync(bool animate = true)
        {
            return Application.Current.MainPage.Navigation.PopModalAsync(animate);
        }
    }
}
