// Stand-in for Ibanity.Apis.Client (Ponto Connect and e-invoicing), written from TorveNo's calls.
// No bank can be reached here: the service answers as one that is not connected. No token is
// given, no account or transaction is listed, and requests that need the bank are refused.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ibanity.Apis.Client.Products.PontoConnect;
using Ibanity.Apis.Client.Products.PontoConnect.Models;
using Ibanity.Apis.Client.Utils.Logging;

namespace Ibanity.Apis.Client
{
    public interface IIbanityService : IDisposable
    {
        IPontoConnectClient PontoConnect { get; }
    }

    /// <summary>
    /// Collects the settings of the service; Build gives a service that is not connected.
    /// </summary>
    public class IbanityServiceBuilder
    {
        private string mEndpoint;
        private ILogger mLogger;

        public IbanityServiceBuilder SetEndpoint(string aEndpoint) { mEndpoint = aEndpoint; return this; }

        public IbanityServiceBuilder AddClientCertificate(string aPath, string aPassword) { return this; }

        public IbanityServiceBuilder AddLogging(ILogger aLogger) { mLogger = aLogger; return this; }

        public IbanityServiceBuilder AddPontoConnectOAuth2Authentication(string aClientId, string aClientSecret) { return this; }

        public IbanityServiceBuilder AddEInvoicingOAuth2Authentication(string aClientId, string aClientSecret) { return this; }

        public IIbanityService Build()
        {
            return new NotConnectedService(mEndpoint, mLogger);
        }

        private sealed class NotConnectedService : IIbanityService
        {
            public NotConnectedService(string aEndpoint, ILogger aLogger)
            {
                PontoConnect = new NotConnectedPontoConnect(aEndpoint, aLogger);
            }

            public IPontoConnectClient PontoConnect { get; }

            public void Dispose() { }
        }
    }

    public class IbanityClientException : Exception
    {
        public IbanityClientException(string aMessage) : base(aMessage) { }
    }
}

namespace Ibanity.Apis.Client.Utils.Logging
{
    public interface ILogger
    {
        bool TraceEnabled { get; }
        bool DebugEnabled { get; }
        bool InfoEnabled { get; }
        bool WarnEnabled { get; }
        bool ErrorEnabled { get; }
        bool FatalEnabled { get; }
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception exception);
        void Error(string message);
        void Error(string message, Exception exception);
        void Fatal(string message);
        void Fatal(string message, Exception exception);
    }
}

namespace Ibanity.Apis.Client.Utils
{
    /// <summary>
    /// One page of a list; ContinuationToken leads to the next page, null on the last.
    /// </summary>
    public class IbanityCollection<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public ContinuationToken ContinuationToken { get; set; }
    }

    public class ContinuationToken
    {
        public Uri NextUrl { get; set; }
    }
}

namespace Ibanity.Apis.Client.Products.PontoConnect.Models
{
    /// <summary>
    /// An access token of Ponto Connect with the refresh token that renews it.
    /// </summary>
    public class Token
    {
        public Token(string aAccessToken, DateTimeOffset aValidUntil, string aRefreshToken)
        {
            AccessToken = aAccessToken;
            ValidUntil = aValidUntil;
            RefreshToken = aRefreshToken;
        }

        public string AccessToken { get; }
        public DateTimeOffset ValidUntil { get; }
        public string RefreshToken { get; }
    }

    public class AccountResponse
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Reference { get; set; }
        public string ReferenceType { get; set; }
        public string Currency { get; set; }
        public decimal CurrentBalance { get; set; }
        public DateTimeOffset? AuthorizationExpirationExpectedAt { get; set; }
    }

    public class TransactionResponse
    {
        public Guid Id { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string RemittanceInformation { get; set; }
        public string RemittanceInformationType { get; set; }
        public string CounterpartName { get; set; }
        public string CounterpartReference { get; set; }
        public DateTimeOffset ValueDate { get; set; }
        public DateTimeOffset ExecutionDate { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
    }

    public class SynchronizationRequest
    {
        public string ResourceType { get; set; }
        public string Subtype { get; set; }
        public Guid ResourceId { get; set; }
        public string CustomerIpAddress { get; set; }
    }

    public class SynchronizationResponse
    {
        public Guid Id { get; set; }
        public string Status { get; set; }
    }

    public class ReauthorizationRequestResponse
    {
        public Guid Id { get; set; }
        public Uri Redirect { get; set; }
    }
}

namespace Ibanity.Apis.Client.Products.PontoConnect.Services
{
    using Ibanity.Apis.Client.Utils;

    public interface ITokenService
    {
        Task<Token> GetToken(string aRefreshToken);
    }

    public interface IAccountsService
    {
        Task<IbanityCollection<AccountResponse>> List(Token aToken);
    }

    public interface ITransactionsService
    {
        Task<IbanityCollection<TransactionResponse>> List(Token aToken, Guid aAccountId);
        Task<IbanityCollection<TransactionResponse>> List(Token aToken, ContinuationToken aContinuationToken);
    }

    public interface ISynchronizationsService
    {
        Task<SynchronizationResponse> Create(Token aToken, SynchronizationRequest aRequest);
    }

    public interface IReauthorizationRequestsService
    {
        Task<ReauthorizationRequestResponse> Create(Token aToken, Guid aAccountId, string aRedirectUri);
    }
}

namespace Ibanity.Apis.Client.Products.PontoConnect
{
    using Ibanity.Apis.Client.Products.PontoConnect.Services;
    using Ibanity.Apis.Client.Utils;

    public interface IPontoConnectClient
    {
        ITokenService TokenService { get; }
        IAccountsService Accounts { get; }
        ITransactionsService Transactions { get; }
        ISynchronizationsService Synchronizations { get; }
        IReauthorizationRequestsService ReauthorizationRequests { get; }
    }

    internal sealed class NotConnectedPontoConnect : IPontoConnectClient, ITokenService, IAccountsService, ITransactionsService, ISynchronizationsService, IReauthorizationRequestsService
    {
        private readonly ILogger mLogger;

        public NotConnectedPontoConnect(string aEndpoint, ILogger aLogger)
        {
            mLogger = aLogger;
        }

        public ITokenService TokenService => this;
        public IAccountsService Accounts => this;
        public ITransactionsService Transactions => this;
        public ISynchronizationsService Synchronizations => this;
        public IReauthorizationRequestsService ReauthorizationRequests => this;

        private Exception NotConnected(string aWhat)
        {
            var lException = new IbanityClientException("The bank is not connected: " + aWhat + " refused.");
            if (mLogger != null && mLogger.ErrorEnabled) mLogger.Error(lException.Message, lException);
            return lException;
        }

        public Task<Token> GetToken(string aRefreshToken) => Task.FromException<Token>(NotConnected("token"));

        public Task<IbanityCollection<AccountResponse>> List(Token aToken) => Task.FromResult(new IbanityCollection<AccountResponse>());

        public Task<IbanityCollection<TransactionResponse>> List(Token aToken, Guid aAccountId) => Task.FromResult(new IbanityCollection<TransactionResponse>());

        public Task<IbanityCollection<TransactionResponse>> List(Token aToken, ContinuationToken aContinuationToken) => Task.FromResult(new IbanityCollection<TransactionResponse>());

        public Task<SynchronizationResponse> Create(Token aToken, SynchronizationRequest aRequest) => Task.FromException<SynchronizationResponse>(NotConnected("synchronization"));

        public Task<ReauthorizationRequestResponse> Create(Token aToken, Guid aAccountId, string aRedirectUri) => Task.FromException<ReauthorizationRequestResponse>(NotConnected("reauthorization"));
    }
}

namespace Ibanity.Apis.Client.Products.eInvoicing.Models
{
    /// <summary>
    /// A company registered for e-invoicing, as sent to the access point.
    /// </summary>
    public class Supplier
    {
        public List<SupplierName> Names { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Homepage { get; set; }
        public string ContactEmail { get; set; }
        public string PhoneNumber { get; set; }
        public List<SupplierIban> Ibans { get; set; }
        public SupplierEnterpriseIdentification EnterpriseIdentification { get; set; }
        public bool PeppolReceiver { get; set; }
    }

    public class NewSupplier : Supplier
    {
    }

    public class SupplierName
    {
        public string Value { get; set; }
    }

    public class SupplierIban
    {
        public string Value { get; set; }
    }

    public class SupplierEnterpriseIdentification
    {
        public string EnterpriseNumber { get; set; }
        public string VatNumber { get; set; }
        public string KvkNumber { get; set; }
        public List<string> VatNumbers { get; set; }
        public string NationalIdentificationNumber { get; set; }
    }
}
