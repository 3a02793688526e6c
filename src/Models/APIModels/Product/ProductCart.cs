/*
 * Holds one cart entry read from JSON, deriving its price totals from the product's RealPrice
 * times the quantity and raising change notifications so bound views refresh.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace TorvoNex.Models.APIModels.Product
{
    public class ProductCart : INotifyPropertyChanged
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("product_id")]
        public long ProductId { get; set; }
        /// <summary>
        /// Newtonsoft fills this field directly; once the whole cart item is read, OnDeserialized
        /// runs the Quantity setter, which needs ProductDetail, to compute TotalPrice and Prices.
        /// </summary>
        [JsonProperty("quantity")]
        private long _quantity;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => Quantity = _quantity;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called with no argument, the calling member's name is used; both setters here pass it
        /// explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
     
        public long Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                // ProductDetail must be assigned before Quantity, because RealPrice is read
                // without a null check. Convert.ToInt64 rounds to nearest with ties to even, so a
                // RealPrice of 2.5 at quantity 1 gives 2.
                TotalPrice = Convert.ToInt64(ProductDetail.RealPrice * value);
                // Holds the same value as TotalPrice but raises no notification.
                Prices = Convert.ToInt64(ProductDetail.RealPrice * value);
                Console.WriteLine("CHENGD: " + TotalPrice );
                // The TotalPrice setter has already notified, so each change fires TotalPrice
                // first, then Quantity.
                OnPropertyChanged(nameof(Quantity));
            }
        }

        private long _totalPrice;
        public long Prices { get; set; }
        [JsonProperty("product_detail")]
        public CartProductDetail ProductDetail { get; set; }

        public long TotalPrice
        {
            get { return _totalPrice; }
            set {
                Console.WriteLine("CHENGD__: " + value );
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        /// <summary>
        /// Each new instance starts at 500.
        /// </summary>
        public long StepperValue { get; set; } = 500;

    }
}
