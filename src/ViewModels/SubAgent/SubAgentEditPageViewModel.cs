/*
 * Holds one form for two modes, chosen in OnNavigatedTo by whether a SubAgentObj was passed.
 * Saving an existing sub-agent sends only its configuration, plus a password when one was typed.
 * Saving a new one sends the whole object after copying the pickers' values to its root fields.
 * Every request, including the device reset, goes through Send, which owns the cancellation
 * source, the busy flag, the error dialogs and the return to the list.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Services;
using TorvoNex.Services.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using TorvoNex.Models.APIModels.SubAgent;
using TorvoNex.Utils;

namespace TorvoNex.ViewModels.SubAgent
{
    /// <summary>
    /// Adds a sub-agent (no SUBAGENT) or configures the one passed under SUBAGENT: commission,
    /// placement, a new password, and a reset of its devices. A saved change goes back with
    /// SUBAGENT_REFRESH true, so the list reloads.
    /// </summary>
    public class SubAgentEditPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key holding the whole SubAgentObj to configure.
        /// </summary>
        public static readonly string SUBAGENT = "subagent.id";

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Shared by every request: Send cancels the previous token before starting a new one.
        /// </summary>
        private CancellationTokenSource _ct;

        public SubAgentEditPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        /// <summary>
        /// Index order as SubAgentObj.GenderIndex, CommissionIndex and PlacementIndex read them.
        /// </summary>
        public List<string> GenderList { get; } = new List<string> { "Laki-Laki", "Perempuan" };
        /// <summary>
        /// 21 entries in steps of five: index 0 is "0%", index 4 is "20%", index 20 is "100%".
        /// </summary>
        public List<string> CommissionList { get; } = Enumerable.Range(0, 21).Select(i => i * 5 + "%").ToList();
        public List<string> PlacementList { get; } = new List<string> { "A", "L", "R" };

        private SubAgentObj _currentSubAgent;
        public SubAgentObj CurrentSubAgent
        {
            get => _currentSubAgent;
            set => SetProperty(ref _currentSubAgent, value);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// True for a new sub-agent: its identity fields can be typed.
        /// </summary>
        private bool _isNewSubAgent;
        public bool IsNewSubAgent
        {
            get => _isNewSubAgent;
            set => SetProperty(ref _isNewSubAgent, value);
        }

        private bool _isPasswordVisible;
        public bool IsPasswordVisible
        {
            get => _isPasswordVisible;
            set => SetProperty(ref _isPasswordVisible, value);
        }

        private bool _isResetDeviceVisible;
        public bool IsResetDeviceVisible
        {
            get => _isResetDeviceVisible;
            set => SetProperty(ref _isResetDeviceVisible, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private DelegateCommand _editSubagentAction;
        public DelegateCommand EditSubagentAction =>
            _editSubagentAction ?? (_editSubagentAction = new DelegateCommand(OnEditSubagentActionExecuted));

        private async void OnEditSubagentActionExecuted()
        {
            var sub = CurrentSubAgent;
            // An existing sub-agent gets only the config call. Commission and placement go as null
            // when SubagentConfigurations is null.
            if (!IsNewSubAgent)
            {
                var req = new Dictionary<string, object>
                {
                    { "client_id", Constants.ClientId },
                    { "id", sub.Id },
                    { "commission", sub.SubagentConfigurations?.Commission },
                    { "placement", sub.SubagentConfigurations?.Placement }
                };
                // An empty password field leaves the key out of the request entirely.
                if (!string.IsNullOrEmpty(sub.Password))
                    req.Add("password", sub.Password);
                Send(ct => _api.SubAgentConfig(req, Constants.Authorization, ct));
                return;
            }

            // InitialName is serialised with the body and throws on a one-letter name.
            if (sub.Name == null || sub.Name.Length < 3)
            {
                await _dialogService.DisplayAlertAsync("Info", "Nama minimal 3 karakter", "Close");
                return;
            }
            // The pickers write SubagentConfigurations; the server reads the root fields.
            sub.ClientID = Constants.ClientId;
            // Without a configuration, placement goes as null and commission as 0.
            sub.RootPlacement = sub.SubagentConfigurations?.Placement;
            sub.RootCommision = sub.SubagentConfigurations?.Commission ?? 0;
            Send(ct => _api.RegisterSubAgent(sub, Constants.Authorization, ct));
        }

        private DelegateCommand _onResetPasswdClicked;
        public DelegateCommand OnResetPasswdClicked =>
            _onResetPasswdClicked ?? (_onResetPasswdClicked = new DelegateCommand(() => IsPasswordVisible = true));

        private DelegateCommand _resetDeviceAction;
        public DelegateCommand ResetDeviceAction =>
            _resetDeviceAction ?? (_resetDeviceAction = new DelegateCommand(() =>
                Send(ct => _api.SubAgentResetDevice(new { client_id = Constants.ClientId, id = CurrentSubAgent.Id }, Constants.Authorization, ct))));

        /// <summary>
        /// Sends one request; a 200 answer shows its message and goes back to the list, which
        /// reloads; any other shows the message and stays.
        /// </summary>
        private async void Send(Func<CancellationToken, Task<SubAgentNewModel>> call)
        {
            // The cancelled request ends in the TaskCanceledException branch below, which only
            // clears the busy flag.
            if (_ct != null)
                _ct.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;

            try
            {
                var response = await call(_ct.Token);
                IsBusy = false;

                // Any status other than 200 shows the server's first message line and stays on the
                // form.
                if (response.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    return;
                }
                await _dialogService.DisplayAlertAsync("Info", response.Status.Message[0] ?? "", "OK");
                var param = new NavigationParameters();
                param.Add(SubAgentListPageViewModel.SUBAGENT_REFRESH, true);
                // The list page reads this flag and reloads.
                await _navigationService.GoBackAsync(param);
            }
            catch (ApiException apiEx)
            {
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + apiEx.Content);
                // Shows the raw response body from the API error.
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                // A cancellation is silent: no dialog and no navigation.
                IsBusy = false;
            }
            catch (System.Net.Http.HttpRequestException httpEx)
            {
                Utils.Utils.SendErrReport(httpEx);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
            catch (System.Net.WebException webEx)
            {
                Utils.Utils.SendErrReport(webEx);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + webEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message, "OK");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var sub = parameters.GetValue<SubAgentObj>(SUBAGENT);
            if (sub == null)
            {
                // A new sub-agent starts with today as birth date and with the password field
                // visible, since it needs one.
                CurrentSubAgent = new SubAgentObj { BirthDate = DateTime.Today };
                IsNewSubAgent = true;
                IsPasswordVisible = true;
                Title = "Tambah Sub Agent";
                return;
            }
            CurrentSubAgent = sub;
            IsNewSubAgent = false;
            Title = sub.Name;
            // Reset device is offered only when the sub-agent has at least one device.
            IsResetDeviceVisible = sub.Devices != null && sub.Devices.Count > 0;
        }
    }
}
