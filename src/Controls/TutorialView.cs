using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// A coach-mark popup: shows the Tooltip of each step in turn with a "Lanjut" button ("Selesai"
    /// on the last step), then closes itself. Once it closes, however that happens, the tutorial of
    /// this key counts as guided, and the app's Properties keep that across runs.
    /// </summary>
    public class TutorialView : PopupPage
    {
        public class TutsModel
        {
            /// <summary>
            /// The element the step is about. Kept for the callers; pointing at it needs its
            /// position on screen, which no renderer provides here.
            /// </summary>
            public View Widget { get; set; }
            public string Tooltip { get; set; }
        }

        readonly List<TutsModel> _tutorials;
        readonly string _propertyKey;
        readonly Label _tooltip = new Label { TextColor = Color.FromHex("#333333"), FontSize = 16 };
        readonly Button _next = new Button { TextColor = Color.White, BackgroundColor = Color.FromHex("#FEBA06"), HorizontalOptions = LayoutOptions.End };
        int _step;

        public TutorialView(List<TutsModel> tutorials, string key)
        {
            _tutorials = tutorials ?? new List<TutsModel>();
            _propertyKey = "tutorial_" + key;
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.6);
            _next.Clicked += (s, e) => Next();
            Content = new Frame
            {
                HasShadow = false,
                CornerRadius = 10,
                Margin = new Thickness(30),
                VerticalOptions = LayoutOptions.Center,
                Content = new StackLayout { Spacing = 15, Children = { _tooltip, _next } }
            };
            ShowStep();
        }

        /// <summary>
        /// Whether this key's tutorial was already shown. False when there is no Application.
        /// </summary>
        public bool IsGuided =>
            Application.Current != null
            && Application.Current.Properties.TryGetValue(_propertyKey, out var guided)
            && guided is bool done && done;

        void ShowStep()
        {
            _tooltip.Text = _step < _tutorials.Count ? _tutorials[_step].Tooltip : "";
            _next.Text = _step >= _tutorials.Count - 1 ? "Selesai" : "Lanjut";
        }

        void Next()
        {
            _step++;
            if (_step < _tutorials.Count)
            {
                ShowStep();
                return;
            }
            // Disabled so that a second tap cannot pop another popup.
            _next.IsEnabled = false;
            Navigation.PopPopupAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Application.Current == null)
                return;
            Application.Current.Properties[_propertyKey] = true;
            Application.Current.SavePropertiesAsync();
        }
    }
}
