// Stand-in for Prism's ViewModelLocator and ViewModelLocationProvider (Prism.Mvvm): the attached
// property that gives a page its view model, built by the container.
using System;
using System.Collections.Concurrent;
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue == true)
                Autowire(bindable);
        }

        /// <summary>
        /// Sets the view's BindingContext at once to a new view model from the container. Its
        /// INavigationService is bound to the view when the view is a page.
        /// </summary>
        static void Autowire(BindableObject view)
        {
            if (!(Application.Current is PrismApplicationBase app) || app.Container == null)
                return;
            var viewModelType = ViewModelLocationProvider.GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;

            var container = app.Container;
            var navigationService = (INavigationService)container.Resolve(typeof(INavigationService));
            if (navigationService is IPageAware pageAware)
                pageAware.Page = view as Page;
            view.BindingContext = container.Resolve(viewModelType, typeof(INavigationService), navigationService);
        }
    }

    /// <summary>Maps views to view model types: registered pairs first, then the naming convention.</summary>
    internal static class ViewModelLocationProvider
    {
        static readonly ConcurrentDictionary<Type, Type> Registered = new ConcurrentDictionary<Type, Type>();

        public static void Register(Type viewType, Type viewModelType) => Registered[viewType] = viewModelType;

        /// <summary>
        /// The registered view model, else by convention: <c>App.Views.Sub.X</c> gives
        /// <c>App.ViewModels.Sub.XViewModel</c> (<c>XView</c> gives <c>XViewModel</c>) in the
        /// view's assembly. Null when there is none.
        /// </summary>
        public static Type GetViewModelType(Type viewType)
        {
            if (Registered.TryGetValue(viewType, out var viewModelType))
                return viewModelType;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
