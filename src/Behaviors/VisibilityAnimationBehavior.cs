/*
 * Fades a view in or out whenever its IsVisible property changes, by listening to PropertyChanged
 * from attach until detach.
 */
using System;
using Xamarin.Forms;

namespace TorvoNex.Behaviors
{
    public class VisibilityAnimationBehavior : Behavior<View>
    {
        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += Bindable_PropertyChanged;
        }

        async void Bindable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var bindable = (View)sender;
            if (e.PropertyName.Equals("IsVisible"))
            {
                // A zero duration snaps Opacity to the start value first. On becoming visible it
                // jumps to 0, then the next line fades it to 1 over 400 ms. On hiding it goes from
                // 1 to 0.
                await bindable.FadeTo(bindable.IsVisible ? 0 : 1, 0);
                await bindable.FadeTo(bindable.IsVisible ? 1 : 0, 400);
            }
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.PropertyChanged -= Bindable_PropertyChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
