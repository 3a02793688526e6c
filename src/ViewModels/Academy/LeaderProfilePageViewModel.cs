/*
 * Receives the Leader to show through navigation parameters and exposes it as a bindable property.
 */
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Academy;

namespace TorvoNex.ViewModels.Academy
{
    public class LeaderProfilePageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key: the Leader to show.
        /// </summary>
        public static readonly string LEADER = "academy.leader";

        private Leader _leader;
        public Leader Leader
        {
            get => _leader;
            set => SetProperty(ref _leader, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // This runs on every navigation to the page, so the leader shown is whatever the
            // latest navigation passed under LEADER.
            Leader = parameters.GetValue<Leader>(LEADER);
        }
    }
}
