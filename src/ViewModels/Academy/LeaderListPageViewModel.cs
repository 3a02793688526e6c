/*
 * Shows the shared leader list. A tap opens LeaderProfilePage with the tapped Leader under
 * LeaderProfilePageViewModel.LEADER, which that view model reads back in OnNavigatedTo.
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Academy;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Academy
{
    public class LeaderListPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;

        public LeaderListPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public List<Leader> Leaders => DummyData.Leaders;

        private DelegateCommand<Leader> _leaderClicked;
        public DelegateCommand<Leader> LeaderClicked =>
            _leaderClicked ?? (_leaderClicked = new DelegateCommand<Leader>(OnLeaderClicked));

        async void OnLeaderClicked(Leader leader)
        {
            // The Leader object itself is passed, so the profile page shows the same instance as
            // the list.
            await _navigationService.NavigateAsync("LeaderProfilePage", new NavigationParameters
            {
                { LeaderProfilePageViewModel.LEADER, leader }
            });
        }
    }
}
