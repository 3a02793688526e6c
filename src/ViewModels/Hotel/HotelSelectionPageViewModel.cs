/*
 * Backs a city picker for hotel search: it loads city entries, splits them into a domestic group
 * and an international group, and lets the user narrow them by text and pick one. The constructor
 * queues GetCityList. That method either rebuilds the groups from city lists cached in static
 * fields on HotelSelectionPage, or fetches them through a Refit client and then fills that cache.
 * Both paths pass the raw lists through BuildHotelGrouped, keep one result as the unfiltered
 * HotelListSource, and bind HotelList to what is shown. Search-bar changes rebuild HotelList from
 * HotelListSource with a keyword, and choosing a city hands it back to the previous page as a
 * navigation parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.Hotel;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;
using TorvoNex.Views.Hotel;

namespace TorvoNex.ViewModels.Hotel
{
    public class HotelSelectionPageViewModel : BindableBase
    {
        /// <summary>
        /// Groups currently bound to the view; each load or search replaces the whole collection
        /// instead of editing it in place.
        /// </summary>
        private ObservableCollection<HotelGrouped> _hotelList;
        /// <summary>
        /// Unfiltered groups that every search filters from; the search handler reads index 0 as
        /// domestic and index 1 as international, so this order must hold.
        /// </summary>
        private List<HotelGrouped> _hotelListSource;
        /// <summary>
        /// Created on first access of OnSearchbarChanged and reused afterwards.
        /// </summary>
        private DelegateCommand<object> _onSearchbarChanged;
        private string _title;
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// True when loading failed, the server returned no cities, or the current filter leaves
        /// both groups empty.
        /// </summary>
        private bool _isNotFound;
        /// <summary>
        /// Set by the constructor before any data exists and cleared by whichever load path
        /// finishes or fails.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Key under which the chosen HotelCity is passed back on GoBackAsync; the page that opened
        /// this one has to read the same key.
        /// </summary>
        public static string HOTEL_KEY = "hotel.select";
        /// <summary>
        /// Refit client built in the constructor against Constants.API_ENDPOINT2; GetCityList is
        /// its only caller here.
        /// </summary>
        private readonly IGrassAPI _api2;

        /// <summary>
        /// Starts in the busy state and schedules the real load; in design mode it also fills the
        /// lists from inline sample data first.
        /// </summary>
        public HotelSelectionPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "Pencarian Hotel";
            IsBusy = true;

            // Refit generates the IGrassAPI implementation at runtime; the Newtonsoft serializer
            // makes responses deserialize with Json.NET, the same library used for the sample data
            // below.
            _api2 = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // In the designer the lists are filled from the inline JSON, so the previewer shows
            // grouped content without waiting on a network call.
            if (DesignMode.IsDesignModeEnabled)
            {
                List<HotelCity> res_hotel_dom =
                    JsonConvert.DeserializeObject<List<HotelCity>>(
                        "[{\"id\":\"WSASIDABA\",\"city\":\"Ambarawa\"},{\"id\":\"WSASIDAEG\",\"city\":\"Padang Sidempuan\"},{\"id\":\"WSASIDAMQ\",\"city\":\"Ambon\"},{\"id\":\"WSASIDAYR\",\"city\":\"Anyer\"},{\"id\":\"WSASIDBDJ\",\"city\":\"Banjarmasin\"},{\"id\":\"WSASIDBDO\",\"city\":\"Bandung\"},{\"id\":\"WSASIDBDS\",\"city\":\"Bondowoso\"},{\"id\":\"WSASIDBEJ\",\"city\":\"Berau\"},{\"id\":\"WSASIDBGR\",\"city\":\"Bogor\"},{\"id\":\"WSASIDBIK\",\"city\":\"Biak\"},{\"id\":\"WSASIDBJA\",\"city\":\"Banjarnegara\"},{\"id\":\"WSASIDBJO\",\"city\":\"Bojonegoro\"},{\"id\":\"WSASIDBJU\",\"city\":\"Banjarbaru\"},{\"id\":\"WSASIDBKA\",\"city\":\"Bangka\"},{\"id\":\"WSASIDBKG\",\"city\":\"Bukit Lawang\"},{\"id\":\"WSASIDBKI\",\"city\":\"Bekasi\"},{\"id\":\"WSASIDBKN\",\"city\":\"Bukittinggi\"},{\"id\":\"WSASIDBKS\",\"city\":\"Bengkulu\"},{\"id\":\"WSASIDBLG\",\"city\":\"Belitung\"},{\"id\":\"WSASIDBMO\",\"city\":\"Bromo\"},{\"id\":\"WSASIDBMU\",\"city\":\"BIMA\"},{\"id\":\"WSASIDBPN\",\"city\":\"Balikpapan\"},{\"id\":\"WSASIDBRI\",\"city\":\"Berastagi\"},{\"id\":\"WSASIDBTA\",\"city\":\"Bintan\"},{\"id\":\"WSASIDBTE\",\"city\":\"Baturaden\"},{\"id\":\"WSASIDBTH\",\"city\":\"Batam\"},{\"id\":\"WSASIDBTJ\",\"city\":\"Banda Aceh\"},{\"id\":\"WSASIDBTN\",\"city\":\"Banten\"},{\"id\":\"WSASIDBTR\",\"city\":\"Batusangkar\"},{\"id\":\"WSASIDBTT\",\"city\":\"Blitar\"},{\"id\":\"WSASIDBTU\",\"city\":\"Batu\"},{\"id\":\"WSASIDBTW\",\"city\":\"Batulicin\"},{\"id\":\"WSASIDBUW\",\"city\":\"Baubau\"},{\"id\":\"WSASIDBWX\",\"city\":\"Banyuwangi\"},{\"id\":\"WSASIDBXT\",\"city\":\"Bontang\"},{\"id\":\"WSASIDCAR\",\"city\":\"Cianjur\"},{\"id\":\"WSASIDCBN\",\"city\":\"Cirebon\"},{\"id\":\"WSASIDCDA\",\"city\":\"Candidasa\"},{\"id\":\"WSASIDCGK\",\"city\":\"Jakarta\"},{\"id\":\"WSASIDCKG\",\"city\":\"Cikarang\"},{\"id\":\"WSASIDCLN\",\"city\":\"Cilegon\"},{\"id\":\"WSASIDCPF\",\"city\":\"Cepu\"},{\"id\":\"WSASIDCPS\",\"city\":\"Cipanas\"},{\"id\":\"WSASIDCSA\",\"city\":\"Cisarua\"},{\"id\":\"WSASIDCTA\",\"city\":\"Central Java\"},{\"id\":\"WSASIDCXP\",\"city\":\"Cilacap\"},{\"id\":\"WSASIDDJB\",\"city\":\"Jambi\"},{\"id\":\"WSASIDDJJ\",\"city\":\"Jayapura\"},{\"id\":\"WSASIDDPK\",\"city\":\"Depok\"},{\"id\":\"WSASIDDPS\",\"city\":\"Bali\"},{\"id\":\"WSASIDDPU\",\"city\":\"Dompu\"},{\"id\":\"WSASIDDUM\",\"city\":\"Dumai\"},{\"id\":\"WSASIDEJA\",\"city\":\"East Java\"},{\"id\":\"WSASIDFRD\",\"city\":\"Flores, ID\"},{\"id\":\"WSASIDGLN\",\"city\":\"Gili Trawangan\"},{\"id\":\"WSASIDGLR\",\"city\":\"Gili Air\"},{\"id\":\"WSASIDGRT\",\"city\":\"Garut\"},{\"id\":\"WSASIDGSK\",\"city\":\"Gresik\"},{\"id\":\"WSASIDGTO\",\"city\":\"Gorontalo\"},{\"id\":\"WSASIDIDU\",\"city\":\"Indramayu\"},{\"id\":\"WSASIDIRA\",\"city\":\"Irian Jaya\"},{\"id\":\"WSASIDJBB\",\"city\":\"Jember\"},{\"id\":\"WSASIDJBG\",\"city\":\"Jombang\"},{\"id\":\"WSASIDJBN\",\"city\":\"Jimbaran\"},{\"id\":\"WSASIDJOG\",\"city\":\"Yogyakarta\"},{\"id\":\"WSASIDJPA\",\"city\":\"Jepara\"},{\"id\":\"WSASIDJVA\",\"city\":\"Java\"},{\"id\":\"WSASIDKBN\",\"city\":\"Kebumen\"},{\"id\":\"WSASIDKDI\",\"city\":\"Kendari\"},{\"id\":\"WSASIDKDR\",\"city\":\"Kediri\"},{\"id\":\"WSASIDKDS\",\"city\":\"Kudus\"},{\"id\":\"WSASIDKLN\",\"city\":\"Kalimantan\"},{\"id\":\"WSASIDKNN\",\"city\":\"Kuningan\"},{\"id\":\"WSASIDKNO\",\"city\":\"Medan\"},{\"id\":\"WSASIDKOE\",\"city\":\"Kupang\"},{\"id\":\"WSASIDKRG\",\"city\":\"Karawang\"},{\"id\":\"WSASIDKTE\",\"city\":\"Kuta Cane\"},{\"id\":\"WSASIDKTG\",\"city\":\"Ketapang\"},{\"id\":\"WSASIDKTI\",\"city\":\"Kutai\"},{\"id\":\"WSASIDKTN\",\"city\":\"Klaten\"},{\"id\":\"WSASIDKWB\",\"city\":\"Karimunjawa\"},{\"id\":\"WSASIDLBA\",\"city\":\"Lubuk Linggau\"},{\"id\":\"WSASIDLBD\",\"city\":\"Lembongan Island\"},{\"id\":\"WSASIDLBJ\",\"city\":\"Labuan Bajo\"},{\"id\":\"WSASIDLBU\",\"city\":\"Labuhanbatu\"},{\"id\":\"WSASIDLGN\",\"city\":\"Legian\"},{\"id\":\"WSASIDLMG\",\"city\":\"Lumajang\"},{\"id\":\"WSASIDLMN\",\"city\":\"Lamongan\"},{\"id\":\"WSASIDLOP\",\"city\":\"Lombok\"},{\"id\":\"WSASIDLPG\",\"city\":\"Lampung\"},{\"id\":\"WSASIDLUW\",\"city\":\"Luwuk\"},{\"id\":\"WSASIDMDA\",\"city\":\"Madura\"},{\"id\":\"WSASIDMDC\",\"city\":\"Manado\"},{\"id\":\"WSASIDMDN\",\"city\":\"Madiun\"},{\"id\":\"WSASIDMGG\",\"city\":\"Magelang\"},{\"id\":\"WSASIDMJO\",\"city\":\"Mojokerto\"},{\"id\":\"WSASIDMJU\",\"city\":\"Mamuju\"},{\"id\":\"WSASIDMKW\",\"city\":\"Manokwari\"},{\"id\":\"WSASIDMLG\",\"city\":\"Malang\"},{\"id\":\"WSASIDMLU\",\"city\":\"Maluku\"},{\"id\":\"WSASIDMOF\",\"city\":\"Maumere\"},{\"id\":\"WSASIDMRM\",\"city\":\"Muara Enim\"},{\"id\":\"WSASIDMYD\",\"city\":\"Moyo Island\"},{\"id\":\"WSASIDNSA\",\"city\":\"Nusa Dua\"},{\"id\":\"WSASIDPBH\",\"city\":\"prabumulih\"},{\"id\":\"WSASIDPBO\",\"city\":\"Probolinggo\"},{\"id\":\"WSASIDPCK\",\"city\":\"Puncak\"},{\"id\":\"WSASIDPCN\",\"city\":\"Pacitan\"},{\"id\":\"WSASIDPDG\",\"city\":\"Padang\"},{\"id\":\"WSASIDPDN\",\"city\":\"Pandaan\"},{\"id\":\"WSASIDPGA\",\"city\":\"Pengandaran\"},{\"id\":\"WSASIDPGN\",\"city\":\"Pangandaran\"},{\"id\":\"WSASIDPKA\",\"city\":\"Pekalongan\"},{\"id\":\"WSASIDPKN\",\"city\":\"Pangkalan Bun\"},{\"id\":\"WSASIDPKU\",\"city\":\"Pekanbaru\"},{\"id\":\"WSASIDPKY\",\"city\":\"Palangkaraya\"},{\"id\":\"WSASIDPLM\",\"city\":\"Palembang\"},{\"id\":\"WSASIDPLR\",\"city\":\"Pulau Samosir\"},{\"id\":\"WSASIDPLU\",\"city\":\"Pelabuhan Ratu\"},{\"id\":\"WSASIDPLW\",\"city\":\"Palu\"},{\"id\":\"WSASIDPMG\",\"city\":\"Pemalang\"},{\"id\":\"WSASIDPMN\",\"city\":\"Pamekasan\"},{\"id\":\"WSASIDPMR\",\"city\":\"Pematang Siantar\"},{\"id\":\"WSASIDPNG\",\"city\":\"Panakkukang\"},{\"id\":\"WSASIDPNK\",\"city\":\"Pontianak\"},{\"id\":\"WSASIDPNO\",\"city\":\"Ponorogo\"},{\"id\":\"WSASIDPPA\",\"city\":\"Papua\"},{\"id\":\"WSASIDPRE\",\"city\":\"Pare-pare\"},{\"id\":\"WSASIDPSN\",\"city\":\"Pasuruan\"},{\"id\":\"WSASIDPTI\",\"city\":\"pati\"},{\"id\":\"WSASIDPUM\",\"city\":\"Kolaka\"},{\"id\":\"WSASIDPWA\",\"city\":\"Purwakarta\"},{\"id\":\"WSASIDPWL\",\"city\":\"Purwokerto\"},{\"id\":\"WSASIDPWN\",\"city\":\"Purwodadi Grobogan\"},{\"id\":\"WSASIDPXA\",\"city\":\"Lahat\"},{\"id\":\"WSASIDRBG\",\"city\":\"Rembang\"},{\"id\":\"WSASIDRIU\",\"city\":\"Riau\"},{\"id\":\"WSASIDSBA\",\"city\":\"Sumba\"},{\"id\":\"WSASIDSBG\",\"city\":\"Subang\"},{\"id\":\"WSASIDSBR\",\"city\":\"Sumbawa Besar\"},{\"id\":\"WSASIDSDO\",\"city\":\"Sidoarjo\"},{\"id\":\"WSASIDSGA\",\"city\":\"Singaraja\"},{\"id\":\"WSASIDSGT\",\"city\":\"Sungailiat\"},{\"id\":\"WSASIDSIW\",\"city\":\"Parapat\"},{\"id\":\"WSASIDSKG\",\"city\":\"Singkawang\"},{\"id\":\"WSASIDSKI\",\"city\":\"Sukabumi\"},{\"id\":\"WSASIDSLA\",\"city\":\"Salatiga\"},{\"id\":\"WSASIDSLI\",\"city\":\"Sulawesi\"},{\"id\":\"WSASIDSMA\",\"city\":\"Sumatra\"},{\"id\":\"WSASIDSMK\",\"city\":\"Seminyak\"},{\"id\":\"WSASIDSMQ\",\"city\":\"Sampit\"},{\"id\":\"WSASIDSMR\",\"city\":\"Samosir\"},{\"id\":\"WSASIDSNR\",\"city\":\"Sanur\"},{\"id\":\"WSASIDSOC\",\"city\":\"Solo City\"},{\"id\":\"WSASIDSOQ\",\"city\":\"Sorong\"},{\"id\":\"WSASIDSRA\",\"city\":\"Serang\"},{\"id\":\"WSASIDSRE\",\"city\":\"Sragen\"},{\"id\":\"WSASIDSRG\",\"city\":\"Semarang\"},{\"id\":\"WSASIDSRI\",\"city\":\"Samarinda\"},{\"id\":\"WSASIDSRN\",\"city\":\"Sarangan\"},{\"id\":\"WSASIDSTO\",\"city\":\"Situbondo\"},{\"id\":\"WSASIDSUB\",\"city\":\"Surabaya\"},{\"id\":\"WSASIDSUP\",\"city\":\"Sumenep\"},{\"id\":\"WSASIDSWQ\",\"city\":\"Sumbawa\"},{\"id\":\"WSASIDTBA\",\"city\":\"Tuban\"},{\"id\":\"WSASIDTBN\",\"city\":\"Tabanan\"},{\"id\":\"WSASIDTGG\",\"city\":\"Tangerang\"},{\"id\":\"WSASIDTGL\",\"city\":\"Tegal\"},{\"id\":\"WSASIDTGN\",\"city\":\"Tenggarong\"},{\"id\":\"WSASIDTIM\",\"city\":\"Timika\"},{\"id\":\"WSASIDTJA\",\"city\":\"Tanjung Benoa\"},{\"id\":\"WSASIDTJB\",\"city\":\"Tanjung Balai Karimun\"},{\"id\":\"WSASIDTJG\",\"city\":\"Tanjung Lesung\"},{\"id\":\"WSASIDTJS\",\"city\":\"Tanjung Selor\"},{\"id\":\"WSASIDTKG\",\"city\":\"Bandar Lampung\"},{\"id\":\"WSASIDTLG\",\"city\":\"Taliwang\"},{\"id\":\"WSASIDTLN\",\"city\":\"Tulungagung\"},{\"id\":\"WSASIDTNJ\",\"city\":\"Tanjung Pinang\"},{\"id\":\"WSASIDTRA\",\"city\":\"Toraja\"},{\"id\":\"WSASIDTRK\",\"city\":\"Tarakan\"},{\"id\":\"WSASIDTSY\",\"city\":\"Tasikmalaya\"},{\"id\":\"WSASIDTTE\",\"city\":\"Ternate, Indonesia\"},{\"id\":\"WSASIDTTR\",\"city\":\"Tana Toraja\"},{\"id\":\"WSASIDTTS\",\"city\":\"Tretes\"},{\"id\":\"WSASIDTWU\",\"city\":\"Tawangmangu\"},{\"id\":\"WSASIDUPG\",\"city\":\"Makassar\"},{\"id\":\"WSASIDWGP\",\"city\":\"Waingapu\"},{\"id\":\"WSASIDWJA\",\"city\":\"West Java\"},{\"id\":\"WSASIDWMX\",\"city\":\"Wamena\"},{\"id\":\"WSASIDWNO\",\"city\":\"Wonosobo\"},{\"id\":\"WSASIDWSA\",\"city\":\"West Sumatra\"}]");
                List<HotelCity> res_hotel_intl =
                    JsonConvert.DeserializeObject<List<HotelCity>>(
                        "[{\"id\":\"WSASHKCCI\",\"city\":\"Cheung Chau Island\"},{\"id\":\"WSASHKHKG\",\"city\":\"Hong Kong City\"},{\"id\":\"WSASHKLTD\",\"city\":\"Lantau Island\"},{\"id\":\"WSASHKNTS\",\"city\":\"New Territories\"},{\"id\":\"WSASIDWTY\",\"city\":\"Waterfront City\"},{\"id\":\"WSASSGSIN\",\"city\":\"Singapore City\"},{\"id\":\"WSASTHANN\",\"city\":\"Amnat Charoen\"},{\"id\":\"WSASTHAYA\",\"city\":\"Ayutthaya\"},{\"id\":\"WSASTHBFV\",\"city\":\"Buriram\"},{\"id\":\"WSASTHBKK\",\"city\":\"Bangkok\"},{\"id\":\"WSASTHBKN\",\"city\":\"Bueng Kan\"},{\"id\":\"WSASTHCAI\",\"city\":\"Cha-am, Phetchaburi\"},{\"id\":\"WSASTHCEI\",\"city\":\"Chiang Rai\"},{\"id\":\"WSASTHCJM\",\"city\":\"Chumphon\"},{\"id\":\"WSASTHCNT\",\"city\":\"Chai Nat\"},{\"id\":\"WSASTHCNX\",\"city\":\"Chiang Mai\"},{\"id\":\"WSASTHCTI\",\"city\":\"Chanthaburi\"},{\"id\":\"WSASTHCYM\",\"city\":\"Chaiyaphum\"},{\"id\":\"WSASTHHDY\",\"city\":\"Hat Yai, Songkhla\"},{\"id\":\"WSASTHHGN\",\"city\":\"Mae Hong Son\"},{\"id\":\"WSASTHHHN\",\"city\":\"Hua Hin, Prachuap Khiri Khan\"},{\"id\":\"WSASTHHHQ\",\"city\":\"Prachuap Khiri Khan\"},{\"id\":\"WSASTHHKT\",\"city\":\"Phuket\"},{\"id\":\"WSASTHKBV\",\"city\":\"Krabi\"},{\"id\":\"WSASTHKCI\",\"city\":\"Kanchanaburi\"},{\"id\":\"WSASTHKCT\",\"city\":\"Ko Chang, Trat\"},{\"id\":\"WSASTHKDT\",\"city\":\"Nakhon Pathom\"},{\"id\":\"WSASTHKHG\",\"city\":\"Ko Hai, Trang\"},{\"id\":\"WSASTHKKC\",\"city\":\"Khon Kaen\"},{\"id\":\"WSASTHKKM\",\"city\":\"Lop Buri\"},{\"id\":\"WSASTHKKT\",\"city\":\"Ko Kood, Trat\"},{\"id\":\"WSASTHKLA\",\"city\":\"Khao Lak, Phangnga\"},{\"id\":\"WSASTHKLI\",\"city\":\"Ko Lanta, Krabi\"},{\"id\":\"WSASTHKLN\",\"city\":\"Kalasin\"},{\"id\":\"WSASTHKLU\",\"city\":\"Ko Lipe, Satun\"},{\"id\":\"WSASTHKOP\",\"city\":\"Nakhon Phanom\"},{\"id\":\"WSASTHKPB\",\"city\":\"Ko Phi Phi, Krabi\"},{\"id\":\"WSASTHKPI\",\"city\":\"Ko Pha-ngan, Surat Thani\"},{\"id\":\"WSASTHKPT\",\"city\":\"Kamphaeng Phet\"},{\"id\":\"WSASTHKSG\",\"city\":\"Ko Samet, Rayong\"},{\"id\":\"WSASTHKTI\",\"city\":\"Ko Tao, Surat Thani\"},{\"id\":\"WSASTHKYA\",\"city\":\"Khao Yai, Nakhonratchasima\"},{\"id\":\"WSASTHLOE\",\"city\":\"Loei\"},{\"id\":\"WSASTHLPN\",\"city\":\"Lamphun\"},{\"id\":\"WSASTHLPT\",\"city\":\"Lampang\"},{\"id\":\"WSASTHMDN\",\"city\":\"Mukdahan\"},{\"id\":\"WSASTHMHM\",\"city\":\"Maha Sarakham\"},{\"id\":\"WSASTHNAK\",\"city\":\"Nakhon Ratchasima\"},{\"id\":\"WSASTHNAW\",\"city\":\"Narathiwat\"},{\"id\":\"WSASTHNKI\",\"city\":\"Nong Khai\"},{\"id\":\"WSASTHNKK\",\"city\":\"Nakhon Nayok\"},{\"id\":\"WSASTHNNT\",\"city\":\"Nan\"},{\"id\":\"WSASTHNST\",\"city\":\"Nakhon Si Thammarat\"},{\"id\":\"WSASTHNTI\",\"city\":\"Nonthaburi\"},{\"id\":\"WSASTHPBN\",\"city\":\"Pran Buri, Prachuap Khiri Khan\"},{\"id\":\"WSASTHPCI\",\"city\":\"Phetchaburi\"},{\"id\":\"WSASTHPCR\",\"city\":\"Prachin Buri\"},{\"id\":\"WSASTHPCT\",\"city\":\"Phichit\"},{\"id\":\"WSASTHPHS\",\"city\":\"Phitsanulok\"},{\"id\":\"WSASTHPHY\",\"city\":\"Phetchabun\"},{\"id\":\"WSASTHPMM\",\"city\":\"Chachoengsao\"},{\"id\":\"WSASTHPNA\",\"city\":\"Phangnga\"},{\"id\":\"WSASTHPRH\",\"city\":\"Phrae\"},{\"id\":\"WSASTHPTG\",\"city\":\"Phatthalung\"},{\"id\":\"WSASTHPTI\",\"city\":\"Pathum Thani\"},{\"id\":\"WSASTHPTR\",\"city\":\"Pattaya, Chon Buri\"},{\"id\":\"WSASTHPXR\",\"city\":\"Surin\"},{\"id\":\"WSASTHPYO\",\"city\":\"Phayao\"},{\"id\":\"WSASTHQHI\",\"city\":\"Chon Buri\"},{\"id\":\"WSASTHRCI\",\"city\":\"Ratchaburi\"},{\"id\":\"WSASTHROI\",\"city\":\"Roi Et\"},{\"id\":\"WSASTHSBI\",\"city\":\"Sing Buri\"},{\"id\":\"WSASTHSGZ\",\"city\":\"Songkhla\"},{\"id\":\"WSASTHSKO\",\"city\":\"Sa Kaeo\"},{\"id\":\"WSASTHSMM\",\"city\":\"Samut Songkhram\"},{\"id\":\"WSASTHSMN\",\"city\":\"Samut Prakan\"},{\"id\":\"WSASTHSMO\",\"city\":\"Samut Sakhon\"},{\"id\":\"WSASTHSNO\",\"city\":\"Sakon Nakhon\"},{\"id\":\"WSASTHSPI\",\"city\":\"Suphan Buri\"},{\"id\":\"WSASTHSRI\",\"city\":\"Saraburi\"},{\"id\":\"WSASTHSST\",\"city\":\"Si Sa Ket\"},{\"id\":\"WSASTHSTN\",\"city\":\"Satun\"},{\"id\":\"WSASTHTDX\",\"city\":\"Trat\"},{\"id\":\"WSASTHTHS\",\"city\":\"Sukhothai\"},{\"id\":\"WSASTHTKH\",\"city\":\"Nakhon Sawan\"},{\"id\":\"WSASTHTKT\",\"city\":\"Tak\"},{\"id\":\"WSASTHTST\",\"city\":\"Trang\"},{\"id\":\"WSASTHUBP\",\"city\":\"Ubon Ratchathani\"},{\"id\":\"WSASTHUNN\",\"city\":\"Ranong\"},{\"id\":\"WSASTHURT\",\"city\":\"Surat Thani\"},{\"id\":\"WSASTHUSM\",\"city\":\"Ko Samui, Surat Thani\"},{\"id\":\"WSASTHUTH\",\"city\":\"Udon Thani\"},{\"id\":\"WSASTHUTI\",\"city\":\"Uthai Thani\"},{\"id\":\"WSASTHUTP\",\"city\":\"Rayong\"},{\"id\":\"WSASTHUTR\",\"city\":\"Uttaradit\"},{\"id\":\"WSASTHYSN\",\"city\":\"Yasothon\"}]");
                // Built without a keyword, so every sample city lands in its group.
                List<HotelGrouped> cities = BuildHotelGrouped(res_hotel_dom, res_hotel_intl);

                // The result of Clone is kept as the unfiltered source, while HotelList gets its
                // own ObservableCollection over the same built groups.
                HotelListSource = FlightSearchPageViewModel.Clone(cities);
                HotelList = new ObservableCollection<HotelGrouped>(cities);
                IsBusy = false;
            }

            // Queued on the main thread rather than awaited, because a constructor cannot await.
            // The call runs after construction finishes, so the property changes it raises reach
            // the view on the UI thread. It is queued in design mode too, after the sample data is
            // set.
            Device.BeginInvokeOnMainThread(() => GetCityList());
        }

        /// <summary>
        /// Always returns exactly two groups, domestic first, then international, even when either
        /// is empty. A null keyword keeps every city. Otherwise a city is kept when its lowercased
        /// name contains the lowercased keyword. For example, keyword "BAN" becomes "ban", so
        /// "Bandung" and "Bangkok" are kept and "Bekasi" is dropped. An empty keyword also keeps
        /// everything, since every string contains the empty string. Within each group the input
        /// order is preserved.
        /// </summary>
        public List<HotelGrouped> BuildHotelGrouped(List<HotelCity> res_hotel_dom, List<HotelCity> res_hotel_intl,
            string keyword = null)
        {
            // ShortName and LongName are the header values the view can show for each group.
            var hotelGroupedDom = new HotelGrouped
            {
                ShortName = "D",
                LongName = "Domestik"
            };
            var hotelGroupedInternational = new HotelGrouped
            {
                ShortName = "I",
                LongName = "Internasional"
            };

            foreach (var hotel in res_hotel_dom)
            {
                // Lowercasing both sides makes the substring match ignore case.
                if (keyword == null || hotel.City.ToLower().Contains(keyword.ToLower()))
                {
                    hotelGroupedDom.Add(hotel);
                }
            }

            foreach (var hotel in res_hotel_intl)
            {
                if (keyword == null || hotel.City.ToLower().Contains(keyword.ToLower()))
                {
                    hotelGroupedInternational.Add(hotel);
                }
            }

            // The domestic-then-international order here is what the search handler's index 0 and
            // index 1 depend on.
            return new List<HotelGrouped>
            {
                hotelGroupedDom,
                hotelGroupedInternational
            };
        }

        /// <summary>
        /// Token source for the fetch in flight; each call replaces it, so only the most recent
        /// fetch can still complete.
        /// </summary>
        CancellationTokenSource _ct;
        /// <summary>
        /// Loads the city groups, using the static cache on HotelSelectionPage when it is filled
        /// and the API otherwise. Being async void, it returns to its caller at the first await,
        /// and the caught failures are reported only through IsBusy, IsNotFound and dialogs.
        /// </summary>
        public async void GetCityList()
        {
            // Cancels an earlier fetch that has not finished, so a slower older response cannot
            // overwrite newer results; that older call then lands in the TaskCanceledException
            // branch.
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            // The cache is reused only when the domestic list holds more than one entry. A null
            // cache, or one with zero or one city, falls through to a network fetch. This branch
            // leaves IsNotFound unchanged.
            if (HotelSelectionPage.CityHotels != null && HotelSelectionPage.CityHotels.Count > 1)
            {
                // The cached international list is passed as stored; after a fetch on this page it
                // is the empty list written further down.
                List<HotelGrouped> cities = BuildHotelGrouped(HotelSelectionPage.CityHotels, HotelSelectionPage.CityHotels_Intl);

                HotelList = new ObservableCollection<HotelGrouped>(cities);
                HotelListSource = FlightSearchPageViewModel.Clone(cities);
                IsBusy = false;
            }
            else
            {
                try
                {
                    IsBusy = true;
                    // Only the domestic list comes from the API; the international list is set to
                    // an empty list, so on this path the international group is always empty.
                    var res_hotel_dom = await _api2.GetHotelCity(_ct.Token);
                    var res_hotel_intl = new List<HotelCity>();
                    // Busy is cleared right after the await returns, before the groups are built
                    // and bound.
                    IsBusy = false;
                    
                    var cities = BuildHotelGrouped(res_hotel_dom, res_hotel_intl);
                    HotelListSource = FlightSearchPageViewModel.Clone(cities);
                    HotelList = new ObservableCollection<HotelGrouped>(cities);
                    // The cache is written only after the groups are built, so a failed or
                    // cancelled fetch leaves it as it was and the next call tries the network
                    // again.
                    HotelSelectionPage.CityHotels = res_hotel_dom;
                    HotelSelectionPage.CityHotels_Intl = res_hotel_intl;

                    // An empty server result shows the not-found state even though both empty
                    // groups are still bound.
                    IsNotFound = res_hotel_dom.Count <= 0;
                }
                catch (ApiException ea)
                {
                    // Refit raises ApiException for a non-success HTTP status; the response body
                    // is both logged and shown to the user as the alert text.
                    IsNotFound = true;
                    IsBusy = false;
                    System.Console.WriteLine($"API ERROR: {ea.Content}");
                    await _dialogService.DisplayAlertAsync("KESALAHAN",$"{ea.Content}", "OK");
                }
                catch (TaskCanceledException)
                {
                    // Reached when a newer call cancels this fetch, and also when HttpClient
                    // reports a timeout this way; both cases only set the not-found state and show
                    // no dialog.
                    IsBusy = false;
                    IsNotFound = true;
                }
                catch (HttpRequestException e)
                {
                    IsBusy = false;
                    IsNotFound = true;
                    System.Console.WriteLine($"HTTP ERROR: {e.Message}");
                    // Open popups are cleared before the alert so the dialog does not appear
                    // behind one.
                    await _navigationService.ClearPopupStackAsync();
                    await _dialogService.DisplayAlertAsync("KESALAHAN", $"Gagal memuat daftar kota. {e.Message}", "OK");
                }
            }
        }

        /// <summary>
        /// SetProperty raises a change notification only when a different collection reference is
        /// assigned, which is why updates create a new collection.
        /// </summary>
        public ObservableCollection<HotelGrouped> HotelList
        {
            get { return _hotelList; }
            set => SetProperty(ref _hotelList, value);
        }

        /// <summary>
        /// Only written by the load paths; searches read it but never replace it.
        /// </summary>
        public List<HotelGrouped> HotelListSource
        {
            get { return _hotelListSource; }
            set => SetProperty(ref _hotelListSource, value);
        }

        /// <summary>
        /// Bound to the search bar; the command parameter is expected to be the current text.
        /// </summary>
        public DelegateCommand<object> OnSearchbarChanged =>
            _onSearchbarChanged ?? (_onSearchbarChanged = new DelegateCommand<object>(OnOnSearchbarChangedExecuted));

        /// <summary>
        /// Filters from HotelListSource, never from the currently shown list, so deleting
        /// characters widens the results again. A null keyword leaves the list unchanged. So does
        /// an empty HotelList, whether nothing has loaded yet or loading failed. The cast throws if
        /// the parameter is not a string or null.
        /// </summary>
        private void OnOnSearchbarChangedExecuted(object newText)
        {
            var keyword = (string) newText;
            if (keyword == null)
            {
                return;
            }

            if (HotelList == null || HotelList.Count < 1)
            {
                return;
            }

            // ToList passes each group's current items as plain lists, so the filtered groups are
            // new objects and the source groups are left untouched.
            var filteredCities = BuildHotelGrouped(HotelListSource[0].ToList(),HotelListSource[1].ToList(), keyword);
            if (filteredCities == null)
            {
                return;
            }

            // Counts cities across both groups: for example, 0 domestic plus 3 international
            // matches gives 3 and shows the list, while 0 plus 0 turns on the not-found state.
            IsNotFound = filteredCities.Sum(group => group.Count) <= 0;
            // A new collection is assigned, so the view redraws with the filtered groups.
            HotelList = new ObservableCollection<HotelGrouped>(filteredCities);
        }


        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsNotFound
        {
            get => _isNotFound;
            set => SetProperty(ref _isNotFound, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Created on first access of OnHotelSelected and reused afterwards.
        /// </summary>
        private DelegateCommand<HotelCity> _onHotelSelected;

        /// <summary>
        /// Bound to item selection in the list; the parameter is the tapped HotelCity.
        /// </summary>
        public DelegateCommand<HotelCity> OnHotelSelected =>
            _onHotelSelected ?? (_onHotelSelected = new DelegateCommand<HotelCity>(OnOnHotelSelectedExecuted));

        /// <summary>
        /// Pops this page and hands the chosen city to the page below under HOTEL_KEY; the city is
        /// passed as received, with no null check.
        /// </summary>
        private async void OnOnHotelSelectedExecuted(HotelCity hotel)
        {
            var nav = new NavigationParameters();
            nav.Add(HOTEL_KEY, hotel);
            await _navigationService.GoBackAsync(nav);
        }
    }
}
