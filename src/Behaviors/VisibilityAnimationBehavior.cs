using System;
using Xamarin.Forms;

namespace TorvoNex.Behaviors
{
    /// <summary>
    /// Fades a view in or out whenever its IsVisible property changes.
    /// </summary>
    public class VisibilityAnimationBehavior : Behavior<View>
    {
        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += async (ss, ee) =>
            {
                if (ee.PropertyName.Equals("IsVisible"))
                {
                    // Snaps opacity to the opposite end first so the 400 ms fade always runs the
                    // full range.
                    await bindable.FadeTo(bindable.IsVisible ? 0 : 1, 0);
                    await bindable.FadeTo(bindable.IsVisible ? 1 : 0, 400);
                }
            };
        }
        /// <summary>
        /// The lambda handler is never removed here, so it stays attached after detaching.
        /// </summary>
        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);
        }
    }
}
