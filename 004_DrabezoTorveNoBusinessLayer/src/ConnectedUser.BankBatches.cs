namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>The bank batch (SEPA, CODA, Ponto) factory of the user, apart so it builds with the BankBatch classes.</summary>
    public partial class ConnectedUser
    {
        public BankBatchFactory BankBatchFactory => new BankBatchFactory(this);
    }
}
