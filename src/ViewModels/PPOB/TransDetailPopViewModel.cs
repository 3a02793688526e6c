/*
 * Shows one purchase record in a popup. The opener passes a PulsaReportDetail under REPORT_DETAIL,
 * OnNavigatedTo copies it into the bound Detail, and the close command clears the whole popup
 * stack rather than popping a single page.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.APIModels.PPOB;

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// Popup with one purchase of the history.
    /// </summary>
    public class TransDetailPopViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// The opener must use this key; a missing or null value leaves Detail as it was.
        /// </summary>
        public static readonly string REPORT_DETAIL = "report.detail";

        private readonly INavigationService _navigationService;

        public TransDetailPopViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        private PulsaReportDetail _detail;
        public PulsaReportDetail Detail
        {
            get => _detail;
            set => SetProperty(ref _detail, value);
        }

        private DelegateCommand _closeDialog;
        public DelegateCommand OnCloseDialog =>
            _closeDialog ?? (_closeDialog = new DelegateCommand(async () => await _navigationService.ClearPopupStackAsync()));

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var detail = parameters.GetValue<PulsaReportDetail>(REPORT_DETAIL);
            // Without a value the previously shown purchase stays bound.
            if (detail != null)
                Detail = detail;
        }
    }
}
