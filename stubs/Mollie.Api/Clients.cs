// Stand-in for Mollie.Api: the clients TorveNo calls. No payment service can be reached here, so
// the stand-in answers as one that collects nothing and makes up nothing: every payment, refund,
// customer, mandate and token asked for fails as when Mollie cannot be reached; no mandate or
// terminal is listed.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mollie.Api.Models;
using Mollie.Api.Models.Connect.Request;
using Mollie.Api.Models.Connect.Response;
using Mollie.Api.Models.Customer.Request;
using Mollie.Api.Models.Customer.Response;
using Mollie.Api.Models.Mandate.Request.PaymentSpecificParameters;
using Mollie.Api.Models.Mandate.Response;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Payment.Response;
using Mollie.Api.Models.Refund.Request;
using Mollie.Api.Models.Refund.Response;
using Mollie.Api.Models.Terminal.Response;

namespace Mollie.Api.Client
{
    public class MollieApiException : Exception
    {
        public MollieApiException(string aMessage) : base(aMessage) { }
    }

    public abstract class BaseMollieClient
    {
        protected BaseMollieClient(string aApiKey, HttpClient aHttpClient = null)
        {
            ApiKey = aApiKey;
        }

        protected string ApiKey { get; }

        protected static MollieApiException Unreachable(string aWhat) => new MollieApiException("The payment service cannot be reached: no " + aWhat + ".");

        /// <summary>
        /// Calls made inside the returned scope carry the key; the stand-in keeps it only for that scope.
        /// </summary>
        public IDisposable WithIdempotencyKey(string aKey)
        {
            IdempotencyKey = aKey;
            return new Scope(() => IdempotencyKey = null);
        }

        protected string IdempotencyKey { get; private set; }

        private sealed class Scope : IDisposable
        {
            private Action mOnDispose;
            public Scope(Action aOnDispose) { mOnDispose = aOnDispose; }
            public void Dispose() { mOnDispose?.Invoke(); mOnDispose = null; }
        }
    }

    public class PaymentClient : BaseMollieClient
    {
        public PaymentClient(string aApiKey, HttpClient aHttpClient = null) : base(aApiKey, aHttpClient) { }

        public Task<PaymentResponse> CreatePaymentAsync(PaymentRequest aRequest, bool aIncludeQrCode = false)
        {
            throw Unreachable("payment");
        }
    }

    public class RefundClient : BaseMollieClient
    {
        public RefundClient(string aApiKey, HttpClient aHttpClient = null) : base(aApiKey, aHttpClient) { }

        public Task<RefundResponse> CreatePaymentRefundAsync(string aPaymentId, RefundRequest aRequest)
        {
            throw Unreachable("refund");
        }
    }

    public class CustomerClient : BaseMollieClient
    {
        public CustomerClient(string aApiKey, HttpClient aHttpClient = null) : base(aApiKey, aHttpClient) { }

        public Task<CustomerResponse> CreateCustomerAsync(CustomerRequest aRequest)
        {
            throw Unreachable("customer");
        }
    }

    public class MandateClient : BaseMollieClient
    {
        public MandateClient(string aApiKey, HttpClient aHttpClient = null) : base(aApiKey, aHttpClient) { }

        public Task<ListResponse<MandateResponse>> GetMandateListAsync(string aCustomerId)
        {
            return Task.FromResult(new ListResponse<MandateResponse>());
        }

        public Task<MandateResponse> CreateMandateAsync(string aCustomerId, SepaDirectDebitMandateRequest aRequest)
        {
            throw Unreachable("mandate");
        }
    }

    public class TerminalClient : BaseMollieClient
    {
        public TerminalClient(string aApiKey, HttpClient aHttpClient = null) : base(aApiKey, aHttpClient) { }

        public Task<ListResponse<TerminalResponse>> GetTerminalListAsync()
        {
            return Task.FromResult(new ListResponse<TerminalResponse>());
        }
    }

    public class ConnectClient : Abstract.IConnectClient
    {
        public ConnectClient(string aClientId, string aClientSecret, HttpClient aHttpClient = null) { }

        public Task<TokenResponse> GetAccessTokenAsync(TokenRequest aRequest)
        {
            throw new MollieApiException("The payment service cannot be reached: no access token.");
        }
    }
}

namespace Mollie.Api.Client.Abstract
{
    public interface IConnectClient
    {
        Task<TokenResponse> GetAccessTokenAsync(TokenRequest aRequest);
    }
}
