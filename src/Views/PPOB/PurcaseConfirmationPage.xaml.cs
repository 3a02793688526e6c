/*
 * Animates the page's TransOK element: it is scaled up threefold on construction, then shrinks to
 * 0.7 over 700 ms with a bounce whenever it becomes visible.
 */
using System;

using Xamarin.Forms;

namespace TorvoNex.Views.PPOB
{
    public partial class PurcaseConfirmationPage : ContentPage
    {
        public PurcaseConfirmationPage()
        {
            InitializeComponent();
            
            TransOK.PropertyChanged += On_Changed;
            TransOK.ScaleTo(3);
        }

        void On_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes, and hiding the element, leave its scale unchanged.
            if(e.PropertyName.Equals("IsVisible") && TransOK.IsVisible == true)
            {
                TransOK.ScaleTo(0.7, 700, Easing.BounceIn);
            }
        }
    }
}
