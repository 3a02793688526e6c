/*
 * Lets the user pick a date for a flight search and hands it back to the previous page.
 * OnNavigatedTo sets Title either from an explicit title parameter or from a date-type flag. The
 * selection command later compares Title with the departure label to decide which flag to send
 * back, so the two steps must use the same label.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using TorvoNex.ViewModels.Flight;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Resources;

namespace TorvoNex.ViewModels
{
    public class CalendarSelectorPageViewModel : BindableBase, INavigatedAware
    {
        private IPageDialogService _dialogService;
        private string _title;
        public static string TITLE_KEY = "calendar.title";
        private DelegateCommand<object> _CalendarSelected;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private INavigationService _navigationService;

        public CalendarSelectorPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            Title = "...";
        }

        public DelegateCommand<object> CalendarSelected =>
            _CalendarSelected ??
            (_CalendarSelected = new DelegateCommand<object>(ExecuteCalendarSelected));

        /// <summary>
        /// Anything that is not a DateTime becomes default(DateTime), which is before today and so
        /// shows the error alert. Only the Date parts are compared, so any time on today's date is
        /// accepted.
        /// </summary>
        private void ExecuteCalendarSelected(object date)
        {
            var selectedTime = date is DateTime dTime ? dTime : default(DateTime);
            if (selectedTime.Date < DateTime.Now.Date)
            {
                _dialogService.DisplayAlertAsync(AppResource.ErrorTitle, AppResource.FlightFormDateBeforeErrorMessage, "OK");
                return;
            }

            var times = new NavigationParameters();
            // Flag "1" is sent when Title equals the departure label and "2" for anything else,
            // including a custom title that arrived under TITLE_KEY.
            times.Add(FlightSearchPageViewModel.DATE_TYPE_LABEL, Title.Equals(AppResource.FlightFormDeparture) ? "1" : "2");
            times.Add(FlightSearchPageViewModel.DATE_TYPE_DATA, selectedTime);
            _navigationService.GoBackAsync(times);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var title = parameters.GetValue<string>(TITLE_KEY);
            if (title != null)
            {
                Title = title;

            }
            else
            {
                Title = parameters.GetValue<string>(FlightSearchPageViewModel.DATE_TYPE_LABEL).Equals("1") ? AppResource.FlightFormDeparture : AppResource.FlightFormReturn;
            }
        }
    }
}
