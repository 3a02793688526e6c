/*
 * Backs a page that lists academy media items of one kind, audio or video, and lets the user
 * filter them by tag. Each navigation to the page starts a load that cancels any earlier one,
 * fetches all items, keeps those matching the requested kind in globaldata, and builds the tag bar
 * from them. A tag click swaps the single selected tag and rebuilds CBOContents from globaldata.
 * Every bindable property raises change notifications through SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.Academy;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Academy
{
    public class CBOAcademyPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key whose integer value picks the media kind for the load.
        /// </summary>
        public static string CONTENT_TYPE = "cbo.media.type";

        /// <summary>
        /// Only TYPE_AUDIO is compared against; any other kind value, this one included, selects
        /// items that have a VideoId.
        /// </summary>
        public static int TYPE_VIDEO = 2;
        public static int TYPE_AUDIO = 3;
        private DelegateCommand<CBOContentTag> _tagClikced;
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private ObservableCollection<CBOContent> _cboContents = new ObservableCollection<CBOContent>();
        private ObservableCollection<CBOContentTag> _contentTag = new ObservableCollection<CBOContentTag>();
        /// <summary>
        /// Starts true, so the page shows its loading state before the first load finishes.
        /// </summary>
        private bool _isBusy = true;
        private int _bannerPos;
        private string _title = "Memuat Konten...";
        /// <summary>
        /// Belongs to the most recent load and is replaced each time a load starts.
        /// </summary>
        private CancellationTokenSource _ct;

        public CBOAcademyPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Refit hands a failed connection over unwrapped, as the HttpRequestException handler
            // below expects.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
        }

        /// <summary>
        /// Counts how many items carry each tag, then rebuilds ContentTags from those counts.
        /// </summary>
        private void ExtractTags(List<CBOContent> data)
        {
            var dic = new Dictionary<string, int>();
            var tagLists =
                from d in data
                select d.Tags;

            foreach (var tags in tagLists)
            {
                foreach (var key in tags)
                {
                    // A tag seen for the first time falls to the else branch and starts at 1.
                    if (dic.ContainsKey(key) && dic.TryGetValue(key, out var val))
                    {
                        dic[key] = val + 1;
                    }
                    else
                    {
                        dic.Add(key, 1);
                    }
                }
            }

            // The "Semua" entry must stay at index 0, since the click handler treats index 0 as
            // "show everything". For items tagged [a, b] and [a] the list reads Semua 2, a 2, b 1.
            // A reload replaces the tags of the load before.
            ContentTags.Clear();
            ContentTags.Add(new CBOContentTag { Selected = true, Size = data.Count, Label = "Semua" });
            foreach (var t in dic)
            {
                ContentTags.Add(new CBOContentTag {Label = t.Key, Selected = false, Size = t.Value});
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DelegateCommand<CBOContentTag> TagClikced =>
            _tagClikced ?? (_tagClikced = new DelegateCommand<CBOContentTag>(OnTagClikcedExecuted));

        /// <summary>
        /// Keeps exactly one tag selected. With tags Semua, a, b and Semua selected, clicking b
        /// (pos 2) finds Semua at i 0, flips both flags and re-inserts each item at its own index,
        /// so the collection raises a change for both positions. The newly selected b sits at index
        /// 2, so CBOContents becomes the items whose Tags contain "b".
        /// </summary>
        void OnTagClikcedExecuted(CBOContentTag tag)
        {
            var pos = ContentTags.IndexOf(tag);
            // A click on the tag that is already selected changes nothing.
            if (tag.Selected)
            {
                return;
            }

            // ExtractTags always leaves Semua selected and this handler keeps one selected, so
            // First finds a match.
            var selected = ContentTags.First(x => x.Selected);
            var i = ContentTags.IndexOf(selected);
            tag.Selected = !tag.Selected;
            selected.Selected = !selected.Selected;
            ContentTags.RemoveAt(i);
            ContentTags.Insert(i, selected);
            ContentTags.RemoveAt(pos);
            ContentTags.Insert(pos, tag);
            var now_selected = ContentTags.First(x => x.Selected);
            if (ContentTags.IndexOf(now_selected) == 0)
            {
                CBOContents = new ObservableCollection<CBOContent>(globaldata);
                return;
            }

            // Filtering always starts from globaldata, so switching between tags never narrows a
            // list that was already filtered.
            CBOContents =
                new ObservableCollection<CBOContent>(globaldata.Where(x => x.Tags.Contains(now_selected.Label)));
        }

        public ObservableCollection<CBOContent> CBOContents
        {
            get => _cboContents;
            // The list is replaced as a whole rather than edited, so the bound view gets one
            // notification per change.
            set => SetProperty(ref _cboContents, value);
        }

        public ObservableCollection<CBOContentTag> ContentTags
        {
            get => _contentTag;
            set => SetProperty(ref _contentTag, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public int BannerPos
        {
            get => _bannerPos;
            set => SetProperty(ref _bannerPos, value);
        }

        /// <summary>
        /// Holds a deferred LINQ query over the latest successful response, so each enumeration
        /// runs the kind filter again. It is null until a load succeeds.
        /// </summary>
        public IEnumerable<CBOContent> globaldata { get; private set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The kind read here passes straight into the load.
            GetAllContents(parameters.GetValue<int>(CONTENT_TYPE));
        }

        /// <summary>
        /// Runs one load: it cancels the previous request, fetches every item, keeps those of the
        /// requested kind, then fills the tags, the list and the title.
        /// </summary>
        private async void GetAllContents(int _type)
        {
            // Cancelling the older request means only the newest load fills the page.
            if (_ct != null)
            {
                _ct.Cancel();
            }

            _ct = new CancellationTokenSource();
            // Captured so the cancel filter below checks this load's token even after a later load
            // replaces _ct.
            var token = _ct.Token;
            IsBusy = true;
            try
            {
                var contents = await _api.GetCBOContents("1", _ct.Token);
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;

                // The response body carries its own status, and a non-200 code shows its first
                // message instead of the content.
                if (contents.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", contents.Status.Message[0] ?? string.Empty, "OK");
                    return;
                }

                // With TYPE_AUDIO, an item whose VideoId is empty is kept. With any other kind,
                // only items with a non-empty VideoId are kept.
                globaldata = contents.Details.Where((x =>
                    _type == TYPE_AUDIO ? string.IsNullOrEmpty(x.VideoId) : !string.IsNullOrEmpty(x.VideoId)));

                // The tag list is built from the filtered items, so the Semua count equals the
                // number of items shown for this kind.
                ExtractTags(globaldata.ToList());
                CBOContents = new ObservableCollection<CBOContent>(globaldata);
                Title = _type == TYPE_AUDIO ? "CBO Audio" : "CBO Video";
            }
            catch (ApiException e)
            {
                e.SendErrReport();
                // Every handled path but a cancel by a newer load clears IsBusy and hides the
                // message overlay, so the page never stays in its loading state.
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                    e.Content ?? string.Empty, "OK");
            }
            catch (TaskCanceledException) when (token.IsCancellationRequested)
            {
                // The newer load owns IsBusy and the overlay. A timeout is handled just below.
            }
            catch (Exception httpEx) when (httpEx is HttpRequestException || httpEx is TaskCanceledException)
            {
                // Reached for connection failures and for a TaskCanceledException whose token was
                // not cancelled. The filtered catch above must stay before this one for that split
                // to hold.
                httpEx.SendErrReport();
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                    " " + httpEx.Message, "OK");
            }
            catch (System.Net.WebException webEx)
            {
                // Same cleanup as the other handlers, with a connection notice placed before the
                // message.
                webEx.SendErrReport();
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + webEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                    "Tidak dapat terhubung ke Internet. " + webEx.Message, "OK");
            }
        }
    }
}
