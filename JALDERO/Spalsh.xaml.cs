/*
 * Shows a splash page with embedded images and a grow-then-shrink animation, then opens the local
 * SQLite database to pick the next page. A Registration row leads to Menu. Otherwise, an
 * SMSSendStatus record dated today leads to OTPValidate with the stored employee code and mobile
 * number. Every other case goes to MainPage.
 */
using System;
using SQLite;
using JALDERO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALDERO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Spalsh : ContentPage
	{
		public SQLiteConnection conn;

		public Spalsh()
		{
			InitializeComponent();
			imgufast.Source = ImageSource.FromResource("JALDERO.Resource.ufastthumb.png");
			imglogo.Source = ImageSource.FromResource("JALDERO.Resource.logo.png");
			Image1.Source = ImageSource.FromResource("JALDERO.Resource.1.png");
			Image2.Source = ImageSource.FromResource("JALDERO.Resource.2.png");
			Image3.Source = ImageSource.FromResource("JALDERO.Resource.3.png");
			Image4.Source = ImageSource.FromResource("JALDERO.Resource.4.png");
			Image5.Source = ImageSource.FromResource("JALDERO.Resource.5.png");
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Each scaling is awaited in turn, so navigation waits for the whole animation: 1000 +
			// 4×500 + 4×500 + 1000 = 6000 ms.
			await Image1.ScaleTo(1.5, 1000, Easing.SpringIn);
			await Image2.ScaleTo(1.5, 500, Easing.SpringIn);
			await Image3.ScaleTo(1.5, 500, Easing.SpringIn);
			await Image4.ScaleTo(1.5, 500, Easing.SpringIn);
			await Image5.ScaleTo(1.5, 500, Easing.SpringIn);
			await Image5.ScaleTo(1, 500, Easing.SpringIn);
			await Image4.ScaleTo(1, 500, Easing.SpringIn);
			await Image3.ScaleTo(1, 500, Easing.SpringIn);
			await Image2.ScaleTo(1, 500, Easing.SpringIn);
			await Image1.ScaleTo(1, 1000, Easing.SpringIn);

			conn = DependencyService.Get<IDataBaseConnection>().DbConnection();

			// The && short-circuits, so the Registration count only runs when that table exists;
			// counting a missing table would raise an SQLite error.
			if (TableIsExists<Registration>(conn) && ValueExists(conn) > 0)
			{
				await Navigation.PushAsync(new Menu());
			}
			else if (TableIsExists<SMSSendStatus>(conn))
			{
				// ExecuteScalar reads the first row, so only one stored send record is consulted.
				int sentDay = conn.ExecuteScalar<int>("Select iDay From SMSSendStatus");
				int sentMonth = conn.ExecuteScalar<int>("Select iMonth From SMSSendStatus");
				int sentYear = conn.ExecuteScalar<int>("Select iYear From SMSSendStatus");
				int today = DateTime.Now.Day;
				int thisMonth = DateTime.Now.Month;
				int thisYear = DateTime.Now.Year;
				int employeeCode = conn.ExecuteScalar<int>("Select EmployeeCode From SMSSendStatus");
				string mobileNo = conn.ExecuteScalar<string>("Select RegMobileNo From SMSSendStatus");

				// Month and day each fit in two decimal digits, so year*10000 + month*100 + day is
				// unique per calendar day.
				if (thisYear * 10000 + thisMonth * 100 + today == sentYear * 10000 + sentMonth * 100 + sentDay)
				{
					await Navigation.PushAsync(new OTPValidate(employeeCode, mobileNo));
				}
				else
				{
					await Navigation.PushAsync(new MainPage());
				}
			}
			else
			{
				await Navigation.PushAsync(new MainPage());
			}
		}

		protected override bool OnBackButtonPressed()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				if (await DisplayAlert("Exit!", "Do you really want to exit from this App?", "Yes", "No"))
				{
					Close_App();
				}
			});
			// Returning true cancels the default back navigation; the app closes only if the user
			// confirms.
			return true;
		}

		public void Close_App()
		{
			Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
		}

		public bool TableIsExists<T>(SQLiteConnection conn)
		{
			string query = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
			// The table name is bound to the ? parameter; no matching sqlite_master row yields
			// null, so the method returns false.
			return conn.CreateCommand(query, typeof(T).Name).ExecuteScalar<string>() != null;
		}

		public int ValueExists(SQLiteConnection conn)
		{
			return conn.ExecuteScalar<int>("SELECT Count(*) FROM Registration");
		}
	}
}
