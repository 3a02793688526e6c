using System.Globalization;
using TorvoNex.Converters;
using Xunit;

namespace TorvoNex.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void PricesAreShownInRupiahWithDotsAndTypedPricesReadBack()
        {
            var rupiah = new RupiahFormatConverter();
            Assert.Equal("1.234.567", rupiah.Convert(1234567L, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("480.500", rupiah.Convert("480500.00", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("", rupiah.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));

            var input = new InputCurrencyConverter();
            Assert.Equal("", input.Convert(0L, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(1500000L, input.ConvertBack("1.500.000", typeof(long), null, CultureInfo.InvariantCulture));
        }
    }
}
