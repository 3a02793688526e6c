/*
 * Shows a train transaction report as a departure ticket card and, for round trips, a return card,
 * both built in code and bound by path to the view model that Prism autowires as the binding
 * context. GetTrans asks that view model to load a report by id; the cards then fill in through
 * bindings while an overlay covers them as long as IsBusy is true. Share handlers render one card
 * to an image file and hand it to the platform share sheet. The download handler asks for a
 * service fee and opens a receipt address.
 */
using AiForms.Layouts;
using Prism.Mvvm;
using Rg.Plugins.Popup.Services;
using TorvoNex.Controls;
using TorvoNex.Converters;
using TorvoNex.Extensions;
using TorvoNex.Models;
using TorvoNex.Services;
using TorvoNex.ViewModels.Train;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Train
{
    public partial class TrainTicketDetailPage : ContentPage
    {
        /// <summary>The file the ticket pictures are saved to before they are shared.</summary>
        private const string TRAIN_INVOICE = "train_invoice.png";

        /// <summary>The departure and return ticket cards, built by InitializeComponent.</summary>
        private StackLayout DepartTicket, ReturnTicket;

        public TrainTicketDetailPage()
        {
            // This is the code-built InitializeComponent below, which also turns on autowiring, so
            // GetTrans depends on this constructor having run.
            InitializeComponent();
        }
        public void GetTrans(String id)
        {
            // The as-cast expects the autowired view model; the loaded report reaches the cards
            // only through their bindings.
            var vm = this.BindingContext as TrainTicketDetailPageViewModel;
            vm.LoadDetailReport(id);
        }

        public async void TrainDepart_Share(object sender, EventArgs e)
        {
            // Any previous render at this path is deleted first so the share uses this capture.
            string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("train_receipt_dep.png");
            if (File.Exists(cached_out))
            {
                File.Delete(cached_out);
            }
            (sender as Xamarin.Forms.View).IsVisible = false;
            // The sender is the view that carries the tap recognizer, the share button row, so
            // hiding it above leaves it out of the captured card; it is shown again only after the
            // bytes are written.
            byte[] bytes = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView(TRAIN_INVOICE, DepartTicket);
            File.WriteAllBytes(cached_out, bytes);
            (sender as Xamarin.Forms.View).IsVisible = true;
            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Kereta Api");
        }

        /// <summary>
        /// Same sequence as TrainDepart_Share but captures ReturnTicket into its own cached file,
        /// so the two shares never overwrite each other.
        /// </summary>
        public async void TrainReturn_Share(object sender, EventArgs e)
        {
            string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("train_receipt_ret.png");
            if (File.Exists(cached_out))
            {
                File.Delete(cached_out);
            }
            (sender as Xamarin.Forms.View).IsVisible = false;
            var bytes = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView(TRAIN_INVOICE, ReturnTicket);
            File.WriteAllBytes(cached_out, bytes);
            (sender as Xamarin.Forms.View).IsVisible = true;
            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Kereta Api");
        }

        public async void TrainTicket_Download(object sender, EventArgs e)
        {
            var vm = this.BindingContext as TrainTicketDetailPageViewModel;
            TextInputModal inputModal = new TextInputModal();
            // Awaits the modal until the user gives a value, which goes straight into the query
            // string.
            string serviceFee = await inputModal.Choose();
            // Replace strips every "/rest" in the endpoint; for an endpoint ending in /rest, id 42
            // and fee 5000 this yields the base plus /trains/receipt/42?service_fee=5000.
            Device.OpenUri(new Uri(Constants.API_ENDPOINT2.Replace("/rest", "") + "/trains/receipt/" + vm.CurrentReport.Details.Transactions.Id + "?service_fee="+serviceFee));
        }

        #region Constants
        private const string VIEW_KEY = "TrainTicketDetailPage";
        #endregion

        /// <summary>
        /// Builds the whole page in code; both ticket cards list the same passengers (each card with
        /// its own leg's seat) and buyer, and the return card is shown only when IsRoundTrip is true.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "Uppercase", new UppercaseConverter() }
            };
            Title = "Detail";
            BackgroundColor = Color.FromHex("#F4F4F4");
            ViewModelLocator.SetAutowireViewModel(this, true);

            var accent = (Color)Application.Current.Resources["Accent"];
            var smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            BoxView Divider() => new BoxView { Color = Color.FromHex("#EEEEEE"), HeightRequest = 1 };

            Label Bound(Label label, string path, string stringFormat = null)
            {
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                return label;
            }

            T At<T>(T view, int row, int column, int rowSpan = 1, int columnSpan = 1) where T : View
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                Grid.SetRowSpan(view, rowSpan);
                Grid.SetColumnSpan(view, columnSpan);
                return view;
            }

            // Depart ticket
            var departBarcode = new Image { Scale = 1.1, HorizontalOptions = LayoutOptions.Center };
            departBarcode.SetBinding(Image.SourceProperty, "DepartBooking.BarcodeUrl");

            var departPassengers = new RepeatableWrapLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 2,
                ItemTemplate = CreatePassengerTemplate("Seat.Departure.FormatedSeat")
            };
            departPassengers.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "CurrentReport.Details.Transactions.Passengers");

            var downloadTap = new TapGestureRecognizer();
            downloadTap.Tapped += TrainTicket_Download;
            var downloadButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                Children =
                {
                    new TintedImage { TintColor = accent, Source = "ic_bill_paper.png", WidthRequest = 20, HeightRequest = 20 },
                    new Label { Text = "UNDUH TIKET", VerticalOptions = LayoutOptions.End, TextColor = accent, FontSize = smallSize }
                }
            };
            downloadButton.GestureRecognizers.Add(downloadTap);

            var departShareTap = new TapGestureRecognizer();
            departShareTap.Tapped += TrainDepart_Share;
            var departShareButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    new TintedImage { TintColor = accent, Source = "ic_share.png", WidthRequest = 20, HeightRequest = 20 },
                    new Label { Text = "BAGIKAN", VerticalOptions = LayoutOptions.End, TextColor = accent, FontSize = smallSize }
                }
            };
            departShareButton.GestureRecognizers.Add(departShareTap);

            DepartTicket = new StackLayout
            {
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Children =
                {
                    new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Padding = new Thickness(10, 5, 10, 20),
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.Start,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    new Image { Source = "ic_kai_logo.png", WidthRequest = 70, HeightRequest = 70 },
                                    new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Children =
                                        {
                                            Bound(new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Start }, "DepartBooking.TrainName"),
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                Children =
                                                {
                                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#666666") }, "DepartBooking.Class"),
                                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#666666") }, "DepartBooking.Subclass", " - Subclass {0}")
                                                }
                                            }
                                        }
                                    }
                                }
                            },
                            Divider(),
                            new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2 },
                            new Grid
                            {
                                RowSpacing = 5,
                                RowDefinitions =
                                {
                                    new RowDefinition { Height = GridLength.Auto },
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = GridLength.Star },
                                    new ColumnDefinition { Width = GridLength.Auto }
                                },
                                Children =
                                {
                                    new Label { Text = "Booking Code", FontSize = smallSize, HorizontalOptions = LayoutOptions.Start },
                                    At(Bound(new Label { FontAttributes = FontAttributes.Bold }, "DepartBooking.Pnr"), 0, 1),
                                    At(departBarcode, 1, 0, columnSpan: 2)
                                }
                            },
                            Divider(),
                            new Grid
                            {
                                RowSpacing = 0,
                                HorizontalOptions = LayoutOptions.Center,
                                ColumnSpacing = 15,
                                RowDefinitions =
                                {
                                    new RowDefinition { Height = GridLength.Auto },
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = GridLength.Auto },
                                    new ColumnDefinition { Width = GridLength.Auto },
                                    new ColumnDefinition { Width = GridLength.Auto }
                                },
                                Children =
                                {
                                    Bound(new Label { FontSize = 30, HorizontalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold, TextColor = accent }, "DepartBooking.Origin"),
                                    At(Bound(new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = smallSize, TextColor = Color.FromHex("#777777") }, "DepartBooking.OriginDetail.Name"), 1, 0),
                                    At(Bound(new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = 30, FontAttributes = FontAttributes.Bold, TextColor = accent }, "DepartBooking.Destination"), 0, 2),
                                    At(Bound(new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = smallSize, TextColor = Color.FromHex("#777777") }, "DepartBooking.DestinationDetail.Name"), 1, 2),
                                    At(new Image { Source = "icon_chevron_right.png", WidthRequest = 20, HeightRequest = 20 }, 0, 1, rowSpan: 2)
                                }
                            },
                            Divider(),
                            departPassengers,
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Waktu Berangkat", TextColor = Color.FromHex("#333333"), FontSize = smallSize },
                                    Bound(new Label { TextColor = Color.FromHex("#555555"), FontSize = smallSize }, "DepartBooking.Etd", "{0:dd MMMM yyyy HH:mm}")
                                }
                            },
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Waktu Tiba", TextColor = Color.FromHex("#333333"), FontSize = smallSize },
                                    Bound(new Label { TextColor = Color.FromHex("#555555"), FontSize = smallSize }, "DepartBooking.Eta", "{0:dd MMMM yyyy HH:mm}")
                                }
                            },
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Pemesan", FontSize = smallSize },
                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#555555") }, "CurrentReport.Details.Transactions.Buyer.NameAndPhone"),
                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#555555") }, "CurrentReport.Details.Transactions.Buyer.Email")
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children = { downloadButton, departShareButton }
                            }
                        }
                    },
                    new Image { Source = "curly_border.png" }
                }
            };

            // Return ticket
            var returnBarcode = new Image { Scale = 1.3, HorizontalOptions = LayoutOptions.Center };
            returnBarcode.SetBinding(Image.SourceProperty, "ReturnBooking.BarcodeUrl");

            var returnPassengers = new RepeatableWrapLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 2,
                ItemTemplate = CreatePassengerTemplate("Seat.Return.FormatedSeat")
            };
            returnPassengers.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "CurrentReport.Details.Transactions.Passengers");

            var returnShareTap = new TapGestureRecognizer();
            returnShareTap.Tapped += TrainReturn_Share;
            var returnShareButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    new TintedImage { TintColor = accent, Source = "ic_share.png", WidthRequest = 20, HeightRequest = 20 },
                    new Label { Text = "BAGIKAN", VerticalOptions = LayoutOptions.End, TextColor = accent, FontSize = smallSize }
                }
            };
            returnShareButton.GestureRecognizers.Add(returnShareTap);

            ReturnTicket = new StackLayout
            {
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Children =
                {
                    new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Padding = new Thickness(10, 5, 10, 20),
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.Start,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    new Image { Source = "ic_kai_logo.png", WidthRequest = 70, HeightRequest = 70 },
                                    new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Children =
                                        {
                                            Bound(new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Start }, "ReturnBooking.TrainName"),
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                Children =
                                                {
                                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#666666") }, "ReturnBooking.Class"),
                                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#666666") }, "ReturnBooking.Subclass", " - Subclass {0}")
                                                }
                                            }
                                        }
                                    }
                                }
                            },
                            Divider(),
                            new Grid
                            {
                                RowSpacing = 5,
                                RowDefinitions =
                                {
                                    new RowDefinition { Height = GridLength.Auto },
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = GridLength.Star },
                                    new ColumnDefinition { Width = GridLength.Auto }
                                },
                                Children =
                                {
                                    new Label { Text = "Booking Code", FontSize = smallSize, HorizontalOptions = LayoutOptions.Start },
                                    At(Bound(new Label { FontAttributes = FontAttributes.Bold }, "ReturnBooking.Pnr"), 0, 1),
                                    At(returnBarcode, 1, 0, columnSpan: 2)
                                }
                            },
                            Divider(),
                            new Grid
                            {
                                RowSpacing = 0,
                                HorizontalOptions = LayoutOptions.Center,
                                RowDefinitions =
                                {
                                    new RowDefinition { Height = GridLength.Auto },
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = GridLength.Auto },
                                    new ColumnDefinition { Width = GridLength.Auto },
                                    new ColumnDefinition { Width = GridLength.Auto }
                                },
                                Children =
                                {
                                    Bound(new Label { FontSize = 30, FontAttributes = FontAttributes.Bold, TextColor = accent }, "ReturnBooking.Origin"),
                                    At(Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#777777") }, "ReturnBooking.OriginDetail.Name"), 1, 0),
                                    At(Bound(new Label { FontSize = 30, FontAttributes = FontAttributes.Bold, TextColor = accent }, "ReturnBooking.Destination"), 0, 2),
                                    At(Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#777777") }, "ReturnBooking.DestinationDetail.Name"), 1, 2),
                                    At(new Image { Source = "icon_chevron_right.png", WidthRequest = 20, HeightRequest = 20 }, 0, 1, rowSpan: 2)
                                }
                            },
                            Divider(),
                            returnPassengers,
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Waktu Berangkat", TextColor = Color.FromHex("#333333"), FontSize = smallSize },
                                    Bound(new Label { TextColor = Color.FromHex("#555555"), FontSize = smallSize }, "ReturnBooking.Etd", "{0:dd MMMM yyyy HH:mm}")
                                }
                            },
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Waktu Tiba", TextColor = Color.FromHex("#333333"), FontSize = smallSize },
                                    Bound(new Label { TextColor = Color.FromHex("#555555"), FontSize = smallSize }, "ReturnBooking.Eta", "{0:dd MMMM yyyy HH:mm}")
                                }
                            },
                            Divider(),
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label { Text = "Pemesan", FontSize = smallSize },
                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#555555") }, "CurrentReport.Details.Transactions.Buyer.NameAndPhone"),
                                    Bound(new Label { FontSize = smallSize, TextColor = Color.FromHex("#555555") }, "CurrentReport.Details.Transactions.Buyer.Email")
                                }
                            },
                            returnShareButton
                        }
                    },
                    new Image { Source = "curly_border.png" }
                }
            };
            ReturnTicket.SetBinding(IsVisibleProperty, "CurrentReport.Details.Transactions.IsRoundTrip");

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
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    At(new ActivityIndicator { IsRunning = true, Color = Color.White, Margin = new Thickness(10) }, 1, 0),
                    At(Bound(new Label { FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), TextColor = Color.White, HorizontalOptions = LayoutOptions.Center }, "LoadingTitle"), 2, 0),
                    At(new Label { Text = "Mohon tunggu...", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = Color.White, HorizontalOptions = LayoutOptions.Center }, 3, 0)
                }
            };
            loadingOverlay.SetBinding(IsVisibleProperty, "IsBusy");

            Content = new Grid
            {
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Children = { DepartTicket, ReturnTicket }
                        }
                    },
                    loadingOverlay
                }
            };
        }

        /// <summary>
        /// Each passenger item gets a card listing its header, name, identity number and seat;
        /// seatPath picks which leg's seat, so the same Passengers list serves both tickets.
        /// </summary>
        private DataTemplate CreatePassengerTemplate(string seatPath)
        {
            return new DataTemplate(() =>
            {
                var passengerLayout = new StackLayout
                {
                    Spacing = 1d
                };

                var headerText = new FormattedString();
                var agesSpan = new Span();
                // With Ages "X" and Index 2 the spans join to "Penumpang X 2".
                agesSpan.SetBinding(Span.TextProperty, new Binding("Ages", stringFormat: "Penumpang {0}"));
                headerText.Spans.Add(agesSpan);
                headerText.Spans.Add(new Span { Text = " " });
                var indexSpan = new Span();
                indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));
                headerText.Spans.Add(indexSpan);

                var headerLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    TextColor = Color.FromHex("#444444"),
                    FormattedText = headerText
                };
                passengerLayout.Children.Add(headerLabel);

                var nameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                // The converter is fetched each time the template is inflated; InitializeComponent
                // registers "Uppercase" in page Resources before any template is created.
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: FindConverter("Uppercase")));
                passengerLayout.Children.Add(nameLabel);

                var identityLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#777777")
                };
                identityLabel.SetBinding(Label.TextProperty, new Binding("IdentityNumber", converter: FindConverter("Uppercase")));
                passengerLayout.Children.Add(identityLabel);

                var seatLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 0d, 5d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#555555")
                };
                seatLabel.SetBinding(Label.TextProperty, new Binding(seatPath, stringFormat: "Kursi: {0}"));
                passengerLayout.Children.Add(seatLabel);

                return passengerLayout;
            });
        }

        /// <summary>
        /// Looks in page resources first and falls back to application resources; the cast requires
        /// the stored value to be an IValueConverter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
                return (IValueConverter)pageValue;
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
