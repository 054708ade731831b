using System.Collections.Generic;

namespace TorveNo
{
    /// <summary>The employee's start page as stored (JSON in the employee setting HomeLayout): its widgets in order.</summary>
    public class StartLayout
    {
        public List<StartLayoutItem> Widgets { get; set; } = new List<StartLayoutItem>();
    }

    /// <summary>One widget of a stored start page: its id, size (S, M, L), filter and whether it starts a new row.</summary>
    public class StartLayoutItem
    {
        public string Id { get; set; }
        public string Size { get; set; }
        public string Filter { get; set; }
        public bool NewRow { get; set; }
    }
}
