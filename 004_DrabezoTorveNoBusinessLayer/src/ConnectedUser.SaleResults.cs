namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class ConnectedUser
    {
        private Sales.StepResultTypes mSaleResultTypes;
        /// <summary>The result types of sales steps, read once per session (the desktop's sales screens use them).</summary>
        public Sales.StepResultTypes SaleResultTypes { get => mSaleResultTypes ?? (mSaleResultTypes = new Sales.StepResultTypes(this)); set => mSaleResultTypes = value; }
    }
}
