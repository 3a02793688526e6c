/*
 * Shows one deposit top-up ticket taken from the navigation parameters. A caller passes either a
 * TicketHistory from the history list under TICKET_ID, or a whole TopupModel response under
 * TICKET_MODEL_ID. OnNavigatedTo turns whichever arrives into CurrentTopup.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.Deposite;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Deposite
{
    public class TopupDetailPageViewModel : BindableBase, INavigatedAware
    {
        IPageDialogService _dialogService;
        INavigationService _navigationService;

        /// <summary>
        /// Parameter keys shared with the pages that navigate here. TICKET_ID carries a
        /// TicketHistory, and TICKET_MODEL_ID carries a TopupModel.
        /// </summary>
        public static readonly string TICKET_ID = "topup.ticket.id";
        public static readonly string TICKET_MODEL_ID = "topup.ticket.model.id";

        public TopupDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Design-time sample, so the previewer has a ticket to show.
            if (DesignMode.IsDesignModeEnabled)
            {
                var model = Newtonsoft.Json.JsonConvert.DeserializeObject<TopupModel>("{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Tiket deposit berhasil\"        ]    },    \"details\": {        \"ticket\": {            \"nominal_request\": \"100000\",            \"unique_code\": 2347,            \"nominal\": 102347,            \"note\": \"ini hanya demo development, jangan ditanggepin ya\",            \"updated_at\": \"2018-10-17 09:10:42\",            \"created_at\": \"2018-10-17 09:10:42\",            \"id\": 15,            \"bank\": {                \"id\": 1,                \"bank_name\": \"MANDIRI\",                \"number\": \"165-0000-313-131\",                \"owner_name\": \"ANDI OR SARI\",                \"status\": 1            }        }    }}");
                CurrentTopup = model.Details.Ticket;
            }
        }

        private TopupTicket _currentTopup;
        public TopupTicket CurrentTopup
        {
            get => _currentTopup;
            set => SetProperty(ref _currentTopup, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // GetValue gives the type's default for a missing key, so each source is checked for
            // null before use.
            var ticket = parameters.GetValue<TorvoNex.Models.APIModels.Deposite.TicketHistory>(TICKET_ID);

            var model = parameters.GetValue<TopupModel>(TICKET_MODEL_ID);

            if (ticket != null)
            {
                // The history entry is copied field by field into a TopupTicket, so the page binds
                // to a single type.
                CurrentTopup = new TopupTicket
                {
                    NominalRequest = ticket.NominalRequest,
                    UniqueCode = ticket.UniqueCode,
                    Nominal = ticket.Nominal,
                    Note = ticket.Note,
                    Status = ticket.Status,
                    UpdatedAt = ticket.UpdatedAt,
                    CreatedAt = ticket.CreatedAt,
                    Id = ticket.Id,
                    Bank = ticket.Bank
                };
            }
            // Checked second, so if both keys are present the model's ticket replaces the copied
            // history entry.
            if (model != null)
            {
                CurrentTopup = model.Details.Ticket;
            }
        }
    }
}
