/*
 * UI tests for rina's SPPD screens: the request list, a request's legs and stays, and the flight
 * and hotel searches they open. OpenRequest logs in, reaches the list through a campaign push and,
 * if given a number, opens that request. Book then presses the first PESAN and returns the query
 * that the flight results page was opened with. Expected dates come from DateTime.Today, so they
 * line up with the seed's day offsets. The request's passenger lives in the static
 * SppdAirlinePageViewModel.paxes, which every page sees.
 */
using System;
using System.Linq;
using Phone;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.ViewModels.Flight;
using TorvoNex.ViewModels.Hotel;
using TorvoNex.ViewModels.SPPD;
using TorvoNex.Views.SPPD;
using Xunit;

namespace TorvoNex.Tests
{
    /// <summary>
    /// rina's seeded requests: SPPD-000011 a Multitrip (3 h old) CGK-DPS (in 4 days), DPS-SUB, SUB-CGK
    /// (processed); SPPD-000010 a Return (yesterday) DPS-CGK in 6 days, back in 9, a stay in Jakarta
    /// those days; SPPD-000009 ten days old.
    /// </summary>
    public class SppdTests : PhoneTest
    {
        /// <summary>rina's MySPPDPage through the campaign push, then the request's page.</summary>
        static void OpenRequest(string number = null)
        {
            LogInAs("rina", "operator1");
            Screen.Push("campaign_page=MySPPDPage");
            PhoneHost.Settle();
            // Waiting for the SPPD-000010 row ensures the list has loaded before any tap. With no
            // number, the caller stays on the list.
            Assert.True(Shows("Row: SPPD-000010"));
            if (number == null) return;
            Screen.Tap(number);
            // The request page is polled for up to Wait before settling.
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is SppdAirlinePage, Wait));
            PhoneHost.Settle();
        }

        /// <summary>The first PESAN, then the flight search it opened.</summary>
        static SearchDomestic Book()
        {
            Screen.Tap("PESAN");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop().BindingContext is FlightSearchResultViewModel, Wait));
            PhoneHost.Settle();
            // SearchQuery is read through PhoneHost.Run once the results view model is in place.
            return PhoneHost.Run(() => ((FlightSearchResultViewModel)MainPageTop().BindingContext).SearchQuery);
        }

        [Fact]
        public void MySppdPageListsTheRequestsNewestFirst()
        {
            OpenRequest();
            var rows = Screen.Describe().Split('\n').Where(l => l.StartsWith("Row: ")).ToArray();
            // Only the first two fields of each row are compared. SPPD-000009, ten days old, must
            // be absent, and the Multitrip's legs join into one route.
            Assert.Equal(new[] { "Row: SPPD-000011 | CGK - DPS - SUB - CGK", "Row: SPPD-000010 | DPS - CGK - DPS" },
                rows.Select(r => string.Join(" | ", r.Split(" | ").Take(2))));
        }

        [Fact]
        public void MySppdPageWithTheServerGoneAlerts()
        {
            LogInAs("rina", "operator1");
            // The server stops after the login, so only the list request fails.
            Server.StopAsync().Wait();
            Screen.Push("campaign_page=MySPPDPage");
            Assert.True(PhoneHost.RunUntil(() => LastAlert() != null, Wait));
            Assert.Equal("KESALAHAN", PhoneHost.Dialogs.Last().Title);
        }

        [Fact]
        public void ALegOpensItsOneWaySearchWithoutReturnDate()
        {
            OpenRequest("SPPD-000011");
            var search = Book();
            // A single leg books one way for one adult, on that leg's date four days ahead, with
            // no return date.
            Assert.Equal(("CGK", "DPS", FlightModes.OneWay, DateTime.Today.AddDays(4), 1L), (search.Origin, search.Destination, search.Flight, search.DepartDate, search.Adult));
            Assert.Null(search.ReturnDate);
            // Opening the request has put its passenger into the static paxes.
            Assert.Equal("Maya Anggraini", SppdAirlinePageViewModel.paxes.FullName);

            foreach (var step in new[] { "Lion Air", "LANJUTKAN", "Dewasa 1" })
            {
                Assert.True(Shows(step));
                Screen.Tap(step);
            }
            // After choosing the airline and the adult slot, the passenger form is prefilled with
            // the NIP and name. Typing in the name field leaves the name unchanged.
            Assert.True(Shows("Entry[NIP]: TNX-00015"));
            Screen.Type("Nama Lengkap", "Budi");
            Assert.Contains("Entry[Nama Lengkap]: Maya Anggraini", Screen.Describe());
        }

        [Fact]
        public void AProcessedLegCannotBeBooked()
        {
            OpenRequest("SPPD-000011");
            var legs = Screen.Describe().Split('\n').Where(l => l.StartsWith("Button: PESAN")).ToArray();
            // Three legs give three PESAN buttons, and only the processed SUB-CGK leg's button is
            // disabled.
            Assert.Equal(new[] { "Button: PESAN", "Button: PESAN", "Button: PESAN (disabled)" }, legs);
        }

        [Fact]
        public void AReturnRequestFoldsIntoOneRoundTripLeg()
        {
            OpenRequest("SPPD-000010");
            var screen = Screen.Describe();
            // The outbound and return legs fold into one PESAN with both dates and the PP suffix.
            Assert.Single(screen.Split('\n'), l => l == "Button: PESAN");
            Assert.Contains($"Label: {DateTime.Today.AddDays(6):dd MMM yyyy} - {DateTime.Today.AddDays(9):dd MMM yyyy} PP", screen);

            var search = Book();
            Assert.Equal(("DPS", "CGK", FlightModes.RoundTrip, DateTime.Today.AddDays(6), (DateTime?)DateTime.Today.AddDays(9)),
                (search.Origin, search.Destination, search.Flight, search.DepartDate, search.ReturnDate));
        }

        [Fact]
        public void AStayOpensTheHotelSearchOnItsDates()
        {
            OpenRequest("SPPD-000010");
            Screen.Tap("Jakarta");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop().BindingContext is HotelSearchResultPageViewModel, Wait));
            var query = PhoneHost.Run(() => ((HotelSearchResultPageViewModel)MainPageTop().BindingContext).HotelQuery);
            // The stay's city id and its check-in and check-out days, 6 and 9 days ahead, become
            // the hotel query.
            Assert.Equal(("WSASIDCGK", DateTime.Today.AddDays(6), DateTime.Today.AddDays(9)), (query.City.Id, query.Checkin.Date, query.Checkout.Date));
        }

        [Fact]
        public void BackFromTheRequestClearsItsPassenger()
        {
            OpenRequest("SPPD-000010");
            Assert.Equal("Rudi Hartono", SppdAirlinePageViewModel.paxes.FullName);
            Screen.Back();
            PhoneHost.Settle();
            // Leaving the request page sets the static paxes back to null, so the next request
            // does not inherit this passenger.
            Assert.Null(SppdAirlinePageViewModel.paxes);
        }
    }
}
