using System;
using System.Linq;
using Xamarin.Forms;

// In the namespace its page names (local:DatePickerBase in AssociateReferalPage.xaml).
namespace TorvoNex.Views.Associate
{
    /// <summary>
    /// Header of an associate search: the PageTitle above a month picker and a year picker (the
    /// month and year of Models.Associate.OneYear), set to the current month. The year list runs
    /// from four years back to this year.
    /// </summary>
    public class DatePickerBase : ContentView
    {
        public static readonly BindableProperty PageTitleProperty =
            BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(DatePickerBase), "");

        public string PageTitle
        {
            get { return (string)GetValue(PageTitleProperty); }
            set { SetValue(PageTitleProperty, value); }
        }

        static readonly string[] Months =
        {
            "Januari", "Februari", "Maret", "April", "Mei", "Juni",
            "Juli", "Agustus", "September", "Oktober", "November", "Desember"
        };

        public DatePickerBase()
        {
            var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16, TextColor = Color.FromHex("#333333") };
            title.SetBinding(Label.TextProperty, new Binding(nameof(PageTitle), source: this));

            var now = DateTime.Now;
            var years = Enumerable.Range(now.Year - 4, 5).Select(y => y.ToString()).ToList();
            var month = new Picker { Title = "Bulan", ItemsSource = Months, SelectedIndex = now.Month - 1, HorizontalOptions = LayoutOptions.FillAndExpand };
            var year = new Picker { Title = "Tahun", ItemsSource = years, SelectedIndex = years.Count - 1, WidthRequest = 100 };

            Content = new StackLayout
            {
                Padding = new Thickness(15),
                BackgroundColor = Color.White,
                Children =
                {
                    title,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { month, year } }
                }
            };
        }
    }
}
