/*
 * Holds data exchanged with the Mollie payment service and the club payment flow. This covers
 * response status, access and refresh tokens, API-key settings, payment order status, terminal
 * payment requests and invoice and order payment requests. Only MollieResponseModelDT has a
 * constructor, and only MollieToken and MollieApiKeyModelDT set default values.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Mollie
{
    /// <summary>
    /// Mollie API response
    /// </summary>
    public class MollieResponseModelDT
    {
        /// <summary>
        /// There is no parameterless constructor. A response built with only a code and a message
        /// reports OrderId -1.
        /// </summary>
        public MollieResponseModelDT(MollieResponseCodeEnum code, string message, int orderId = -1)
        {
            StatusCode = code;
            Message = message;
            OrderId = orderId;
        }

        /// <summary>
        /// StatusCode for return value from API-call
        /// </summary>
        public MollieResponseCodeEnum StatusCode { get; set; }

        /// <summary>
        /// Message for HTTP-code from API-call
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// OrderId to show the user
        /// </summary>
        public int OrderId { get; set; }
    }

    public class MollieToken
    {
        public string RefreshToken { get; set; } = "";

        public string AccessToken { get; set; } = "";

        /// <summary>
        /// ValidUntil starts at local DateTime.Now, taken when the object is created, and both
        /// token strings start empty rather than null.
        /// </summary>
        public DateTime ValidUntil { get; set; } = DateTime.Now;
    }

    public class MollieApiKeyModelDT
    {
        public int OwnerId { get; set; }

        public bool MollieConnect { get; set; } = false;

        /// <summary>
        /// A new instance has MollieConnect false and an empty key rather than null.
        /// </summary>
        public string ApiKey { get; set; } = string.Empty;
    }

    public class PaymentOrderStatusModelDT
    {
        public int OrderId { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string Paymethod { get; set; }
        public string PaymentReference { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Data is typed as object, so its shape depends entirely on whoever fills it.
        /// </summary>
        public object Data { get; set; }
        public string Source { get; set; }
        public PaymentOrderMemberDT Member { get; set; }
    }

    /// <summary>
    /// The member a payment order belongs to.
    /// </summary>
    public class PaymentOrderMemberDT
    {
        public int MemberId { get; set; }
    }

    public class TerminalPaymentReqestDTO
    {
        public int Id { get; set; }
        public string Terminal { get; set; }
    }

    public class ClubInvoicePayModel
    {
        public int[] PayInvoiceIds { get; set; }

        public decimal PayedAmount { get; set; }

        public string PayId { get; set; }
    }

    public class ClubInvoicesRequest
    {
        public int[] InvoiceIds { get; set; }

        /// <summary>
        /// Member can fetch just his own invoices
        /// </summary>
        public int MemberId { get; set; }

        public string RequestUrl { get; set; }
    }

    public class ClubPaymentOrderRequest
    {
        /// <summary>
        /// OrderId is a string here, unlike the int OrderId on the response and status types.
        /// </summary>
        public string OrderId { get; set; }

        public string RequestUrl { get; set; }

        public string OverRule { get; set; }

    }

    public class PayJobWebOrder
    {
        public int Id { get; set; }

        public string Guid { get; set; }

    }
}
