/*
 * Builds the side menu of a master-detail page. The constructor loads the XAML, binds a view model
 * holding six fixed menu entries, exposes the menu list and activity indicator through public
 * fields, and makes three social images open links stored on App when tapped. Each menu item
 * carries title and background colors, three image names and the page type it opens. Server
 * performs a blocking GET against App._datastream and returns either the response body or the
 * string "404".
 */
using System.Runtime.CompilerServices;

namespace PrideNor
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.IO;
	using System.Net;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using MediaManager;
	using System.Net.Http;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public  partial class MainMasterDetailPageMaster : ContentPage
	{
		/// <summary>
		/// Stays null until the constructor has run InitializeComponent and copied
		/// MenuItemsListView into it.
		/// </summary>
		public ListView ListView;
		
		public ActivityIndicator MainActivityIndicator;
		public MainMasterDetailPageMaster ()
		{
			InitializeComponent ();
			BindingContext = new MainMasterDetailPageMasterViewModel();
			// Must follow InitializeComponent, because that call creates MenuItemsListView and
			// mainActivityIndicator from the XAML.
			ListView = MenuItemsListView;
			MainActivityIndicator = mainActivityIndicator;

			// Each image gets a tap recognizer whose parameterless Command calls the matching
			// handler below.
			FacebookBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(FacebookBtn_Clicked)
			});

			InstagramBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(InstagramBtn_Clicked)
			});

			TwitterBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(TwitterBtn_Clicked)
			});


		}

		void FacebookBtn_Clicked()
		{
			// new Uri throws if App._facebook is null or not an absolute URI, so each handler
			// depends on App holding a full address.
			Device.OpenUri(new Uri(App._facebook));
		}

		void TwitterBtn_Clicked()
		{
			Device.OpenUri(new Uri(App._twitter));
			
		}

		void InstagramBtn_Clicked()
		{
			Device.OpenUri(new Uri(App._instagram));
		}

		public class MainMasterDetailPageMasterViewModel : INotifyPropertyChanged
		{
			public ObservableCollection<MainMasterDetailPageMenuItem> MenuItems { get; set; }
			
			public MainMasterDetailPageMasterViewModel()
			{
				// Ids run 0 to 5 in list order. Both "Inicio" and "Salir" set TargetType to
				// MainMasterDetailPageDetail.
				MenuItems = new ObservableCollection<MainMasterDetailPageMenuItem>(new[]
				{

					new MainMasterDetailPageMenuItem { 
						// Only this entry uses the teal background with a white title, and its
						// ImageSource is already the white "over" image. The other entries start
						// with their main image.
						Id = 0, 
						Title = "Inicio" , 
						TitleColor= "White",
						backgroundColor = "#057486",
						TargetType = typeof(MainMasterDetailPageDetail),
						ImageSource = "home_white.png",
						ImageSourceMain = "home.png",
						ImageSourceOver = "home_white.png"
					},

					new MainMasterDetailPageMenuItem {
						Id = 1,
						Title = "Sitio Web",
						TitleColor= "Black",
						backgroundColor = "#fef8ec",
						TargetType = typeof(WebPage),
						ImageSource = "web.png",
						ImageSourceMain = "web.png",
						ImageSourceOver = "web_white.png"
					},

					new MainMasterDetailPageMenuItem {
						Id = 2,
						Title = "Contáctenos",
						TitleColor= "Black",
						backgroundColor = "#fef8ec",
						TargetType = typeof(ContactUsPage),
						ImageSource = "contact.png",
						ImageSourceMain = "contact.png",
						ImageSourceOver = "contact_white.png"
					},

					new MainMasterDetailPageMenuItem {
						Id = 3,
						Title = "Compartir",
						TitleColor= "Black",
						backgroundColor = "#fef8ec",
						TargetType = typeof(ShareAppPage),
						ImageSource = "share.png",
						ImageSourceMain = "share.png",
						ImageSourceOver = "share_white.png"
					},

					new MainMasterDetailPageMenuItem {
						Id = 4,
						Title = "Ajustes",
						TitleColor= "Black",
						backgroundColor = "#fef8ec",
						TargetType = typeof(AdjustmentsPage),
						ImageSource = "adjustments.png",
						ImageSourceMain = "adjustments.png",
						ImageSourceOver = "adjustments_white.png"
					},

					new MainMasterDetailPageMenuItem {
						Id = 5,
						Title = "Salir",
						TitleColor= "Black",
						backgroundColor = "#fef8ec",
						TargetType = typeof(MainMasterDetailPageDetail),
						ImageSource = "close.png",
						ImageSourceMain = "close.png",
						ImageSourceOver = "close_white.png"
					}

				});
				
			}

			#region INotifyPropertyChanged Implementation
			public event PropertyChangedEventHandler PropertyChanged;
			/// <summary>
			/// CallerMemberName supplies the calling property's name. When there are no
			/// subscribers, the method returns without raising the event.
			/// </summary>
			void OnPropertyChanged([CallerMemberName] string propertyName = "")
			{
				if (PropertyChanged == null)
					return;

				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
			#endregion
		}
	}

	public class MainMasterDetailPageMenuItem
	{
		public MainMasterDetailPageMenuItem()
		{
			// Gives items a default target page, so any item created without setting TargetType
			// still opens MainMasterDetailPageDetail.
			TargetType = typeof(MainMasterDetailPageDetail);
		}
		public int Id { get; set; }
		public string Title { get; set; }
		public string TitleColor { get; set; }
		public string backgroundColor { get; set; }
		public string ImageSource { get; set; }
		public string ImageSourceMain { get; set; }
		public string ImageSourceOver { get; set; }

		public Type TargetType { get; set; }
	}
	public class Server
	{
		public string GetData()
		{

			// Any failure lands in the catch: a bad address, network errors, a WebException from
			// an HTTP error status, or a failed cast for a non-HTTP scheme. Callers detect failure
			// only by comparing the result with "404".
			try
			{
				WebRequest request = WebRequest.Create(App._datastream);
				request.Method = "GET";
				request.Credentials = CredentialCache.DefaultCredentials;
				using (WebResponse response = request.GetResponse())
				{
					// The cast requires an http or https address; any other scheme throws and
					// returns "404".
					Console.WriteLine(((HttpWebResponse)response).StatusDescription);
					Stream dataStream = response.GetResponseStream();
					StreamReader reader = new StreamReader(dataStream);
					string responseFromServer = reader.ReadToEnd();

					// Closes the reader and its stream before returning; the using block also
					// disposes the response.
					reader.Close();
					response.Close();
					return responseFromServer;
				}

			}
			catch (Exception)
			{
				return "404";

			}

		}
	}
}
