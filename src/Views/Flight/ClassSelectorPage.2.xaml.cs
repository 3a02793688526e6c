using System;
using TorvoNex.Controls;
using Xamarin.Forms;

namespace TorvoNex.Views.Flight
{
    public partial class ClassSelectorPage : ContentPage
    {
        private sealed partial class di
        {
            internal sealed class dj
            {
                internal object[] parentValues;

                internal ClassSelectorPage root;

                /// <summary>
                /// Builds one fare-class card; the bindings resolve against each item's binding
                /// context, so every item needs IsEmpty, IsSelected, ClassLabel, SubClass,
                /// PriceCoret, IsNotHiddenFare, RealPrice and SeatAvb.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    var frame = new Frame();
                    frame.HasShadow = false;
                    frame.Padding = new Thickness(15.0, 5.0, 15.0, 5.0);
                    // The card is shown only when IsEmpty is false, through the NegativeBoolean
                    // converter, so empty classes take no space.
                    frame.SetBinding(VisualElement.IsVisibleProperty,
                        new Binding("IsEmpty", converter: (IValueConverter)FindResource("NegativeBoolean")));
                    frame.OutlineColor = Color.White;
                    frame.CornerRadius = 7f;
                    // The "*" parameter is handed to BoolToColor with IsSelected; what colour it
                    // yields depends on that converter.
                    frame.SetBinding(VisualElement.BackgroundColorProperty,
                        new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToColor"), converterParameter: "*"));
                    frame.HorizontalOptions = LayoutOptions.Start;

                    var stack = new StackLayout();
                    stack.Spacing = 0.0;

                    var classLabel = new Label();
                    classLabel.TextColor = Color.White;
                    classLabel.HorizontalOptions = LayoutOptions.Center;
                    classLabel.Margin = new Thickness(0.0, 0.0, 0.0, 5.0);
                    var classSpan = new Span();
                    classSpan.SetBinding(Span.TextProperty, new Binding("ClassLabel"));
                    var classText = new FormattedString();
                    classText.Spans.Add(classSpan);
                    var subClassSpan = new Span();
                    // The format wraps the sub-class in brackets after the class name, e.g.
                    // "Economy" and "Y" read "Economy (Y)".
                    subClassSpan.SetBinding(Span.TextProperty, new Binding("SubClass", stringFormat: " ({0})"));
                    classText.Spans.Add(subClassSpan);
                    classLabel.FormattedText = classText;
                    stack.Children.Add(classLabel);

                    var oldPriceLabel = new ExtendedLabel();
                    oldPriceLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
                    oldPriceLabel.SetBinding(Label.TextProperty, new Binding("PriceCoret"));
                    oldPriceLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(ExtendedLabel));
                    // White at two-thirds opacity dims the struck-out old price beside the current
                    // one.
                    oldPriceLabel.TextColor = new Color(1.0, 1.0, 1.0, 0.6666666865348816);
                    oldPriceLabel.HorizontalOptions = LayoutOptions.Center;
                    stack.Children.Add(oldPriceLabel);

                    var priceLabel = new Label();
                    // Only the price hides for a hidden fare; the old price, availability note and
                    // seat count stay visible.
                    priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotHiddenFare"));
                    priceLabel.SetBinding(Label.TextProperty,
                        new Binding("RealPrice", converter: (IValueConverter)FindResource("idr"), stringFormat: "IDR {0}"));
                    priceLabel.TextColor = Color.White;
                    priceLabel.FontAttributes = FontAttributes.Bold;
                    priceLabel.HorizontalOptions = LayoutOptions.Center;
                    stack.Children.Add(priceLabel);

                    var availableLabel = new Label();
                    availableLabel.Text = "Tersedia";
                    availableLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    availableLabel.TextColor = Color.White;
                    availableLabel.HorizontalOptions = LayoutOptions.Center;
                    stack.Children.Add(availableLabel);

                    var seatLabel = new Label();
                    seatLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    seatLabel.TextColor = Color.White;
                    seatLabel.HorizontalOptions = LayoutOptions.Center;
                    // The count span is bold and the fixed " Kursi" span follows it, so 4 seats
                    // show as "4 Kursi".
                    var seatCountSpan = new Span();
                    seatCountSpan.SetBinding(Span.TextProperty, new Binding("SeatAvb"));
                    seatCountSpan.FontAttributes = FontAttributes.Bold;
                    var seatText = new FormattedString();
                    seatText.Spans.Add(seatCountSpan);
                    var seatUnitSpan = new Span();
                    seatUnitSpan.Text = " Kursi";
                    seatText.Spans.Add(seatUnitSpan);
                    seatLabel.FormattedText = seatText;
                    stack.Children.Add(seatLabel);

                    frame.Content = stack;
                    return frame;
                }

                /// <summary>
                /// Resolves a StaticResource key in order: each parent in parentValues, then the
                /// page, then the application; the first dictionary holding the key wins, so a
                /// nearer definition shadows a page or app one.
                /// </summary>
                private object FindResource(string key)
                {
                    object value;
                    if (parentValues != null)
                    {
                        foreach (var parent in parentValues)
                        {
                            var element = parent as VisualElement;
                            if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                                return value;
                        }
                    }
                    if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                        return value;
                    if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                        return value;
                    // A missing key stops the template from loading instead of leaving the binding
                    // without its converter.
                    throw new InvalidOperationException("StaticResource not found for key " + key);
                }
            }
        }

        private sealed partial class dk
        {
            internal object[] parentValues;

            internal ClassSelectorPage root;
        }
    }
}
