/*
 * Popup page that only builds its content from its XAML.
 */
using Rg.Plugins.Popup.Pages;

namespace TorvoNex.Views.PPOB
{
    public partial class TransDetailPop : PopupPage
    {
        public TransDetailPop()
        {
            InitializeComponent();
        }
    }
}
