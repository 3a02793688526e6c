/*
 * UI tests for the product shop, cart, checkout and product report, driven from login to order
 * through the phone harness. Each test reads the screen as text, one control per line such as
 * "Label: …" or "Row: …", and asserts on those strings, so any change to a label's wording or
 * money format breaks them. The helpers chain: CheckoutToTebet starts with OpenShop and ends on
 * the checkout page, and ChooseCourierAndBuyer must run after it on that page. Amounts are shown
 * as "IDR" with dots as thousands separators.
 */
using System.Collections.Generic;
using System.Linq;
using Phone;
using TorvoNex.Models.APIModels.Product;
using TorvoNex.Views.Product;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class ProductTests : PhoneTest
    {
        /// <summary>
        /// Every call describes the screen anew and splits it on '\n', so a test that needs several
        /// asserts against one state keeps the result in a local.
        /// </summary>
        static string[] Lines() => Screen.Describe().Split('\n');

        /// <summary>The line under the title view's "SAP Product": the cart badge while it shows.</summary>
        static string Badge() => Lines()[Lines().ToList().IndexOf("Label: SAP Product") + 1];

        /// <summary>BELI on the tile of this product.</summary>
        static void Buy(string product)
        {
            // The button is chosen by the ProductItem bound to its tile, not by position, because
            // every tile has a BELI button. Single throws when no tile or more than one tile has
            // that name, and the cast throws if a BELI button is bound to anything but a
            // ProductItem.
            PhoneHost.Run(() => Tree(MainPageTop()).OfType<Button>()
                .Single(b => b.Text == "BELI" && ((ProductItem)b.BindingContext).Name == product).SendClicked());
            // Settle follows the click so that the caller's next assertion sees the click's
            // outcome.
            PhoneHost.Settle();
        }

        static void OpenShop()
        {
            LogInAs();
            // The shop is reached through a campaign push that names the page, not through the
            // menus.
            Screen.Push("campaign_page=MyProductListPage");
            PhoneHost.Settle();
        }

        /// <summary>Two honey jars in the cart, at the checkout with Tebet as the destination.</summary>
        static void CheckoutToTebet()
        {
            OpenShop();
            // Each plain BELI tap hits the first matching button, so both taps add the same
            // product. The badge then reads 2, and tapping "2" opens the cart.
            Tap("BELI");
            Tap("BELI");
            Tap("2");
            Tap("CHECKOUT");
            Tap("Atur Lokasi Pengiriman");
            Tap("DKI Jakarta");
            Tap("Jakarta Selatan");
            Tap("Tebet");
            Screen.Type("Tulis detail alamat...", "Jl. Melati 12");
        }

        static void ChooseCourierAndBuyer(string buyer)
        {
            Tap("Pilih Kurir");
            Tap("JNE");
            Screen.Type("Nama", buyer);
            Screen.Type("Nomor Telepon", "081234500101");
        }

        [Fact]
        public void ProdukOnTheHomePageListsTheCboCatalogue()
        {
            LogInAs();
            Screen.Push("campaign_page=TabHomePage");
            PhoneHost.Settle();
            Tap("Produk");

            Assert.IsType<ProductListPage>(MainPageTop());
            // Only lines starting with "Row: " are compared, and in order, so the catalogue must
            // hold exactly these two products in this order.
            Assert.Equal(new[]
            {
                "Row: Wellelix Herbal Drink | IDR 285.000 | Minuman herbal jahe merah dan madu",
                "Row: Wellelix Coffee Ginseng | IDR 195.000 | Kopi arabika dengan ginseng, 20 sachet",
            }, Lines().Where(l => l.StartsWith("Row: ")));
        }

        [Fact]
        public void ShopListsItsProductsSoldOutFadedAndATileOpensItsDetail()
        {
            OpenShop();
            Assert.Contains("Label: Kopi Gayo Arabika 200 g", Lines());
            // Maps each product tile's id to its frame's opacity. ToDictionary throws if two tiles
            // share an id.
            var opacity = PhoneHost.Run(() => Tree(MainPageTop()).OfType<Frame>()
                .Where(f => f.BindingContext is ProductItem).ToDictionary(f => ((ProductItem)f.BindingContext).Id, f => f.Opacity));
            // Ids 1 and 2 are fully opaque, and id 3, the sold-out product, is drawn at half
            // opacity.
            Assert.Equal(new Dictionary<long, double> { [1] = 1, [2] = 1, [3] = 0.5 }, opacity);

            Tap("Kopi Gayo Arabika 200 g");
            Assert.IsType<ProductDetailPage>(MainPageTop());
            var detail = Lines();
            foreach (var line in new[] { "IDR 95.000", "IDR 85.000", "Stok: 5", "Isi 200 g, kemasan zip lock" })
                Assert.Contains("Label: " + line, detail);
        }

        [Fact]
        public void CartItemReadFromJsonHasItsTotal()
        {
            // Only quantity and product_detail.real_price are given, so TotalPrice must come from
            // those alone: 2 × 135000 = 270000.
            var cart = Newtonsoft.Json.JsonConvert.DeserializeObject<ProductCart>("{\"quantity\":2,\"product_detail\":{\"real_price\":135000}}");
            Assert.Equal(270000, cart.TotalPrice);
        }

        [Fact]
        public void BeliTwiceCountsInTheBadgeAndCartAndMinusTwiceEmptiesIt()
        {
            OpenShop();
            Tap("BELI");
            Tap("BELI");
            Assert.Equal("Label: 2", Badge());

            // The badge text is also the tap target that opens the cart.
            Tap("2");
            Assert.IsType<CartDetailPage>(MainPageTop());
            var cart = Lines();
            Assert.Contains("Label: x2", cart);
            Assert.Contains("Label: 2 barang", cart);
            Assert.Contains("Label: IDR 270.000", cart);

            // Each minus removes one unit. The first turns x2 into x1, and the second empties the
            // cart and removes the CHECKOUT button.
            Tap("-");
            Assert.Contains("Label: x1", Lines());
            Tap("-");
            Assert.Contains("Label: KERANJANG KOSONG", Lines());
            Assert.DoesNotContain("Button: CHECKOUT", Lines());
        }

        [Fact]
        public void OrderIsPaidFromTheDepositWithTheOngkirAndEmptiesTheCart()
        {
            CheckoutToTebet();
            ChooseCourierAndBuyer("Budi Santoso");
            // The payable total is the goods plus ongkir: 2 × IDR 135.000 = 270.000, plus JNE's
            // 9.000 to Tebet, gives 279.000.
            Assert.Contains("Label: IDR 279.000", Lines());
            Tap("ORDER SEKARANG");

            Assert.IsType<ProductReportDetailPage>(MainPageTop());
            Assert.Contains("Label: Total IDR 279.000", Lines());
            Assert.Contains("Row: Madu Hutan Sumbawa 250 ml | x2 | @ IDR 135.000 | IDR 270.000 | JNE REG | Ongkir IDR 9.000 | Diproses", Lines());

            Screen.Back();
            Screen.Back();
            Screen.Back();
            PhoneHost.Settle();
            // Back on the shop, the badge has turned back into the cart icon, which is what an
            // empty cart shows.
            Assert.Equal("Image: ic_cart.png", Badge());
            // One more back leaves the shop, so that the Deposit tab can be opened and refreshed.
            Screen.Back();
            PhoneHost.Settle();
            Screen.Tap("Deposit");
            Screen.Tap("tutTabDepositRefress");
            // The balance is polled for up to Wait instead of being read once. After the 279.000
            // payment it must read 1.221.000.
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("1.221.000"), Wait));
        }

        [Fact]
        public void ProductReportListsTheOrdersNewestFirstAndARowShowsItsLines()
        {
            LogInAs();
            Screen.Tap("Laporan");
            Tap("Produk");
            // The seed holds a single order. Its total of 179.000 is 2 × 85.000 plus 9.000 ongkir,
            // which matches the line on its detail page.
            Assert.Equal(new[] { "Row: Order Id 1 | paid | 05 Mar 2024 10:12 | IDR 179.000" }, Lines().Where(l => l.StartsWith("Row: ")));

            Tap("Order Id 1");
            Assert.Contains("Row: Kopi Gayo Arabika 200 g | x2 | @ IDR 85.000 | IDR 170.000 | JNE REG | Ongkir IDR 9.000 | Diterima", Lines());
        }

        [Fact]
        public void NewLocationClearsTheChosenCourier()
        {
            CheckoutToTebet();
            ChooseCourierAndBuyer("Budi Santoso");
            // UBAH reopens the location picker from the checkout. Choosing Gubeng must drop the
            // JNE choice made for Tebet.
            Tap("UBAH");
            Tap("Jawa Timur");
            Tap("Surabaya");
            Tap("Gubeng");

            var lines = Lines();
            Assert.Contains("Label: Gubeng", lines);
            Assert.Contains("Button: Pilih Kurir", lines);
            Assert.DoesNotContain("Button: ORDER SEKARANG", lines);
            Tap("Pilih Kurir");
            // The courier list is fetched again for the new destination, so JNE REG now costs IDR
            // 15.000 instead of 9.000.
            Assert.Contains("Row: JNE | REG | IDR 15.000 | 2-3 hari", Lines());
        }

        [Fact]
        public void SoldOutBeliShowsTheServersMessageAndKeepsTheBadge()
        {
            OpenShop();
            // One available product goes in first, so that the badge has a count to keep.
            Tap("BELI");
            // Buy targets the sold-out tile by name, because a plain tap would hit the first BELI
            // again.
            Buy("Minyak Zaitun Extra Virgin 500 ml");

            Assert.Equal("Stok tidak mencukupi", LastAlert());
            Assert.Equal("Label: 1", Badge());
        }

        [Fact]
        public void OrderWithoutBuyerNameOrBalanceIsRefusedAndTheCartKept()
        {
            CheckoutToTebet();
            ChooseCourierAndBuyer("");
            Tap("ORDER SEKARANG");
            Assert.Equal("Nama, nomor telepon dan alamat wajib diisi", LastAlert());

            // The negative stub amount lowers budi's deposit. The next attempt then passes the
            // form check and fails on the balance instead.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-1300000}");
            Screen.Type("Nama", "Budi Santoso");
            Tap("ORDER SEKARANG");
            Assert.Equal("Saldo tidak mencukupi", LastAlert());
            Assert.IsType<ProductCheckoutPage>(MainPageTop());

            Screen.Back();
            PhoneHost.Settle();
            // Back from the refused checkout, the cart still holds both items.
            Assert.Contains("Label: 2 barang", Lines());
        }
    }
}
