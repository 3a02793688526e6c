/*
 * Builds the fare-class selection page: after the XAML loads, the constructor registers a
 * code-built card template that binds to a fare-class item's class and subclass, struck-through
 * and real prices, and seat count. The card's converters are looked up in the page's resources
 * first, then the application's. Each leg's horizontal scroll view, once bound to a leg, listens
 * for a view-model message keyed by that leg and scrolls to the x offset it carries.
 */
using TorvoNex.Models;
using TorvoNex.Controls;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.ViewModels.Flight;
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
            // Runs after InitializeComponent so the XAML-declared resources are already in place.
            // Adding a key that already exists makes ResourceDictionary.Add throw.
            Resources.Add("ClassItem", CreateClassItemTemplate());
        }

        /// <summary>
        /// The fare-class card template; the page's resources and the leg rows take it as
        /// "ClassItem".
        /// </summary>
        private DataTemplate CreateClassItemTemplate()
        {
            // The factory runs for every item the template realizes, so each card gets its own
            // view tree and bindings, and the converters are looked up at that moment rather than
            // once.
            return new DataTemplate(CreateClassItemView);
        }

        private object CreateClassItemView()
        {
            var frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(15, 5, 15, 5),
                OutlineColor = Color.White,
                CornerRadius = 7f,
                HorizontalOptions = LayoutOptions.Start
            };
            // Hides the card when IsEmpty is true, through the page's "NegativeBoolean" converter.
            frame.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsEmpty", converter: (IValueConverter)FindStaticResource("NegativeBoolean")));
            // IsSelected picks the card's background through the BoolToColor converter, which
            // receives "*" as its parameter.
            frame.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("BoolToColor"), converterParameter: "*"));

            var stack = new StackLayout { Spacing = 0 };

            var classLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5)
            };
            var classText = new FormattedString();
            var classSpan = new Span();
            classSpan.SetBinding(Span.TextProperty, new Binding("ClassLabel"));
            classText.Spans.Add(classSpan);
            var subClassSpan = new Span();
            // The format wraps the subclass in parentheses after the class span, so ClassLabel
            // "Economy" with SubClass "Y" reads "Economy (Y)".
            subClassSpan.SetBinding(Span.TextProperty, new Binding("SubClass", stringFormat: " ({0})"));
            classText.Spans.Add(subClassSpan);
            classLabel.FormattedText = classText;
            stack.Children.Add(classLabel);

            var originalPriceLabel = new ExtendedLabel();
            originalPriceLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
            originalPriceLabel.SetBinding(Label.TextProperty, new Binding("PriceCoret"));
            originalPriceLabel.FontSize = Device.GetNamedSize(NamedSize.Small, originalPriceLabel);
            // White at about two-thirds opacity, dimming the struck-through original price against
            // the real one.
            originalPriceLabel.TextColor = new Color(1, 1, 1, 0.6666666865348816);
            originalPriceLabel.HorizontalOptions = LayoutOptions.Center;
            stack.Children.Add(originalPriceLabel);

            var realPriceLabel = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            // Hiding the fare removes only the real price; the struck-through PriceCoret label
            // stays bound and visible.
            realPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotHiddenFare"));
            // The "idr" converter formats the value first, and stringFormat then adds the "IDR "
            // prefix to its result.
            realPriceLabel.SetBinding(Label.TextProperty,
                new Binding("RealPrice", converter: (IValueConverter)FindStaticResource("idr"), stringFormat: "IDR {0}"));
            stack.Children.Add(realPriceLabel);

            var availableLabel = new Label
            {
                Text = "Tersedia",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            availableLabel.FontSize = Device.GetNamedSize(NamedSize.Small, availableLabel);
            stack.Children.Add(availableLabel);

            var seatLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            seatLabel.FontSize = Device.GetNamedSize(NamedSize.Small, seatLabel);
            var seatText = new FormattedString();
            var seatCountSpan = new Span { FontAttributes = FontAttributes.Bold };
            seatCountSpan.SetBinding(Span.TextProperty, new Binding("SeatAvb"));
            seatText.Spans.Add(seatCountSpan);
            // A fixed suffix after the bold bound count, so SeatAvb 4 reads "4 Kursi".
            seatText.Spans.Add(new Span { Text = " Kursi" });
            seatLabel.FormattedText = seatText;
            stack.Children.Add(seatLabel);

            frame.Content = stack;
            return frame;
        }

        /// <summary>
        /// Returns null when neither dictionary holds the key. The callers' cast then leaves the
        /// binding without a converter instead of failing. A value of another type would make that
        /// cast throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A leg row rebuilt after a class tap starts scrolled to the left; the view model sends the
        /// last offset under the leg's FlightNo + Std, and its row scrolls back there.
        /// </summary>
        private void LegScroll_BindingContextChanged(object sender, EventArgs e)
        {
            var scroll = (ScrollView)sender;
            // The scroll view itself is the subscriber, and the message name is FlightNo followed
            // by Std. Only a view-model message with that same name and a double payload reaches
            // this row. The scroll runs without animation and is not awaited.
            if (scroll.BindingContext is FlightDom leg)
                MessagingCenter.Subscribe<ClassSelectorPageViewModel, double>(scroll, leg.FlightNo + leg.Std,
                    (vm, x) => scroll.ScrollToAsync(x, 0, false));
        }
    }
}
