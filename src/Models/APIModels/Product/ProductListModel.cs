/*
 * Maps two product replies from the API, a product list and one product's detail. Both use the
 * status block defined here, which the other product reply models in this namespace reuse. List
 * items add computed stock text and availability for display.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    #region Product List Model
    public class ProductListModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductResDetails Details { get; set; }
    }

    public class ProductResDetails
    {
        [JsonProperty("products")]
        public List<ProductItem> Products { get; set; }
    }

    public class ProductItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        /// <summary>
        /// Stock label text: 0 gives "HABIS", above 10 gives "Stok &gt; 10", and anything else
        /// gives the exact count, e.g. 7 gives "Stok: 7". A negative stock also falls to the last
        /// branch and shows its value.
        /// </summary>
        public string AvlStock
        {
            get
            {
                if(Stock == 0)
                    return "HABIS";
                else if(Stock > 10)
                    return $"Stok > 10";
                else
                    return $"Stok: {Stock}";
            }
        }

        /// <summary>
        /// True only for a positive stock, so it matches AvlStock except for negative values, which
        /// show a count yet are unavailable.
        /// </summary>
        public bool IsAvailable => Stock > 0;

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("photo_path")]
        public ProductPhotoPath PhotoPath { get; set; }
    }

    /// <summary>
    /// Both URLs bind to System.Uri here, whereas ProductDetailPhoto keeps its URLs as plain
    /// strings.
    /// </summary>
    public class ProductPhotoPath
    {
        [JsonProperty("thumb_url")]
        public Uri ThumbUrl { get; set; }

        [JsonProperty("photo_url")]
        public Uri PhotoUrl { get; set; }
    }

    /// <summary>
    /// Reply status reused by the product reply models in this namespace. Message is a list, so one
    /// reply can carry several messages.
    /// </summary>
    public class ProductRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
    #endregion

    #region Get porduct detail
    public class GetProductDetail
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductDetails Details { get; set; }
    }

    public class ProductDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Specification, Term, Reviews and Feedbacks are typed as object, so whatever JSON they
        /// hold stays untyped and must be cast or inspected before use.
        /// </summary>
        [JsonProperty("specification")]
        public object Specification { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("weight")]
        public double Weight { get; set; }

        [JsonProperty("term")]
        public object Term { get; set; }

        [JsonProperty("open")]
        public long Open { get; set; }

        [JsonProperty("photos")]
        public List<ProductDetailPhoto> Photos { get; set; }

        [JsonProperty("reviews")]
        public object Reviews { get; set; }

        [JsonProperty("feedbacks")]
        public object Feedbacks { get; set; }
    }

    public class ProductDetailPhoto
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("photo_url")]
        public string PhotoUrl { get; set; }

        [JsonProperty("thumb_url")]
        public string ThumbUrl { get; set; }
    }
    #endregion
}
