using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorvoNex.Models.Flight;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;
using Refit;
using TorvoNex.Services.API;
using Newtonsoft.Json;
using TorvoNex.Services;

namespace TorvoNex.Views.Flight
{
    public partial class MyAirportSelector : ContentPage
    {
        IGrassAPI _api;
        private TaskCompletionSource<Airport> _result;

        private bool IsDom;

        void OnSearchCngaed(object sender, TextChangedEventArgs e)
        {
            string keyword = e.NewTextValue;
            // The match is a case-insensitive substring test on name, code or city. Empty text, or
            // no cached list yet, shows the whole cached list.
            if (!string.IsNullOrEmpty(keyword) && FlightSearchPage.AirportsMaster != null)
            {
                var datas = FlightSearchPage.AirportsMaster.Where(x => x.Name.ToLower().Contains(keyword.ToLower())
                    || x.Code.ToLower().Contains(keyword.ToLower())
                    || x.City.ToLower().Contains(keyword.ToLower()));
                System.Console.WriteLine("SEARCHING: " + keyword + ",, " + JsonConvert.SerializeObject(datas));
                AirportList.ItemsSource = datas;
            }
            else 
            {
                AirportList.ItemsSource = FlightSearchPage.AirportsMaster;
            }
        }

        public MyAirportSelector()
        {
            InitializeComponent();
            AirportList.ItemSelected += OnAirportSelected;
            Searchbar.TextChanged += OnSearchCngaed;
        }

        public MyAirportSelector(string type, bool isdom)
        {
            InitializeComponent();
            AirportList.ItemSelected += OnAirportSelected;
            Searchbar.TextChanged += OnSearchCngaed;
            IsDom = isdom;
            // Type "1" gives one title, and any other value gives the other.
            Title = type.Equals("1") ? "Pilih Bandara Berangkat" : "Pilih Bandara Tujuan";
        }

        void OnAirportSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            Airport obj = (Airport)e.SelectedItem;
            // Clearing the selection raises ItemSelected again with a null item, which the check
            // above returns on, and lets the same airport be tapped again.
            AirportList.SelectedItem = null;

            try 
            {
                // SetResult throws if the task is already completed or if GetAirport was never
                // called; the catch lets the page still pop in both cases.
                _result.SetResult(obj);
            } catch(Exception) { }

            Navigation.PopAsync();
        }

        /// <summary>
        /// Pushes this page and returns a task that completes with the chosen airport, or with null
        /// when the user goes back.
        /// </summary>
        public Task<Airport> GetAirport()
        {
            _result = new TaskCompletionSource<Airport>();
            Application.Current.MainPage.Navigation.PushAsync(this);
            return _result.Task;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // OnAppearing runs each time the page is shown, so loading repeats on every return to
            // it.
            Device.BeginInvokeOnMainThread(() =>
            {
                LoadAirportData(IsDom);

            });

        }

        protected override bool OnBackButtonPressed() 
        {
            try
            {
                // The result may already be set by a selection; the catch keeps a second SetResult
                // from stopping the back navigation.
                _result.SetResult(null);
            }
            catch
            {

            }

            return base.OnBackButtonPressed();

        }

        private async void LoadAirportData(bool IsDomestic)
        {
            AirportList.IsRefreshing = true;
            
            // A cached list skips the network call. The one-second timer returns false, so it runs
            // once and only clears the refresh indicator.
            if (FlightSearchPage.AirportsMaster != null)
            {
                AirportList.ItemsSource = FlightSearchPageViewModel.Clone<List<Airport>>(FlightSearchPage.AirportsMaster);

                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    AirportList.IsRefreshing = false;
                    return false;
                });

                return;
            }

            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            
            try
            {
                var aps = IsDomestic ? await _api.GetDomesticAirport() : await _api.GetIntlAirport();
                AirportList.ItemsSource = aps;

                FlightSearchPage.AirportsMaster = FlightSearchPageViewModel.Clone<List<Airport>>(aps);
                AirportList.IsRefreshing = false;
            }
            catch (ApiException ex)
            {
                AirportList.IsRefreshing = false;
                Console.WriteLine("API ERROR: " + ex.Content);
                await DisplayAlert("KESALAHAN", ex.Content == null ? "" : ex.Content, "OK");
            }
            catch (TaskCanceledException) 
            { 
                AirportList.IsRefreshing = false;
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                AirportList.IsRefreshing = false;
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                await DisplayAlert("KESALAHAN", "Gagal memuat daftar bandara. " + ex.Message, "OK");
            }
        }
    }
}
