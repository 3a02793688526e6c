// Stand-in for FFImageLoading.Transformations: a named circle crop (drawing belongs to a renderer).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
