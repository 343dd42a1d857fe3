/*
 * Hosts the app's side menu and swaps the detail area when a menu entry is picked. Choosing the
 * entry titled Salir stops playback and closes the app through a platform service. Any other
 * entry's page type is created by reflection and wrapped in a NavigationPage. After each
 * navigation the menu items are rebuilt so the chosen entry looks highlighted and every other
 * entry looks normal. On appearing, a missing internet connection triggers an alert and then
 * closes the app.
 */
using MediaManager;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrideNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMasterDetailPage : MasterDetailPage
    {
        /// <summary>
        /// Static reference to the menu page so other code can reach it without this page's
        /// instance.
        /// </summary>
        public static MainMasterDetailPageMaster _MasterPage;

        public MainMasterDetailPage()
        {
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            _MasterPage = MasterPage;
        }

        protected override async void OnAppearing()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("No hay Internet!", "Esta aplicación requiere una conexión a Internet para ser utilizada.", "OK");
                // Runs only after the alert is dismissed, because the alert is awaited first.
                DependencyService.Get<ICloseApplication>().Close();
            }
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainMasterDetailPageMenuItem;

            if (item == null)
                return;

            // The exit entry is recognised by its title text, not by its target type.
            if (item.Title == "Salir")
            {
                try
                {
                    // A failure to stop playback is ignored so the app still closes.
                    CrossMediaManager.Current.Stop();
                }
                catch (Exception)
                {
                }
                DependencyService.Get<ICloseApplication>().Close();
            }
            else
            {
                // TargetType must be a Page subclass with a public parameterless constructor, or
                // the creation or the cast throws.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;

                Detail = new NavigationPage(page);
                IsPresented = false;

                // Clearing the selection lets the same entry be chosen again, since ItemSelected
                // fires only when the selection changes.
                MasterPage.ListView.SelectedItem = null;

                UpdateMenuItemColors(item);
            }
        }

        void UpdateMenuItemColors(MainMasterDetailPageMenuItem item)
        {
            var _MenuItems = (MasterPage.BindingContext as MainMasterDetailPageMaster.MainMasterDetailPageMasterViewModel).MenuItems;

            // Indexing by item.Id relies on each entry's Id matching its position in the list.
            // With three entries and entry 1 chosen, index 1 gets white text on #057486 with its
            // hover image, while indices 0 and 2 get black text on #fef8ec with their main image.
            _MenuItems[item.Id] = new MainMasterDetailPageMenuItem { Id = item.Id, Title = item.Title, TitleColor = "White", backgroundColor = "#057486", TargetType = item.TargetType, ImageSource = item.ImageSourceOver, ImageSourceMain = item.ImageSourceMain, ImageSourceOver = item.ImageSourceOver };

            for (var i = 0; i <= _MenuItems.Count - 1; i++)
            {
                if (item.Id != i)
                {
                    // Every other entry, including one highlighted earlier, is rebuilt with the
                    // normal colours and main image, and its Id is reset to its index.
                    _MenuItems[i] = new MainMasterDetailPageMenuItem { Id = i, Title = _MenuItems[i].Title, TitleColor = "Black", backgroundColor = "#fef8ec", TargetType = _MenuItems[i].TargetType, ImageSource = _MenuItems[i].ImageSourceMain, ImageSourceMain = _MenuItems[i].ImageSourceMain, ImageSourceOver = _MenuItems[i].ImageSourceOver };
                }
            }
        }

    }
}
