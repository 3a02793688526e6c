using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TorvoNex.Controls;
using static TorvoNex.Controls.TutorialView;
using TorvoNex.Models;
using TorvoNex.Models.Train;
using TorvoNex.ViewModels;
using TorvoNex.ViewModels.Flight;
using Xamarin.Essentials;
using Xamarin.Forms;
using static TorvoNex.Utils.Utils;


namespace TorvoNex.Views.Train
{
    public partial class TrainSearchPage : ContentPage
    {

        public static ObservableCollection<StationGrouped> StationData { get; set; }
        public static List<TrainStation> StationsMaster { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance of this page; it is set asynchronously by
        /// QueryUserLocation, so it can still be null just after construction and stays null when
        /// no position can be found.
        /// </summary>
        public static Location UserLocation { get; set; }
        public TrainSearchPage()
        {
            InitializeComponent();
            // QueryUserLocation is async void, so the constructor does not wait for the position
            // and goes on to set up the tutorial at once.
            QueryUserLocation();
            var tutorials = new List<TutsModel>
            {
                new TutsModel{Widget=tutkeretadari, Tooltip = "Pilih stasiun berangkat" },
                new TutsModel{Widget=tutkeretake, Tooltip ="Pilih stasiun tujuan"},
                new TutsModel{Widget=tuttukkeran, Tooltip ="Menukar stasiun" },
                new TutsModel{Widget=tuttglberangkat, Tooltip = "Pilih tanggal berangkat" },
                new TutsModel{Widget=tutpulangpergi, Tooltip ="Pilih Oneway/Return" },
                new TutsModel{Widget=tutkeretapenumpang, Tooltip = "Pilih jumlah penumpang" },
                new TutsModel{Widget=tuttombolcari, Tooltip ="Klik cari jadwal" }
            };

            // The tutorial steps are passed in list order, together with the key "train_search".
            TutorialView pops = new TutorialView(tutorials,"train_search");
            // The callback returns false, so the timer fires only once, one second after
            // construction, and the popup is pushed only while pops.IsGuided is false.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!pops.IsGuided)
                {
                    Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, pops);
                }
                return false;
            });
        }

        private async void QueryUserLocation()
        {
            UserLocation = await GetCurrentPosition();
        }

        /// <summary>
        /// Asks for a fresh medium-accuracy fix and falls back to the last known position when that
        /// yields null. Every exception is swallowed, so callers get null instead of an error when
        /// the feature is unsupported, permission is denied or the lookup fails.
        /// </summary>
        public static async Task<Location> GetCurrentPosition()
        {
            Location location = null;
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium);
                location = await Geolocation.GetLocationAsync(request);
                if (location == null)
                {
                    //Find last known position
                    location = await Geolocation.GetLastKnownLocationAsync();
                }

                if (location != null)
                {
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}");
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (PermissionException)
            {
            }
            catch
            {
                // Unable to get location
            }

            return location;
        }



        /// <summary>
        /// Casts BindingContext to TrainSearchPageViewModel, so any other binding context would
        /// throw a NullReferenceException here.
        /// </summary>
        void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            (this.BindingContext as TrainSearchPageViewModel).IsRoundTrip = e.Value;
        }

        private void PassengerSelect_OnTapped(object sender, EventArgs e)
        {
            AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, true);
        }



        /// <summary>
        /// The animation direction depends on the flag's value before the toggle. When not
        /// reversed, origin moves down 70, destination moves up 70 and the icon turns to 180
        /// degrees. The next click sends all three back to 0.
        /// </summary>
        private async void Button_OnClicked(object sender, EventArgs e)
        {
            var height = 70;

            // Task.WhenAny resumes when the first animation completes, which is normally one of
            // the 150 ms moves. The flag therefore flips before the 200 ms rotation ends.
            await Task.WhenAny(SwitchButtonIcon.RotateTo(IsDestinationReversed ? 0 : 180, 200, Easing.SinInOut),
            TrainOrigin.TranslateTo(0, IsDestinationReversed ? 0 : height, 150, Easing.SinInOut),
            TrainDest.TranslateTo(0, IsDestinationReversed ? 0 : -height, 150, Easing.SinInOut)
            );

            this.IsDestinationReversed = !this.IsDestinationReversed;
        }

        public bool IsDestinationReversed { get; set; }

        /// <summary>
        /// Confirms the dialog by copying the edited PassengerPop into the committed Passenger.
        /// </summary>
        private void ClosePassengerPop(object sender, EventArgs e)
        {
            AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            var vm = BindingContext as TrainSearchPageViewModel;
            vm.Passenger = FlightSearchPageViewModel.Clone(vm.PassengerPop);
        }

        /// <summary>
        /// Discards the edits by rebuilding PassengerPop from the committed Passenger.
        /// </summary>
        private void CloseDiscardPassengerPop(object sender, EventArgs e)
        {
            AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            var vm = BindingContext as TrainSearchPageViewModel;
            vm.PassengerPop = FlightSearchPageViewModel.Clone(vm.Passenger);
        }

        /// <summary>
        /// While the dim overlay is visible, back only closes the passenger popup and returns true
        /// to consume the press. It copies neither Passenger nor PassengerPop.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PassengerPopDim.IsVisible)
            {
                AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
