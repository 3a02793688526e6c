/*
 * Ties a Xamarin.Forms ContentPage to its XAML layout, which the constructor loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Deposite
{
    public partial class DepositeBukuSaldoPage : ContentPage
    {
        public DepositeBukuSaldoPage()
        {
            InitializeComponent();
        }
    }
}
