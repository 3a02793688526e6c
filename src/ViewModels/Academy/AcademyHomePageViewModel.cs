/*
 * Shows the academy menu; a tap turns the item's Id straight into a page name through Pages and
 * navigates there. For the first two items it adds a content-type parameter, so one page serves
 * both video and audio.
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Dashboard;

namespace TorvoNex.ViewModels.Academy
{
    /// <summary>
    /// The academy menu; an item's Id indexes Pages. Video and audio open CBOAcademyPage with
    /// their content type.
    /// </summary>
    public class AcademyHomePageViewModel : BindableBase
    {
        /// <summary>
        /// The index is the menu Id. Entries 0 and 1 are the same page, told apart only by the
        /// CONTENT_TYPE parameter. Menus and Pages must keep the same length and order, with Ids 0
        /// to 6 matching the seven entries.
        /// </summary>
        static readonly string[] Pages = { "CBOAcademyPage", "CBOAcademyPage", "CBOToolsPage", "CBOAgendaPage", "CBOMotivasiPage", "LeaderListPage", "BusinesseCardMakerPage" };

        private readonly INavigationService _navigationService;

        public AcademyHomePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public List<MenuCircle> Menus { get; } = new List<MenuCircle>
        {
            new MenuCircle { Id = 0, Title = "CBO Video", Description = "Video pelatihan CBO" },
            new MenuCircle { Id = 1, Title = "CBO Audio", Description = "Rekaman audio pelatihan CBO" },
            new MenuCircle { Id = 2, Title = "CBO Tools", Description = "Alat bantu penjualan" },
            new MenuCircle { Id = 3, Title = "Agenda", Description = "Jadwal acara CBO" },
            new MenuCircle { Id = 4, Title = "Motivasi", Description = "Gambar motivasi untuk dibagikan" },
            new MenuCircle { Id = 5, Title = "Leader", Description = "Kisah para leader" },
            new MenuCircle { Id = 6, Title = "Kartu Nama", Description = "Kartu nama anda" },
        };

        private DelegateCommand<MenuCircle> _menuClicked;
        public DelegateCommand<MenuCircle> MenuClicked =>
            _menuClicked ?? (_menuClicked = new DelegateCommand<MenuCircle>(OnMenuClicked));

        async void OnMenuClicked(MenuCircle menu)
        {
            var param = new NavigationParameters();
            // Id 1 sends TYPE_AUDIO and Id 0 sends TYPE_VIDEO. Id 3 sends empty parameters and
            // opens CBOAgendaPage.
            if (menu.Id < 2)
                param.Add(CBOAcademyPageViewModel.CONTENT_TYPE, menu.Id == 0 ? CBOAcademyPageViewModel.TYPE_VIDEO : CBOAcademyPageViewModel.TYPE_AUDIO);
            // The parameters are passed even when empty, and the item's Id alone picks the page.
            await _navigationService.NavigateAsync(Pages[menu.Id], param);
        }
    }
}
