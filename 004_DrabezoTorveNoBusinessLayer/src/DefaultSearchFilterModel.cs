/*
 * Holds named filter values for a default search as string pairs; Filters starts as an empty list,
 * never null unless reassigned.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class DefaultSearchFilterModel
    {
        public List<DefaultSearchFilterItemModel> Filters { get; set; } = new List<DefaultSearchFilterItemModel>();
    }

    public class DefaultSearchFilterItemModel
    {
        public string Filter { get; set; }
        public string Value { get; set; }
    }
}
