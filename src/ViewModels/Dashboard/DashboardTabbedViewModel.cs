/*
 * Renews the signed-in session when the dashboard's view model is built, and turns launch messages
 * into navigation. The constructor subscribes to the App's "launching" message and then starts
 * RefreshToken without awaiting it. RefreshToken sends a refresh-token grant with the device id
 * and, when a position is available, the coordinates. A 200 status stores the response. A rejected
 * or expired session clears the stored login, pushes a LoginPage and drops the tabbed page.
 * Transport failures only show an alert and send an error report.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Views;
using TorvoNex.Views.Dashboard;
using TorvoNex.Views.Flight;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Dashboard
{
    public class DashboardTabbedViewModel:BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        public DashboardTabbedViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Each "launching" message from App carries a navigation path as its string payload,
            // which goes to NavigateAsync as is. The returned task is not awaited.
            MessagingCenter.Subscribe<App, string>(this, "launching", ( s,  e) =>
            {
              _navigationService.NavigateAsync(e);
            });

            // The session is renewed each time the dashboard starts.
            RefreshToken();
          

        }
        /// <summary>
        /// Called from the constructor without awaiting, so the dashboard is shown before the
        /// refresh completes.
        /// </summary>
        async void RefreshToken()
        {
            // The position is requested before the request is built. A null result leaves the
            // coordinates unset.
            var location = await FlightSearchPage.GetCurrentPosition();

            try
            {
                var param = new UserLogin()
                {
                    GrantType = GrantTypes.RefreshToken,
                    ClientId = Constants.ClientId,
                    ClientSecret = Constants.ClientSecret,
                    RefreshToken = Constants.RefreshToken
                };
                param.DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId();
                Console.WriteLine("REQ: " + param.GrantType);
                if (location != null)
                {
                    // Invariant culture keeps the decimal point as '.', so a latitude of -6.2 is
                    // sent as "-6.2" even where the locale writes "-6,2".
                    param.Latitude = location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    param.Longitude = location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
                LoginModel loginres = await api.Login(param, Constants.Authorization);
                // Success is judged by Status.Code in the body. A non-success HTTP status makes
                // Refit throw ApiException, which goes to the catch below.
                if (loginres.Status.Code == 200)
                {

                    Console.WriteLine("AKU: " + loginres.Status.Message[0]);
                    Constants.SaveLogin(loginres);

                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", $"{loginres.Status.Message[0]}", "OK");
                    // Only a message containing "kadaluarsa" clears the stored login and leads back to
                    // login. Any other non-200 message is just shown, and the stored login is kept.
                    if (loginres.Status.Message[0].Contains("kadaluarsa"))
                    {
                        Constants.ClearLogin();
                        // LoginPage is pushed before RemovePage runs, so the tabbed page is no
                        // longer on top when it is removed. GlobalTabbedPage may be null, hence
                        // the check.
                        await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new LoginPage());
                        if (DashboardTabbed.GlobalTabbedPage != null)
                        {
                            Prism.PrismApplicationBase.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                        }
                    }

                }

            }
            catch (ApiException er)
            {
                Utils.Utils.SendErrReport(er);
                try
                {
                    // The error body is parsed as a LoginModel. If that fails, or Message has no
                    // first entry, the inner catch takes over.
                    LoginModel loginres = er.GetContentAs<LoginModel>();
                    await _dialogService.DisplayAlertAsync("KESALAHAN", $" {loginres.Status.Message[0] }", "OK");

                    // Only a body status code of 400 logs the user out. Other codes are just
                    // shown.
                    if (loginres.Status.Code == 400)
                    {
                        Constants.ClearLogin();
                        await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new LoginPage());
                        if (DashboardTabbed.GlobalTabbedPage != null)
                        {
                            Prism.PrismApplicationBase.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                        }
                    }
                }
                catch
                {
                    // Fallback when the body can't be read. HTTP 401 or 404 is treated as an ended
                    // session and logs out. Any other status only shows its code.
                    if (er.StatusCode == HttpStatusCode.Unauthorized || er.StatusCode == HttpStatusCode.NotFound)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Sesi berakhir, silahkan login ulang", "OK");
                        Constants.ClearLogin();
                        await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new LoginPage());
                        if (DashboardTabbed.GlobalTabbedPage != null)
                        {
                            Prism.PrismApplicationBase.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                        }
                        return;
                    }
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, error code:" + er.StatusCode, "OK");
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Network-level failures keep the stored login.
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, error code:" + httpEx.Message, "OK");
                Utils.Utils.SendErrReport(httpEx);
            }
            catch (WebException webEx)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, error code:" + webEx.Message, "OK");
                Utils.Utils.SendErrReport(webEx);
            }
        }
    }
}
