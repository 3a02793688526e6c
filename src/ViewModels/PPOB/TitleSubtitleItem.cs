/*
 * Plain row model with a title and subtitle, filled by PPOBTransDetailViewModel.
 */
namespace TorvoNex.ViewModels.PPOB
{
    public class TitleSubtitleItem
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }
    }
}
