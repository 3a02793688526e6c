/*
 * Loads the client's sub-agents from IGrassAPI into SubAgentList. The constructor starts a load
 * immediately and shows an informational alert. Arriving at the page with the SUBAGENT_REFRESH
 * flag set to true loads the list again. Each load cancels the one before it through the shared
 * _ct, so IsBusy and IsNoData follow the latest load. The add command opens SubAgentEditPage with
 * no parameters, and selecting an item opens the same page with that item.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Services;
using TorvoNex.Services.API;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Refit;
using TorvoNex.Models.APIModels.SubAgent;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.SubAgent
{
    public class SubAgentListPageViewModel : BindableBase, INavigatedAware
    {

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IGrassAPI _api;
        

        /// <summary>
        /// This navigation-parameter key, when another page sets it to true on the way back here,
        /// makes OnNavigatedTo reload the list.
        /// </summary>
        public static readonly string SUBAGENT_REFRESH = "refresh.subagent";

        public SubAgentListPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // Refit hands a failed connection or a timeout over unwrapped, as the handlers below
            // expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });

            // Sample data is used only in the designer, so the preview has rows to show; at
            // runtime SubAgentList stays null until a load assigns it.
            if (DesignMode.IsDesignModeEnabled)
            {
                var data = @"{
    ""status"": {
        ""code"": 200,
        ""confirm"": ""success"",
        ""message"": [
            ""Berhasil mendapatkan subagent""
        ]
    },
    ""details"": {
        ""subagents"": [
            {
                ""id"": 4,
                ""username"": ""andipratama"",
                ""name"": ""Andi Pratama"",
                ""email"": ""andi.pratama@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""L"",
                ""birth_date"": ""1996-12-20"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-08 11:47:36"",
                ""updated_at"": ""2018-10-08 11:47:36"",
                ""type_user_id"": 1,
                ""subagent_configuration"": {
                    ""commission"": 75,
                    ""placement"": ""A""
                }
            },
            {
                ""id"": 5,
                ""username"": ""budi00"",
                ""name"": ""Budi Santoso"",
                ""email"": ""budis@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""L"",
                ""birth_date"": ""1995-11-22"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-08 13:56:25"",
                ""updated_at"": ""2018-10-08 13:56:25"",
                ""type_user_id"": 1,
                ""subagent_configuration"": {
                    ""commission"": 50,
                    ""placement"": ""R""
                }
            },
            {
                ""id"": 6,
                ""username"": ""cahyo00"",
                ""name"": ""Cahyo Nugroho"",
                ""email"": ""cahyon@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""L"",
                ""birth_date"": ""1995-10-19"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-08 14:56:45"",
                ""updated_at"": ""2018-10-08 14:56:45"",
                ""type_user_id"": 1,
                ""subagent_configuration"": {
                    ""commission"": 30,
                    ""placement"": ""L""
                }
            },
            {
                ""id"": 7,
                ""username"": ""dewikusuma"",
                ""name"": ""Dewi Kusuma"",
                ""email"": ""dewik@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""P"",
                ""birth_date"": ""1997-10-19"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-11 11:39:10"",
                ""updated_at"": ""2018-10-11 11:39:10"",
                ""type_user_id"": 2,
                ""subagent_configuration"": {
                    ""commission"": 0,
                    ""placement"": """"
                }
            },
            {
                ""id"": 8,
                ""username"": ""ekaputri"",
                ""name"": ""Eka Putri Rahayu"",
                ""email"": ""ekapr@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""P"",
                ""birth_date"": ""1997-06-19"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-11 11:50:47"",
                ""updated_at"": ""2018-10-11 11:50:47"",
                ""type_user_id"": 18,
                ""subagent_configuration"": {
                    ""commission"": 30,
                    ""placement"": ""R""
                }
            },
            {
                ""id"": 9,
                ""username"": ""fitriwulan"",
                ""name"": ""Fitri Wulandari"",
                ""email"": ""fitriw@example.com"",
                ""role"": ""sub"",
                ""deposit"": ""0.00"",
                ""point"": 0,
                ""gender"": ""P"",
                ""birth_date"": ""1997-08-29"",
                ""actived"": 2,
                ""suspended"": 0,
                ""upline"": 2,
                ""created_by"": 2,
                ""login_status"": 0,
                ""created_at"": ""2018-10-12 13:30:52"",
                ""updated_at"": ""2018-10-12 13:30:52"",
                ""type_user_id"": 3,
                ""subagent_configuration"": {
                    ""commission"": 20,
                    ""placement"": ""R""
                }
            }
        ]
    }
}";

                var result = JsonConvert.DeserializeObject<SubAgentListModel>(data);
                SubAgentList = new ObservableCollection<SubAgentObj>(result.Details.Subagents);
            }
            // The load starts before the alert, so the request is already running while the dialog
            // is up.
            LoadSubAgentLists();


            // The alert isn't awaited, because a constructor can't await; it runs alongside the
            // first load.
            _dialogService.DisplayAlertAsync("SUB AGENT", "Beberapa fungsi masih dalam pengembangan. Terima kasih :)", "OK");

        }


        private ObservableCollection<SubAgentObj> _subAgentList;

        public ObservableCollection<SubAgentObj> SubAgentList
        {
            get => _subAgentList;
            set => SetProperty(ref _subAgentList, value);
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        private bool _isNoData;

        public bool IsNoData
        {
            get { return _isNoData; }
            set { SetProperty(ref _isNoData, value); }
        }


        private DelegateCommand _addSubagentAction;

        public DelegateCommand AddSubagentAction =>
            _addSubagentAction ?? (_addSubagentAction = new DelegateCommand(OnAddSubagentActionExecuted));

        /// <summary>
        /// No parameters are passed, so the edit page receives no SUBAGENT entry for a new
        /// sub-agent.
        /// </summary>
        private async void OnAddSubagentActionExecuted()
        {
            await _navigationService.NavigateAsync("SubAgentEditPage");
        }



        /// <summary>
        /// Holds the token source of the newest load. Each call to LoadSubAgentLists cancels the
        /// previous source and replaces it.
        /// </summary>
        private CancellationTokenSource _ct;

        
        /// <summary>
        /// Because this is async void, neither the constructor nor OnNavigatedTo can await it, and
        /// overlapping loads are kept apart only through _ct.
        /// </summary>
        private async void LoadSubAgentLists()
        {
            if (_ct != null)
                _ct.Cancel();

            _ct = new CancellationTokenSource();
            // The token is captured locally so the filtered catch tests this load's own token even
            // after a newer load has replaced _ct.
            var token = _ct.Token;

            IsBusy = true;


            try
            {

                // Only the client id is sent, so the whole sub-agent list comes back with no
                // filter.
                var req =
                    new
                    {
                        client_id = Constants.ClientId
                    };


                var response = await _api.GetSubAgentList(req, Constants.Authorization, _ct.Token);

                // Cleared before the list is assigned, so the busy indicator stops as soon as the
                // response arrives.
                IsBusy = false;

                // The list is taken in the order the server returns it, and the payload's status
                // code is not checked.
                SubAgentList = new ObservableCollection<SubAgentObj>(response.Details.Subagents);
                IsNoData = (SubAgentList == null || SubAgentList.Count < 1);
                
            }
            catch (ApiException apiEx)
            {
                // Refit raises ApiException for an error HTTP status. The previous list stays, and
                // the response body is shown, or an empty text when there is none.
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                IsNoData = (SubAgentList == null || SubAgentList.Count < 1);
                Console.WriteLine("API ERROR: " + apiEx.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
            }
            catch (TaskCanceledException cancelEx) when (token.IsCancellationRequested)
            {
                // No report or alert here, since a cancel comes from a newer load replacing this
                // one, which also owns IsBusy. HttpClient timeouts also raise
                // TaskCanceledException; they are reported just below.
                IsNoData = (SubAgentList == null || SubAgentList.Count < 1);
            }
            catch (Exception httpEx) when (httpEx is System.Net.Http.HttpRequestException || httpEx is TaskCanceledException)
            {

                // This clause has to stay after the filtered cancellation clause, so that a load
                // cancelled by a newer one never gets reported here.
                Utils.Utils.SendErrReport(httpEx);
                IsBusy = false;
                IsNoData = (SubAgentList == null || SubAgentList.Count < 1);
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
            catch (System.Net.WebException webEx)
            {
                // Handled the same way as the other failures, except that the alert prefixes the
                // message with a no-internet notice.
                Utils.Utils.SendErrReport(webEx);
                IsBusy = false;
                IsNoData = (SubAgentList == null || SubAgentList.Count < 1);
                Console.WriteLine("HTTP ERROR: " + webEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message, "OK");
            }
        }



        private DelegateCommand<SubAgentObj> _subAgentSelected;

        public DelegateCommand<SubAgentObj> SubAgentSelected =>
            _subAgentSelected ?? (_subAgentSelected = new DelegateCommand<SubAgentObj>(OnSubAgentSelectedExecuted));

        /// <summary>
        /// The item is passed on as received, null included.
        /// </summary>
        private async void OnSubAgentSelectedExecuted(SubAgentObj subAgent)
        {
            var param = new NavigationParameters();
            // The whole SubAgentObj, not just its id, goes under the SUBAGENT key.
            param.Add(SubAgentEditPageViewModel.SUBAGENT, subAgent);
            await _navigationService.NavigateAsync("SubAgentEditPage", param);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // GetValue returns false when the key is absent, so an ordinary return to this page
            // does not reload the list.
            if (parameters.GetValue<bool>(SUBAGENT_REFRESH))
            {
                LoadSubAgentLists();
            }
        }
    }
}
