/*
 * Draws a horizontal row of five tinted star images, colouring the first Star of them with
 * StarColor and the rest with UnStarColor. The OnPropertyChanged override rebuilds the row
 * whenever any of the three bindable properties changes, so the row stays empty until one of them
 * is set to a value other than its default.
 */
using System;
using Xamarin.Forms;

namespace TorvoNex.Controls
{
	public class RatingView : StackLayout
    {
        public static readonly BindableProperty StarProperty =
            BindableProperty.Create("Star", typeof(int), typeof(RatingView), 0);

        public static readonly BindableProperty StarColorProperty =
            BindableProperty.Create("StarColor", typeof(Color), typeof(RatingView), Color.FromHex("#E9B02B"));

        public static readonly BindableProperty UnStarColorProperty =
            BindableProperty.Create("UnStarColor", typeof(Color), typeof(RatingView), Color.FromHex("#DEDEDE"));

        public int Star
        {
            get { return (int)GetValue(StarProperty); }
            set { SetValue(StarProperty, value); }
        }
        public Color StarColor
        {
            get { return (Color)GetValue(StarColorProperty); }
            set { SetValue(StarColorProperty, value); }
        }
        public Color UnStarColor
        {
            get { return (Color)GetValue(UnStarColorProperty); }
            set { SetValue(UnStarColorProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Other property changes, such as Orientation, leave the existing stars alone.
            if(propertyName.Equals("Star") || propertyName.Equals("StarColor") || propertyName.Equals("UnStarColor"))
            {
                _buildTheStars();
            }
        }

        public RatingView()
        {
            Orientation = StackOrientation.Horizontal;
        }

        private void _buildTheStars()
        {
            // Clearing first keeps exactly five children after each rebuild instead of adding
            // another five.
            this.Children.Clear();
            for (int i = 0;i < 5; i++)
            {
                // With Star = 3, positions 1 to 3 get StarColor and positions 4 and 5 get
                // UnStarColor. A Star of 0 or less leaves every star unfilled, and a Star of 5 or
                // more fills all five.
                this.Children.Add(new TintedImage() { Source = ImageSource.FromFile("ic_star.png"), TintColor = ((i + 1) <= this.Star ? this.StarColor : this.UnStarColor) });
            }
        }
	}
}
