using Newtonsoft.Json;
using TorvoNex.Converters.PPOB;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class ModelRuleTests
    {
        [Fact]
        public void UserFromServerShowsRoleLabelAndWholeRupiahBalance()
        {
            var user = JsonConvert.DeserializeObject<User>("{\"role\":\"md\",\"deposit\":\"2750000.00\"}");

            Assert.Equal("Master Distributor", user.RoleLabel);
            Assert.Equal(2750000, user.DepositTotal);

            user.Role = "xyz";
            Assert.Equal("xyz", user.RoleLabel);
        }

        [Fact]
        public void DepositBookRowComputesBalanceAndReadsTheNoteFields()
        {
            var credit = new DepositHistory { Deposit = 100000, Credit = 50000, Note = "TOPUP|BCA|TRX-9" };
            Assert.Equal(150000, credit.SisaDeposite);
            Assert.Equal("Kredit", credit.DebitCreditLabel);
            Assert.Equal(50000, credit.DebitCreditValue);
            Assert.Equal("TOPUP", credit.Type);
            Assert.Equal("TRX-9", credit.Transaction);

            var debit = new DepositHistory { Deposit = 100000, Debit = 20000, Note = "tanpa pemisah" };
            Assert.Equal(80000, debit.SisaDeposite);
            Assert.Equal("Debit", debit.DebitCreditLabel);
            Assert.Equal("...", debit.Type);
        }

        [Fact]
        public void TrainSeatAvailabilityLabel()
        {
            Assert.Equal("HABIS", new TrainFare { SeatAvb = 0 }.AvailabilityLabel);
            Assert.Equal("Sisa 7", new TrainFare { SeatAvb = 7 }.AvailabilityLabel);
            Assert.True(new TrainFare { SeatAvb = 7 }.HampirHabis);
            Assert.Equal("TERSEDIA", new TrainFare { SeatAvb = 51 }.AvailabilityLabel);
        }

        [Fact]
        public void PurchaseStatusColours()
        {
            var converter = new StatusToColorConverter();
            Assert.Equal(Color.FromHex("#159B0C"), converter.Convert(PPOBTransaction.Statuses.Success, typeof(Color), null, null));
            Assert.Equal(Color.FromHex("#CD1414"), converter.Convert(PPOBTransaction.Statuses.Failed, typeof(Color), null, null));
            Assert.Equal(Color.Orange, converter.Convert(PPOBTransaction.Statuses.Pending, typeof(Color), null, null));
        }
    }
}
