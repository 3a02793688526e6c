/*
 * Builds a hotel search form in code, bound to an autowired view model, with a dimmed
 * guest-and-room panel laid over it. Tapping the guest row shows the panel, and its Cancel and
 * Done buttons both run their bound commands and hide it.
 */
using System;
using Prism.Behaviors;
using Prism.Mvvm;
using TorvoNex.Controls;
using TorvoNex.Converters;
using TorvoNex.Extensions;
using Xamarin.Forms;

namespace TorvoNex.Views.Hotel
{
    public partial class HotelSearchPage : ContentPage
    {
        Label tuttujuan, tuttglcheckin, tutdurasi, tuttamukamar, tuttipekamar, GuestLabel;
        PickerBorderless NightPicker;
        Button tutcaribtn;
        Grid GuestPopDim;
        StackLayout GuestPop;
        /// <summary>
        /// Bound two-way to TamuHotelPop, while the form's summary label reads TamuHotel.
        /// </summary>
        Stepper StepperGuest, StepperGuestChild, StepperRoom;

        public HotelSearchPage()
        {
            InitializeComponent();
        }

        void Show_Clicked(object sender, EventArgs e) => Utils.Utils.AnimatePopup(GuestPop, GuestPopDim, GuestLabel, true);

        void Cancel_Clicked(object sender, EventArgs e) => Utils.Utils.AnimatePopup(GuestPop, GuestPopDim, GuestLabel, false);

        void Done_Clicked(object sender, EventArgs e) => Utils.Utils.AnimatePopup(GuestPop, GuestPopDim, GuestLabel, false);

        private void InitializeComponent()
        {
            Style StyleOf(string key) => (Style)Application.Current.Resources[key];
            Color ColorOf(string key) => (Color)Application.Current.Resources[key];
            string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);
            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            var guestToLabelConverter = new HotelGuestToLabelConverter();
            Resources = new ResourceDictionary();
            Resources.Add("HotelGuestToLabel", guestToLabelConverter);

            this.SetBinding(TitleProperty, "Title");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            BackgroundColor = Color.FromHex("#F4F4F4");

            var historyItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Icon = "ic_bill_history.png",
                Text = "History Pembelian",
                Priority = 1
            };
            historyItem.SetBinding(MenuItem.CommandProperty, "PurcaseHistoryAction");
            ToolbarItems.Add(historyItem);

            // Search form
            var formStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(20, 50, 10, 30),
                Spacing = 20
            };
            formStack.Children.Add(new Button
            {
                BackgroundColor = Color.FromHex("#EDEDED"),
                BorderRadius = 5,
                HeightRequest = 10,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 30)
            });

            // Destination
            var destinationRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var destinationTap = new TapGestureRecognizer();
            destinationTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectHotelCommand");
            destinationRow.GestureRecognizers.Add(destinationTap);
            destinationRow.Children.Add(new Image { Source = "ic_map_pin.png", Style = StyleOf("FormIconLabel") });
            var destinationColumn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tuttujuan = new Label { Text = "Tujuan", Style = StyleOf("FormLabelSmall") };
            destinationColumn.Children.Add(tuttujuan);
            var destinationGrid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            destinationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            destinationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var cityLabel = new Label { Style = StyleOf("FormLabelValue") };
            cityLabel.SetBinding(Label.TextProperty, "HotelSelected.City");
            destinationGrid.Children.Add(cityLabel, 0, 0);
            destinationGrid.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") }, 0, 1);
            destinationColumn.Children.Add(destinationGrid);
            destinationRow.Children.Add(destinationColumn);
            formStack.Children.Add(destinationRow);

            // Check-in date and duration
            var dateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var dateTap = new TapGestureRecognizer();
            dateTap.SetBinding(TapGestureRecognizer.CommandProperty, "CalendarSelector");
            dateRow.GestureRecognizers.Add(dateTap);
            dateRow.Children.Add(new Image { Source = "ic_kalendar.png", Style = StyleOf("FormIconLabel") });
            var dateColumn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var dateGrid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.7, GridUnitType.Star) });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tuttglcheckin = new Label { Text = "Tanggal Check-in", Style = StyleOf("FormLabelSmall") };
            dateGrid.Children.Add(tuttglcheckin, 0, 0);
            var checkinLabel = new Label { Style = StyleOf("FormLabelValue") };
            checkinLabel.SetBinding(Label.TextProperty, new Binding("CheckinDate", stringFormat: "{0:ddd, dd MMM yyyy}"));
            dateGrid.Children.Add(checkinLabel, 0, 1);
            tutdurasi = new Label { Text = "Durasi", Style = StyleOf("FormLabelSmall") };
            dateGrid.Children.Add(tutdurasi, 1, 0);
            NightPicker = new PickerBorderless();
            NightPicker.SetBinding(Picker.ItemsSourceProperty, "Nights");
            NightPicker.SetBinding(Picker.SelectedIndexProperty, "Night");
            var nightSelectedBehavior = new EventToCommandBehavior { EventName = "SelectedIndexChanged" };
            nightSelectedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "OnNightSelected");
            NightPicker.Behaviors.Add(nightSelectedBehavior);
            dateGrid.Children.Add(NightPicker, 1, 1);
            dateGrid.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") }, 0, 2);
            dateGrid.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") }, 1, 2);
            var checkoutRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            checkoutRow.Children.Add(new Label { Text = "Check-out:", FontSize = microSize, Style = StyleOf("FormLabelSmall") });
            var checkoutLabel = new Label { FontSize = microSize, TextColor = Color.Black };
            checkoutLabel.SetBinding(Label.TextProperty, new Binding("CheckoutDate", stringFormat: "{0:ddd, dd MMM yyyy}"));
            checkoutRow.Children.Add(checkoutLabel);
            dateGrid.Children.Add(checkoutRow, 0, 2, 3, 4);
            dateColumn.Children.Add(dateGrid);
            dateRow.Children.Add(dateColumn);
            formStack.Children.Add(dateRow);

            // Guests and rooms
            var guestRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var guestTap = new TapGestureRecognizer();
            guestTap.Tapped += Show_Clicked;
            guestRow.GestureRecognizers.Add(guestTap);
            guestRow.Children.Add(new Image { Source = "ic_door.png", Style = StyleOf("FormIconLabel") });
            var guestColumn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tuttamukamar = new Label { Text = "Total Tamu dan Kamar", Style = StyleOf("FormLabelSmall") };
            guestColumn.Children.Add(tuttamukamar);
            var guestGrid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            guestGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            guestGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            guestGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var guestSummaryLabel = new Label { Style = StyleOf("FormLabelValue") };
            guestSummaryLabel.SetBinding(Label.TextProperty, new Binding("TamuHotel", converter: guestToLabelConverter));
            guestGrid.Children.Add(guestSummaryLabel, 0, 0);
            guestGrid.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") }, 0, 1);
            guestColumn.Children.Add(guestGrid);
            guestRow.Children.Add(guestColumn);
            formStack.Children.Add(guestRow);

            // Room type
            var roomTypeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var roomTypeTap = new TapGestureRecognizer();
            roomTypeTap.SetBinding(TapGestureRecognizer.CommandProperty, "RoomTypeSelector");
            roomTypeRow.GestureRecognizers.Add(roomTypeTap);
            roomTypeRow.Children.Add(new Image { Source = "ic_bed_type.png", Style = StyleOf("FormIconLabel") });
            var roomTypeColumn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tuttipekamar = new Label { Text = "Tipe Kamar", Style = StyleOf("FormLabelSmall") };
            roomTypeColumn.Children.Add(tuttipekamar);
            var roomTypeGrid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            roomTypeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            roomTypeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            roomTypeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var roomTypeLabel = new Label { Style = StyleOf("FormLabelValue") };
            roomTypeLabel.SetBinding(Label.TextProperty, "RoomType");
            roomTypeGrid.Children.Add(roomTypeLabel, 0, 0);
            roomTypeGrid.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") }, 0, 1);
            roomTypeColumn.Children.Add(roomTypeGrid);
            roomTypeRow.Children.Add(roomTypeColumn);
            formStack.Children.Add(roomTypeRow);

            tutcaribtn = new Button { Text = Translate("FlightFormSubmitSearchUpper") };
            tutcaribtn.SetDynamicResource(VisualElement.StyleProperty, "FormButtonSubmit");
            tutcaribtn.SetBinding(Button.CommandProperty, "HotelSearchSubmit");
            formStack.Children.Add(tutcaribtn);

            var formScroll = new ScrollView
            {
                Padding = new Thickness(3, 0, 3, 30),
                Content = formStack
            };

            // Guest and room selection panel
            GuestPopDim = new Grid
            {
                BackgroundColor = Color.FromHex("#AA000000"),
                IsVisible = false
            };
            GuestPop = new StackLayout { VerticalOptions = LayoutOptions.End };
            GuestLabel = new Label
            {
                Text = "ATUR TAMU DAN KAMAR",
                Margin = new Thickness(10, 0, 0, 5),
                FontSize = 16,
                Opacity = 1,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            GuestPop.Children.Add(GuestLabel);

            var guestPanel = new Grid { BackgroundColor = Color.White };
            guestPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            guestPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            guestPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            guestPanel.Children.Add(new BoxView { Color = ColorOf("Primary") }, 0, 0);
            var guestStack = new StackLayout { Padding = new Thickness(0, 20, 0, 0) };

            // Adult guests
            var adultGrid = new Grid { Padding = new Thickness(10, 0, 10, 0) };
            adultGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            adultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            adultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            adultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            adultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            var adultText = new StackLayout { Spacing = 1 };
            adultText.Children.Add(new Label { Text = "Tamu Dewasa", FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 });
            adultText.Children.Add(new Label { Text = "Jumlah Tamu", FontSize = 11, Opacity = 0.6 });
            adultGrid.Children.Add(adultText, 0, 0);
            StepperGuest = new Stepper { Maximum = 30, Minimum = 1 };
            StepperGuest.SetBinding(Stepper.ValueProperty, "TamuHotelPop.GuestAdult", BindingMode.TwoWay);
            StepperGuest.VerticalOptions = LayoutOptions.Center;
            var adultValue = new Label
            {
                Opacity = 0.8,
                BindingContext = StepperGuest,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            adultValue.SetBinding(Label.TextProperty, "Value");
            adultGrid.Children.Add(adultValue, 1, 0);
            adultGrid.Children.Add(StepperGuest, 2, 0);
            guestStack.Children.Add(adultGrid);
            guestStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") });

            // Child guests
            var childGrid = new Grid { Padding = new Thickness(10, 0, 10, 0) };
            childGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            var childText = new StackLayout { Spacing = 1 };
            childText.Children.Add(new Label { Text = "Tamu Anak", FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 });
            childText.Children.Add(new Label { Text = "Jumlah Tamu", FontSize = 11, Opacity = 0.6 });
            childGrid.Children.Add(childText, 0, 0);
            StepperGuestChild = new Stepper { Maximum = 30, Minimum = 0 };
            StepperGuestChild.SetBinding(Stepper.ValueProperty, "TamuHotelPop.GuestChild", BindingMode.TwoWay);
            StepperGuestChild.VerticalOptions = LayoutOptions.Center;
            var childValue = new Label
            {
                Opacity = 0.8,
                BindingContext = StepperGuestChild,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            childValue.SetBinding(Label.TextProperty, "Value");
            childGrid.Children.Add(childValue, 1, 0);
            childGrid.Children.Add(StepperGuestChild, 2, 0);
            guestStack.Children.Add(childGrid);
            guestStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") });

            // Rooms
            var roomGrid = new Grid { Padding = new Thickness(10, 0, 10, 0) };
            roomGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            roomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            roomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            roomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            roomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            var roomText = new StackLayout { Spacing = 1 };
            roomText.Children.Add(new Label { Text = "Kamar", FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 });
            roomText.Children.Add(new Label { Text = "Jumlah Kamar", FontSize = 11, Opacity = 0.6 });
            roomGrid.Children.Add(roomText, 0, 0);
            StepperRoom = new Stepper { Maximum = 8, Minimum = 1 };
            StepperRoom.SetBinding(Stepper.ValueProperty, "TamuHotelPop.Room", BindingMode.TwoWay);
            StepperRoom.VerticalOptions = LayoutOptions.Center;
            var roomValue = new Label
            {
                Opacity = 0.8,
                BindingContext = StepperRoom,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            roomValue.SetBinding(Label.TextProperty, "Value");
            roomGrid.Children.Add(roomValue, 1, 0);
            roomGrid.Children.Add(StepperRoom, 2, 0);
            guestStack.Children.Add(roomGrid);
            guestStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") });

            // Cancel and done
            var actionGrid = new Grid { Padding = new Thickness(0, 0, 5, 5) };
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var cancelButton = new Button
            {
                Text = Translate("FormCancelUpper"),
                BackgroundColor = Color.WhiteSmoke,
                TextColor = Color.FromHex("#444444")
            };
            cancelButton.SetBinding(Button.CommandProperty, "GuestSelectionCancel");
            cancelButton.Clicked += Cancel_Clicked;
            actionGrid.Children.Add(cancelButton, 0, 0);
            var doneButton = new Button
            {
                Text = Translate("FormDoneUpper"),
                BackgroundColor = ColorOf("Accent"),
                TextColor = Color.White
            };
            doneButton.SetBinding(Button.CommandProperty, "GuestSelectionDone");
            doneButton.Clicked += Done_Clicked;
            actionGrid.Children.Add(doneButton, 1, 0);
            guestStack.Children.Add(actionGrid);

            guestPanel.Children.Add(guestStack, 1, 0);
            GuestPop.Children.Add(guestPanel);
            GuestPopDim.Children.Add(GuestPop);

            var rootGrid = new Grid();
            rootGrid.Children.Add(formScroll);
            rootGrid.Children.Add(GuestPopDim);
            Content = rootGrid;

            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("tuttujuan", tuttujuan);
            nameScope.RegisterName("tuttglcheckin", tuttglcheckin);
            nameScope.RegisterName("tutdurasi", tutdurasi);
            nameScope.RegisterName("NightPicker", NightPicker);
            nameScope.RegisterName("tuttamukamar", tuttamukamar);
            nameScope.RegisterName("tuttipekamar", tuttipekamar);
            nameScope.RegisterName("tutcaribtn", tutcaribtn);
            nameScope.RegisterName("GuestPopDim", GuestPopDim);
            nameScope.RegisterName("GuestPop", GuestPop);
            nameScope.RegisterName("GuestLabel", GuestLabel);
            nameScope.RegisterName("StepperGuest", StepperGuest);
            nameScope.RegisterName("StepperGuestChild", StepperGuestChild);
            nameScope.RegisterName("StepperRoom", StepperRoom);
        }
    }
}
