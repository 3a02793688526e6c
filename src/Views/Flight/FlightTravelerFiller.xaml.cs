using TorvoNex.Models.Flight;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;

namespace TorvoNex.Views.Flight
{
    public partial class FlightTravelerFiller : ContentPage
    {
        /// <summary>The summary the saved traveller goes back to (FlightTravelerFillerViewModel reads it).</summary>
        public static FlightSummaryPageViewModel ThisContext { get; set; }

        public FlightTravelerFiller()
        {
            InitializeComponent();
        }

        public FlightTravelerFiller(FlightTraveler traveler, FlightSummaryPageViewModel flightSummaryPageViewModel, bool intlMode)
        {
            InitializeComponent();

            // Static, so each page built this way replaces it for all pages.
            ThisContext = flightSummaryPageViewModel;
            // Prism autowiring set the view model as BindingContext in InitializeComponent.
            var vm = (BindingContext as FlightTravelerFillerViewModel);
            vm?.SetCurrentTraveler(traveler, intlMode);

            // Codes 0 to 5 shake the title, name, phone, nationality, passport and passport country
            // fields; 6 tells that the form is incomplete. Only this page's view model is heard.
            MessagingCenter.Subscribe<FlightTravelerFillerViewModel, int>(this, "formalert", (s, e) =>
            {
                View field = null;
                switch (e)
                {
                    case 0: field = TravelerTitle; break;
                    case 1: field = TravelerFullname; break;
                    case 2: field = TravelerPhone; break;
                    case 3: field = TravelerNationality; break;
                    case 4: field = TravelerPassport; break;
                    case 5: field = TravelerPassportCountry; break;
                    case 6: DisplayAlert("PERINGATAN", "Data penumpang belum lengkap", "OK"); break;
                }
                if (field != null)
                    Utils.Utils.Shake(field, 10).Commit(this, "xxx", 16, 1000);
            }, vm);
        }
    }
}
