// Stand-in for SlideOverKit, compiled into the app (TabHomePage.xaml names the namespace without
// an assembly): a page that holds a slide-in menu, shown or hidden without a renderer.
using Xamarin.Forms;

namespace SlideOverKit
{
    public class SlideMenuView : ContentView
    {
        public bool IsShown { get; private set; }

        public void ShowWithoutAnimations() => IsShown = true;

        public void HideWithoutAnimations() => IsShown = false;
    }

    public class MenuContainerPage : ContentPage
    {
        public SlideMenuView SlideMenu { get; set; }

        public void ShowMenu() => SlideMenu?.ShowWithoutAnimations();
    }
}
