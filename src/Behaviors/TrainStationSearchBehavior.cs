/*
 * Forwards every text change of a SearchBar to the SearchbarAction command of its
 * StationSelectionPageViewModel binding context, passing the bar's current text.
 */
using TorvoNex.ViewModels.Train;
using Xamarin.Forms;

namespace TorvoNex.Behaviors
{
    public class TrainStationSearchBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
		{
			base.OnAttachedTo(bindable);
            bindable.TextChanged += Searchbar_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
		{
			base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Searchbar_TextChanged;
        }

        /// <summary>
        /// The binding context must be a StationSelectionPageViewModel, because otherwise the
        /// as-cast yields null and the Execute call throws NullReferenceException.
        /// </summary>
        void Searchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((sender as SearchBar).BindingContext as StationSelectionPageViewModel).SearchbarAction.Execute((sender as SearchBar).Text);
        }
    }
}
