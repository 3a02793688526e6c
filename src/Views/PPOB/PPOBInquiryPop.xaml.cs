/*
 * Popup that stays open on background taps and the back button, and hands its password area to its
 * view model once the XAML loads.
 */
using TorvoNex.ViewModels.PPOB;
using Rg.Plugins.Popup.Pages;

namespace TorvoNex.Views.PPOB
{
    public partial class PPOBInquiryPop : PopupPage
    {
        public PPOBInquiryPop()
        {
            InitializeComponent();
            (BindingContext as PPOBInquiryPopViewModel).SetPassArea(PasswdArea);
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
