/*
 * Builds a tour purchase form in code, where the pax picker's selection shows or hides the hint,
 * the down-payment lines and the bottom total bar.
 */
namespace TorvoNex.Views.Tours
{
	using Prism.Behaviors;
	using Prism.Mvvm;
	using TorvoNex.Controls;
	using TorvoNex.Converters;
	using Xamarin.Forms;

	public partial class TourIssuedPage : ContentPage
	{
		Page Root;
		/// <summary>
		/// Several views bind to this picker's selected item, and it is registered by name in the
		/// page's name scope.
		/// </summary>
		PickerBorderless PaxCount;

		public TourIssuedPage()
		{
			// Builds the layout in code; without this call the page stays empty.
			this.InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		private void InitializeComponent()
		{
			var rupiahFormat = new RupiahFormatConverter();
			var inputRupiahFormat = new InputCurrencyConverter();
			var negEmptyToBool = new NegativeEmptyToBoolConverter();
			var emptyToBool = new EmptyToBoolConverter();
			var negativeBoolean = new NegativeBooleanConverter();

			Resources = new ResourceDictionary
			{
				{ "RupiahFormat", rupiahFormat },
				{ "InputRupiahFormat", inputRupiahFormat },
				{ "NegEmptyToBool", negEmptyToBool },
				{ "EmptyToBool", emptyToBool },
				{ "NegativeBoolean", negativeBoolean }
			};

			Root = this;
			Title = "Issued";
			BackgroundColor = Color.FromHex("#F1F1F1");
			ViewModelLocator.SetAutowireViewModel(this, true);
			NavigationPage.SetBackButtonTitle(this, "");

			var accent = (Color)Application.Current.Resources["Accent"];
			double small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			double micro = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
			var darkText = Color.FromHex("#333333");
			var hintText = Color.FromHex("#666666");
			var separator = Color.FromHex("#DDDDDD");

			PaxCount = new PickerBorderless();

			var content = new StackLayout { Padding = new Thickness(10, 20, 10, 0) };

			// Selected package
			content.Children.Add(new Label
			{
				Text = "PAKET YANG DIPILIH",
				FontAttributes = FontAttributes.Bold,
				TextColor = darkText
			});

			var packageGrid = new Grid();
			packageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			packageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			packageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			packageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			packageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
			packageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var thumbnail = new Image
			{
				Margin = new Thickness(-30, -30, 0, -30),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFill
			};
			thumbnail.SetBinding(Image.SourceProperty, "Tour.ImgFiles[0].Thumb");
			Grid.SetRowSpan(thumbnail, 4);
			packageGrid.Children.Add(thumbnail);

			var tourName = new Label
			{
				FontAttributes = FontAttributes.Bold,
				TextColor = darkText,
				FontSize = small,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			tourName.SetBinding(Label.TextProperty, "Tour.Name");
			Grid.SetColumn(tourName, 1);
			Grid.SetRow(tourName, 0);
			packageGrid.Children.Add(tourName);

			var badges = new StackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(badges, 1);
			Grid.SetColumn(badges, 1);

			var umrahBadge = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(5),
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#CC7F1C"),
				HorizontalOptions = LayoutOptions.Start,
				Content = new Label { Text = "UMRAH", TextColor = Color.White, FontSize = micro }
			};
			umrahBadge.SetBinding(VisualElement.IsVisibleProperty, "Tour.IsUmra");
			badges.Children.Add(umrahBadge);

			var daysLabel = new Label { TextColor = Color.White, FontSize = micro };
			daysLabel.SetBinding(Label.TextProperty, new Binding("Tour.Days", stringFormat: "{0} hari"));
			badges.Children.Add(new Frame
			{
				HasShadow = false,
				Padding = new Thickness(5),
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#06AA45"),
				HorizontalOptions = LayoutOptions.Start,
				Content = daysLabel
			});

			var availableLabel = new Label { TextColor = Color.White, FontSize = micro };
			availableLabel.SetBinding(Label.TextProperty, new Binding("Tour.PaxAvailable", stringFormat: "{0} tersedia"));
			var availableBadge = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(5),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Content = availableLabel
			};
			availableBadge.SetBinding(VisualElement.BackgroundColorProperty, "Tour.AvailableColor");
			badges.Children.Add(availableBadge);
			packageGrid.Children.Add(badges);

			var priceSpan = new Span();
			priceSpan.SetBinding(Span.TextProperty, new Binding("Tour.Price", converter: rupiahFormat, stringFormat: "IDR {0}"));
			var priceText = new FormattedString();
			priceText.Spans.Add(priceSpan);
			priceText.Spans.Add(new Span { Text = " /pax", FontSize = small });
			var priceLabel = new Label
			{
				TextColor = Color.Red,
				FontAttributes = FontAttributes.Bold,
				FormattedText = priceText
			};
			Grid.SetColumn(priceLabel, 1);
			Grid.SetRow(priceLabel, 2);
			packageGrid.Children.Add(priceLabel);

			var instalmentLabel = new Label { FontSize = micro, TextColor = Color.FromHex("#444444") };
			instalmentLabel.SetBinding(Label.TextProperty, "Tour.CicilanLabel");
			Grid.SetRow(instalmentLabel, 3);
			Grid.SetColumn(instalmentLabel, 1);
			packageGrid.Children.Add(instalmentLabel);

			content.Children.Add(new Frame
			{
				CornerRadius = 10,
				HasShadow = false,
				IsClippedToBounds = true,
				Margin = new Thickness(0, 10, 0, 20),
				BackgroundColor = Color.White,
				Padding = new Thickness(10, 20, 10, 20),
				Content = packageGrid
			});

			// Purchase details
			content.Children.Add(new Label
			{
				Text = "RINCIAN PEMBELIAN",
				FontAttributes = FontAttributes.Bold,
				TextColor = darkText
			});

			var purchase = new StackLayout();
			purchase.Children.Add(new Label
			{
				Text = "Jumlah Paket",
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = accent
			});

			var paxGrid = new Grid();
			paxGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			paxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			paxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

			var paxHint = new Label { Text = "Pilih jumlah paket...", TextColor = Color.FromHex("#BBBBBB") };
			paxHint.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: negEmptyToBool, source: PaxCount));
			paxGrid.Children.Add(paxHint);

			PaxCount.SetBinding(Picker.SelectedIndexProperty, "PaxSelectedIdx");
			PaxCount.SetBinding(Picker.ItemsSourceProperty, "PaxSelector");
			var paxChanged = new EventToCommandBehavior { EventName = "SelectedIndexChanged" };
			paxChanged.SetBinding(EventToCommandBehavior.CommandProperty, "SelectedPaxIndexChanged");
			PaxCount.Behaviors.Add(paxChanged);
			paxGrid.Children.Add(PaxCount);

			var chevron = new TintedImage { TintColor = accent, Source = "icon_chevron_down.png" };
			Grid.SetColumn(chevron, 1);
			paxGrid.Children.Add(chevron);
			purchase.Children.Add(paxGrid);

			purchase.Children.Add(new BoxView { HeightRequest = 1, Color = separator });

			var instalmentSection = new StackLayout();
			instalmentSection.SetBinding(VisualElement.IsVisibleProperty, "Tour.IsCicilan");

			instalmentSection.Children.Add(new Label
			{
				Text = "Down Payment (DP)",
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = accent
			});

			var dpEntry = new EntryBorderless { Placeholder = "Masukan DP", Keyboard = Keyboard.Numeric };
			dpEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			dpEntry.SetBinding(Entry.TextProperty, new Binding("MinDp", converter: inputRupiahFormat));
			var dpChanged = new EventToCommandBehavior
			{
				EventName = "TextChanged",
				EventArgsParameterPath = "NewTextValue"
			};
			dpChanged.SetBinding(EventToCommandBehavior.CommandProperty, "DpTextChanged");
			dpEntry.Behaviors.Add(dpChanged);
			instalmentSection.Children.Add(dpEntry);

			instalmentSection.Children.Add(new BoxView { HeightRequest = 1, Color = separator });

			var minDpSpan = new Span();
			minDpSpan.SetBinding(Span.TextProperty, new Binding("DpAmount", converter: rupiahFormat, stringFormat: "Minimal DP adalah IDR {0}"));
			var forPaxSpan = new Span();
			forPaxSpan.SetBinding(Span.TextProperty, new Binding("SelectedItem", stringFormat: " untuk {0}", source: PaxCount));
			var minDpText = new FormattedString();
			minDpText.Spans.Add(minDpSpan);
			minDpText.Spans.Add(forPaxSpan);
			var minDpLabel = new Label
			{
				Margin = new Thickness(0, 5, 0, 0),
				FontSize = micro,
				TextColor = hintText,
				FormattedText = minDpText
			};
			minDpLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			instalmentSection.Children.Add(minDpLabel);

			var totalDpLabel = new Label { FontSize = micro, TextColor = hintText };
			totalDpLabel.SetBinding(Label.TextProperty, new Binding("Tour.TotalDp", stringFormat: "* DP {0}"));
			totalDpLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			instalmentSection.Children.Add(totalDpLabel);

			var maxInstalmentsLabel = new Label { FontSize = micro, TextColor = hintText };
			maxInstalmentsLabel.SetBinding(Label.TextProperty, new Binding("Tour.MaxInstallments", stringFormat: "* Maksimal {0}x cicilan"));
			maxInstalmentsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			instalmentSection.Children.Add(maxInstalmentsLabel);

			purchase.Children.Add(instalmentSection);

			var fullPaymentSection = new StackLayout { Spacing = 3 };
			fullPaymentSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("Tour.IsCicilan", converter: negativeBoolean));

			var fullPaymentCaption = new Label
			{
				FontSize = small,
				TextColor = Color.FromHex("#555555"),
				Margin = new Thickness(0, 5, 0, 0),
				Text = "Total yang harus dibayar adalah "
			};
			fullPaymentCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			fullPaymentSection.Children.Add(fullPaymentCaption);

			var fullPaymentTotal = new Label
			{
				TextColor = Color.Red,
				FontAttributes = FontAttributes.Bold,
				FontSize = small
			};
			fullPaymentTotal.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));
			fullPaymentTotal.SetBinding(Label.TextProperty, new Binding("FullPaymentTotal", converter: rupiahFormat, stringFormat: "IDR {0}"));
			fullPaymentSection.Children.Add(fullPaymentTotal);

			purchase.Children.Add(fullPaymentSection);

			content.Children.Add(new Frame
			{
				HasShadow = false,
				CornerRadius = 10,
				BackgroundColor = Color.White,
				Content = purchase
			});

			// Buyer data
			content.Children.Add(new Label
			{
				Text = "DATA PEMESAN",
				Margin = new Thickness(0, 20, 0, 0),
				FontAttributes = FontAttributes.Bold,
				TextColor = darkText
			});

			var buyer = new StackLayout();
			buyer.Children.Add(new Label
			{
				Text = "Nama",
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = accent
			});
			buyer.Children.Add(new EntryBorderless { Placeholder = "Masukan nama" });
			buyer.Children.Add(new BoxView { HeightRequest = 1, Color = separator });
			buyer.Children.Add(new Label
			{
				Text = "Nomor Telepon",
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = accent
			});
			buyer.Children.Add(new EntryBorderless { Placeholder = "Masukan nomor telepon", Keyboard = Keyboard.Telephone });
			buyer.Children.Add(new BoxView { HeightRequest = 1, Color = separator });
			buyer.Children.Add(new Label
			{
				Text = "Email",
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = accent
			});
			buyer.Children.Add(new EntryBorderless { Placeholder = "Masukan email", Keyboard = Keyboard.Email });
			buyer.Children.Add(new BoxView { HeightRequest = 1, Color = separator });

			content.Children.Add(new Frame
			{
				HasShadow = false,
				CornerRadius = 10,
				BackgroundColor = Color.White,
				Content = buyer
			});

			var scroll = new ScrollView
			{
				Padding = new Thickness(5, 20, 5, 80),
				Content = content
			};

			// Total bar
			var totalBar = new StackLayout { Padding = new Thickness(0, 0, 0, 30) };
			totalBar.Children.Add(new Label
			{
				Text = "TOTAL",
				FontAttributes = FontAttributes.Bold,
				FontSize = small
			});
			var totalLabel = new Label
			{
				TextColor = Color.Red,
				FontAttributes = FontAttributes.Bold
			};
			totalLabel.SetBinding(Label.TextProperty, new Binding("FullPaymentTotal", converter: rupiahFormat, stringFormat: "IDR {0}"));
			totalBar.Children.Add(totalLabel);

			var totalFrame = new Frame
			{
				HasShadow = false,
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = Color.White,
				BorderColor = Color.FromHex("#EEEEEE"),
				CornerRadius = 15,
				TranslationY = 30,
				Content = totalBar
			};
			totalFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedItem", converter: emptyToBool, source: PaxCount));

			var root = new Grid();
			root.Children.Add(scroll);
			root.Children.Add(totalFrame);

			Content = root;

			Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
			Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("PaxCount", PaxCount);
		}
	}
}
