/*
 * Code-behind for a flight search screen. It links the adult, child and infant steppers so that
 * their maxima follow each other, and after one second it shows a tutorial popup that has not been
 * marked as guided. It also animates a passenger popup that the view model opens through a message
 * and that the page closes either by committing or by discarding the edits. The view model holds
 * two passenger objects, Passenger and PassengerPop, and closing the popup copies one over the
 * other. The device location is requested when the page is built and stored in a static property.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Devices = Xamarin.Forms.Device;
using Geolocation = Xamarin.Essentials.Geolocation;
using System.Collections.ObjectModel;
using TorvoNex.Models.Flight;
using Location = Xamarin.Essentials.Location;
using TorvoNex.Controls;
using static TorvoNex.Controls.TutorialView;
using Rg.Plugins.Popup.Extensions;

namespace TorvoNex.Views.Flight
{
    public partial class FlightSearchPage : ContentPage
    {
        /// <summary>
        /// Static, so the grouped airport list outlives a single page instance and is shared by all
        /// of them.
        /// </summary>
        public static ObservableCollection<AirportGrouped> AirportData { get; set; }
        // The airport lists loaded so far, domestic and international, kept for later visits.
        public static List<Airport> AirportsMaster { get; set; }
        public static List<Airport> AirportsMasterIntl { get; set; }
        /// <summary>
        /// Set asynchronously by QueryLocation when a page is constructed; it stays null until that
        /// lookup finishes, and also when the lookup finds no position.
        /// </summary>
        public static Location UserLocation { get; set; }
        public FlightSearchPage()
        {
            InitializeComponent();

            // The view model sends "showpop" to open the passenger popup; the PassengerForm
            // argument is ignored and only the opening animation runs.
            MessagingCenter.Subscribe<FlightSearchPageViewModel, Models.PassengerForm>(this, "showpop", (sender, arg) =>
            {
                Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim,LabelAddPassenger, true);
            });

            // Not awaited, so the constructor continues and UserLocation can still be null while
            // the page first appears.
            QueryLocation();
            updateMax();

            // Adults and children share a cap of 7. Once adults reach 7 no other limits are
            // recomputed; the stepper stays enabled so adults can be lowered again. When children
            // are at 6 or 7, the child maximum is frozen at its current value instead of being
            // recalculated.
            StepperAdult.ValueChanged += (object sender, ValueChangedEventArgs arg) =>
            {
                // Each stepper's maximum is the room left after the other one, so their sum can't
                // pass MaxSeatedPassengers. For example, with a cap of 7, 3 adults and 2 children
                // give availAdult 4 and availChild 5, so the child max becomes 4, the adult max
                // becomes 5 and the infant max becomes 3.
                var availAdult = FlightSearchPageViewModel.MaxSeatedPassengers - StepperAdult.Value;
                var availChild = FlightSearchPageViewModel.MaxSeatedPassengers - StepperChild.Value;
                if (availAdult == 0)
                {
                    return;
                }
                else
                {
                    StepperAdult.IsEnabled = true;
                }
                // An availChild of 0 or 1 means children are at the cap or one below it; only the
                // child maximum is pinned, and the adult and infant maxima keep their previous
                // values.
                if (availChild == 0 || availChild == 1)
                {
                    StepperChild.Maximum = StepperChild.Value;
                }
                else
                {
                    StepperChild.IsEnabled = true;
                    StepperChild.Maximum = availAdult;
                    StepperAdult.Maximum = availChild;
                    // Infants are capped at the number of adults.
                    StepperBaby.Maximum = StepperAdult.Value;


                }
            };
            // Same recalculation as the adult handler, so the limits are refreshed whichever of
            // the two steppers moves.
            StepperChild.ValueChanged += (object sender, ValueChangedEventArgs arg) =>
            {
                var availAdult = FlightSearchPageViewModel.MaxSeatedPassengers - StepperAdult.Value;
                var availChild = FlightSearchPageViewModel.MaxSeatedPassengers - StepperChild.Value;
                if (availAdult == 0)
                {
                    return;
                }
                else
                {
                    StepperAdult.IsEnabled = true;
                }
                if (availChild == 0 || availChild == 1)
                {
                    StepperChild.Maximum = StepperChild.Value;
                }
                else
                {
                    StepperChild.IsEnabled = true;
                    StepperChild.Maximum = availAdult;
                    StepperAdult.Maximum = availChild;
                    StepperBaby.Maximum = StepperAdult.Value;
                }
            };
            StepperBaby.ValueChanged += (object sender, ValueChangedEventArgs arg) =>
            {
            };

            // Tutorial steps, shown in list order, each attached to a named widget from the XAML.
            var tutorials = new List<TutsModel>()
            {
                new TutsModel()
                {
                    Widget = tutdomlabel,
                    Tooltip = "Ini berarti pencarian penerbangan domestik"
                },
                new TutsModel()
                {
                    Widget = tutintlabel,
                    Tooltip = "... dan ini untuk penerbangan internasional"
                },
                new TutsModel()
                {
                    Widget = tutdari,
                    Tooltip = "Pilih bandara asal"
                },
                new TutsModel()
                {
                    Widget = tuttujuan,
                    Tooltip = "... dan pilih bandara tujuan"
                },
                new TutsModel()
                {
                    Widget = tuttukerandest,
                    Tooltip = "Pindah dari>ke | ke>dari "
                },
                new TutsModel()
                {
                    Widget = tuttglberangkat,
                    Tooltip = "Pilih tanggal berangkat"
                },
                new TutsModel()
                {
                    Widget = tutpulangpergiswitch,
                    Tooltip = "... aktifkan ini untuk pulang pergi"
                },
                new TutsModel()
                {
                    Widget = tutpenumpang,
                    Tooltip = "Atur penumpang disini"
                },
                new TutsModel()
                {
                    Widget = tutcaribtn,
                    Tooltip = "Tekan cari untuk mencari jadwal"
                }

            };

            // The steps are passed together with the key "flight_search"; the popup is pushed only
            // when IsGuided is false.
            var pops = new TutorialView(tutorials, "flight_search");
            // Returning false makes the timer fire once, after one second. PushPopupAsync is not
            // awaited.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!pops.IsGuided) 
                {
                    Navigation.PushPopupAsync(pops);
                }

                return false;
            });
        }
        private void updateMax()
        {
        }
        /// <summary>
        /// Colours the tapped tab with the Accent resource and dims its sibling by fixed child
        /// index in the parent Grid (2 here, 1 in the international handler). The tab must be a
        /// Frame whose content is a Label, or the casts throw.
        /// </summary>
        public void TabDom_Tapped(object sender,  EventArgs e)
        {
            var tab = (Frame)sender;
            var wrap = (Grid)tab.Parent;

            var selectedLabel = (Label)tab.Content;

            tab.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["Accent"];
            selectedLabel.TextColor = Color.White;

            var notSelectedTab = (Frame)wrap.Children[2];
            var notSelectedLabel = (Label)notSelectedTab.Content;


            notSelectedTab.BackgroundColor = Color.Transparent;
            notSelectedLabel.TextColor = Xamarin.Forms.Color.FromHex("#eee");
        }
        public void TabIntl_Tapped(object sender,  EventArgs e)
        {
            var tab = (Frame)sender;
            var wrap = (Grid)tab.Parent;

            var selectedLabel = (Label)tab.Content;

            tab.BackgroundColor = (Color) Xamarin.Forms.Application.Current.Resources["Accent"];
            selectedLabel.TextColor = Color.White;

            var notSelectedTab = (Frame)wrap.Children[1];
            var notSelectedLabel = (Label)notSelectedTab.Content;


            notSelectedTab.BackgroundColor = Color.Transparent;
            notSelectedLabel.TextColor = Xamarin.Forms.Color.FromHex("#eee");
        }

        private async void QueryLocation()
        {
            UserLocation = await GetCurrentPosition();
        }
        /// <summary>
        /// Passes the toggle state to the view model's PulangSwitcher command as the string "True"
        /// or "False".
        /// </summary>
        private void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            ((FlightSearchPageViewModel)BindingContext).PulangSwitcher.Execute((((Xamarin.Forms.Switch)sender).IsToggled).ToString() ?? "");
        }

        /// <summary>
        /// Tries a fresh medium-accuracy fix first and falls back to the last known location. An
        /// unsupported feature, a denied permission or any other exception is only logged and gives
        /// null, so callers must handle a null result.
        /// </summary>
        public static async Task<Location> GetCurrentPosition()
        {

            Location location = null;

            var accuracy = Xamarin.Essentials.GeolocationAccuracy.Medium;

            try
            {
                var request = new Xamarin.Essentials.GeolocationRequest(accuracy);
                location = await Geolocation.GetLocationAsync(request);
                if (location == null)
                {
                    location = await Geolocation.GetLastKnownLocationAsync();
                }
                if (location != null)
                {
                    Console.WriteLine($"loc: Latitude: {location.Latitude}, Longitude: {location.Longitude}");
                }
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException fnsEx)
            {
                Console.WriteLine("loc: FeatureNotSupportedException");
            }
            catch (Xamarin.Essentials.PermissionException pEx)
            {
                Console.WriteLine("loc: PermissionException");
            }
            catch (Exception ex)
            {
                Console.WriteLine("loc: UNKNOWN ERROR");
            }

            return location;
        }

        /// <summary>
        /// Each tap rotates the icon to 180 degrees and slides origin and destination 70 units past
        /// each other; the next tap moves all three back to 0. Task.WhenAny resumes when the first
        /// animation ends, so the flag can flip while the 200 ms rotation is still running.
        /// </summary>
        private async void Button_OnClicked(object sender, EventArgs e)
        {
            var translation = 70;

            await Task.WhenAny(
                SwitchButtonIcon.RotateTo(IsDestinationReversed ? 0 : 180, 200, Easing.SinInOut),
                FlightOrigin.TranslateTo(0, IsDestinationReversed ? 0 : translation, 150, Easing.SinInOut),
                FlightDest.TranslateTo(0, IsDestinationReversed ? 0 : -translation, 150, Easing.SinInOut)
            );
            IsDestinationReversed = !IsDestinationReversed;
        }
        /// <summary>
        /// Flipped after each swap animation; it decides which direction the next animation takes.
        /// </summary>
        public bool IsDestinationReversed { get; set; }
        /// <summary>
        /// Commit close: Passenger is replaced by a Clone of the edited PassengerPop.
        /// </summary>
        void ClosePassengerPop(object sender,  EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            var vm = (FlightSearchPageViewModel) BindingContext;
            vm.Passenger = FlightSearchPageViewModel.Clone(vm.PassengerPop);
        }

        /// <summary>
        /// Discard close, the reverse of the commit: PassengerPop is reset from Passenger, so the
        /// next opening starts from the last committed values.
        /// </summary>
        void CloseDiscardPassengerPop(object sender,  EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            var vm = (FlightSearchPageViewModel)BindingContext;
            vm.PassengerPop = FlightSearchPageViewModel.Clone(vm.Passenger);
        }

        /// <summary>
        /// When the dim layer is visible, the back button only closes the passenger popup and
        /// returns true, so the page stays; neither the commit copy nor the discard copy is made.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if(PassengerPopDim.IsVisible)
            {
                Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
