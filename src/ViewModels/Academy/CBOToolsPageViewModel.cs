/*
 * Loads the list of sales tools from the server once, starting from the constructor, and exposes
 * it together with an IsBusy flag for a loading indicator. GetAllTools runs without being awaited
 * and clears IsBusy on every handled outcome. On success it replaces CBOTools. A server error
 * status, an API error or a connection failure shows an alert, and a cancelled request ends
 * quietly.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using TorvoNex.Models.Academy;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;

namespace TorvoNex.ViewModels.Academy
{
    /// <summary>
    /// The sales tools the server offers, loaded when the page opens.
    /// </summary>
    public class CBOToolsPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private ObservableCollection<CBOTool> _cboTools = new ObservableCollection<CBOTool>();
        /// <summary>
        /// IsBusy starts true, so the page shows as loading before the request has started.
        /// </summary>
        private bool _isBusy = true;
        /// <summary>
        /// A new source is created for each load, and nothing in this class cancels it. A
        /// TaskCanceledException below can therefore only come from the request itself.
        /// </summary>
        private CancellationTokenSource _ct;

        public CBOToolsPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            // Refit hands a failed connection over unwrapped, as the HttpRequestException handler
            // below expects.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
            GetAllTools();
        }

        public string Title => "CBO Tools";

        public ObservableCollection<CBOTool> CBOTools
        {
            get => _cboTools;
            set => SetProperty(ref _cboTools, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private async void GetAllTools()
        {
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                // IsBusy is cleared as soon as a reply arrives and before the status check, so the
                // indicator stops even when an alert follows.
                var tools = await _api.GetAllCBOTools("1", _ct.Token);
                IsBusy = false;
                if (tools.Status.Code != 200)
                {
                    // Only the first server message is shown; a null first message gives an empty
                    // alert text.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", tools.Status.Message[0] ?? string.Empty, "OK");
                    return;
                }
                // A new collection is assigned rather than the old one being filled, so the
                // binding updates through the change notification from SetProperty.
                CBOTools = new ObservableCollection<CBOTool>(tools.Details);
            }
            catch (ApiException e)
            {
                e.SendErrReport();
                IsBusy = false;
                Console.WriteLine("API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? string.Empty, "OK");
            }
            catch (TaskCanceledException)
            {
                IsBusy = false;
            }
            catch (HttpRequestException httpEx)
            {
                httpEx.SendErrReport();
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
        }
    }
}
