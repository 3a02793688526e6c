/*
 * Drives the flight search end to end through the simulated phone: it logs in, reaches the search
 * form by a campaign push, fills the form, runs searches and checks the result view model, the
 * screen text and the navigation stack. OpenSearchForm and Search are shared steps, and Search is
 * internal so other test classes can reuse it. Every read of view-model state goes through
 * PhoneHost.Run, and PhoneHost.Settle follows each tap that starts navigation or loading. The
 * cases cover a default domestic search, filtering and sorting, connection details, round trips,
 * international routes, and the alerts for bad dates, a stopped server and identical airports.
 */
using System;
using System.Linq;
using Phone;
using TorvoNex.ViewModels.Flight;
using TorvoNex.Views;
using TorvoNex.Views.Flight;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class FlightSearchTests : PhoneTest
    {
        /// <summary>
        /// Formats a date with the current culture. Tests use it to build the date labels they tap
        /// and the subtitles they expect, so both use the same culture as the on-screen text they
        /// are compared with.
        /// </summary>
        static string Day(DateTime d, string format) => d.ToString(format, System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>Logs in, opens the travel menu by a campaign push and taps Pesawat; the form's tutorial is closed.</summary>
        internal static FlightSearchPage OpenSearchForm()
        {
            LogInAs();
            Screen.Push("campaign_page=TravelMenuPage");
            PhoneHost.Settle();
            Screen.Tap("Pesawat");
            PhoneHost.Settle();
            // The form's tutorial appears as a popup, so every popup is closed before the page
            // type is checked and before any later tap reaches the form.
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            return Assert.IsType<FlightSearchPage>(MainPageTop());
        }

        /// <summary>
        /// Opens the airport list behind the named field and types the search into its box. It then
        /// taps the row whose text matches. The first Settle lets the list load before anything is
        /// typed.
        /// </summary>
        static void PickAirport(string field, string search, string row)
        {
            Screen.Tap(field);
            PhoneHost.Settle();
            Screen.Type("Cari Airport...", search);
            Screen.Tap(row);
            PhoneHost.Settle();
        }

        /// <summary>Taps CARI and waits for the result list to finish loading.</summary>
        internal static FlightSearchResultViewModel Search()
        {
            Screen.Tap("CARI");
            FlightSearchResultViewModel vm = null;
            // Polls until the top page is bound to a result view model that is no longer busy. The
            // assignment inside the lambda keeps the last view model seen, and the assert fails if
            // Wait runs out first.
            Assert.True(PhoneHost.RunUntil(() => (vm = MainPageTop().BindingContext as FlightSearchResultViewModel) != null && !vm.IsBusy, Wait));
            PhoneHost.Settle();
            return vm;
        }

        static long[] Prices(FlightSearchResultViewModel vm) => PhoneHost.Run(() => vm.TikcetResults.Select(t => t.Price).ToArray());

        [Fact]
        public void TravelMenuPesawatOpensTheFlightSearchForm()
        {
            OpenSearchForm();
            Assert.Contains("Jakarta (CGK)", Screen.Describe());
        }

        [Fact]
        public void FormSearchesTheChosenAirportDateAndAdults()
        {
            OpenSearchForm();
            PickAirport("FromAirportTap", "sub", "Surabaya");
            var date = DateTime.Today.AddDays(10);
            // The form shows tomorrow as its default date, so this label is what opens the
            // calendar.
            Screen.Tap(Day(DateTime.Today.AddDays(1), "ddd, dd MMM yyyy"));
            PhoneHost.Settle();
            Screen.Type("Calendar", date.ToString("yyyy-MM-dd"));
            PhoneHost.Settle();
            Screen.Tap("1 Dewasa, 0 Anak, 0 Bayi");
            // Seven and then two are typed into the same stepper. The search later expects two
            // adults, which shows that only the last value counts.
            Screen.Type("StepperAdult", "7");
            Screen.Type("StepperAdult", "2");
            Screen.Tap("SELESAI");

            var vm = Search();
            // Only the origin was changed, so the route reads SUB to DPS, with DPS being the
            // form's default destination, followed by the chosen day.
            Assert.Equal("SUB ✈ DPS • " + Day(date, "ddd, dd-MM-yyyy"), PhoneHost.Run(() => vm.Subtitle));
            Assert.Equal(2, PhoneHost.Run(() => vm.SearchQuery.Adult));
        }

        [Fact]
        public void DomesticOneWayListsEveryAirlineByRisingPrice()
        {
            OpenSearchForm();
            var vm = Search();

            // Distinct keeps the order in which names first appear, so the expected array checks
            // the airlines' order as well as which airlines appear. The next assert checks that
            // prices rise in the same list.
            var airlines = PhoneHost.Run(() => vm.TikcetResults.Select(t => t.AirlineName).Distinct().ToList());
            Assert.Equal(new[] { "Lion Air", "Citilink", "Garuda Indonesia" }, airlines);
            Assert.Equal(Prices(vm).OrderBy(p => p), Prices(vm));
            Assert.StartsWith("Menampilkan 3 hasil dari 3 Maskapai", PhoneHost.Run(() => vm.HeaderLabel));
        }

        [Fact]
        public void FilterWithoutTransitKeepsDirectTicketsAndTheDearestSortDescends()
        {
            OpenSearchForm();
            PickAirport("FromAirportTap", "sub", "Surabaya");
            var vm = Search();
            // The unfiltered Surabaya list must contain a connection. Otherwise the filter below
            // would prove nothing.
            Assert.Contains(PhoneHost.Run(() => vm.TikcetResults.ToList()), t => t.StopsAirport != "Langsung");

            Screen.Tap("FILTER");
            Screen.Tap("Transit");
            Screen.Tap("SELESAI");
            PhoneHost.Settle();
            // After the Transit filter, three tickets are direct ("Langsung") and the list holds
            // three in total, so no connection remains.
            Assert.Equal(3, PhoneHost.Run(() => vm.TikcetResults.Count(t => t.StopsAirport == "Langsung")));
            Assert.Equal(3, PhoneHost.Run(() => vm.TikcetResults.Count));

            Screen.Tap("URUTKAN");
            Screen.Tap("Harga Termahal");
            Screen.Tap("SELESAI");
            PhoneHost.Settle();
            Assert.Equal(Prices(vm).OrderByDescending(p => p), Prices(vm));
            Assert.EndsWith("diurutkan berdasarkan Harga Termahal", PhoneHost.Run(() => vm.HeaderLabel));
        }

        [Fact]
        public void DetailOfAConnectionShowsItsLegsAndTheWaitAndLanjutkanLeavesIt()
        {
            OpenSearchForm();
            PickAirport("FromAirportTap", "sub", "Surabaya");
            Search();
            Screen.Tap("URUTKAN");
            // Sorting by longest duration puts the connection first, so the first Detail button
            // opens a trip with two legs and a transit wait.
            Screen.Tap("Durasi Terlama");
            Screen.Tap("SELESAI");
            Screen.Tap("Detail");
            PhoneHost.Settle();

            var screen = Screen.Describe();
            Assert.IsType<FlightsDetailPage>(MainPageTop());
            Assert.Contains("GA312", screen);
            Assert.Contains("GA410", screen);
            Assert.Contains("Transit di Jakarta sktr 2jam", screen);

            Screen.Tap("LANJUTKAN");
            PhoneHost.Settle();
            var stack = PhoneHost.Run(() => MainPageTop().Navigation.NavigationStack.ToList());
            // LANJUTKAN must remove the detail page and leave the result list on the stack.
            Assert.DoesNotContain(stack, p => p is FlightsDetailPage);
            Assert.Contains(stack, p => p is FlightSearchResult);
        }

        [Fact]
        public void RoundTripOutboundPickOpensTheReturnSearch()
        {
            OpenSearchForm();
            // This switch turns the form into a round-trip search.
            Screen.Tap("tutpulangpergiswitch");
            Search();

            Screen.Tap("Lion Air");
            // Picking an outbound ticket opens a second search titled "Pencarian Pulang". The poll
            // waits for that title because the outbound result page is also bound to the same
            // view-model type.
            Assert.True(PhoneHost.RunUntil(() => MainPageTop().BindingContext is FlightSearchResultViewModel r && r.Title == "Pencarian Pulang", Wait));
            var ret = (FlightSearchResultViewModel)PhoneHost.Run(() => MainPageTop().BindingContext);
            // The return route reverses the outbound CGK to DPS trip, and its date is the default
            // return date four days from today. Only one return flight exists.
            Assert.Equal("DPS ✈ CGK • " + Day(DateTime.Today.AddDays(4), "ddd, dd-MM-yyyy"), PhoneHost.Run(() => ret.Subtitle));
            Assert.Equal(new[] { "GA411" }, PhoneHost.Run(() => ret.TikcetResults.Select(t => t.FlightNo).ToArray()));
        }

        [Fact]
        public void InternationalCgkToSinListsItinerariesAndAConnectionOverADayShowsAllItsHours()
        {
            OpenSearchForm();
            Screen.Tap("Internasional");
            var vm = Search();

            // The flight numbers are sorted before comparing, so only the set of flight numbers is
            // checked here.
            Assert.Equal(new[] { "GA826", "QG825" }, PhoneHost.Run(() => vm.TikcetResults.Select(t => t.FlightNo).OrderBy(n => n).ToArray()));
            Assert.StartsWith("Menampilkan 2 hasil dari 2 Maskapai", PhoneHost.Run(() => vm.HeaderLabel));

            Screen.Back();
            PhoneHost.Settle();
            // Back returns to the form, where only the destination is changed to Kuala Lumpur.
            // That route's connection takes more than a day, and the row must show all 26 hours.
            PickAirport("DestAirportTap", "kul", "Kuala Lumpur");
            Search();
            Assert.Contains("| 26jam |", Screen.Describe());
        }

        [Fact]
        public void CalendarRefusesYesterday()
        {
            OpenSearchForm();
            Screen.Tap(Day(DateTime.Today.AddDays(1), "ddd, dd MMM yyyy"));
            PhoneHost.Settle();
            // Yesterday is typed into the calendar. The calendar must alert and remain the top
            // page instead of returning to the form.
            Screen.Type("Calendar", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            PhoneHost.Settle();

            Assert.Contains("mohon pilih tanggal yang akan datang", LastAlert());
            Assert.IsType<CalendarSelectorPage>(MainPageTop());
        }

        [Fact]
        public void AirportListWithTheServerGoneAlerts()
        {
            OpenSearchForm();
            Server.StopAsync().Wait();
            Screen.Tap("FromAirportTap");
            // The null check lets the poll continue while no alert has been shown yet.
            Assert.True(PhoneHost.RunUntil(() => LastAlert()?.StartsWith("Gagal memuat daftar bandara") == true, Wait));
        }

        [Fact]
        public void SameAirportsAlertAndSearchNothing()
        {
            OpenSearchForm();
            // Denpasar as origin matches the form's default destination, so CARI must alert and
            // never leave the form.
            PickAirport("FromAirportTap", "dps", "Denpasar");
            Screen.Tap("CARI");
            PhoneHost.Settle();

            Assert.Contains("tidak boleh sama", LastAlert());
            Assert.IsType<FlightSearchPage>(MainPageTop());
        }

        [Fact]
        public void InternationalAirportListAfterADomesticOneIsInternational()
        {
            OpenSearchForm();
            Screen.Tap("FromAirportTap");
            PhoneHost.Settle();
            // The domestic list is opened first and closed again. This checks that the later
            // international list does not reuse the domestic rows.
            Assert.Contains("Surabaya", Screen.Describe());
            Screen.Back();
            PhoneHost.Settle();

            Screen.Tap("Internasional");
            Screen.Tap("FromAirportTap");
            PhoneHost.Settle();
            var list = Screen.Describe();
            Assert.Contains("Singapore", list);
            Assert.DoesNotContain("Surabaya", list);
        }

        [Fact]
        public void RouteNoAirlineFliesEndsInNoResultsThatTheFilterKeeps()
        {
            OpenSearchForm();
            // No airline flies this route, so the search ends with NoResults and the empty message
            // instead of a spinner.
            PickAirport("DestAirportTap", "medan", "Medan");
            var vm = Search();

            Assert.True(PhoneHost.Run(() => vm.NoResults));
            var screen = Screen.Describe();
            Assert.Contains("Tidak ada jadwal penerbangan", screen);
            Assert.DoesNotContain("Busy", screen);

            Screen.Tap("FILTER");
            // Applying the filter to an empty list must not raise any app error.
            Tap("SELESAI");
            Assert.Empty(PhoneHost.Errors);
        }
    }
}
