// Stand-in for Prism's Prism.AppModel and Prism.Navigation.Xaml namespaces (Prism.Forms): the app
// imports them but uses none of their members, so each only needs to exist.
namespace Prism.AppModel
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Prism.Navigation.Xaml
{
    internal static class NamespacePlaceholder
    {
    }
}
