/*
 * Describes the pulsa API: five replies (operator list, nominal list, inquiry, buy and report) and
 * three request bodies (PulsaInquiry, PulsaBuy and ReportQuery). Each reply pairs PulsaStatus with
 * its own details type. Operator and nominal lists share the Operator type, so a nominal entry is
 * read as an id, name and code. Amounts are mostly doubles here, unlike the long amounts in the
 * PPOB types. PulsaStatus has the same shape as PStatus but is a separate type, so one cannot be
 * passed where the other is expected.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.PPOB
{
	public class PulsaOperatorModel
	{
		[JsonProperty("status")]
		public PulsaStatus Status { get; set; }

		[JsonProperty("details")]
		public PulsaDetails Details { get; set; }
	}

	public class PulsaNominalModel
	{
		[JsonProperty("status")]
		public PulsaStatus Status { get; set; }

		[JsonProperty("details")]
		public PulsaNominalDetails Details { get; set; }
	}

	public class PulsaInquiryModel
	{
		[JsonProperty("status")]
		public PulsaStatus Status { get; set; }

		[JsonProperty("details")]
		public PulsaInquiryDetails Details { get; set; }
	}

	public class PulsaBuyModel
	{
		[JsonProperty("status")]
		public PulsaStatus Status { get; set; }

		[JsonProperty("details")]
		public PulsaBuyDetails Details { get; set; }
	}

	public class PulsaReportModel
	{
		[JsonProperty("status")]
		public PulsaStatus Status { get; set; }

		/// <summary>
		/// A report reply carries a bare list under details, not an object, unlike the other four
		/// replies.
		/// </summary>
		[JsonProperty("details")]
		public List<PulsaReportDetail> Details { get; set; }
	}

	public class ReportQuery
	{
		[JsonProperty("client_id")]
		public string ClientId { get; set; }

		/// <summary>
		/// Dates travel as plain strings; no format is imposed here, so the caller decides what the
		/// server receives.
		/// </summary>
		[JsonProperty("start_date")]
		public string StartDate { get; set; }

		[JsonProperty("end_date")]
		public string EndDate { get; set; }
	}

	public class PulsaReportDetail
	{
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("sip_service_id")]
		public long SipServiceId { get; set; }

		[JsonProperty("number")]
		public string Number { get; set; }

		[JsonProperty("qty")]
		public long Qty { get; set; }

		/// <summary>
		/// Bound to the nta key despite its name.
		/// </summary>
		[JsonProperty("nta")]
		public double TotalFare { get; set; }

		[JsonProperty("nra")]
		public double Nra { get; set; }

		[JsonProperty("pr")]
		public double Pr { get; set; }

		[JsonProperty("paxpaid")]
		public double Paxpaid { get; set; }

		[JsonProperty("markup")]
		public double Markup { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("created_at")]
		public DateTimeOffset CreatedAt { get; set; }

		[JsonProperty("updated_at")]
		public DateTimeOffset UpdatedAt { get; set; }

		[JsonProperty("device")]
		public string Device { get; set; }

		[JsonProperty("product_name")]
		public string ProductName { get; set; }

		[JsonProperty("commission")]
		public PulsaCommission Commission { get; set; }

		[JsonProperty("sip_service")]
		public SipService SipService { get; set; }
	}

	public class PulsaCommission
	{
		/// <summary>
		/// The commission parts arrive as strings, except dt, which is read as a number into Dto.
		/// </summary>
		[JsonProperty("nra")]
		public string Nra { get; set; }

		[JsonProperty("pst")]
		public string Pst { get; set; }

		[JsonProperty("cb")]
		public string Cb { get; set; }

		[JsonProperty("md")]
		public string Md { get; set; }

		[JsonProperty("dt")]
		public double Dto { get; set; }

		[JsonProperty("nra_user")]
		public string NraUser { get; set; }

		/// <summary>
		/// Has no key of its own and no setter, so deserialization never fills it; each read parses
		/// NraUser instead. Null or empty gives 0. "1500.5" gives 1500.5 because the invariant
		/// culture uses a dot for decimals. Non-numeric text throws FormatException.
		/// </summary>
		public double Dt
		{
			get
			{
				return string.IsNullOrEmpty(NraUser) ? 0 : Convert.ToDouble(NraUser, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		[JsonProperty("ag")]
		public string Ag { get; set; }

		[JsonProperty("mt")]
		public string Mt { get; set; }
	}

	public class SipService
	{
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }
	}

	public class PulsaBuyDetails
	{
		[JsonProperty("transaction")]
		public PulsaTransaction Transaction { get; set; }
	}

	public class PulsaTransaction
	{
		[JsonProperty("sip_service_id")]
		public long SipServiceId { get; set; }

		[JsonProperty("number")]
		public string Number { get; set; }

		[JsonProperty("pr")]
		public double Pr { get; set; }

		[JsonProperty("paxpaid")]
		public double Paxpaid { get; set; }

		[JsonProperty("markup")]
		public double Markup { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("device")]
		public string Device { get; set; }

		[JsonProperty("updated_at")]
		public DateTimeOffset UpdatedAt { get; set; }

		[JsonProperty("created_at")]
		public DateTimeOffset CreatedAt { get; set; }

		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("nta")]
		public double Nta { get; set; }

		[JsonProperty("nra")]
		public double Nra { get; set; }

		[JsonProperty("product_name")]
		public string ProductName { get; set; }
	}

	public class PulsaInquiryDetails
	{
		[JsonProperty("number")]
		public string Number { get; set; }

		[JsonProperty("nominal_id")]
		public string NominalId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("price")]
		public double Price { get; set; }

		[JsonProperty("nrc")]
		public long Nrc { get; set; }

		[JsonProperty("np")]
		public double Np { get; set; }

		[JsonProperty("commission")]
		public double Commission { get; set; }

		[JsonProperty("inquiry_id")]
		public string InquiryId { get; set; }

		[JsonProperty("deposit_balance")]
		public string DepositBalance { get; set; }

		[JsonProperty("inquery")]
		public InqueryObj Inquery { get; set; }
	}

	public class InqueryObj
	{
		[JsonProperty("number")]
		public string Number { get; set; }

		[JsonProperty("nominal_id")]
		public string NominalId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("price")]
		public double Price { get; set; }

		[JsonProperty("nra")]
		public double Nra { get; set; }

		[JsonProperty("commission")]
		public double Commission { get; set; }

		[JsonProperty("selected_id")]
		public long SelectedId { get; set; }
	}

	public class PulsaBuy
	{
		[JsonProperty("client_id")]
		public string ClientId { get; set; }

		/// <summary>
		/// The JSON key is selected_id although the property is named InquiryId; the key decides
		/// what the server receives.
		/// </summary>
		[JsonProperty("selected_id")]
		public string InquiryId { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		[JsonProperty("number")]
		public string Number { get; set; }

		[JsonProperty("nominal_id")]
		public string NominalId { get; set; }
	}

	public class PulsaInquiry
	{
		[JsonProperty("nominal_id")]
		public string NominalId { get; set; }

		[JsonProperty("number")]
		public string Number { get; set; }

		/// <summary>
		/// Starts with Services.Constants.ClientId, so a new PulsaInquiry already carries the
		/// client id, whereas PulsaBuy and ReportQuery start with it null.
		/// </summary>
		[JsonProperty("client_id")]
		public string ClientId { get; set; } = Services.Constants.ClientId;
	}

	public class PulsaDetails
	{
		[JsonProperty("operators")]
		public List<Operator> Operators { get; set; }
	}

	/// <summary>
	/// Nominal entries reuse Operator, so LogoOperator and IsPaketData exist on them too.
	/// </summary>
	public class PulsaNominalDetails
	{
		[JsonProperty("nominal")]
		public List<Operator> Nominal { get; set; }
	}

	public class Operator
	{
		/// <summary>
		/// LogoOperator and IsPaketData have no explicit key; unless the reply contains keys with
		/// these exact names, they stay null and false after parsing.
		/// </summary>
		public string LogoOperator { get; set; }

		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		public bool IsPaketData { get; set; }
	}

	public class PulsaStatus
	{
		[JsonProperty("code")]
		public long Code { get; set; }

		[JsonProperty("confirm")]
		public string Confirm { get; set; }

		[JsonProperty("message")]
		public List<string> Message { get; set; }
	}
}
