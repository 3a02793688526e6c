/*
 * Loads the latest news once, from the constructor, and exposes it along with a busy flag.
 * LoadNews sets IsBusy, calls the API with a new cancellation token and fills News when the status
 * is 200. Every path out of it clears IsBusy. Non-200 statuses, API errors and connection failures
 * each end in an alert, while a cancelled request ends without one.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;
using TorvoNex.Services.API;

namespace TorvoNex.ViewModels.Help
{
    /// <summary>
    /// The latest news from the server, loaded once when this view model is constructed.
    /// </summary>
    public class NewsMainPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// A new source is created for each load, and it supplies the token for the request.
        /// </summary>
        private CancellationTokenSource _ct;

        public NewsMainPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            // Refit hands a failed connection over unwrapped, as the HttpRequestException handler
            // below expects.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
            // Async void, so construction returns before the news arrives and News stays null
            // until then.
            LoadNews();
        }

        private ObservableCollection<NewsContent> _news;
        public ObservableCollection<NewsContent> News
        {
            get => _news;
            set => SetProperty(ref _news, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private async void LoadNews()
        {
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                // The member name client_id of the anonymous object is the field name the request
                // sends.
                var response = await _api.GetLatestNews(new { client_id = Constants.ClientId }, Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (response.Status.Code != 200)
                {
                    // Only the first status message is shown, and it is empty when that message is
                    // null.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Replaces the collection as a whole rather than adding to it.
                News = new ObservableCollection<NewsContent>(response.Details.News);
            }
            catch (ApiException apiEx)
            {
                // ApiException carries the server's response; its Content is logged and used as
                // the alert text.
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + apiEx.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                // HttpClient also raises TaskCanceledException on a timeout, so a timed-out
                // request ends here with no alert.
                IsBusy = false;
            }
            catch (HttpRequestException httpEx)
            {
                Utils.Utils.SendErrReport(httpEx);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
        }
    }
}
