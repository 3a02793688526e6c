/*
 * Shows the associate menu from DummyData and navigates to the page whose position in Pages equals
 * the tapped item's Id.
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Associate
{
    /// <summary>
    /// The associate menu; an item's Id indexes Pages.
    /// </summary>
    public class TabAssociatePageViewModel : BindableBase
    {
        /// <summary>
        /// The six entries match AssociateMenus' Ids 0 to 5; for example, Id 3 opens
        /// AssociateRewardPage. A new menu item needs its page added at the same index.
        /// </summary>
        static readonly string[] Pages = { "AssociatePointPage", "AssociateGenealogyPage", "AssociateReferalPage", "AssociateRewardPage", "AssociateEtikPage", "AssociateBonusPage" };

        private readonly INavigationService _navigationService;

        public TabAssociatePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public List<MenuCircle> Menus => DummyData.AssociateMenus;

        private DelegateCommand<MenuCircle> _menuClicked;
        public DelegateCommand<MenuCircle> MenuClicked =>
            _menuClicked ?? (_menuClicked = new DelegateCommand<MenuCircle>(OnMenuClicked));

        async void OnMenuClicked(MenuCircle menu)
        {
            // No parameters are passed, so the target page receives only its route.
            await _navigationService.NavigateAsync(Pages[menu.Id]);
        }
    }
}
