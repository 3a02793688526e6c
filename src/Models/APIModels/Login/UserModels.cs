/*
 * Defines the user account shapes read from the server: the user profile with its role and
 * deposit, plus the upline, address, bank account and per-product status records. Most members map
 * one JSON key each. User adds computed members that turn the role code into a label, the birth
 * date text into a DateTimeOffset and the deposit text into a whole number. Computed members
 * marked JsonIgnore stay out of serialized output, but Avatar and DepositTotal carry no such mark
 * and are written too.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;

namespace TorvoNex.Models.APIModels.Login
{
    /// <summary>
    /// A struct, so copies are independent and a default instance has null Product and Status.
    /// </summary>
    public struct ProductStatus
    {
        [JsonProperty("product")]
        public string Product { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// User.Upline is a plain string and does not use this class.
    /// </summary>
    public class Upline
    {
        [JsonProperty("nama")]
        public string Nama { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    public class User
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("is_employee")]
        public int IsEmployee { get; set; }

        /// <summary>
        /// Maps each known role code to its label, for example "md" to Master Distributor. An
        /// unknown code is returned unchanged. A null Role matches no case and returns null.
        /// </summary>
        [JsonIgnore]
        public string RoleLabel
        {
            get
            {
                switch (this.Role)
                {
                    case "dt":
                        return "Distributor";
                    case "adm":
                        return "Admin";
                    case "pst":
                        return "Pusat";
                    case "cb":
                        return "Cabang";
                    case "md":
                        return "Master Distributor";
                    case "ag":
                        return "Agen";
                    case "mt":
                        return "Mitra";
                    case "opr":
                        return "Operator";
                }
                return this.Role;
            }
        }

        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("birth_date")]
        public string BirthDateOri { get; set; }

        /// <summary>
        /// A null birth_date maps to DateTimeOffset.MinValue. Other text is parsed with the current
        /// culture and throws if it cannot be parsed.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset BirthDate => BirthDateOri == null ? DateTimeOffset.MinValue : DateTime.Parse(BirthDateOri);

        [JsonProperty("actived")]
        public string Actived { get; set; }

        [JsonProperty("suspended")]
        public string Suspended { get; set; }

        [JsonProperty("upline")]
        public string Upline { get; set; }

        [JsonProperty("login_status")]
        public string LoginStatus { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Kept as text even though it looks like an id, unlike the long ids elsewhere.
        /// </summary>
        [JsonProperty("type_user_id")]
        public string TypeUserId { get; set; }

        [JsonProperty("address_id")]
        public string AddressId { get; set; }
        /// <summary>
        /// Returns the same fixed image address for every user, independent of any JSON field.
        /// </summary>
        public string Avatar => "https://avatars.example/assets/avatar_neutral.jpg";
        /// <summary>
        /// The getter removes every ".00" and parses the rest: "250000.00" gives 250000, while a
        /// null Deposit or "250000.50" throws. The setter writes the number back without decimals,
        /// so setting 250000 stores "250000", and a later read returns 250000 again.
        /// </summary>
        public long DepositTotal { get => System.Convert.ToInt64(this.Deposit.Replace(".00", "")); set => Deposit = value.ToString(); }
    }

    public class UserAddress
    {
        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("subdistrict")]
        public string Subdistrict { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("province")]
        public string Province { get; set; }
    }

    public class UserBank
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("branch_office")]
        public string BranchOffice { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Typed as object, so any value, including null, is stored without conversion.
        /// </summary>
        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }
    }
}
