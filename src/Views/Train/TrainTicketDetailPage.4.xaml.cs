using Prism.Navigation;
using TorvoNex.Services;
using TorvoNex.Resources;
using TorvoNex.Models.Train;
using Xamarin.Forms;
using TorvoNex.ViewModels.Train;
namespace TorvoNex.Views.Train
{
    public partial class TrainTicketDetailPage : ContentPage
    {
        public TrainTicketDetailPage()
        {
            InitializeComponent();

            RegisterBarcodeScanner();
        }

        private void RegisterBarcodeScanner()
        {
            // Only messages sent by a BarcodeViewerPopup under this key arrive here; messages from
            // other sender types are ignored.
            MessagingCenter.Subscribe<BarcodeViewerPopup, string>(this, MessagingKeys.BARCODE_SCANNER_RESULT_KEY, (_, barcode) =>
            {
                Helpers.SetTicketBarcode(barcode);
                // Unsubscribes after the first result, so this page stores only one barcode; later
                // scans reach no handler because the subscription is made only in the constructor.
                MessagingCenter.Unsubscribe<BarcodeViewerPopup, string>(this, MessagingKeys.BARCODE_SCANNER_RESULT_KEY);
            });
        }

        private DataTemplate CreatePassengerTemplate()
        {
            // The factory runs once per passenger item, so each row gets its own labels and
            // resource lookups.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Spacing = 1
                };

                var agesSpan = new Span();
                // Ages and Index are joined by a literal space span, so Ages "X" with Index 2
                // shows "Penumpang X 2".
                agesSpan.SetBinding(Span.TextProperty, new Binding("Ages", stringFormat: "Penumpang {0}"));
                var indexSpan = new Span();
                indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(agesSpan);
                formattedText.Spans.Add(new Span { Text = " " });
                formattedText.Spans.Add(indexSpan);

                var passengerLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    TextColor = Color.FromHex("#444444"),
                    FormattedText = formattedText
                };
                layout.Children.Add(passengerLabel);

                var nameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: (IValueConverter)FindResource("Uppercase")));
                layout.Children.Add(nameLabel);

                var identityLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#777777")
                };
                identityLabel.SetBinding(Label.TextProperty, new Binding("IdentityNumber", converter: (IValueConverter)FindResource("Uppercase")));
                layout.Children.Add(identityLabel);

                var seatLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#555555")
                };
                seatLabel.SetBinding(Label.TextProperty, new Binding("Seat.Departure.FormatedSeat", stringFormat: "Kursi: {0}"));
                layout.Children.Add(seatLabel);

                return layout;
            });
        }

        private object FindResource(string key)
        {
            // Page resources take precedence over application resources; if the key is in neither,
            // the application dictionary's indexer throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
