/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Train
{
    public partial class TrainSummaryPage : ContentPage
    {
        public TrainSummaryPage()
        {
            InitializeComponent();
        }
    }
}
