/*
 * Checks the user id and password, gets an access token, logs in with it, and on success saves the
 * login and resets navigation to the dashboard. LaunchHomeCommand runs the whole flow. Its catch
 * blocks only classify exceptions into failureKind. The switch after the try then reports each
 * failure, clears IsBusy, hides the toast and shows an alert. A login reply whose status code is
 * not 200 is not an exception: its first server message is shown directly.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class LoginPageViewModel : BindableBase
    {
        public IMessage Toast { get; private set; }
        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Toast = DependencyService.Get<IMessage>();
        }

        private DelegateCommand _launchHome;
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private DelegateCommand _gotoRegisterPage;
        private bool _isBusy;

        public DelegateCommand LaunchHome =>
            _launchHome ?? (_launchHome = new DelegateCommand(LaunchHomeCommand));

        async void LaunchHomeCommand()
        {
            Console.WriteLine($"LOGIN WITH {UserIdField}");
            // Length < 1 rejects only empty input; a value of spaces is sent to the server as
            // typed.
            if (UserIdField.Length < 1)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi User Id", "OK");
                return;
            }

            if (UserPassField.Length < 1)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi Password", "OK");
                return;
            }


            // Records the failure kind for the switch below: 0 means none, 1 an API error, 2 an
            // HTTP failure, 3 a network failure or a request that timed out.
            int failureKind = 0;
            object err = null;
            try
            {
                IsBusy = true;
                // Refit hands a failed connection or a timeout over unwrapped, as the catches below
                // expect.
                IGrassAPI grassApi = RestService.For<IGrassAPI>(Services.Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
                // The token request carries no user credentials. Its access token is sent as a
                // Bearer header on the login call, and a failure here falls into the same catches
                // as a login failure.
                var logTokenStatus = await grassApi.GetToken();
                Console.WriteLine("TOKEN received");
                var rawUser = new UserLogin()
                {
                    Username = UserIdField, Password = UserPassField, GrantType = GrantTypes.Login,
                };
                // Keeps UserLogin's own DeviceId when no ILocalFileProvider is registered or it
                // returns null.
                rawUser.DeviceId = DependencyService.Get<ILocalFileProvider>()?.DeviceId() ?? rawUser.DeviceId;
                Console.WriteLine("LOGIN: " + rawUser.Username);

                var loginReply = await grassApi.Login(rawUser, "Bearer " + logTokenStatus.Details.Token.AccessToken);
                // Success is decided by the status code in the response body. A non-success HTTP
                // status has already surfaced as ApiException from the Refit call.
                if (loginReply.Status.Code == 200)
                {
                    Console.WriteLine($"LOGIN RESPONSE: {loginReply.Status.Code}, user={loginReply.Details.User.Name}");
                    // The password is passed to Constants.SaveLogin along with the reply. The
                    // absolute path "/NavigationPage/DashboardTabbed" replaces the navigation
                    // stack, so Back does not return to login.
                    Constants.SaveLogin(loginReply, UserPassField);
                    await _navigationService.NavigateAsync("/NavigationPage/DashboardTabbed");

                    
                }
                else
                {
                    Console.WriteLine($"LOGIN GAGAL: {loginReply.Status.Code}, {loginReply.Status.Message[0]}");
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        $"{loginReply.Status.Message[0]}", "OK");

                }

                IsBusy = false;
            }

            catch (ApiException apiEx)
            {
                err = apiEx;
                failureKind = 1;

            }
            catch (TaskCanceledException tcEx)
            {
                err = tcEx;
                failureKind = 3;
            }
            catch (HttpRequestException httpEx)
            {
                err = httpEx;
                failureKind = 2;
            }
            catch (WebException webEx)
            {
                err = webEx;
                failureKind = 3;
            }

            // Errors are reported here, after the try.
            switch (failureKind)
            {
                // ApiException here carries only its raw Content to the alert; the body is not
                // parsed into a model.
                case 1:
                    var apiErr = (ApiException)err;
                    {
                        Utils.Utils.SendErrReport(apiErr);
                        DependencyService.Get<IMessage>().Hide();
                        Console.WriteLine("API ERROR: " + apiErr.Content);
                        IsBusy = false;
                        await _dialogService.DisplayAlertAsync("KESALAHAN", apiErr.Content ?? "", "OK");
                        break;
                    }
                case 2:
                    var httpEx = (HttpRequestException)err;
                    {
                        Utils.Utils.SendErrReport(httpEx);
                        IsBusy = false;
                        DependencyService.Get<IMessage>().Hide();
                        Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                        await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
                        break;
                    }

                case 3:
                    // Kind 3 holds either a TaskCanceledException or a WebException, so it is cast
                    // to the common Exception type. Both get the same no-internet alert.
                    var webEx = (Exception)err;
                    {
                        Utils.Utils.SendErrReport(webEx);
                        IsBusy = false;
                        DependencyService.Get<IMessage>().Hide();
                        Console.WriteLine("HTTP ERROR: " + webEx.Message);
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message,
                            "OK");
                        break;
                    }
            }
        }

        public DelegateCommand GoToRegisterPage =>
            _gotoRegisterPage ?? (_gotoRegisterPage = new DelegateCommand(OnGoToRegisterPageExecuted));

        private async void OnGoToRegisterPageExecuted()
        {
            // Relative navigation pushes RegisterPage on top of the login page, so Back returns
            // here.
            await _navigationService.NavigateAsync("RegisterPage");
        }

        private string _useridField = "";

        public string UserIdField {
            get => _useridField;
            set => SetProperty(ref _useridField, value);
        }

        private string _userPassField = "";

        public string UserPassField
        {
            get => _userPassField;
            set => SetProperty(ref _userPassField, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
    }
}
