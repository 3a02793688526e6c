/*
 * Wraps a single input view in a ControlTemplate that adds a hint label above it, a drop-down
 * arrow beside it and an underline below it, with the input shown through a ContentPresenter. Each
 * styling property and each focus change of the Content calls Refresh, which copies the current
 * values onto the three template views. Refresh does nothing until the template has run and
 * created them. The template therefore calls Refresh once itself, so that values set earlier are
 * applied.
 */
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// A frame around one input (its Content): a line under it in LineColor, a down arrow at its
    /// right when IsDropdown, and, when PlaceholderFocusEnable, the input's placeholder (an Entry's
    /// Placeholder or a Picker's Title) shown above it in PlaceholderFocusColor while it has focus.
    /// </summary>
    public class TextInputLayout : ContentView
    {
        /// <summary>
        /// All four properties call Refresh on change; until they are set, their defaults apply
        /// (false, Gray, LightGray, false).
        /// </summary>
        public static readonly BindableProperty PlaceholderFocusEnableProperty =
            BindableProperty.Create(nameof(PlaceholderFocusEnable), typeof(bool), typeof(TextInputLayout), false,
                propertyChanged: (b, o, n) => ((TextInputLayout)b).Refresh());

        public static readonly BindableProperty PlaceholderFocusColorProperty =
            BindableProperty.Create(nameof(PlaceholderFocusColor), typeof(Color), typeof(TextInputLayout), Color.Gray,
                propertyChanged: (b, o, n) => ((TextInputLayout)b).Refresh());

        public static readonly BindableProperty LineColorProperty =
            BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(TextInputLayout), Color.LightGray,
                propertyChanged: (b, o, n) => ((TextInputLayout)b).Refresh());

        public static readonly BindableProperty IsDropdownProperty =
            BindableProperty.Create(nameof(IsDropdown), typeof(bool), typeof(TextInputLayout), false,
                propertyChanged: (b, o, n) => ((TextInputLayout)b).Refresh());

        public bool PlaceholderFocusEnable
        {
            get { return (bool)GetValue(PlaceholderFocusEnableProperty); }
            set { SetValue(PlaceholderFocusEnableProperty, value); }
        }

        public Color PlaceholderFocusColor
        {
            get { return (Color)GetValue(PlaceholderFocusColorProperty); }
            set { SetValue(PlaceholderFocusColorProperty, value); }
        }

        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public bool IsDropdown
        {
            get { return (bool)GetValue(IsDropdownProperty); }
            set { SetValue(IsDropdownProperty, value); }
        }

        /// <summary>
        /// _hint, _arrow and _line are made inside the template function and stay null until it
        /// runs. _input holds the current Content so that its focus handlers can be removed when it
        /// is replaced.
        /// </summary>
        Label _hint;
        Image _arrow;
        BoxView _line;
        View _input;

        public TextInputLayout()
        {
            // The input stays this view's Content; the template puts it in the middle row.
            ControlTemplate = new ControlTemplate(() =>
            {
                _hint = new Label { FontSize = 12 };
                _arrow = new Image { Source = "icon_chevron_down.png", WidthRequest = 15, HeightRequest = 15, VerticalOptions = LayoutOptions.Center, InputTransparent = true };
                _line = new BoxView { HeightRequest = 1 };
                // Rows from top to bottom hold the hint, the input and the line. The star column
                // gives the input the spare width, and the auto column fits the arrow.
                var grid = new Grid { RowSpacing = 2, ColumnSpacing = 5 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The four-number overload spans columns 0 to 2 in row 0. The two-number calls
                // place the presenter at column 0, row 1 and the arrow at column 1, row 1.
                grid.Children.Add(_hint, 0, 2, 0, 1);
                grid.Children.Add(new ContentPresenter(), 0, 1);
                grid.Children.Add(_arrow, 1, 1);
                grid.Children.Add(_line, 0, 2, 2, 3);
                // Property callbacks that ran before this point returned early, so this call is
                // what applies them.
                Refresh();
                return grid;
            });
        }

        /// <summary>
        /// Only a change of Content matters here. The Focused and Unfocused handlers are moved from
        /// the old input to the new one, so a replaced input no longer drives this layout.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != ContentProperty.PropertyName)
                return;
            if (_input != null)
            {
                // Both events share one handler because Refresh reads IsFocused itself and ignores
                // the event arguments.
                _input.Focused -= OnFocusChanged;
                _input.Unfocused -= OnFocusChanged;
            }
            _input = Content;
            if (_input != null)
            {
                _input.Focused += OnFocusChanged;
                _input.Unfocused += OnFocusChanged;
            }
            Refresh();
        }

        void OnFocusChanged(object sender, FocusEventArgs e) => Refresh();

        void Refresh()
        {
            // The three template views are created together, so a null _line means none of them
            // exist yet.
            if (_line == null)
                return;
            _line.Color = LineColor;
            _arrow.IsVisible = IsDropdown;
            _hint.TextColor = PlaceholderFocusColor;
            // The hint text comes from an Entry's Placeholder or a Picker's Title. Any other input
            // gives null, which keeps the hint hidden.
            _hint.Text = (_input as Entry)?.Placeholder ?? (_input as Picker)?.Title;
            // All three conditions must hold. A focused Entry with Placeholder "Email" and
            // PlaceholderFocusEnable true shows "Email", and the next Unfocused hides it. A
            // focused Entry with no placeholder never shows the hint.
            _hint.IsVisible = PlaceholderFocusEnable && _input?.IsFocused == true && !string.IsNullOrEmpty(_hint.Text);
        }
    }
}
