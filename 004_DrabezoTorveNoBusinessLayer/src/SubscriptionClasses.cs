/*
 * Holds two small data types: an id-and-description pair whose constructor assigns through its
 * properties, and a bare set of public fields holding two amount-and-VAT pairs with no logic of
 * their own.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubTypeClass
    {
        int _id;
        string _description;
        public SubTypeClass(int aId, string aDescription)
        {
            Id = aId;
            Description = aDescription;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
    public class SubscriptionVatSplit
    {
        public decimal Amount1;
        public decimal Vat1;
        public decimal Amount2;
        public decimal Vat2;
    }
}
