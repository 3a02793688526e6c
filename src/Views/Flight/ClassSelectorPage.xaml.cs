using TorvoNex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassSelectorPage : ContentPage
    {
        public ClassSelectorPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This condition holds for every attribute value, so the block always runs, and any
            // later block overrides what it sets.
            if(Settings.CurrentUnitAttributes != Settings.UnitAttributes.OTHER ||
                Settings.CurrentUnitAttributes != Settings.UnitAttributes.TOPBAND ||
                Settings.CurrentUnitAttributes != Settings.UnitAttributes.CO ||
                Settings.CurrentUnitAttributes != Settings.UnitAttributes.SO)
            {
                CO.IsVisible = AttributeButtons();
                SEC.IsVisible = AttributeButtons();
                SECLBL.IsVisible = AttributeButtons();
                CH.IsVisible = AttributeButtons();
                CCH.IsVisible = AttributeButtons();
                ML.IsVisible = AttributeButtons();
                MAL.IsVisible = AttributeButtons();
                QSO.IsVisible = AttributeButtons();
                SO.IsVisible = AttributeButtons();

                OT.IsVisible = AttributeButtons();
                TB.IsVisible = AttributeButtons();
            }
            // This runs after the first block, so for every attribute except QSO these settings
            // replace the ones just made. XQSO and XSO are only set here. SECLBL gets the same
            // value in both blocks.
            if (Settings.CurrentUnitAttributes != Settings.UnitAttributes.QSO)
            {
                XQSO.IsVisible = !AttributeButtons();
                XSO.IsVisible = !AttributeButtons();

                CO.IsVisible = !AttributeButtons();
                CH.IsVisible = !AttributeButtons();
                CCH.IsVisible = !AttributeButtons();
                SEC.IsVisible = !AttributeButtons();
                SECLBL.IsVisible = AttributeButtons();
                ML.IsVisible = !AttributeButtons();
                MAL.IsVisible = !AttributeButtons();
            }

        }

        /// <summary>
        /// Returns false for OTHER, TOPBAND, SO and CO, and true for every other attribute.
        /// </summary>
        bool AttributeButtons()
        {
            if (Settings.CurrentUnitAttributes == Settings.UnitAttributes.OTHER ||
                Settings.CurrentUnitAttributes == Settings.UnitAttributes.TOPBAND ||
                Settings.CurrentUnitAttributes == Settings.UnitAttributes.SO ||
                Settings.CurrentUnitAttributes == Settings.UnitAttributes.CO)
            {
                return false;
            }

            return true;
        }

        void DoneButton(object sender, EventArgs e)
        {
            // The cast throws if the handler is wired to anything other than a RoundButton.
            Settings.UnitClass = ((RoundButton)sender).StringID;

            
            // The pop is not awaited, so the method returns before the animated navigation
            // finishes.
            Navigation.PopAsync(true);
        }
    }
}
