/*
 * Selects the first entry of NomSelector 200 milliseconds after its ItemsSource property changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TorvoNex.Views.Flight {
	public partial class PPOBInquiryPage : ContentPage {
		public PPOBInquiryPage() {
			InitializeComponent();
			NomSelector.PropertyChanged += Prop_Changed;
		}
		Func<bool> GetFunc(){
			return () => {
				NomSelector.SelectedIndex = 0;
				// Returning false stops Device.StartTimer from repeating, so the callback runs
				// only once.
				return false;
			};
		}
		void Prop_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName.Equals("ItemsSource")) {
				Device.StartTimer(TimeSpan.FromMilliseconds(200), GetFunc());
			}
		}
	}
}
