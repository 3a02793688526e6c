using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.Views.Academy
{
    /// <summary>
    /// The logged-in user's business card.
    /// </summary>
    public partial class BusinesseCardMakerPage : ContentPage
    {
        public BusinesseCardMakerPage()
        {
            InitializeComponent();
            BindingContext = Constants.Me;
        }
    }
}
