namespace Drabezo.TorveNo.BusinessLayer.Egym
{
    /// <summary>A product of the club's eGym account, as the products call returns it.</summary>
    public class eGymProduct
    {
        public string Id { get; set; }
    }

    /// <summary>A product chosen for a subscription, stored as JSON on the subscription.</summary>
    public class SelectedeGymProduct
    {
        public string Id { get; set; }
    }
}
