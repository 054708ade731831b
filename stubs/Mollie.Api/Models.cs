// Stand-in for Mollie.Api: request and response models, written from TorveNo's calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mollie.Api.Models
{
    public static class Currency
    {
        public const string EUR = "EUR";
    }

    public static class Locale
    {
        public const string nl_BE = "nl_BE";
        public const string fr_BE = "fr_BE";
        public const string de_DE = "de_DE";
        public const string en_US = "en_US";
    }

    /// <summary>
    /// An amount in a currency; the value is kept as text with two decimals.
    /// </summary>
    public class Amount
    {
        public Amount() { }

        public Amount(string aCurrency, string aValue)
        {
            Currency = aCurrency;
            Value = aValue;
        }

        public Amount(string aCurrency, decimal aValue)
        {
            Currency = aCurrency;
            Value = aValue.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public string Currency { get; set; }
        public string Value { get; set; }

        public static explicit operator decimal(Amount aAmount)
        {
            return aAmount == null ? 0m : decimal.Parse(aAmount.Value, CultureInfo.InvariantCulture);
        }
    }

    public class ListResponse<T>
    {
        public int Count => Items.Count;
        public List<T> Items { get; set; } = new List<T>();
    }
}

namespace Mollie.Api.Models.Payment
{
    public class ApplicationFee
    {
        public Mollie.Api.Models.Amount Amount { get; set; }
        public string Description { get; set; }
    }
}

namespace Mollie.Api.Models.Payment.Request
{
    public class PaymentRequest
    {
        public Mollie.Api.Models.Amount Amount { get; set; }
        public string Description { get; set; }
        public string CustomerId { get; set; }
        public string MandateId { get; set; }
        public string SequenceType { get; set; }
        public string WebhookUrl { get; set; }
        public string RedirectUrl { get; set; }
        public string Metadata { get; set; }
        public string ProfileId { get; set; }
        public string Locale { get; set; }
        public Mollie.Api.Models.Payment.ApplicationFee ApplicationFee { get; set; }
    }
}

namespace Mollie.Api.Models.Payment.Response
{
    public class PaymentResponse
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public Mollie.Api.Models.Amount Amount { get; set; }
        public string Description { get; set; }
        public string Metadata { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

namespace Mollie.Api.Models.Refund.Request
{
    public class RefundRequest
    {
        public Mollie.Api.Models.Amount Amount { get; set; }
        public string Description { get; set; }
    }
}

namespace Mollie.Api.Models.Refund.Response
{
    public class RefundResponse
    {
        public string Id { get; set; }
        public string PaymentId { get; set; }
        public string Status { get; set; }
        public Mollie.Api.Models.Amount Amount { get; set; }
        public string Description { get; set; }
    }
}

namespace Mollie.Api.Models.Customer.Request
{
    public class CustomerRequest
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Locale { get; set; }
        public string Metadata { get; set; }
    }
}

namespace Mollie.Api.Models.Customer.Response
{
    public class CustomerResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Locale { get; set; }
        public string Metadata { get; set; }
    }
}

namespace Mollie.Api.Models.Mandate.Request.PaymentSpecificParameters
{
    public class SepaDirectDebitMandateRequest
    {
        public string Method { get; set; }
        public string ConsumerName { get; set; }
        public string ConsumerAccount { get; set; }
        public string ConsumerBic { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string MandateReference { get; set; }
    }
}

namespace Mollie.Api.Models.Mandate.Response
{
    public class MandateResponse
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string Method { get; set; }
        public string MandateReference { get; set; }
        public DateTime? SignatureDate { get; set; }
    }
}

namespace Mollie.Api.Models.Connect.Request
{
    public class TokenRequest
    {
        public TokenRequest(string aCode, string aRedirectUri)
        {
            Code = aCode;
            RedirectUri = aRedirectUri;
        }

        public string Code { get; }
        public string RedirectUri { get; }
    }
}

namespace Mollie.Api.Models.Connect.Response
{
    public class TokenResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public int ExpiresIn { get; set; }
    }
}

namespace Mollie.Api.Models.Terminal.Response
{
    public class TerminalResponse
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
    }
}
