/*
 * Edits a flight contact for the booking flow. OnNavigatedTo takes the FlightContact sent under
 * CONTACT_KEY; when none is sent it keeps a new empty one. The form edits that object through
 * FlightContactDetails. Saving checks the fields in order and goes back with the object under
 * CONTACT_KEY only when all of them pass. Closing goes back with no parameters.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.Flight;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// The booking's contact form: the FlightContact handed in under CONTACT_KEY goes back under the
    /// same key once its name, phone and email are filled in.
    /// </summary>
    public class FlightContactFillerViewModel : BindableBase, INavigatedAware
    {
        public static readonly string CONTACT_KEY = "flight.contact";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Starts as a new empty FlightContact, so the form has an object to edit when no contact
        /// is passed in.
        /// </summary>
        private FlightContact _flightContactDetails = new FlightContact();
        private DelegateCommand _saveFormAction;
        private DelegateCommand _closePageAction;

        public FlightContactFillerViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public FlightContact FlightContactDetails
        {
            get => _flightContactDetails;
            set => SetProperty(ref _flightContactDetails, value);
        }

        public DelegateCommand SaveFormAction =>
            _saveFormAction ?? (_saveFormAction = new DelegateCommand(OnSaveForm));

        /// <summary>Each field needs at least 3 characters; a shorter one only alerts and the form stays.</summary>
        async void OnSaveForm()
        {
            // Checks run in the order name, phone, email and stop at the first failure, so only
            // one alert shows. For example, a name of "Al" (2 characters) alerts about the name
            // even if the email is empty too.
            if (FlightContactDetails.Name == null || FlightContactDetails.Name.Length < 3)
            {
                await _dialogService.DisplayAlertAsync("PERINGATAN", "Nama Lengkap Salah", "OK");
            }
            else if (FlightContactDetails.Phone == null || FlightContactDetails.Phone.Length < 3)
            {
                await _dialogService.DisplayAlertAsync("PERINGATAN", "Nomor Telepon Salah", "OK");
            }
            else if (FlightContactDetails.Email == null || FlightContactDetails.Email.Length < 3)
            {
                await _dialogService.DisplayAlertAsync("PERINGATAN", "Email Salah", "OK");
            }
            else
            {
                // Hands back the same FlightContact instance that was edited, keyed by CONTACT_KEY
                // so the page that opened this one can read it.
                await _navigationService.GoBackAsync(new NavigationParameters { { CONTACT_KEY, FlightContactDetails } });
            }
        }

        public DelegateCommand ClosePageAction =>
            _closePageAction ?? (_closePageAction = new DelegateCommand(async () => await _navigationService.GoBackAsync()));

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The pattern match also skips a missing or null entry, which keeps the current
            // contact.
            if (parameters.GetValue<FlightContact>(CONTACT_KEY) is FlightContact contact)
                FlightContactDetails = contact;
        }
    }
}
