/*
 * Backs a travel menu page. The constructor fills an observable list of menu items, and two lazily
 * created Prism commands turn taps into page navigation. A tapped item is matched by its position
 * in that list: positions 0, 1 and 2 go to the flight, hotel and train search pages, and any other
 * position does nothing.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Travel
{
    public class TravelMenuPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        private ObservableCollection<MenuCircle> _travelMenu;
        public ObservableCollection<MenuCircle> TravelMenu
        {
            get { return _travelMenu; }
            set { SetProperty(ref _travelMenu, value); }
        }

        public TravelMenuPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // Builds a new collection from the items in DummyData.DashboardMenus, so adding or
            // removing entries in TravelMenu leaves that source list unchanged.
            TravelMenu = new ObservableCollection<MenuCircle>(DummyData.DashboardMenus);
        }

        #region GotoHelpPageCommand

        private DelegateCommand _gotoHelpPage;
        /// <summary>
        /// The command is created on the first read and the same instance is returned afterwards.
        /// </summary>
        public DelegateCommand GoToHelpPage =>
            _gotoHelpPage ?? (_gotoHelpPage = new DelegateCommand(OnGoToHelpPageExecuted));

        async void OnGoToHelpPageExecuted()
        {
            await _navigationService.NavigateAsync("ContactUsPage");
        }

        #endregion GotoHelpPageCommand

        #region OnTravelItemClicked

        private DelegateCommand<MenuCircle> _travelItemClicked;
        public DelegateCommand<MenuCircle> TravelItemClicked =>
            _travelItemClicked ?? (_travelItemClicked = new DelegateCommand<MenuCircle>(OnTravelItemClickedExecuted));

        async void OnTravelItemClickedExecuted(MenuCircle menu)
        {
            // Routing depends on list order, so reordering the menu changes where each item leads.
            // For example, the third item has index 2 and opens TrainSearchPage. An item not in
            // the list, or null, gives -1 and falls to default with no navigation.
            switch (TravelMenu.IndexOf(menu))
            {
                case 0:
                    await _navigationService.NavigateAsync("FlightSearchPage");
                    break;
                case 1:
                    await _navigationService.NavigateAsync("HotelSearchPage");
                    break;
                case 2:
                    await _navigationService.NavigateAsync("TrainSearchPage");
                    break;
                default:
                    break;
            }
        }

        #endregion OnTravelItemClicked
    }
}
