/*
 * Builds a flight transaction report page in code and lets the user either download a ticket
 * receipt or share a screenshot of the report. The constructor runs InitializeComponent, which
 * creates every view, wires the bindings to the auto-wired view model, and stores the scrollable
 * report grid in ContentScrollRoot. ShareScreenshot depends on that field, so it works only after
 * InitializeComponent has run. LoadDataTemplate and CreateNameRow build one card per flight leg
 * and one row per passenger for the repeatable layouts.
 */
using TorvoNex.Services;
using TorvoNex.ViewModels.Flight;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using AiForms.Layouts;
using FFImageLoading.Forms;
using Prism.Mvvm;
using TorvoNex.Converters;

namespace TorvoNex.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        /// <summary>
        /// The report content (legs, fare, buyer, passengers) that a shared screenshot shows.
        /// </summary>
        private Grid ContentScrollRoot;

        /// <summary>
        /// Builds the whole view tree through the local InitializeComponent, since this page
        /// defines its own layout in code.
        /// </summary>
        public FlightDetailReportPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the toolbar share item that InitializeComponent attaches; the view model is read
        /// only in the download branch.
        /// </summary>
        private async void Share_Clicked(object sender, EventArgs e)
        {
            FlightDetailReportPageViewModel vm = BindingContext as FlightDetailReportPageViewModel;
            // Returns the chosen button text, "Batal" on cancel, or null when dismissed; the
            // switch matches neither of those, so nothing happens for them.
            var result = await DisplayActionSheet("PILIHAN", "Batal", null, new string[] { "Unduh Tiket", "Bagikan Screenshot" });

            switch (result)
            {
                case "Unduh Tiket":
                    {
                        // Waits for the service fee the user enters in the modal; the value goes
                        // into the query string as returned.
                        var service_fee = await new TextInputModal().Choose();
                        // Forms the web root by deleting "/rest" from the API endpoint, so
                        // "X/rest" becomes "X". It then opens X/airlines/receipt/{report
                        // id}?service_fee={fee} in the device browser.
                        Device.OpenUri(new Uri($"{Constants.API_ENDPOINT2.Replace("/rest", "")}/airlines/receipt/{vm.PrevReport.Id}?service_fee={service_fee}"));
                        break;
                    }

                case "Bagikan Screenshot":
                    await ShareScreenshot();
                    break;
            }
        }

        /// <summary>
        /// Captures ContentScrollRoot as a PNG, writes it to a fixed cache file, and passes that
        /// file to the platform share sheet.
        /// </summary>
        private async Task ShareScreenshot()
        {
            // Uses the same file name every time, so each share replaces the previous image.
            var cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("flight_receipt.png");
            // Removes the previous capture before the new bytes are written to the same path.
            if (File.Exists(cached_out)) File.Delete(cached_out);

            // Gives the report grid the page's light grey tint for the capture, so the image shows
            // a solid background and not a see-through one.
            ContentScrollRoot.BackgroundColor = Color.FromHex("#f4f4f4");

            // The platform provider renders the grid to bytes; this happens while the grey
            // background is still set.
            var bytes = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", ContentScrollRoot);
            File.WriteAllBytes(cached_out, bytes);

            // Sets the grid back to transparent after capture, so on screen the page's own
            // matching background shows through again.
            ContentScrollRoot.BackgroundColor = Color.Transparent;

            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Pesawat");
        }

        /// <summary>
        /// Registers the converters as page resources and the share toolbar item. It then layers a
        /// root grid: the scroll view first, then the fixed summary header, the ISSUED/CANCEL bar
        /// bound to TimeLeftVisible, and the IsBusy overlay, which is added last so it draws over
        /// everything. The scroll view's 135 top padding keeps the report clear of the summary
        /// header. The report grid has a zero-height row 0, then in rows 1 to 7: departure header
        /// and legs (DepIter), return header and legs (RetIter, both hidden unless ReturnMode),
        /// fare with commission, buyer details, and passengers. It fills ContentScrollRoot for
        /// ShareScreenshot.
        /// </summary>
        private void InitializeComponent()
        {
            var rupiahFormat = new RupiahFormatConverter();
            var uppercase = new UppercaseConverter();
            Resources = new ResourceDictionary
            {
                { "NegativeBoolean", new NegativeBooleanConverter() },
                { "RupiahFormat", rupiahFormat },
                { "Uppercase", uppercase }
            };

            ViewModelLocator.SetAutowireViewModel(this, true);
            Title = "Detail Laporan";
            BackgroundColor = Color.FromHex("#F4F4F4");

            var accent = (Color)Application.Current.Resources["Accent"];
            var darkText = Color.FromHex("#333333");
            var valueText = Color.FromHex("#555555");
            var headerValueText = Color.FromHex("#444444");
            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double largeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

            var shareItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Icon = "ic_share.png",
                Text = "Share"
            };
            shareItem.Clicked += Share_Clicked;
            ToolbarItems.Add(shareItem);

            var rootGrid = new Grid { RowSpacing = 0 };

            // Scrollable report content
            var scrollView = new ScrollView { Padding = new Thickness(0, 135, 0, 0) };
            var contentScrollRoot = new Grid
            {
                StyleId = "ContentScrollRoot",
                RowSpacing = 5,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            ContentScrollRoot = contentScrollRoot;

            // Departure header
            var departureHeader = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(departureHeader, 1);
            var departureMarker = new BoxView { HeightRequest = 20, BackgroundColor = accent };
            Grid.SetRowSpan(departureMarker, 2);
            departureHeader.Children.Add(departureMarker);
            var departureTitle = new Label
            {
                Text = "PERJALANAN PERGI",
                TextColor = darkText,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(departureTitle, 1);
            departureHeader.Children.Add(departureTitle);
            contentScrollRoot.Children.Add(departureHeader);

            // Departure itinerary
            var departureList = new RepeatableWrapLayout
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 1
            };
            Grid.SetRow(departureList, 2);
            departureList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, new Binding("DepIter"));
            departureList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            contentScrollRoot.Children.Add(departureList);

            // Return header
            var returnHeader = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0, 15, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(returnHeader, 3);
            returnHeader.SetBinding(IsVisibleProperty, new Binding("ReturnMode"));
            var returnMarker = new BoxView { HeightRequest = 20, BackgroundColor = accent };
            Grid.SetRowSpan(returnMarker, 2);
            returnHeader.Children.Add(returnMarker);
            var returnTitle = new Label
            {
                Text = "PERJALANAN PULANG",
                TextColor = darkText,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(returnTitle, 1);
            returnHeader.Children.Add(returnTitle);
            contentScrollRoot.Children.Add(returnHeader);

            // Return itinerary
            var returnList = new RepeatableWrapLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 1
            };
            returnList.SetBinding(IsVisibleProperty, new Binding("ReturnMode"));
            Grid.SetRow(returnList, 4);
            returnList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, new Binding("RetIter"));
            returnList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            contentScrollRoot.Children.Add(returnList);

            // Fare
            var fareSection = new Grid
            {
                Padding = new Thickness(0, 10, 10, 10),
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(fareSection, 5);
            fareSection.Children.Add(new BoxView { HeightRequest = 20, BackgroundColor = accent });
            var fareTitle = new Label
            {
                Text = "Biaya Perjalanan",
                TextColor = darkText,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(fareTitle, 1);
            fareSection.Children.Add(fareTitle);
            var totalFare = new Label
            {
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(totalFare, 1);
            Grid.SetRow(totalFare, 1);
            totalFare.SetBinding(Label.TextProperty,
                new Binding("CurrentTransaction.TotalFare", converter: rupiahFormat, stringFormat: "IDR {0}"));
            fareSection.Children.Add(totalFare);

            var commissionGrid = new Grid
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 0, 10, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(commissionGrid, 2);
            Grid.SetColumnSpan(commissionGrid, 5);
            var commissionTitle = new Label { Text = "KOMISI", FontSize = microSize };
            Grid.SetRow(commissionTitle, 1);
            commissionGrid.Children.Add(commissionTitle);
            var commissionLine = new BoxView
            {
                Color = Color.FromHex("#DDDDDD"),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(commissionLine, 1);
            Grid.SetColumn(commissionLine, 1);
            commissionGrid.Children.Add(commissionLine);
            var commissionValue = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = smallSize,
                TextColor = Color.Red
            };
            commissionValue.SetBinding(Label.TextProperty, new Binding("CurrentTransaction.Commission.Dt", converter: rupiahFormat));
            Grid.SetRow(commissionValue, 1);
            Grid.SetColumn(commissionValue, 2);
            commissionGrid.Children.Add(commissionValue);
            fareSection.Children.Add(commissionGrid);
            contentScrollRoot.Children.Add(fareSection);

            // Buyer
            var buyerSection = new Grid
            {
                Padding = new Thickness(0, 10, 10, 10),
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(buyerSection, 6);
            buyerSection.Children.Add(new BoxView { HeightRequest = 20, BackgroundColor = accent });
            var buyerTitle = new Label
            {
                Text = "Pemesan",
                TextColor = darkText,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(buyerTitle, 1);
            buyerSection.Children.Add(buyerTitle);

            var buyerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(buyerGrid, 1);
            Grid.SetColumn(buyerGrid, 1);

            buyerGrid.Children.Add(new Label { Text = "Nama", FontSize = smallSize });
            var buyerName = new Label { FontSize = smallSize, TextColor = valueText };
            buyerName.SetBinding(Label.TextProperty, new Binding("CurrentTransaction.Buyer.Name"));
            Grid.SetColumn(buyerName, 2);
            buyerGrid.Children.Add(buyerName);

            var emailTitle = new Label { Text = "Email", FontSize = smallSize };
            Grid.SetRow(emailTitle, 1);
            buyerGrid.Children.Add(emailTitle);
            var buyerEmail = new Label { FontSize = smallSize, TextColor = valueText };
            buyerEmail.SetBinding(Label.TextProperty, new Binding("CurrentTransaction.Buyer.Email"));
            Grid.SetRow(buyerEmail, 1);
            Grid.SetColumn(buyerEmail, 2);
            buyerGrid.Children.Add(buyerEmail);

            var phoneTitle = new Label { Text = "No. Telepon", FontSize = smallSize };
            Grid.SetRow(phoneTitle, 2);
            buyerGrid.Children.Add(phoneTitle);
            var buyerPhone = new Label { FontSize = smallSize, TextColor = valueText };
            buyerPhone.SetBinding(Label.TextProperty, new Binding("CurrentTransaction.Buyer.Phone"));
            Grid.SetRow(buyerPhone, 2);
            Grid.SetColumn(buyerPhone, 2);
            buyerGrid.Children.Add(buyerPhone);

            buyerSection.Children.Add(buyerGrid);
            contentScrollRoot.Children.Add(buyerSection);

            // Passengers
            var passengerSection = new Grid
            {
                Padding = new Thickness(0, 10, 10, 10),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(passengerSection, 7);
            passengerSection.Children.Add(new BoxView { HeightRequest = 20, BackgroundColor = accent });
            var passengerTitle = new Label
            {
                Text = "Penumpang",
                TextColor = darkText,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(passengerTitle, 1);
            passengerSection.Children.Add(passengerTitle);

            var passengerList = new RepeatableWrapLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 0
            };
            Grid.SetRow(passengerList, 1);
            Grid.SetColumn(passengerList, 1);
            passengerList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, new Binding("CurrentTransaction.Passengers"));
            passengerList.ItemTemplate = CreateNameRowTemplate();
            passengerSection.Children.Add(passengerList);
            contentScrollRoot.Children.Add(passengerSection);

            scrollView.Content = contentScrollRoot;
            rootGrid.Children.Add(scrollView);

            // Fixed summary header
            var summaryStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            var summaryGrid = new Grid
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                RowSpacing = 3,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(summaryGrid, 0);

            summaryGrid.Children.Add(new Label { Text = "STATUS", TextColor = darkText, FontSize = smallSize });

            var statusValue = new Label
            {
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold
            };
            statusValue.SetBinding(Label.TextProperty, new Binding("StatusLabel", converter: uppercase));
            Grid.SetColumn(statusValue, 1);
            statusValue.SetBinding(Label.TextColorProperty, new Binding("StatusLabelColor"));
            summaryGrid.Children.Add(statusValue);

            var timeLimitTitle = new Label { Text = "TIME LIMIT", FontSize = smallSize };
            timeLimitTitle.SetBinding(IsVisibleProperty, new Binding("TimeLeftVisible"));
            Grid.SetRow(timeLimitTitle, 1);
            summaryGrid.Children.Add(timeLimitTitle);

            var timeLimitValue = new Label
            {
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Green
            };
            timeLimitValue.SetBinding(Label.TextProperty, new Binding("TimeLeftBooking"));
            timeLimitValue.SetBinding(IsVisibleProperty, new Binding("TimeLeftVisible"));
            Grid.SetColumn(timeLimitValue, 1);
            Grid.SetRow(timeLimitValue, 1);
            summaryGrid.Children.Add(timeLimitValue);

            var dateTitle = new Label { Text = "TANGGAL", FontSize = smallSize, TextColor = darkText };
            Grid.SetRow(dateTitle, 2);
            summaryGrid.Children.Add(dateTitle);

            var transactionIdTitle = new Label { Text = "ID TRANSAKSI", FontSize = smallSize, TextColor = darkText };
            Grid.SetRow(transactionIdTitle, 3);
            summaryGrid.Children.Add(transactionIdTitle);

            var dateValue = new Label
            {
                TextColor = headerValueText,
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.End
            };
            dateValue.SetBinding(Label.TextProperty,
                new Binding("PrevReport.CreatedAt", stringFormat: "{0:dd MMM yyyy HH:mm}"));
            Grid.SetRow(dateValue, 2);
            Grid.SetColumn(dateValue, 1);
            summaryGrid.Children.Add(dateValue);

            var transactionIdValue = new Label
            {
                TextColor = headerValueText,
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.End
            };
            transactionIdValue.SetBinding(Label.TextProperty, new Binding("PrevReport.Id"));
            Grid.SetRow(transactionIdValue, 3);
            Grid.SetColumn(transactionIdValue, 1);
            summaryGrid.Children.Add(transactionIdValue);

            summaryStack.Children.Add(summaryGrid);
            summaryStack.Children.Add(new Image
            {
                Source = "shadow_1.png",
                RotationX = 180,
                Aspect = Aspect.Fill,
                Opacity = 0.2
            });
            rootGrid.Children.Add(summaryStack);

            // Booking actions
            var actionGrid = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.End,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            actionGrid.SetBinding(IsVisibleProperty, new Binding("TimeLeftVisible"));

            var issueButton = new Button
            {
                BackgroundColor = accent,
                Text = "ISSUED",
                TextColor = Color.White
            };
            Grid.SetColumn(issueButton, 1);
            issueButton.SetBinding(Button.CommandProperty, new Binding("OnBookingIssued"));
            actionGrid.Children.Add(issueButton);

            var cancelButton = new Button
            {
                BackgroundColor = Color.Red,
                Text = "CANCEL",
                TextColor = Color.White
            };
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetBinding(Button.CommandProperty, new Binding("OnCancelBooking"));
            actionGrid.Children.Add(cancelButton);
            rootGrid.Children.Add(actionGrid);

            // Loading overlay
            var loadingOverlay = new Grid
            {
                BackgroundColor = Color.FromHex("#DF000000"),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(200) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            loadingOverlay.SetBinding(IsVisibleProperty, new Binding("IsBusy"));

            var loadingIndicator = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                Margin = new Thickness(10)
            };
            Grid.SetRow(loadingIndicator, 1);
            loadingOverlay.Children.Add(loadingIndicator);

            var loadingTitle = new Label
            {
                FontSize = largeSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingTitle.SetBinding(Label.TextProperty, new Binding("LoadingTitle"));
            Grid.SetRow(loadingTitle, 2);
            loadingOverlay.Children.Add(loadingTitle);

            var loadingMessage = new Label
            {
                Text = "Mohon tunggu...",
                FontSize = mediumSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(loadingMessage, 3);
            loadingOverlay.Children.Add(loadingMessage);
            rootGrid.Children.Add(loadingOverlay);

            Content = rootGrid;
        }

        /// <summary>
        /// Returns one new flight-leg card per call, so each item in DepIter or RetIter gets its
        /// own views, bound to that item. The card has four columns (50-wide logo, departure,
        /// 40-wide plane icon, arrival) and four rows: times, scheduled values, dates, and airline
        /// details.
        /// </summary>
        private static object LoadDataTemplate()
        {
            var airlineLogo = new CachedImage
            {
                Scale = 0.8
            };
            airlineLogo.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
            // Spans the first two rows, so the logo sits beside both the time row and the
            // scheduled-time row.
            Grid.SetRowSpan(airlineLogo, 2);

            var departureTimeSpan = new Span();
            // Etd supplies the big clock time here and the date further down; for example, a 07:30
            // departure reads "07:30" and then " LT" in micro size.
            departureTimeSpan.SetBinding(Span.TextProperty, new Binding("Etd", stringFormat: "{0:HH:mm}"));
            // The converters turn "19" into a size of 19 and "Bold" into FontAttributes.Bold, the
            // same values a markup attribute would give. Equal colour channels make this text a
            // dark grey.
            var departureTimeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("19"),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        departureTimeSpan,
                        new Span
                        {
                            Text = " LT",
                            FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro")
                        }
                    }
                }
            };
            Grid.SetColumn(departureTimeLabel, 1);

            // Sits in the fixed 40-wide middle column between the two times, centred both ways at
            // 15 by 15.
            var planeIcon = new Image
            {
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_plane.png"),
                WidthRequest = 15,
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(planeIcon, 2);

            var arrivalTimeSpan = new Span();
            // Same format as the departure time, using Eta.
            arrivalTimeSpan.SetBinding(Span.TextProperty, new Binding("Eta", stringFormat: "{0:HH:mm}"));
            var arrivalTimeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("19"),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        arrivalTimeSpan,
                        new Span
                        {
                            Text = " LT",
                            FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro")
                        }
                    }
                }
            };
            Grid.SetColumn(arrivalTimeLabel, 3);

            var scheduledDepartureLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            // Std is shown as bound, with no format string, unlike Etd and Eta.
            scheduledDepartureLabel.SetBinding(Label.TextProperty, new Binding("Std"));
            Grid.SetRow(scheduledDepartureLabel, 1);
            Grid.SetColumn(scheduledDepartureLabel, 1);

            var scheduledArrivalLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            // Sta is shown as bound, with no format string.
            scheduledArrivalLabel.SetBinding(Label.TextProperty, new Binding("Sta"));
            Grid.SetRow(scheduledArrivalLabel, 1);
            Grid.SetColumn(scheduledArrivalLabel, 3);

            var departureDateLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            // Uses a two-digit year, while the summary header's CreatedAt date uses four digits.
            departureDateLabel.SetBinding(Label.TextProperty, new Binding("Etd", stringFormat: "{0:dd MMM yy}"));
            Grid.SetRow(departureDateLabel, 2);
            Grid.SetColumn(departureDateLabel, 1);

            var arrivalDateLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            arrivalDateLabel.SetBinding(Label.TextProperty, new Binding("Eta", stringFormat: "{0:dd MMM yy}"));
            Grid.SetRow(arrivalDateLabel, 2);
            Grid.SetColumn(arrivalDateLabel, 3);

            // The airline name, flight number and booking code share equal-channel grey colours
            // that get lighter down the stack.
            var airlineNameLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.4000000059604645, 0.4000000059604645, 0.4000000059604645, 1)
            };
            airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));

            var flightNumberLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11"),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1)
            };
            flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));

            // Only the Pnr value is green and bold; the caption span before it stays grey.
            var bookingCodeSpan = new Span
            {
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                TextColor = Color.Green
            };
            bookingCodeSpan.SetBinding(Span.TextProperty, new Binding("Pnr"));
            var bookingCodeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Kode Booking: ",
                            TextColor = new Color(0.20000000298023224, 0.20000000298023224, 0.20000000298023224, 1)
                        },
                        bookingCodeSpan
                    }
                }
            };

            // Holds the airline, flight number and booking code stack in a nested grid placed in
            // row 3.
            var detailGrid = new Grid
            {
                Padding = new Thickness(10, 5, 10, 0),
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    }
                },
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            airlineNameLabel,
                            flightNumberLabel,
                            bookingCodeLabel
                        }
                    }
                }
            };
            Grid.SetRow(detailGrid, 3);
            // Spans every column, so the details run under the logo, times and icon.
            Grid.SetColumnSpan(detailGrid, 5);

            // All children except detailGrid, which is placed above, take their row and column
            // from the Grid.SetRow and Grid.SetColumn calls made before they are added here.
            return new Grid
            {
                Padding = new Thickness(5, 5, 5, 10),
                ColumnSpacing = 15,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // Fixes the logo column at 50 and the icon column at 40; the time columns
                        // size to their text.
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("50")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                Children =
                {
                    airlineLogo,
                    departureTimeLabel,
                    planeIcon,
                    arrivalTimeLabel,
                    scheduledDepartureLabel,
                    scheduledArrivalLabel,
                    departureDateLabel,
                    arrivalDateLabel,
                    detailGrid
                }
            };
        }

        /// <summary>
        /// Wraps CreateNameRow so the passenger list builds a new row for each item in
        /// CurrentTransaction.Passengers.
        /// </summary>
        private static DataTemplate CreateNameRowTemplate() => new DataTemplate(CreateNameRow);

        /// <summary>
        /// Lays out one passenger: the caption "Nama", a 10-wide gap column, then the bound name,
        /// with a thin separator row below.
        /// </summary>
        private static View CreateNameRow()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 5, 0, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(6) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var captionLabel = new Label
            {
                Text = "Nama",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            grid.Children.Add(captionLabel);

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#555555")
            };
            // FullName is read from each passenger item in the list.
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            Grid.SetColumn(nameLabel, 2);
            grid.Children.Add(nameLabel);

            var separator = new BoxView
            {
                Color = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(separator, 1);
            // Spans across the full row under both the caption and the name.
            Grid.SetColumnSpan(separator, 4);
            grid.Children.Add(separator);

            return grid;
        }
    }
}
