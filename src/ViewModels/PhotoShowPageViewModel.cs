/*
 * Supplies a photo page with testimonial entries from DummyData and sets a fixed title. Only
 * entries with a non-empty LargePhoto are kept. The list is built once in the constructor, and
 * reassigning PhotoCollection raises change notification through SetProperty.
 */
using TorvoNex.Services;
using TorvoNex.Models.Products;
using System.Collections.Generic;

using Xamarin.Forms;
using Prism.Navigation;
using System.Linq;

namespace TorvoNex.ViewModels
{
    public class PhotoShowPageViewModel : ViewModelBase
    {

        List<ProductTestimoni> _photoCollection;
        public List<ProductTestimoni> PhotoCollection
        {
            get
            {
                return _photoCollection;
            }
            set
            {
                SetProperty(ref _photoCollection, value);
            }
        }

        public PhotoShowPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            PhotoCollection = DummyData.TestimoniZennora.Where(x => !string.IsNullOrEmpty(x.LargePhoto)).ToList();
            Title = "Photo Show ";
        }
    }
}
