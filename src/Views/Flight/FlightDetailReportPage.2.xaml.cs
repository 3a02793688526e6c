using AiForms.Layouts;
using Prism.Mvvm;
using TorvoNex.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorvoNex.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code; three overlapping layers in one root cell, later children drawn
        /// on top: scroll content, summary header, actions, busy overlay.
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
            var departureTemplate = new DataTemplate();
            var departureLoader = new dq
            {
                parentValues = new object[] { departureTemplate, departureList, contentScrollRoot, scrollView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)departureTemplate).LoadTemplate = departureLoader.LoadDataTemplate;
            departureList.ItemTemplate = departureTemplate;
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
            var returnTemplate = new DataTemplate();
            var returnLoader = new dr
            {
                parentValues = new object[] { returnTemplate, returnList, contentScrollRoot, scrollView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)returnTemplate).LoadTemplate = returnLoader.LoadDataTemplate;
            returnList.ItemTemplate = returnTemplate;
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
            commissionValue.SetBinding(Label.TextProperty, new Binding("CurrentTransaction.Commission.Dt"));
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
            var passengerTemplate = new DataTemplate();
            var passengerLoader = new ds
            {
                parentValues = new object[] { passengerTemplate, passengerList, passengerSection, contentScrollRoot, scrollView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)passengerTemplate).LoadTemplate = passengerLoader.LoadDataTemplate;
            passengerList.ItemTemplate = passengerTemplate;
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
    }
}
