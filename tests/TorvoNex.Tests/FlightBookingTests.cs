/*
 * Books flights against seeded fares and seats on the stub server. The path runs through the
 * search, class selection, summary, traveller and contact forms to a ticket detail. SearchFlights
 * reuses the search-form helpers of FlightSearchTests, Classes waits for the class selector's view
 * model to finish loading, and Summary waits for the summary page. LionAirSummary builds the
 * one-way, one-adult summary in the cheapest class, and the validation, booking and issuing tests
 * start from it. Balance is read after actions to show whether a step charged the deposit.
 */
using Phone;
using TorvoNex.Services;
using TorvoNex.ViewModels.Flight;
using TorvoNex.Views.Flight;
using Xunit;

namespace TorvoNex.Tests
{
    public class FlightBookingTests : PhoneTest
    {
        /// <summary>Searches CGK to DPS (or CGK to SIN) for this many adults on the flight search form.</summary>
        static void SearchFlights(int adults = 1, bool intl = false, bool roundTrip = false)
        {
            FlightSearchTests.OpenSearchForm();
            if (intl) Screen.Tap("Internasional");
            // The round-trip switch is tapped by its element name, not by a visible label.
            if (roundTrip) Screen.Tap("tutpulangpergiswitch");
            if (adults > 1)
            {
                // The passenger button shows the current counts. The stepper value is typed in,
                // then SELESAI confirms it.
                Screen.Tap("1 Dewasa, 0 Anak, 0 Bayi");
                Screen.Type("StepperAdult", adults.ToString());
                Screen.Tap("SELESAI");
            }
            FlightSearchTests.Search();
        }

        /// <summary>Taps the result row of the airline and waits for its classes.</summary>
        static ClassSelectorPageViewModel Classes(string airline)
        {
            Tap(airline);
            ClassSelectorPageViewModel vm = null;
            // vm is assigned inside the polled lambda, so when RunUntil succeeds it holds the
            // loaded view model that is returned. IsBusy being false means the classes have
            // arrived.
            Assert.True(PhoneHost.RunUntil(() => (vm = MainPageTop().BindingContext as ClassSelectorPageViewModel) != null && !vm.IsBusy, Wait));
            PhoneHost.Settle();
            return vm;
        }

        static void Summary()
        {
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is FlightSummaryPage, Wait));
            PhoneHost.Settle();
        }

        /// <summary>A one-way summary of one Lion Air adult in its cheapest class (IDR 640.250).</summary>
        static void LionAirSummary()
        {
            SearchFlights();
            Classes("Lion Air");
            Tap("LANJUTKAN");
            Summary();
        }

        static void FillTraveller(string row, string name)
        {
            Tap(row);
            Screen.Type("Titel", "Tuan");
            Screen.Type("Nama Lengkap", name);
            Screen.Type("Nomor Telepon", "081234567");
            Tap("SIMPAN");
        }

        static void FillContact(string name)
        {
            Tap("Isi Data Pemesan");
            Screen.Type("Nama Lengkap", name);
            Screen.Type("Nomor Telepon", "081234567");
            Screen.Type("Email", "budi@mail.example");
            Tap("SIMPAN");
        }

        [Fact]
        public void TwoAdultsSummaryShowsTheTappedClassTwice()
        {
            SearchFlights(adults: 2);
            Classes("Lion Air");
            // 689.500 is the fare of the class tapped next. For two adults the total doubles it: 2
            // × 689.500 = 1.379.000.
            Assert.Contains("IDR 689.500", Screen.Describe());
            Tap("Economy (V)");
            Tap("LANJUTKAN");
            Summary();

            Assert.Contains("Label: Total IDR 1.379.000", Screen.Describe());
            Assert.Contains("Label: Dewasa 2", Screen.Describe());
        }

        [Fact]
        public void GarudaListsAllClassesAndTooFewSeatsAlertWithoutTheOverlay()
        {
            SearchFlights(adults: 5);
            var vm = Classes("Garuda Indonesia");
            var screen = Screen.Describe();
            foreach (var cls in new[] { "Economy (N)", "Economy (M)", "Economy (Y)", "Business (C)" })
                Assert.Contains(cls, screen);

            Tap("LANJUTKAN");
            // Five adults exceed the seats of the default class N, so the quote is refused with an
            // alert. The view model is not left busy and the page does not move on.
            Assert.True(Alerted("Kursi GA410 kelas N tidak mencukupi"));
            Assert.False(PhoneHost.Run(() => vm.IsBusy));
            Assert.IsType<ClassSelectorPage>(MainPageTop());

            Tap("Economy (M)");
            Tap("LANJUTKAN");
            Summary();
            // Five adults in class M total 6.648.750, which is 1.329.750 each.
            Assert.Contains("Label: Total IDR 6.648.750", Screen.Describe());
        }

        [Fact]
        public void RoundTripSumsBothWays()
        {
            SearchFlights(roundTrip: true);
            Tap("Lion Air");
            // After the outbound pick, the return search is recognised by its title Pencarian
            // Pulang and waited on until it is no longer busy.
            Assert.True(PhoneHost.RunUntil(() => MainPageTop().BindingContext is FlightSearchResultViewModel r && r.Title == "Pencarian Pulang" && !r.IsBusy, Wait));
            Classes("Garuda Indonesia");
            Assert.Contains("GA411", Screen.Describe());
            Tap("LANJUTKAN");
            Summary();

            var screen = Screen.Describe();
            Assert.Contains("JT30 • CGK ✈ DPS", screen);
            Assert.Contains("GA411 • DPS ✈ CGK", screen);
            Assert.Contains("Label: Total IDR 1.773.000", screen);
        }

        [Fact]
        public void InternationalPickOpensTheSummaryAndItsTravellerNeedsAPassport()
        {
            SearchFlights(intl: true);
            // For this international search, tapping a result goes straight to the summary without
            // a class selector.
            Tap("Citilink");
            Summary();
            Assert.Contains("Label: Total IDR 709.200", Screen.Describe());

            FillTraveller("Dewasa 1", "Budi Santoso");
            // Without a passport number the filler stays open after SIMPAN; the summary returns
            // only once the number is given.
            Assert.IsType<FlightTravelerFiller>(Screen.TopPage());
            Screen.Type("Nomor Paspor", "A1234567");
            Tap("SIMPAN");
            Assert.IsType<FlightSummaryPage>(Screen.TopPage());
            Assert.Contains("Label: Budi Santoso", Screen.Describe());
        }

        [Fact]
        public void FailedInternationalQuoteAlertsAndOpensNoSummary()
        {
            SearchFlights(adults: 6, intl: true);
            Tap("Citilink");

            Assert.True(Alerted("Kursi QG825 kelas Q tidak mencukupi"));
            // Six adults exceed class Q's seats, so the alert appears and the result page stays on
            // top.
            Assert.IsType<FlightSearchResult>(MainPageTop());
        }

        [Fact]
        public void TravellerWithAOneLetterNameStaysAValidOneNamesTheRow()
        {
            LionAirSummary();
            FillTraveller("Dewasa 1", "B");
            Assert.True(Alerted("Data penumpang belum lengkap"));
            // A one-letter name is refused and the filler stays open. After a valid name, the row
            // label Dewasa 1 is replaced by the traveller's name.
            Assert.IsType<FlightTravelerFiller>(Screen.TopPage());

            Screen.Type("Nama Lengkap", "Budi Santoso");
            Tap("SIMPAN");
            Assert.IsType<FlightSummaryPage>(Screen.TopPage());
            Assert.Contains("Label: Budi Santoso", Screen.Describe());
            Assert.DoesNotContain("Dewasa 1", Screen.Describe());
        }

        [Fact]
        public void ContactRefusesShortFieldsAndShowsOnTheSummary()
        {
            LionAirSummary();
            FillContact("Bu");
            Assert.True(Alerted("Nama Lengkap Salah"));
            Assert.IsType<FlightContactFiller>(MainPageTop());

            Screen.Type("Nama Lengkap", "Budi Santoso");
            Tap("SIMPAN");
            Assert.IsType<FlightSummaryPage>(MainPageTop());
            var screen = Screen.Describe();
            Assert.Contains("Label: Budi Santoso", screen);
            Assert.Contains("Label: budi@mail.example", screen);
            // Once the contact is saved, the Isi Data Pemesan prompt gives way to the contact's
            // name and email.
            Assert.DoesNotContain("Isi Data Pemesan", screen);
        }

        [Fact]
        public void BookingShowsThePnrStatusAndTravellersAndTakesItsSeats()
        {
            LionAirSummary();
            Tap("BOOKING");
            // Booking with no traveller named is refused with an alert, and the summary stays in
            // place.
            Assert.True(Alerted("Nama penumpang 1 harus diisi"));
            Assert.IsType<FlightSummaryPage>(MainPageTop());

            FillTraveller("Dewasa 1", "Budi Santoso");
            FillContact("Budi Santoso");
            Tap("BOOKING");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is FlightTicketDetail, Wait));
            var pnr = PhoneHost.Run(() => ((FlightTicketDetailViewModel)MainPageTop().BindingContext).CurrentTransaction.Pnr);
            // The PNR is read from the detail view model's current transaction and must be six
            // characters long.
            Assert.Equal(6, pnr.Length);
            var screen = Screen.Describe();
            Assert.Contains("PNR): " + pnr, screen);
            Assert.Contains("Status: BOOKING", screen);
            Assert.Contains("JT30 (X) • CGK ✈ DPS", screen);
            Assert.Contains("Label: MR Budi Santoso", screen);
            // Booking does not charge the deposit, so the seeded 1.500.000 is unchanged.
            Assert.Equal(1500000, Balance());

            // Four Backs return to the search form, so that the same search can run again and show
            // the seat count after the booking.
            for (int i = 0; i < 4; i++) Screen.Back();
            PhoneHost.Settle();
            FlightSearchTests.Search();
            Classes("Lion Air");
            Assert.Contains("Label: 6 Kursi", Screen.Describe());
        }

        [Fact]
        public void IssuingPastTheBalanceIsRefusedThenIssuingLowersItByThePrice()
        {
            LionAirSummary();
            FillTraveller("Dewasa 1", "Budi Santoso");
            FillContact("Budi Santoso");
            // Taking 1.000.000 off the seeded 1.500.000 leaves 500.000, which is below the 640.250
            // fare. ISSUED is therefore refused and the balance stays at 500.000.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-1000000}");
            Tap("ISSUED");
            Assert.True(Alerted("Saldo tidak mencukupi"));
            Assert.Equal(500000, Balance());

            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":1000000}");
            Tap("ISSUED");
            Assert.True(Shows("Status: ISSUED"));
            // With the balance restored, issuing charges the fare once: 1.500.000 - 640.250 =
            // 859.750.
            Assert.Equal(1500000 - 640250, Balance());
        }
    }
}
