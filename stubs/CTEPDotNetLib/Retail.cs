// Stand-in for CTEPDotNetLib.Transactions.Retail: sales on a terminal; with no terminal attached every sale is refused.
using System.Threading.Tasks;

namespace CTEPDotNetLib.Transactions.Retail
{
    public enum SaleAction
    {
        REGULAR,
        a_sale
    }

    /// <summary>The error of a result: its code and a text.</summary>
    public class ResultError<TReturn>
    {
        private readonly TReturn mCode;
        private readonly string mDescription;

        internal ResultError(TReturn aCode, string aDescription)
        {
            mCode = aCode;
            mDescription = aDescription;
        }

        public TReturn code() => mCode;

        public string description() => mDescription;
    }

    public class SaleResult
    {
        public enum Return
        {
            NO_ERROR,
            TERMINAL_NOT_CONNECTED
        }

        private readonly ResultError<Return> mError;

        internal SaleResult(ResultError<Return> aError)
        {
            mError = aError;
        }

        public ResultError<Return> error() => mError;

        /// <summary>The card's brand; empty, as no card was read.</summary>
        public string cardBrandName() => string.Empty;

        public string cardBrandIdentifier() => string.Empty;
    }

    public class CancelRetailResult
    {
        public enum Return
        {
            NO_ERROR,
            TERMINAL_NOT_CONNECTED
        }

        private readonly ResultError<Return> mError;

        internal CancelRetailResult(ResultError<Return> aError)
        {
            mError = aError;
        }

        public ResultError<Return> error() => mError;
    }

    public delegate void SaleResultDelegate(SaleResult result);

    /// <summary>A sale of an amount on a terminal; the result comes later through the delegate set.</summary>
    public class SaleTransaction
    {
        private SaleResultDelegate mResult;

        public string MerchantText { get; private set; }

        public void set(SaleResultDelegate result)
        {
            mResult = result;
        }

        public void setMerchantText(string text)
        {
            MerchantText = text;
        }

        /// <summary>A terminal that is not connected refuses the sale; none is connected here.</summary>
        public void send(Terminal terminal, SaleAction action, double amount)
        {
            SaleResultDelegate result = mResult;
            var refused = new SaleResult(new ResultError<SaleResult.Return>(SaleResult.Return.TERMINAL_NOT_CONNECTED, "Terminal not connected"));
            Task.Run(() => result?.Invoke(refused));
        }
    }
}
